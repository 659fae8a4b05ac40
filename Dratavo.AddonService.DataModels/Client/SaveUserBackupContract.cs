namespace Dratavo.AddonService.DataModels.Client
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SaveUserBackupContract 
    {
        /// <summary>The instance we are associated with</summary>
        [JsonProperty("instanceId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int InstanceId { get; set; }

        /// <summary>The fingerprint of the backup.</summary>
        [JsonProperty("fingerprint", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public long Fingerprint { get; set; }

        /// <summary>The screen width</summary>
        [JsonProperty("screenWidth", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int ScreenWidth { get; set; }

        /// <summary>The screen height.</summary>
        [JsonProperty("screenHeight", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int ScreenHeight { get; set; }

        /// <summary>The backup file.</summary>
        [JsonProperty("fileBytes", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public byte[] FileBytes { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static SaveUserBackupContract FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<SaveUserBackupContract>(data);
        }
    }
}
