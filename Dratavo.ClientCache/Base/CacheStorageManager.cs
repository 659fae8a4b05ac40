/*
 * Finds, checks and opens the DataTanker B+tree store for one cache, kept under
 * RadiumDataPath/cache/CacheName. Before opening, it deletes the whole folder if a deletion marker
 * file exists or if the pagemap file is at least 2 MB. Failures in that cleanup are logged and
 * opening continues. An existing folder that cannot be opened or counted is disposed and deleted,
 * and a new store is created in its place. MarkStorageForDeletion only writes the marker file, so
 * deletion happens on the next CreateOrOpenStorageFolder call; the flag it sets lets callers stop
 * writing in the meantime.
 */
using System;
using System.IO;
using DataTanker;
using DataTanker.Settings;
using Dratavo.Logging;
using DateTimeOffset = System.DateTimeOffset;

namespace Dratavo.ClientCache.Base
{
    internal class CacheStorageManager
    {
        readonly private LogCategory _logger;
        readonly private FolderInfo _folderInfo;
        readonly private BPlusTreeStorageSettings _settings;
        static private readonly string kStorageDeletionFile  = "cf_del_mark";
        static private readonly string kStoragePageMapFile   = "pagemap";
        static private readonly string kCacheFolder          = "cache";
        static private readonly int kMaxPageMapFileSizeInMB  = 2;
        /// <summary>
        /// Set only after the marker file was written successfully, and never cleared for the life
        /// of this object.
        /// </summary>
        private bool _storageMarkedForDeletion;

        public bool IsMarkedForDeletion
        {
            get => _storageMarkedForDeletion;
        }

        // public API
        public CacheStorageManager(FolderInfo folderInfo)
        {
            _logger = new LogCategory(GetType().Name);

            _folderInfo = folderInfo;
            // OpenExistingStorage and CreateNewStorage both use this one settings object.
            _settings = BPlusTreeStorageSettings.Default(4);
            _settings.AutoFlushTimeout = TimeSpan.FromMilliseconds(50);
            _settings.MaxEmptyPages = 25;
            _settings.PageSize = PageSize.Size16kb;
            _storageMarkedForDeletion = false;
        }

        public IBPlusTreeKeyValueStorage<ComparableKeyOf<int>, ValueOf<byte[]>> CreateOrOpenStorageFolder()
        {
            try
            {
                // The marker check runs first; if it removed the folder, the pagemap file is gone
                // and the size check returns early.
                DeleteCorruptedStorage();
                DeleteStorageWithLargePageMap();
            }
            catch (Exception e)
            {
                _logger.Error($"Failed deleting corrupted cache {_folderInfo.CacheName}!", e);
            }
            
            // Null means the folder was absent or failed to open and has been deleted; in both
            // cases a new store is created.
            var existingStorage = OpenExistingStorage();
            if (existingStorage != null)
            {
                return existingStorage;
            }

            return CreateNewStorage();
        }

        public void MarkStorageForDeletion()
        {
            // Repeated calls are no-ops once a marker has been written.
            if (_storageMarkedForDeletion)
            {
                return;
            }

            try
            {
                var deletionFilePath = Path.Combine(GetStorageFolder(), kStorageDeletionFile);
                // Only the file's existence is checked later, in DeleteCorruptedStorage; its
                // content is never read.
                File.WriteAllText(deletionFilePath, "");
                // If the write throws, this line is skipped and the flag stays false, so a later
                // call can try again.
                _storageMarkedForDeletion = true;
            }
            catch (Exception e)
            {
                _logger.Error($"Failed to mark for deletion ({_folderInfo.CacheName})!", e);
            }
        }
        
        // private API
        private void DeleteCorruptedStorage()
        {
            var storageFolder     = GetStorageFolder();
            var deletionFilePath  = Path.Combine(storageFolder, kStorageDeletionFile);

            if (!File.Exists(deletionFilePath))
            {
                return;
            }
            
            Logger.Error($"Storage {_folderInfo.CacheName} marked for deletion, removing it!");
            // Recursive delete removes the data files and the marker together, so the next open
            // starts from an empty folder.
            Directory.Delete(storageFolder, true);
        }
        private void DeleteStorageWithLargePageMap()
        {
            var storageFolder     = GetStorageFolder();

            var pagemapFilePath   = Path.Combine(storageFolder, kStoragePageMapFile);
            var pagemapFile       = new FileInfo(pagemapFilePath);
            if (!pagemapFile.Exists)
            {
                return;
            }

            // The limit is 2 * 1024 * 1024 = 2,097,152 bytes; a file of exactly that size counts
            // as too big.
            var isPageMapTooBig = pagemapFile.Length >= kMaxPageMapFileSizeInMB * 1024 * 1024;
            if (!isPageMapTooBig)
            {
                return;
            }
            
            Logger.Error($"Storage {_folderInfo.CacheName} has a huge pagemap - deleting it!");
            Directory.Delete(storageFolder, true);
        }
        
        private IBPlusTreeKeyValueStorage<ComparableKeyOf<int>, ValueOf<byte[]>> OpenExistingStorage()
        {
            var storageFolder = GetStorageFolder();
            if (!Directory.Exists(storageFolder))
            {
                // folder does not exists yet
                return null;
            }

            IBPlusTreeKeyValueStorage<ComparableKeyOf<int>, ValueOf<byte[]>> storage = null;

            try
            {
                var storageFactory = new StorageFactory();
                storage = storageFactory.CreateBPlusTreeStorage<int, byte[]>(_settings);
                storage.OpenOrCreate(storageFolder);
                // The result is discarded. The call makes a store that opens but cannot be read
                // fail inside this try, so it is handled by the catch below.
                storage.Count();
                return storage;
            }
            catch (Exception e)
            {
                // unable to open storage
                _logger.Error($"Failed to open storage {_folderInfo.CacheName} - creating new one ...", e);
                storage.Dispose();
                // The unreadable folder is removed so that CreateNewStorage starts from nothing.
                Directory.Delete(storageFolder, true);
                return null;
            }
        }

        private IBPlusTreeKeyValueStorage<ComparableKeyOf<int>, ValueOf<byte[]>> CreateNewStorage()
        {
            var storageFolder = GetStorageFolder();

            // ensure path for the data files exist
            Directory.CreateDirectory(storageFolder);

            var storageFactory = new StorageFactory();
            var storage        = storageFactory.CreateBPlusTreeStorage<int, byte[]>(_settings);
            storage.OpenOrCreate(storageFolder);
            return storage;
        }

        private string GetStorageFolder()
        {
            // For example, RadiumDataPath "/data" and CacheName "users" give "/data/cache/users".
            return Path.Combine(_folderInfo.RadiumDataPath, kCacheFolder, _folderInfo.CacheName);
        }
    }
}
