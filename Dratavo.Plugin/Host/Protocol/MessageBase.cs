/*
 * Common JSON shape for protocol messages: each subclass fixes the "type" string, and all share
 * the "name" field.
 */
using Newtonsoft.Json;

namespace Dratavo.Plugin.Host.Protocol {
    public abstract class MessageBase {
        
        [JsonProperty("type")]
        public abstract string Type { get; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
