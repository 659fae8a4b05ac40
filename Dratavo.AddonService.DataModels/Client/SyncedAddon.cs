namespace Dratavo.AddonService.DataModels.Client
{
    using System = global::System;
    
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SyncedAddon
    {
        [Newtonsoft.Json.JsonProperty("addonId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int AddonId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("fileId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int FileId { get; set; }
    
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static SyncedAddon FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<SyncedAddon>(data);
        }
    }
}

#pragma warning restore  1591
