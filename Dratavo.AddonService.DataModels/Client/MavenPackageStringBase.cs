/*
 * Parses a Maven coordinate of the form package:name:version[:tag][@extension] into its parts,
 * then builds from them the repository-relative download path and the local file name. Subclasses
 * supply LibPath, the local root that FullPath joins with that file name. When the constructor is
 * given a base URL, it lists that URL first and the shared mirrors after it in AllBaseUrls, and
 * GetAbsoluteUrl resolves RelativeUrl against whichever base the caller picks.
 */
namespace Dratavo.AddonService.DataModels.Client
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;


    [Obfuscation(ApplyToMembers = true)]
    public abstract class MavenPackageStringBase
    {
        public const string IMPLIED_EXTENSION = "jar";

        public static readonly Uri[] LibraryMirrors =
        {
            new Uri("https://modloaders.cdn.example/maven/"),
            new Uri("https://repo1.maven.org/maven2/"),
            new Uri("http://files.mincraftforge.com/maven/"),
            new Uri("https://libraries.minecraft.net/")
        };

        
        public abstract string LibPath { get; }

        public string Package { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string Tag { get; set; }
        public string Extension { get; set; }
        public string PackageName { get; set; }
        public string FileName { get; set; }
        public Uri RelativeUrl { get; set; }
        public string RelativeUrlString { get; set; }
        public Uri PrimaryBaseUrl { get; set; }
        public Uri[] AllBaseUrls { get; set; }
        public string FullPath => Path.Combine(LibPath, GetFileName());
        public string RelativeFullPath => string.Format(Path.Combine(LibPath, GetFileName()), ".");

            
        public override string ToString()
        {
            // Rebuilds the coordinate. The extension is left out when it is null or the implied
            // jar, so "a.b:lib:1.0@jar" comes back as "a.b:lib:1.0".
            return Package + ":" + Name + ":" + Version + (Tag == null ? string.Empty : ":" + Tag) + ((Extension == null || Extension == IMPLIED_EXTENSION) ? string.Empty : "@" + Extension);
        }
            
        public string GetFileName()
        {
            return string.Format(Name + "-" + Version + (Tag == null ? string.Empty : "-" + Tag) + "." + Extension);
        }
            
        public Uri GetAbsoluteUrl(Uri baseUrl)
        {
            return new Uri(baseUrl, RelativeUrl);
        }
            
        /// <summary>
        /// Passes a null URL, so PrimaryBaseUrl and AllBaseUrls stay null.
        /// </summary>
        public MavenPackageStringBase(string packageName, string extension = IMPLIED_EXTENSION) : this(packageName, null, extension)
        {
        }

        public MavenPackageStringBase(string packageName, Uri url = null, string extension = IMPLIED_EXTENSION)
        {
            // Needs at least three colon-separated parts; fewer throw on the index. Example:
            // "net.ex:lib:1.2:natives@zip" gives Tag "natives", Extension "zip" and the path
            // "net/ex/lib/1.2/lib-1.2-natives.zip".
            var components = packageName.Split(':');
            PackageName = packageName;
            // An "@" suffix in the string wins over the extension argument.
            Extension = packageName.Contains("@") ? packageName.Substring(packageName.LastIndexOf('@') + 1) : extension;
            Package = components[0];
            Name = components[1];
            Version = components[2].Split('@')[0];
            // The "@" suffix is stripped from whichever part comes last, either the version or the
            // tag.
            Tag = components.Length <= 3 ? null : components[3].Split('@')[0];
            RelativeUrlString = Package.Replace('.', '/') + "/" + Name + "/" + Version + "/" + Name + "-" + Version + (Tag == null ? "" : "-" + Tag) + "." + Extension;
            RelativeUrl = new Uri(RelativeUrlString, UriKind.Relative);
                
            if (Extension != null)
            {
                FileName = GetFileName();
            }
                
            if (url != null)
            {
                PrimaryBaseUrl = url;
                    
                // The caller's URL comes first, so it is tried before the mirrors when AllBaseUrls
                // is walked in order.
                List<Uri> allBases = new List<Uri>() { PrimaryBaseUrl };
                allBases.AddRange(LibraryMirrors);
                AllBaseUrls = allBases.ToArray();
            }
        }
    }
}
