/*
 * Adds per-item expiry on top of CacheStorageWithSnappy. SetItem stamps each id with an expiry
 * time, in UTC ticks, in a concurrent map. GetItem removes an item past that time and returns
 * null; ids with no map entry are returned with no expiry check. The map is persisted to a ttl
 * file in the cache folder and is loaded at start only when the store holds items.
 * MaintenanceTimer schedules a save of the map after each change and, every 15 seconds, removes
 * expired ids through OnItemsExpired. ServiceImpl gives the timer access to the map and file
 * without making them public.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using Dratavo.ClientCache.Base;
using Dratavo.Logging;

namespace Dratavo.ClientCache.TTL {
    internal class CacheStorageWithTTL<T> : IMaintenanceTimerDelegate where T : class
    {
        // consts
        private const int kMaxTtlInDays = 10;
        private const int kMinTtlInDays = 1;
        private const int kDefaultTtlInDays = 7;

        // vars
        private readonly LogCategory _logger;
        /// <summary>
        /// Holds the requested days before clamping; the constructor replaces null with 7.
        /// </summary>
        private uint? _ttlInDays;

        // members
        private readonly CacheStorageWithSnappy<T> _cacheStorage;
        private ConcurrentDictionary<int, long> _ttlMap;
        readonly private TTLFile _ttlFile;
        private readonly MaintenanceTimer _maintenanceTimer;

        // public interface
        public CacheStorageWithTTL(FolderInfo folderInfo, uint? ttlInDays)
        {
            _logger = new LogCategory(GetType().Name);
            _ttlInDays = ttlInDays ?? kDefaultTtlInDays;
            
            _cacheStorage = new CacheStorageWithSnappy<T>(folderInfo);
            // The ttl file is placed in the same folder as the store's data files.
            _ttlFile = new TTLFile(_cacheStorage.Path);
            // The timer gets ServiceImpl for access to the map and file, and this object as the
            // delegate for expiry. It starts its cleanup timer immediately, before Initialize
            // assigns _ttlMap; until then its null checks skip the work.
            _maintenanceTimer = new MaintenanceTimer(new ServiceImpl(this), this);
            
            Initialize();

            _logger.Info($"Cache Config for ({folderInfo.CacheName}): ttl={_ttlInDays}");
        }

        public T GetItem(int id)
        {
            var item = _cacheStorage.GetItem(id);
            long ttlInTicks = 0;

            // Ids missing from the map, for example after a missing or rejected ttl file, never
            // expire when read.
            if (!_ttlMap.TryGetValue(id, out ttlInTicks))
            {
                return item;
            }

            // For example, an item stamped 7 days ahead is removed on the first read after that
            // moment passes.
            if (MaintenanceTimer.IsExpired(ttlInTicks))
            {
                RemoveExpiredItem(id);
                // The map has changed, so a save of the ttl file is scheduled.
                _maintenanceTimer.StartFlush();
                return null;
            }

            return item;
        }

        public void SetItem(int id, T item)
        {
            long ttlInTicks = GetTtlInTicks();

            // Overwrites any earlier expiry, so setting an item again extends its lifetime from
            // now.
            _ttlMap.AddOrUpdate(id, ttlInTicks, (x, y) => ttlInTicks);
            _cacheStorage.SetItem(id, item);

            _maintenanceTimer.StartFlush();
        }

        public void Dispose()
        {
            _cacheStorage.Dispose();
        }

        // private interface
        private void Initialize()
        {
            // An empty store has no entries that a saved ttl file could apply to, so the file is
            // not read.
            if (_cacheStorage.Count == 0)
            {
                _ttlMap = new ConcurrentDictionary<int, long>();
                return;
            }

            try
            {
                // Load throws FileNotFoundException when the file is absent and other exceptions
                // on a length or hash mismatch; every case falls back to an empty map.
                _ttlMap = _ttlFile.Load();
            }
            catch (FileNotFoundException)
            {
                _logger.Info("No ttl file found");
                _ttlMap = new ConcurrentDictionary<int, long>();
            }
            catch (Exception e)
            {
                _logger.Error("Error opening ttl!", e);
                _ttlMap = new ConcurrentDictionary<int, long>();
            }
        }

        private long GetTtlInTicks()
        {
            // For example, with 7 days, an item set now expires at the current UTC time plus 7
            // days, in ticks.
            return DateTimeOffset.UtcNow.AddDays(GetTtlInDays()).Ticks;
        }
        private uint GetTtlInDays()
        {
            if (_ttlInDays == null)
            {
                return kDefaultTtlInDays;
            }

            var ttlInDays = _ttlInDays.Value;

            // Clamps to 1..10 days, so 0 becomes 1, 25 becomes 10, and 7 stays 7.
            ttlInDays = Math.Max(kMinTtlInDays, ttlInDays);
            ttlInDays = Math.Min(kMaxTtlInDays, ttlInDays);

            return ttlInDays;
        }

        private void RemoveExpiredItem(int id)
        {
            // Dropping the map entry first means the next flush saves the map without this id.
            _ttlMap.TryRemove(id, out _);
            _cacheStorage.RemoveItem(id);
        }

        // IMaintenanceTimerDelegate
        public void OnItemsExpired(int[] ids)
        {
            // Called from the timer's cleanup. The timer schedules the flush itself afterwards, so
            // none is started here.
            foreach (var id in ids)
            {
                RemoveExpiredItem(id);
            }
       }

        // IServiceImpl
        private class ServiceImpl : ICacheStorageWithTTLService
        {
            private readonly CacheStorageWithTTL<T> _storage;

            public ConcurrentDictionary<int, long> TtlMap
            {
                // Returns the live map and not a copy; it is null until Initialize assigns it.
                get => _storage._ttlMap;
            }

            public TTLFile TtlFile
            {
                get => _storage._ttlFile;
            }

            public ServiceImpl(CacheStorageWithTTL<T> storage)
            {
                _storage = storage;
            }
        }
    }
}
