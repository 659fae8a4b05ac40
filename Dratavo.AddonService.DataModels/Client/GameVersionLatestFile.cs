namespace Dratavo.AddonService.DataModels.Client
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class GameVersionLatestFile 
    {
        /// <summary>The game version this file is relevant for</summary>
        [JsonProperty("gameVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string GameVersion { get; set; }

        /// <summary>The Project File ID</summary>
        [JsonProperty("projectFileId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int ProjectFileId { get; set; }

        /// <summary>The Project File Name</summary>
        [JsonProperty("projectFileName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ProjectFileName { get; set; }

        /// <summary>The file type</summary>
        [JsonProperty("fileType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ProjectFileReleaseType FileType { get; set; }

        /// <summary>Used to filter the `GameVersion` by flavor.</summary>
        [JsonProperty("gameVersionFlavor", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string GameVersionFlavor { get; set; }

        /// <summary>The mod loader type</summary>
        [JsonProperty("modLoader", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ModLoaderType ModLoader { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static GameVersionLatestFile FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<GameVersionLatestFile>(data);
        }
    }
}
