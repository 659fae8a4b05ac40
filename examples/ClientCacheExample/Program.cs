using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dratavo.AddonService.DataModels.Client;
using Dratavo.ClientCache;

// Stores a few addons in a ClientCache in the folder named on the command line,
// then reads them back by id from a new cache opened on the same folder.
internal static class Program
{
    private static void Main(string[] args)
    {
        var configurations = new ClientCache<Addon>.Configurations
        {
            FolderInfo = new FolderInfo { RadiumDataPath = args[0], CacheName = "addons" }
        };

        var cache = ClientCache<Addon>.Create(configurations, addon => addon.Id);
        cache.SetItems(new List<Addon>
        {
            NewAddon(1, "Deadly Boss Mods", 11, "MysticalOS", "Omega"),
            NewAddon(2, "Details! Damage Meter", 22, "Terciob"),
            NewAddon(3, "WeakAuras", 33, "Stanzilla", "Rivers", "emptyrivers")
        });

        // the storage and its time-to-live file are written 50 ms after a change
        Thread.Sleep(500);

        var reopened = ClientCache<Addon>.Create(configurations, addon => addon.Id);
        foreach (var addon in reopened.GetItems(new[] { 1, 2, 3 }))
        {
            Console.WriteLine($"{addon.Id}: {addon.Name} by {addon.AuthorList}, default file {addon.DefaultFile?.Id}");
        }
    }

    private static Addon NewAddon(int id, string name, int fileId, params string[] authors)
    {
        return new Addon
        {
            Id = id,
            Name = name,
            DefaultFileId = fileId,
            LatestFiles = new List<AddonFile> { new AddonFile { Id = fileId - 1 }, new AddonFile { Id = fileId } },
            Authors = Array.ConvertAll(authors, author => new AddonAuthor { Name = author }).ToList(),
            Categories = new List<AddonCategory>()
        };
    }
}
