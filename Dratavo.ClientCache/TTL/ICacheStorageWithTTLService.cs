/*
 * Gives MaintenanceTimer the TTL map and the ttl file it saves, without exposing the storage that
 * owns them.
 */
using System.Collections.Concurrent;
using Dratavo.ClientCache.Base;
using Dratavo.Logging;

namespace Dratavo.ClientCache.TTL {
    public interface ICacheStorageWithTTLService
    {
        #region Services
        ConcurrentDictionary<int, long> TtlMap  { get; }
        TTLFile                         TtlFile { get; }
        #endregion
    }
}
