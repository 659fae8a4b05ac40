// Replacement for DataTanker, the B+tree key-value store that Dratavo.ClientCache is built on; no package registry serves it.
// Written from its callers in Dratavo.ClientCache, with only the members they call: the keys and values are held in order in memory
// and persist in one file inside the storage folder, written by Flush and by an auto-flush AutoFlushTimeout after a change.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using DataTanker.Settings;
using DataTanker.Utils;

namespace DataTanker.Settings
{
    public enum PageSize
    {
        Size16kb = 16384
    }

    public class BPlusTreeStorageSettings
    {
        public TimeSpan AutoFlushTimeout { get; set; }
        public int MaxEmptyPages { get; set; }
        public PageSize PageSize { get; set; }

        /// <summary>
        /// Default ignores maxKeySize and leaves MaxEmptyPages at zero, and this stub never reads
        /// MaxEmptyPages or PageSize, whereas the DataTanker library lays its B+tree out in pages
        /// of that size.
        /// </summary>
        public static BPlusTreeStorageSettings Default(int maxKeySize)
        {
            return new BPlusTreeStorageSettings
            {
                AutoFlushTimeout = TimeSpan.FromMilliseconds(100),
                PageSize = PageSize.Size16kb
            };
        }
    }
}

namespace DataTanker.Utils
{
    public class TimerHelper : IDisposable
    {
        readonly System.Threading.Timer _timer;

        public event EventHandler Elapsed;

        public TimerHelper()
        {
            _timer = new System.Threading.Timer(_ => Elapsed?.Invoke(this, EventArgs.Empty));
        }

        // (re-)arms the timer to fire once after dueTime
        public void Start(TimeSpan dueTime)
        {
            _timer.Change(dueTime, System.Threading.Timeout.InfiniteTimeSpan);
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}

namespace DataTanker
{
    public interface IStorageDelegate
    {
        void OnFlushException(Exception ex);
    }

    public class ComparableKeyOf<T> where T : IComparable
    {
        public T Value { get; }

        public ComparableKeyOf(T value)
        {
            Value = value;
        }

        public static implicit operator ComparableKeyOf<T>(T value) => new ComparableKeyOf<T>(value);
    }

    public class ValueOf<T>
    {
        public T Value { get; }

        public ValueOf(T value)
        {
            Value = value;
        }

        public static implicit operator ValueOf<T>(T value) => value == null ? null : new ValueOf<T>(value);

        public static implicit operator T(ValueOf<T> value) => value is null ? default(T) : value.Value;
    }

    public interface IBPlusTreeKeyValueStorage<TKey, TValue> : IDisposable
    {
        string Path { get; }
        void OpenOrCreate(string path);
        long Count();
        TValue Get(TKey key);
        void Set(TKey key, TValue value);
        void Remove(TKey key);
        void Flush();
        void SetDelegate(IStorageDelegate storageDelegate);
    }

    public class StorageFactory
    {
        public IBPlusTreeKeyValueStorage<ComparableKeyOf<TKey>, ValueOf<TValue>> CreateBPlusTreeStorage<TKey, TValue>(BPlusTreeStorageSettings settings)
            where TKey : IComparable
        {
            return new BPlusTreeKeyValueStorage<TKey, TValue>(settings);
        }
    }

    internal class BPlusTreeKeyValueStorage<TKey, TValue> : IBPlusTreeKeyValueStorage<ComparableKeyOf<TKey>, ValueOf<TValue>>
        where TKey : IComparable
    {
        const string kStorageFile = "storage";

        readonly object _lock = new object();
        readonly SortedDictionary<TKey, TValue> _items = new SortedDictionary<TKey, TValue>();
        readonly BPlusTreeStorageSettings _settings;
        readonly TimerHelper _autoFlushTimer = new TimerHelper();
        IStorageDelegate _delegate;

        public string Path { get; private set; }

        public BPlusTreeKeyValueStorage(BPlusTreeStorageSettings settings)
        {
            _settings = settings;
            _autoFlushTimer.Elapsed += (timer, e) =>
            {
                try
                {
                    Flush();
                }
                catch (Exception ex)
                {
                    _delegate?.OnFlushException(ex);
                }
            };
        }

        public void OpenOrCreate(string path)
        {
            Directory.CreateDirectory(path);
            Path = path;
            var file = System.IO.Path.Combine(path, kStorageFile);
            if (!File.Exists(file))
            {
                return;
            }

            lock (_lock)
            {
                using (var reader = new BinaryReader(File.OpenRead(file), Encoding.UTF8))
                {
                    var count = reader.ReadInt32();
                    for (var i = 0; i < count; i++)
                    {
                        var key = (TKey)Convert.ChangeType(reader.ReadString(), typeof(TKey), CultureInfo.InvariantCulture);
                        _items[key] = FromBytes(reader.ReadBytes(reader.ReadInt32()));
                    }
                }
            }
        }

        public long Count()
        {
            lock (_lock)
            {
                return _items.Count;
            }
        }

        public ValueOf<TValue> Get(ComparableKeyOf<TKey> key)
        {
            lock (_lock)
            {
                return _items.TryGetValue(key.Value, out var value) ? new ValueOf<TValue>(value) : null;
            }
        }

        public void Set(ComparableKeyOf<TKey> key, ValueOf<TValue> value)
        {
            lock (_lock)
            {
                _items[key.Value] = value;
            }
            _autoFlushTimer.Start(_settings.AutoFlushTimeout);
        }

        public void Remove(ComparableKeyOf<TKey> key)
        {
            lock (_lock)
            {
                _items.Remove(key.Value);
            }
            _autoFlushTimer.Start(_settings.AutoFlushTimeout);
        }

        public void Flush()
        {
            lock (_lock)
            {
                using (var writer = new BinaryWriter(File.Create(System.IO.Path.Combine(Path, kStorageFile)), Encoding.UTF8))
                {
                    writer.Write(_items.Count);
                    foreach (var item in _items)
                    {
                        var data = ToBytes(item.Value);
                        writer.Write(Convert.ToString(item.Key, CultureInfo.InvariantCulture));
                        writer.Write(data.Length);
                        writer.Write(data);
                    }
                }
            }
        }

        public void SetDelegate(IStorageDelegate storageDelegate)
        {
            _delegate = storageDelegate;
        }

        public void Dispose()
        {
            _autoFlushTimer.Dispose();
        }

        // the callers store byte[] values
        static byte[] ToBytes(TValue value)
        {
            return (byte[])(object)value;
        }

        static TValue FromBytes(byte[] data)
        {
            return (TValue)(object)data;
        }
    }
}
