/*
 * Holds a success flag and a message, both set by the constructor and written to JSON as "success"
 * and "message".
 */
using Newtonsoft.Json;

namespace Dratavo.Plugin.Models {
    public class CallbackResult {

        public CallbackResult(bool success, string message) {
            Success = success;
            Message = message;
        }

        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
