namespace Dratavo.AddonService.DataModels.Client
{
    using Newtonsoft.Json;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class AddonFile
    {
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class CategorySection
    {
        [JsonProperty("packageType", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public GameSectionPackageMapPackageType PackageType { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class FolderFingerprint
    {
    }
}
