/*
 * Public entry point. Create checks the folder settings and builds a cache that stores items
 * through CacheStorageWithTTL, which puts Snappy-compressed JSON in a B+tree store. The caller
 * supplies a function that maps an item to its int id; SetItems uses it as the storage key, and
 * GetItem and GetItems look items up by that id. Expired, missing or unreadable items come back as
 * null or are left out of GetItems.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Dratavo.ClientCache.Base;
using Dratavo.ClientCache.TTL;
using Dratavo.Logging;

namespace Dratavo.ClientCache
{
    /// <summary>
    /// The store lives under RadiumDataPath/cache/CacheName, and both values must be non-empty for
    /// Create to succeed.
    /// </summary>
    public class FolderInfo
    {
        public string RadiumDataPath { get; set; }
        public string CacheName      { get; set; }
    }

    public class ClientCache<T> where T : class
    {
        public class Configurations
        {
            public FolderInfo FolderInfo     { get; set; }
            /// <summary>
            /// Null means 7 days. Other values are clamped to 1..10 days when items are stamped, so
            /// 0 becomes 1 and 30 becomes 10.
            /// </summary>
            public uint?      ObjectTTLInDays { get; set; }
        }

        // members
        private readonly CacheStorageWithTTL<T> _cacheStorage;
        private readonly Func<T, int>           _getItemIdFunc;

        // public interface
        // CREATION
        public static ClientCache<T> Create(Configurations configurations, Func<T, int> getItemId)
        {
            // Any failure, including missing names or a null configuration, is logged and Create
            // returns null, so callers must check the result.
            try
            {
                var folderInfo = configurations.FolderInfo;

                if (string.IsNullOrEmpty(folderInfo.CacheName))
                {
                    throw new ArgumentException("Missing CacheName!");
                }

                if (string.IsNullOrEmpty(folderInfo.RadiumDataPath))
                {
                    throw new ArgumentException("Missing RadiumDataPath!");
                }

                return new ClientCache<T>(configurations, getItemId);
            }
            catch (Exception e)
            {
                Logger.Error("Failed to instantiate Storage", e);
            }

            return null;
        }

        // CLEANUP
        public void Dispose()
        {
            if (_cacheStorage == null)
            {
                return;
            }

            _cacheStorage.Dispose();
        }

        // ACCESSORS
        public void SetItems(List<T> items)
        {
            foreach (var item in items)
            {
                // Items that share an id overwrite each other, and the last one in the list wins.
                var id = _getItemIdFunc(item);
                _cacheStorage.SetItem(id, item);
            }
        }

        public T GetItem(int itemId)
        {
            return _cacheStorage.GetItem(itemId);
        }

        public List<T> GetItems(int[] itemIds)
        {
            var items = new List<T>();

            foreach (var itemId in itemIds)
            {
                // Null results are dropped, so the returned list can be shorter than itemIds and
                // its positions need not line up with them.
                var item = GetItem(itemId);

                if (item != null)
                {
                    items.Add(item);
                }
            }

            return items;
        }

        // private interface
        // INITIALIZATIONS
        private ClientCache(Configurations configurations, Func<T, int> getItemId)
        {
            // Construction opens or creates the store, loads the ttl file and starts the
            // maintenance timers.
            _cacheStorage = new CacheStorageWithTTL<T>(configurations.FolderInfo, configurations.ObjectTTLInDays);
            _getItemIdFunc = getItemId;
        }
    }
}
