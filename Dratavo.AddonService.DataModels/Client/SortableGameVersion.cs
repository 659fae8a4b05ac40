namespace Dratavo.AddonService.DataModels.Client
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class SortableGameVersion 
    {
        /// <summary>Game version parsed to sortable length format</summary>
        [JsonProperty("gameVersionPadded", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string GameVersionPadded { get; set; }

        /// <summary>Game version actual e.g. 1.16.3</summary>
        [JsonProperty("gameVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string GameVersion { get; set; }

        /// <summary>The release date of the game version.</summary>
        [JsonProperty("gameVersionReleaseDate", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTime GameVersionReleaseDate { get; set; }

        /// <summary>The name of the game version.</summary>
        [JsonProperty("gameVersionName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string GameVersionName { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static SortableGameVersion FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<SortableGameVersion>(data);
        }
    }
}
