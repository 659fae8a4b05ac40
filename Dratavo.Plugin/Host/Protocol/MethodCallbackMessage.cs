/*
 * Reply message serialized with type "callback", a numeric "id" and an arbitrary value under the
 * lowercase "result" key.
 */
using Newtonsoft.Json;

namespace Dratavo.Plugin.Host.Protocol {
    public class MethodCallbackMessage : MessageBase {
        
        public override string Type => "callback";
        
        [JsonProperty("id")]
        public int Id { get; set; }
        
        [JsonProperty("result")]
        public object result { get; set; }
    }
}
