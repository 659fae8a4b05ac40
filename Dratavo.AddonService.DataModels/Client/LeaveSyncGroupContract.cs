namespace Dratavo.AddonService.DataModels.Client
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class LeaveSyncGroupContract 
    {
        /// <summary>The id of the instance.</summary>
        [JsonProperty("instanceId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int InstanceId { get; set; }

        /// <summary>The id of the computer leaving the group.</summary>
        [JsonProperty("computerId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int ComputerId { get; set; }

        [JsonProperty("instanceGuid", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string InstanceGuid { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static LeaveSyncGroupContract FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<LeaveSyncGroupContract>(data);
        }
    }
}
