/*
 * Checks the Addon data model and the Maven coordinate parsing of MavenPackageStringBase. One test
 * runs an addon through ToJson and FromJson, one reads the values an addon derives from its lists,
 * and one parses coordinates with and without a tag and an extension.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dratavo.AddonService.DataModels.Client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dratavo.Tests
{
    public class DataModelsTests
    {
        /// <summary>
        /// The base class needs a LibPath; IMPLIED_EXTENSION serves as the extension when a
        /// coordinate names none, which the asm case shows to be jar.
        /// </summary>
        private class LibraryPackage : MavenPackageStringBase
        {
            public LibraryPackage(string packageName) : base(packageName, IMPLIED_EXTENSION)
            {
            }

            public override string LibPath => "libraries";
        }

        private static Addon NewAddon()
        {
            return new Addon
            {
                Id = 5,
                Name = "WeakAuras",
                DefaultFileId = 2,
                Authors = new List<AddonAuthor> { new AddonAuthor { Name = "Stanzilla" }, new AddonAuthor { Name = "Rivers" }, new AddonAuthor { Name = "Buds" } },
                LatestFiles = new List<AddonFile> { new AddonFile { Id = 1 }, new AddonFile { Id = 2 } },
                Categories = new List<AddonCategory> { new AddonCategory { CategoryId = 3, Name = "Combat" }, new AddonCategory { CategoryId = 4, Name = "Raid" } },
                GameVersionLatestFiles = new List<GameVersionLatestFile> { new GameVersionLatestFile { GameVersion = "1.15.0", ProjectFileId = 2, ModLoader = ModLoaderType.Forge } }
            };
        }

        [Fact]
        public void AnAddonGoesThroughJsonKeepingItsNamesAndValues()
        {
            var addon = NewAddon();

            var json = JObject.Parse(addon.ToJson());
            Assert.Equal("WeakAuras", (string)json["name"]);
            Assert.Equal("Rivers", (string)json["authors"][1]["name"]);
            Assert.Equal(2, (int)json["latestFiles"][1]["id"]);
            Assert.Equal("1.15.0", (string)json["gameVersionLatestFiles"][0]["gameVersion"]);

            var back = Addon.FromJson(addon.ToJson());
            Assert.Equal(ModLoaderType.Forge, back.GameVersionLatestFiles[0].ModLoader);
            // Serializing the copy gives the original's text, so nothing ToJson writes is lost or
            // changed on the way back.
            Assert.Equal(addon.ToJson(), back.ToJson());
        }

        [Fact]
        public void AnAddonDerivesItsDefaultFileAuthorsCategoriesAndPackageType()
        {
            var addon = NewAddon();

            Assert.Equal(2, addon.DefaultFile.Id);
            // No latest file has id 9, so DefaultFile gives the file with id 1, the first in
            // LatestFiles.
            addon.DefaultFileId = 9;
            Assert.Equal(1, addon.DefaultFile.Id);

            // The first author is the primary one; AuthorList joins all names with ", " and
            // NonPrimaryAuthors keeps the rest in order.
            Assert.Equal("Stanzilla", addon.PrimaryAuthor.Name);
            Assert.Equal("Stanzilla, Rivers, Buds", addon.AuthorList);
            Assert.Equal(new[] { "Rivers", "Buds" }, addon.NonPrimaryAuthors.Select(author => author.Name));
            Assert.Equal("Combat, Raid", addon.CategoryList);

            // Without a CategorySection, PackageType reads as Folder; once a section is set, its
            // value passes through even though 3 is no named member.
            Assert.Equal(GameSectionPackageMapPackageType.Folder, addon.PackageType);
            addon.CategorySection = new CategorySection { PackageType = (GameSectionPackageMapPackageType)3 };
            Assert.Equal((GameSectionPackageMapPackageType)3, addon.PackageType);
        }

        [Fact]
        public void AMavenCoordinateIsReadWithAndWithoutTagAndExtension()
        {
            // The coordinate splits into group, name, version, tag and extension; FileName joins
            // name, version and tag with hyphens and adds the extension, and RelativeUrlString is
            // the group with dots as slashes, then name, version and FileName.
            var forge = new LibraryPackage("net.minecraftforge:forge:1.12.2-14.23.5.2847:universal@zip");
            Assert.Equal(
                new[] { "net.minecraftforge", "forge", "1.12.2-14.23.5.2847", "universal", "zip", "forge-1.12.2-14.23.5.2847-universal.zip" },
                new[] { forge.Package, forge.Name, forge.Version, forge.Tag, forge.Extension, forge.FileName });
            Assert.Equal("net/minecraftforge/forge/1.12.2-14.23.5.2847/forge-1.12.2-14.23.5.2847-universal.zip", forge.RelativeUrlString);

            var asm = new LibraryPackage("org.ow2.asm:asm-all:5.2");
            Assert.Equal(
                new[] { "org.ow2.asm", "asm-all", "5.2", null, "jar", "asm-all-5.2.jar" },
                new[] { asm.Package, asm.Name, asm.Version, asm.Tag, asm.Extension, asm.FileName });
            Assert.Equal("org/ow2/asm/asm-all/5.2/asm-all-5.2.jar", asm.RelativeUrlString);
            // FullPath is LibPath joined with FileName alone, without the group path.
            Assert.Equal(Path.Combine("libraries", "asm-all-5.2.jar"), asm.FullPath);

            // an explicit "@jar" names the implied extension
            Assert.Equal("org/ow2/asm/asm-all/5.2/asm-all-5.2.jar", new LibraryPackage("org.ow2.asm:asm-all:5.2@jar").RelativeUrlString);
            // With a tag, "natives" becomes the hyphenated suffix after the version.
            Assert.Equal("lwjgl-2.9.4-natives.jar", new LibraryPackage("org.lwjgl:lwjgl:2.9.4:natives@jar").FileName);
        }
    }
}
