namespace Dratavo.AddonService.DataModels.Client
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class JoinSyncGroupContract 
    {
        /// <summary>The id of the instance.</summary>
        [JsonProperty("instanceId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int InstanceId { get; set; }

        [JsonProperty("computerName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ComputerName { get; set; }

        [JsonProperty("instanceGuid", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string InstanceGuid { get; set; }

        /// <summary>The label for this game instance</summary>
        [JsonProperty("instanceLabel", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string InstanceLabel { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static JoinSyncGroupContract FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<JoinSyncGroupContract>(data);
        }
    }
}
