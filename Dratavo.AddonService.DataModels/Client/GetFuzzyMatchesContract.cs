namespace Dratavo.AddonService.DataModels.Client
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class GetFuzzyMatchesContract 
    {
        /// <summary>GameId of the game these files are for</summary>
        [JsonProperty("gameId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int GameId { get; set; }

        /// <summary>List of all the fingerprints to fuzzy match against</summary>
        [JsonProperty("fingerprints", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public List<FolderFingerprint> Fingerprints { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static GetFuzzyMatchesContract FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<GetFuzzyMatchesContract>(data);
        }
    }
}
