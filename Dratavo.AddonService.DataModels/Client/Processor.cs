namespace Dratavo.AddonService.DataModels.Client
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class Processor 
    {
        /// <summary>The jar to run</summary>
        [JsonProperty("jar", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Jar { get; set; }

        /// <summary>Classpath for running the jar</summary>
        [JsonProperty("classpath", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Classpath { get; set; }

        /// <summary>Arguments passed into this processor</summary>
        [JsonProperty("args", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Args { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static Processor FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<Processor>(data);
        }
    }
}
