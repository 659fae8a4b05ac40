namespace Dratavo.AddonService.DataModels.Client
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class MinecraftModLoaderIndex 
    {
        /// <summary>The versions internal name</summary>
        [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>The minecraft game version that this mod loader targets</summary>
        [JsonProperty("gameVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string GameVersion { get; set; }

        /// <summary>Specifies that the version is the latest build for the associated game version</summary>
        [JsonProperty("latest", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool Latest { get; set; }

        /// <summary>Specifies that the version is the recommended build for the associated game version</summary>
        [JsonProperty("recommended", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool Recommended { get; set; }

        /// <summary>Date this version was updated</summary>
        [JsonProperty("dateModified", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTime DateModified { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static MinecraftModLoaderIndex FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<MinecraftModLoaderIndex>(data);
        }
    }
}
