/*
 * Event notification message, serialized with type "event" and an arbitrary payload under "data".
 */
using Newtonsoft.Json;

namespace Dratavo.Plugin.Host.Protocol {
    public class EventMessage : MessageBase {

        public override string Type => "event";
        
        [JsonProperty("data")]
        public object Data { get; set; }
    }
}
