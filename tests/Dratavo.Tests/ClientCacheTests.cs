/*
 * Tests ClientCache<Addon> in a temporary folder named per test instance, which Dispose deletes
 * afterwards. Most tests write through one cache, wait out the delayed write to disk, then check
 * what a new cache on the same folder finds: stored items, expired items dropped through the ttl
 * file, a storage rebuilt on a deletion mark or oversized page map, and the TTL file's hash check.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dratavo.AddonService.DataModels.Client;
using Dratavo.ClientCache;
using Dratavo.ClientCache.TTL;
using Xunit;

namespace Dratavo.Tests
{
    public class ClientCacheTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "dratavo-tests-" + Guid.NewGuid());

        /// <summary>
        /// The tests place files in this folder by hand to steer what the next Open finds.
        /// </summary>
        private string StorageFolder => Path.Combine(_folder, "cache", "addons");

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        /// <summary>
        /// Only null falls back to the test folder, so an empty string reaches Create unchanged, as
        /// the missing-name test needs.
        /// </summary>
        private ClientCache<Addon> Open(string dataPath = null, string cacheName = "addons")
        {
            var configurations = new ClientCache<Addon>.Configurations
            {
                FolderInfo = new FolderInfo { RadiumDataPath = dataPath ?? _folder, CacheName = cacheName }
            };
            return ClientCache<Addon>.Create(configurations, addon => addon.Id);
        }

        private static Addon NewAddon(int id)
        {
            return new Addon
            {
                Id = id,
                Name = $"Addon {id}",
                Authors = new List<AddonAuthor> { new AddonAuthor { Name = "Author" } },
                Categories = new List<AddonCategory>(),
                LatestFiles = new List<AddonFile> { new AddonFile { Id = id * 10 } }
            };
        }

        // the storage and the ttl file are written 50 ms after a change
        private static Task Flushed()
        {
            // A full second leaves ample margin, so the write has happened before the test reads
            // files or reopens.
            return Task.Delay(1000);
        }

        [Fact]
        public async Task ItemsComeBackFromANewCacheOnTheSameFolder()
        {
            Open().SetItems(new List<Addon> { NewAddon(1), NewAddon(2) });
            await Flushed();

            var reopened = Open();
            Assert.Equal(NewAddon(2).ToJson(), reopened.GetItem(2).ToJson());
            // GetItems skips ids it does not hold, so asking for 1, 2 and 3 yields only 1 and 2.
            Assert.Equal(new[] { 1, 2 }, reopened.GetItems(new[] { 1, 2, 3 }).Select(addon => addon.Id));
            Assert.Null(reopened.GetItem(3));
        }

        [Fact]
        public void CreateWithoutACacheNameOrDataPathReturnsNull()
        {
            Assert.Null(Open(cacheName: ""));
            Assert.Null(Open(dataPath: ""));
        }

        [Fact]
        public async Task AnItemWhoseTimeToLiveHasPassedIsRemovedFromTheStorage()
        {
            Open().SetItems(new List<Addon> { NewAddon(1), NewAddon(2) });
            await Flushed();
            var ttlMap = new ConcurrentDictionary<int, long>();
            // Expiry ticks: item 1 expired a minute ago, item 2 lives another day.
            ttlMap[1] = DateTimeOffset.UtcNow.AddMinutes(-1).Ticks;
            ttlMap[2] = DateTimeOffset.UtcNow.AddDays(1).Ticks;
            new TTLFile(StorageFolder).Save(ttlMap);

            var reopened = Open();
            Assert.Null(reopened.GetItem(1));
            // Item 1 is already hidden on reopening, and after this wait it is also gone from the
            // stored data, so a third cache misses it too.
            await Flushed();

            Assert.Null(Open().GetItem(1));
            Assert.NotNull(Open().GetItem(2));
        }

        [Fact]
        public async Task DisposingTheCacheWritesItsStorageAndStopsItsAutoFlush()
        {
            var cache = Open();
            cache.SetItems(new List<Addon> { NewAddon(1) });
            cache.Dispose();
            Assert.NotNull(Open().GetItem(1));

            // With the storage file removed after Dispose, a flush timer still armed would
            // recreate it during the wait.
            File.Delete(Path.Combine(StorageFolder, "storage"));
            await Flushed();
            Assert.False(File.Exists(Path.Combine(StorageFolder, "storage")));
        }

        [Fact]
        public async Task AStorageMarkedForDeletionOrWithAHugePageMapIsMadeAfresh()
        {
            // The first pass leaves an empty deletion mark, the second a 2 MiB page map; either
            // must make the next Open drop the item and remove that file.
            foreach (var (file, size) in new[] { ("cf_del_mark", 0), ("pagemap", 2 * 1024 * 1024) })
            {
                Open().SetItems(new List<Addon> { NewAddon(1) });
                await Flushed();
                File.WriteAllBytes(Path.Combine(StorageFolder, file), new byte[size]);

                var reopened = Open();
                Assert.Null(reopened.GetItem(1));
                Assert.False(File.Exists(Path.Combine(StorageFolder, file)));
            }
        }

        [Fact]
        public void ATtlFileLoadsBackItsMapAndRefusesDataNotMatchingItsHash()
        {
            Directory.CreateDirectory(_folder);
            var ttlFile = new TTLFile(_folder);
            var ttlMap = new ConcurrentDictionary<int, long>();
            ttlMap[1] = 100;
            ttlMap[2] = 200;
            ttlFile.Save(ttlMap);
            Assert.Equal(ttlMap.OrderBy(kv => kv.Key), ttlFile.Load().OrderBy(kv => kv.Key));

            var path = Path.Combine(_folder, "ttl");
            var bytes = File.ReadAllBytes(path);
            // Flipping every bit of the last byte must make Load throw with the hash message.
            bytes[bytes.Length - 1] ^= 0xFF;
            File.WriteAllBytes(path, bytes);
            Assert.Equal("ttl invalid - hash", Assert.Throws<Exception>(() => ttlFile.Load()).Message);
        }
    }
}
