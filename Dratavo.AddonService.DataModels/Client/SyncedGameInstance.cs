namespace Dratavo.AddonService.DataModels.Client
{
    using System = global::System;
    
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SyncedGameInstance
    {
        [Newtonsoft.Json.JsonProperty("instanceId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int InstanceId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("instanceName", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public string InstanceName { get; set; }
    
        [Newtonsoft.Json.JsonProperty("lastBackupFingerprint", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long LastBackupFingerprint { get; set; }
    
        [Newtonsoft.Json.JsonProperty("lastBackupScreenWidth", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long LastBackupScreenWidth { get; set; }
    
        [Newtonsoft.Json.JsonProperty("lastBackupScreenHeight", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public long LastBackupScreenHeight { get; set; }
    
        [Newtonsoft.Json.JsonProperty("lastBackupDate", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime LastBackupDate { get; set; }
    
        [Newtonsoft.Json.JsonProperty("gameId", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public int GameId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("computers", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<SyncedComputer> Computers { get; set; }
    
        [Newtonsoft.Json.JsonProperty("addons", Required=Newtonsoft.Json.Required.Default, NullValueHandling=Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<SyncedAddon> Addons { get; set; }
    
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static SyncedGameInstance FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<SyncedGameInstance>(data);
        }
    }
}

#pragma warning restore  1591
