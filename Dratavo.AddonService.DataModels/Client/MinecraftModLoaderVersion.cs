namespace Dratavo.AddonService.DataModels.Client
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class MinecraftModLoaderVersion 
    {
        /// <summary>Unique identifier</summary>
        [JsonProperty("id", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>[gameVersionId]-value</summary>
        [JsonProperty("gameVersionId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int GameVersionId { get; set; }

        /// <summary>The MinecraftId -> [id]-value</summary>
        [JsonProperty("minecraftGameVersionId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int MinecraftGameVersionId { get; set; }

        /// <summary>The version number for the mod loader (14.9.9.3052 or 4.6.480-1.8.9-w1.2.27)</summary>
        [JsonProperty("forgeVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string ForgeVersion { get; set; }

        /// <summary>The versions internal name</summary>
        [JsonProperty("name", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        /// <summary>ModLoaderType value</summary>
        [JsonProperty("type", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ModLoaderType Type { get; set; }

        /// <summary>The download url for the version</summary>
        [JsonProperty("downloadUrl", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string DownloadUrl { get; set; }

        /// <summary>The file name of the version</summary>
        [JsonProperty("filename", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string Filename { get; set; }

        /// <summary>ModLoaderInstallMethod values</summary>
        [JsonProperty("installMethod", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ModLoaderInstallMethod InstallMethod { get; set; }

        /// <summary>Specifies that the version is the latest build for the associated game version</summary>
        [JsonProperty("latest", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool Latest { get; set; }

        /// <summary>Specifies that the version is the recommended build for the associated game version</summary>
        [JsonProperty("recommended", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool Recommended { get; set; }

        /// <summary>Specifies that the version is approved</summary>
        [JsonProperty("approved", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool Approved { get; set; }

        /// <summary>Date this version was modified</summary>
        [JsonProperty("dateModified", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public System.DateTime DateModified { get; set; }

        /// <summary>The maven version string</summary>
        [JsonProperty("mavenVersionString", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string MavenVersionString { get; set; }

        /// <summary>The version json</summary>
        [JsonProperty("versionJson", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string VersionJson { get; set; }

        /// <summary>Library install location</summary>
        [JsonProperty("librariesInstallLocation", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string LibrariesInstallLocation { get; set; }

        /// <summary>Vanilla Minecraft version</summary>
        [JsonProperty("minecraftVersion", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string MinecraftVersion { get; set; }

        /// <summary>List of files to be created within the minecraft folder</summary>
        [JsonProperty("additionalFilesJson", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string AdditionalFilesJson { get; set; }

        /// <summary>[id]-value</summary>
        [JsonProperty("modLoaderGameVersionId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int ModLoaderGameVersionId { get; set; }

        /// <summary>[id]-value</summary>
        [JsonProperty("modLoaderGameVersionTypeId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int ModLoaderGameVersionTypeId { get; set; }

        /// <summary>[gameVersionStatus]-value</summary>
        [JsonProperty("modLoaderGameVersionStatus", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public GameVersionStatus ModLoaderGameVersionStatus { get; set; }

        /// <summary>[gameVersionTypeStatus]-value</summary>
        [JsonProperty("modLoaderGameVersionTypeStatus", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public GameVersionTypeStatus ModLoaderGameVersionTypeStatus { get; set; }

        /// <summary>[id]-value</summary>
        [JsonProperty("mcGameVersionId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int McGameVersionId { get; set; }

        /// <summary>[gameVersionTypeId]-value</summary>
        [JsonProperty("mcGameVersionTypeId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public int McGameVersionTypeId { get; set; }

        /// <summary>[gameVersionStatus]-value</summary>
        [JsonProperty("mcGameVersionStatus", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public GameVersionStatus McGameVersionStatus { get; set; }

        /// <summary>[gameVersionTypeStatus]-value</summary>
        [JsonProperty("mcGameVersionTypeStatus", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public GameVersionTypeStatus McGameVersionTypeStatus { get; set; }

        /// <summary>The install profile json</summary>
        [JsonProperty("installProfileJson", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string InstallProfileJson { get; set; }


        public string ToJson() 
        {
            return JsonConvert.SerializeObject(this);
        }

        public static MinecraftModLoaderVersion FromJson(string data) 
        {
            return JsonConvert.DeserializeObject<MinecraftModLoaderVersion>(data);
        }
    }
}
