namespace Dratavo.AddonService.DataModels.Client
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SaveSyncSnapshotContract 
    {
        /// <summary>The id of the instance.</summary>
        [JsonProperty("instanceId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int InstanceId { get; set; }

        /// <summary>A list of addons that were found.</summary>
        [JsonProperty("addons", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public List<SyncedAddon> Addons { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static SaveSyncSnapshotContract FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<SaveSyncSnapshotContract>(data);
        }
    }
}
