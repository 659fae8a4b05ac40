namespace Dratavo.AddonService.DataModels.Client
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class MinecraftGameVersion 
    {
        /// <summary>The MinecraftId -> [id]-value</summary>
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>The MinecraftId -> [gameVersionId]-value.</summary>
        [JsonProperty("gameVersionId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int GameVersionId { get; set; }

        /// <summary>The name of the version; 1.8.8</summary>
        [JsonProperty("versionString", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string VersionString { get; set; }

        /// <summary>The URL to vanilla jar</summary>
        [JsonProperty("jarDownloadUrl", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string JarDownloadUrl { get; set; }

        /// <summary>The URL to vanilla json</summary>
        [JsonProperty("jsonDownloadUrl", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string JsonDownloadUrl { get; set; }

        [JsonProperty("approved", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool Approved { get; set; }

        /// <summary>Date this minecraft version item was modified</summary>
        [JsonProperty("dateModified", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTime DateModified { get; set; }

        /// <summary>GameVersionType Id this item belongs to</summary>
        [JsonProperty("gameVersionTypeId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int GameVersionTypeId { get; set; }

        /// <summary>GameVersionStatus values</summary>
        [JsonProperty("gameVersionStatus", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public GameVersionStatus GameVersionStatus { get; set; }

        /// <summary>GameVersionTypeStatus values</summary>
        [JsonProperty("gameVersionTypeStatus", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public GameVersionTypeStatus GameVersionTypeStatus { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static MinecraftGameVersion FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<MinecraftGameVersion>(data);
        }
    }
}
