/*
 * Wraps a DataTanker B+tree key-value store of int ids to byte arrays, which CacheStorageManager
 * opens for one cache folder. A write is skipped when the stored bytes already match. Writes and
 * removes are both dropped once the manager reports the folder as marked for deletion; reads are
 * not guarded by that mark. The store calls back into this object on flush exceptions. After five
 * of them the folder is marked, and the manager deletes it the next time it opens the store.
 */
using System;
using System.Collections.Generic;
using DataTanker;
using DataTanker.Settings;
using Dratavo.Logging;

namespace Dratavo.ClientCache.Base
{
    /// <summary>
    /// Shared read-only shape: folder path and item count, implemented by both CacheStorage and
    /// CacheStorageWithSnappy.
    /// </summary>
    internal interface ICacheStorage
    {
        string Path { get; }
        long Count { get; }
    }
}

namespace Dratavo.ClientCache.Base
{
    internal class CacheStorage : ICacheStorage, IStorageDelegate, IDisposable
    {
        // consts
        static private readonly uint kMaxStorageExceptionsForDeletion = 5;

        // private vars
        private readonly LogCategory _logger;
        private readonly string      _cacheName;

        // members
        private readonly CacheStorageManager _cacheStorageManager;
        private readonly IBPlusTreeKeyValueStorage<ComparableKeyOf<int>, ValueOf<byte[]>> _storage;
        /// <summary>
        /// Counts flush exceptions since construction and is never reset, so the limit is five
        /// failures over the object's lifetime, not five in a row.
        /// </summary>
        private          int                                                              _storageExceptionCounter = 0;

        // public interface
        public string Path
        {
            // CacheStorageWithTTL uses this path as the folder where it keeps its ttl file.
            get => _storage?.Path;
        }

        public long Count
        {
            get
            {
                if (_storage == null)
                {
                    return 0;
                }

                return _storage.Count();
            }
        }

        public CacheStorage(FolderInfo folderInfo)
        {
            _logger = new LogCategory(GetType().Name);

            _cacheStorageManager = new CacheStorageManager(folderInfo);
            // Opening may first delete the folder if it was marked or its page map grew too large,
            // so the store can come back empty.
            _storage        = _cacheStorageManager.CreateOrOpenStorageFolder();
            // Registers this instance so that OnFlushException receives the store's flush
            // failures.
            _storage.SetDelegate(this);
            
            _cacheName      = folderInfo.CacheName;
            _logger.Info($"Opened {_cacheName} cache with {_storage.Count()} items");

        }

        public void Dispose()
        {
            if (_storage == null)
            {
                return;
            }

            // Flushes before disposing so that pending writes reach disk.
            _storage.Flush();
            _storage.Dispose();
        }

        public byte[] GetItem(int id)
        {
            return _storage.Get(id);
        }

        public void SetItem(int id, byte[] data)
        {
            try
            {
                // Returns early when the folder is marked for deletion or when the new bytes equal
                // the stored ones.
                if (!ShouldSetItem(id, data))
                {
                    return;
                }

                _storage.Remove(id);
                _storage.Set(id, data);
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so a failed write leaves the item uncached
                // while the caller carries on.
                _logger.Error($"Failed setting id: {id}", e);
            }
        }

        public void RemoveItem(int id)
        {
            // A marked folder is deleted on the next open anyway, so removing entries from it has
            // no lasting effect.
            if (_cacheStorageManager.IsMarkedForDeletion)
            {
                return;
            }

            try
            {
                _storage.Remove(id);
            }
            catch (Exception e)
            {

                _logger.Error($"Failed removing id: {id}", e);
            }
        }

        // private interface
        private bool ShouldSetItem(int id, byte[] data)
        {
            if (_cacheStorageManager.IsMarkedForDeletion)
            {
                return false;
            }

            // A null result means there is no entry for this id, so the write goes ahead.
            var item = GetItem(id);

            if (item == null)
            {
                return true;
            }

            if (AreByteArraysEqual(data, item))
            {
                // if its the same, no need to save it again
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares lengths first, then byte by byte; for example [1,2] against [1,2,3] fails on
        /// length alone.
        /// </summary>
        private bool AreByteArraysEqual(byte[] first, byte[] second)
        {
            if (first.Length != second.Length)
            {
                return false;
            }

            for (int i = 0; i < second.Length; ++i)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }

            return true;
        }

        #region IStorageDelegate
        public void OnFlushException(Exception ex)
        {
            // Once marking has succeeded, later exceptions are ignored and no longer counted or
            // logged.
            if (_cacheStorageManager.IsMarkedForDeletion)
            {
                return;
            }
            
            _storageExceptionCounter++;
            // On the fifth call the counter reaches 5 and the folder is marked. If writing the
            // marker fails, the flag stays false, so every later exception tries again.
            if (_storageExceptionCounter >= kMaxStorageExceptionsForDeletion)
            {
                _logger.Error($"Reached max cache ({_cacheName}) exceptions, marking it", ex);
                _cacheStorageManager.MarkStorageForDeletion();
            }
            else
            {
                _logger.Error($"Storage storage ({_cacheName}) exception!", ex);
            }
        }
        #endregion
    }
}
