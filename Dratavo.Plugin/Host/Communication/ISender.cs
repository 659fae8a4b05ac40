/*
 * Outgoing channel for JSON messages, either blocking or with a callback that reports success.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Dratavo.Plugin.Host.Communication {
    public interface ISender {
        void Send(JObject message);
        void SendAsync(JObject message, Action<bool> completed);
    }
}
