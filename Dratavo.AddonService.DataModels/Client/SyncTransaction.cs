namespace Dratavo.AddonService.DataModels.Client
{
    using System = global::System;
    
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SyncTransaction
    {
        [Newtonsoft.Json.JsonProperty("type", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public SyncTransactionType Type { get; set; }
    
        [Newtonsoft.Json.JsonProperty("addonId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int AddonId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("fileId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int FileId { get; set; }
    
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static SyncTransaction FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<SyncTransaction>(data);
        }
        
        public SyncTransaction(SyncTransactionType type, int addonID, int fileID)
        {
            Type = type;
            AddonId = addonID;
            FileId = fileID;
        }
    }
}

#pragma warning restore  1591
