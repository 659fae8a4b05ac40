namespace Dratavo.AddonService.DataModels.Client
{
    using System = global::System;
    
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SyncedComputer
    {
        [Newtonsoft.Json.JsonProperty("computerId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int ComputerId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("computerName", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ComputerName { get; set; }
    
        [Newtonsoft.Json.JsonProperty("instanceGuid", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InstanceGuid { get; set; }
    
        [Newtonsoft.Json.JsonProperty("instanceLabel", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InstanceLabel { get; set; }
        
        public string DisplayLabel
        {
            get
            {
                return ComputerName + " - " + InstanceLabel;
            }
        }
        
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static SyncedComputer FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<SyncedComputer>(data);
        }
    }
}

#pragma warning restore  1591
