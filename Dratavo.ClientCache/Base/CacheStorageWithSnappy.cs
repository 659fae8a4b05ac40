/*
 * Stores objects of type T in a CacheStorage as Snappy-compressed JSON. SetItem serializes the
 * object to JSON, encodes it as UTF-16 with Encoding.Unicode, compresses it and passes the bytes
 * down; GetItem reverses these steps. Any failure while reading, including a missing id, gives
 * null. Failures while compressing or storing are logged, so callers see misses rather than
 * exceptions. Removal and disposal pass straight through.
 */
using System;
using Snappy.Sharp;
using Dratavo.Logging;
using Newtonsoft.Json;
using System.Text;

namespace Dratavo.ClientCache.Base
{
    internal class CacheStorageWithSnappy<T> : ICacheStorage where T : class
    {
        // private vars
        private readonly LogCategory _logger;

        // members
        private readonly CacheStorage _cacheStorage;

        // public interface
        public string Path
        {
            get => _cacheStorage?.Path;
        }

        public long Count
        {
            get
            {
                if (_cacheStorage == null)
                {
                    return 0;
                }

                return _cacheStorage.Count;
            }
        }


        public CacheStorageWithSnappy(FolderInfo folderInfo)
        {
            _logger = new LogCategory(GetType().Name);

            _cacheStorage = new CacheStorage(folderInfo);
            Initialize();
        }

        // accessors
        public T GetItem(int id)
        {
            string jsonString = null;
            try
            {
                var compressedData   = _cacheStorage.GetItem(id);
                var uncompressedData = Snappy.Sharp.Snappy.Uncompress(compressedData);
                // Must match the Encoding.Unicode used in SetItem, or the stored bytes would
                // decode to different text.
                jsonString = System.Text.Encoding.Unicode.GetString(uncompressedData);
            }
            catch
            {
                // The bare catch treats missing data and data that can't be decompressed or
                // decoded the same way: as a miss.
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<T>(jsonString);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void SetItem(int id, T item)
        {
            // Serialization sits outside the try, so exceptions from JsonConvert reach the caller
            // instead of being logged.
            var itemString = JsonConvert.SerializeObject(item);
            try
            {
                var compressedData = Snappy.Sharp.Snappy.Compress(Encoding.Unicode.GetBytes(itemString));
                // CacheStorage skips the write when these compressed bytes equal the ones already
                // stored.
                _cacheStorage.SetItem(id, compressedData);
            } catch (Exception e)
            {
                _logger.Error($"Failed setting id: {id}", e);
            }
        }

        public void RemoveItem(int id)
        {
            _cacheStorage.RemoveItem(id);
        }

        public void Dispose()
        {
            _cacheStorage.Dispose();
        }

        // private interface
        private void Initialize()
        {
            var count = _cacheStorage.Count;
            return;
        }
    }
}
