/*
 * Method-call request serialized with type "method", a numeric id and an args array. The static
 * MessageType exposes the type string without needing an instance.
 */
using Newtonsoft.Json;

namespace Dratavo.Plugin.Host.Protocol {
    
    public class ExecuteMethodMessage : MessageBase {

        public override string Type => MessageType();
        
        public static string MessageType() => "method";
        
        [JsonProperty("id")]
        public int Id { get; set; }
        
        [JsonProperty("args")]
        public object[] Args { get; set; }
    }
}
