namespace Dratavo.AddonService.DataModels.Client
{
    using System.Linq;
    using System;
    using Dratavo.AddonService.DataModels;
    
    
    /// <summary>
    /// Represents a generic addon
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class Addon
    {
        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }

        public string FullDescription { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("authors", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<AddonAuthor> Authors { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("attachments", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<AddonAttachment> Attachments { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("websiteUrl", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string WebsiteUrl { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("gameId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int GameId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("summary", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Summary { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("defaultFileId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int DefaultFileId { get; set; }

        public System.Collections.Generic.Dictionary<int, AddonFile> Files { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("downloadCount", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double DownloadCount { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("latestFiles", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<AddonFile> LatestFiles { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("categories", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<AddonCategory> Categories { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("status", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ProjectStatus Status { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("primaryCategoryId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int PrimaryCategoryId { get; set; }

        public GameSectionPackageMapPackageType PackageType
        {
            get
            {
                if (CategorySection == null)
                {
                    return GameSectionPackageMapPackageType.Folder;
                }
                return CategorySection.PackageType;
            }
        }

        public AddonAttachment DefaultAttachment
        {
            get
            {
                return this.Attachments?.FirstOrDefault((_) => _.IsDefault);
            }
        }
        
        [Newtonsoft.Json.JsonPropertyAttribute("categorySection", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CategorySection CategorySection { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("slug", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Slug { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("gameVersionLatestFiles", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<GameVersionLatestFile> GameVersionLatestFiles { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("isFeatured", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsFeatured { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("popularityScore", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public double PopularityScore { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("gamePopularityRank", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int GamePopularityRank { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("primaryLanguage", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PrimaryLanguage { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("gameSlug", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GameSlug { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("gameName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string GameName { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("portalName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PortalName { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("dateModified", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime DateModified { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("dateCreated", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime DateCreated { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("dateReleased", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime DateReleased { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("isAvailable", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsAvailable { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("isExperiemental", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsExperiemental { get; set; }

        public string PrimaryAuthorName
        {
            get
            {
                return this.PrimaryAuthor?.Name;
            }
        }

        public Dratavo.AddonService.DataModels.Client.AddonAuthor PrimaryAuthor
        {
            get
            {
                return this.Authors?.FirstOrDefault();
            }
        }

        public string AuthorList
        {
            get
            {
                return String.Join(", ", this.Authors?.Select((author) => author.Name).ToArray() ?? Array.Empty<string>());
            }
        }

        public Dratavo.AddonService.DataModels.Client.AddonAuthor[] NonPrimaryAuthors
        {
            get
            {
                return this.Authors?.Skip(1).ToArray() ?? Array.Empty<AddonAuthor>();
            }
        }

        public Dratavo.AddonService.DataModels.Client.AddonFile DefaultFile
        {
            get
            {
                return this.LatestFiles?.FirstOrDefault((_) => _.Id == DefaultFileId) ?? this.LatestFiles?.FirstOrDefault();
            }

        }

        public Dratavo.AddonService.DataModels.Client.AddonCategory PrimaryCategory
        {
            get
            {
                return this.Categories?.FirstOrDefault((c) => c.CategoryId == PrimaryCategoryId);
            }
        }

        public string CategoryList
        {
            get
            {
                return String.Join(", ", this.Categories?.Select((cat) => cat.Name).ToArray() ?? Array.Empty<string>());
            }
        }

        public System.DateTime CacheDate { get; set; }

        public bool IsCacheExpired
        {
            get
            {
                return this.CacheDate.AddMinutes(10) < System.DateTime.UtcNow;
            }
        }

        public System.DateTime FilesCacheDate { get; set; }

        public bool IsFilesCacheExpired
        {
            get
            {
                return this.FilesCacheDate.AddMinutes(10) < System.DateTime.UtcNow;
            }
        }

        public System.DateTime DescriptionCacheDate { get; set; }

        public bool IsDescriptionCacheExpired
        {
            get
            {
                return this.DescriptionCacheDate.AddMinutes(10) < System.DateTime.UtcNow;
            }
        }
        
        public static Dratavo.AddonService.DataModels.Client.Addon Empty = new Addon
        {
            Id = 0,
            GameVersionLatestFiles = new System.Collections.Generic.List<Dratavo.AddonService.DataModels.Client.GameVersionLatestFile>(),
            Attachments = new System.Collections.Generic.List<Dratavo.AddonService.DataModels.Client.AddonAttachment>(),
            IsAvailable = false,
            Status = ProjectStatus.Approved,
            LatestFiles = new System.Collections.Generic.List<Dratavo.AddonService.DataModels.Client.AddonFile>(),
            Categories = new System.Collections.Generic.List<Dratavo.AddonService.DataModels.Client.AddonCategory>(),
            Authors = new System.Collections.Generic.List<Dratavo.AddonService.DataModels.Client.AddonAuthor>(),
            CategorySection = new Dratavo.AddonService.DataModels.Client.CategorySection(),
        };
        
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static Addon FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Addon>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class AddonAttachment
    {
        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("projectId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int ProjectId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("description", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("isDefault", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool IsDefault { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("thumbnailUrl", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ThumbnailUrl { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("title", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Title { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("url", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Url { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("status", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public AttachmentStatus Status { get; set; }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static AddonAttachment FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<AddonAttachment>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class AddonAuthor
    {
        [Newtonsoft.Json.JsonPropertyAttribute("name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("url", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Url { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("projectId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int ProjectId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("id", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int Id { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("projectTitleId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ProjectTitleId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("projectTitleTitle", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ProjectTitleTitle { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("userId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int UserId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("twitchId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? TwitchId { get; set; }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static AddonAuthor FromJson(string data)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<AddonAuthor>(data);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "9.13.17.0 (Newtonsoft.Json v11.0.0.0)")]
    public class AddonCategory
    {
        [Newtonsoft.Json.JsonPropertyAttribute("categoryId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int CategoryId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("name", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("url", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Url { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("avatarUrl", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string AvatarUrl { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("parentId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? ParentId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("rootId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? RootId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("projectId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int ProjectId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("avatarId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? AvatarId { get; set; }
        
        [Newtonsoft.Json.JsonPropertyAttribute("gameId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int GameId { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static AddonCategory FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<AddonCategory>(data);
        }
    }
}
