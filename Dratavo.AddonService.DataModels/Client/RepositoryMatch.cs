namespace Dratavo.AddonService.DataModels.Client
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class RepositoryMatch 
    {
        /// <summary>Repository id</summary>
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>Project's latest files</summary>
        [JsonProperty("latestFiles", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public List<AddonFile> LatestFiles { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static RepositoryMatch FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<RepositoryMatch>(data);
        }
    }
}
