namespace Dratavo.AddonService.DataModels.Client
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class GameFile 
    {
        /// <summary>The id of the file.</summary>
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>The id of the game this file belongs to.</summary>
        [JsonProperty("gameId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int GameId { get; set; }

        [JsonProperty("isRequired", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool IsRequired { get; set; }

        [JsonProperty("fileName", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string FileName { get; set; }

        [JsonProperty("fileType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public GameFileType FileType { get; set; }

        /// <summary>Platform type info</summary>
        [JsonProperty("platformType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public GamePlatformType PlatformType { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static GameFile FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<GameFile>(data);
        }
    }
}
