/*
 * Persists the id-to-expiry map as a binary file named ttl in the cache folder. The file holds a
 * 32-byte SHA-256 hash followed by the data; each entry is a 4-byte id and an 8-byte expiry in
 * ticks, in BitConverter byte order. Save builds the data in memory, hashes it and rewrites the
 * whole file. Load checks the length and hash and throws on a mismatch, then rebuilds the map,
 * ignoring any trailing bytes shorter than one entry. A missing file raises FileNotFoundException,
 * which CacheStorageWithTTL treats as an empty map.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Dratavo.Logging;

namespace Dratavo.ClientCache.TTL
{
    public class TTLFile
    {
        // vars
        private readonly LogCategory _logger;
        private readonly FileInfo _fileInfo;
        private static readonly string kTTLFilename = "ttl";
        private static readonly int kSHA256HashSizeInBytes = 32;
        private static readonly int kKeyBinarySize = sizeof(Int32);
        private static readonly int kTtlBinarySize = sizeof(Int64);

        // public interface
        public TTLFile(string cacheFolder)
        {
            _logger = new LogCategory(GetType().Name);
            _fileInfo = new FileInfo(Path.Combine(cacheFolder, kTTLFilename));
        }

        public ConcurrentDictionary<int, long> Load()
        {
            if (!_fileInfo.Exists)
            {
                throw new FileNotFoundException("ttl file doesn't exist");
            }

            using (var fileReader = new BinaryReader(new FileStream(_fileInfo.FullName, FileMode.Open)))
            {
                var data     = GetDataAndValidate(fileReader);
                return DataToTtlMap(data);
            }
        }

        public void Save(ConcurrentDictionary<int, long> ttlMap)
        {
            // The initial capacity is Count times 12 bytes; for example, 3 entries give 36.
            var memBuf          = new MemoryStream(CalcTtlMapDataBufferLength(ttlMap));
            var memBufIn        = new BinaryWriter(memBuf);
            FillDataBuffer(ttlMap, memBufIn);
            memBufIn.Flush();
            WriteTtlFile(memBuf);

            memBuf.Dispose();
            memBufIn.Dispose();
        }

        private byte[] GetDataAndValidate(BinaryReader binaryReader)
        {
            // For example, a 68-byte file leaves 36 data bytes, which is 3 entries; a file shorter
            // than 32 bytes is rejected.
            var dataLength = binaryReader.BaseStream.Length - kSHA256HashSizeInBytes;
            if (dataLength < 0)
            {
                throw new Exception("ttl invalid - length");
            }

            var fileHash       = binaryReader.ReadBytes(kSHA256HashSizeInBytes);
            var fileData       = binaryReader.ReadBytes((int) dataLength);
            // The hash is recomputed over the data bytes only, matching how WriteTtlFile hashes
            // the buffer it writes after the hash.
            var generatedHash  = GetSha256(fileData);
            var isHashValid    = AreHashesEqual(fileHash, generatedHash);
            if (!isHashValid)
            {
                throw new Exception("ttl invalid - hash");
            }

            return fileData;
        }

        private bool AreHashesEqual(byte[] firstHash, byte[] secondHash)
        {
            // Both arrays here are 32 bytes: one read from the file, one computed by SHA-256.
            for(int i = 0; i < firstHash.Length; ++i)
            {
                if (firstHash[i] != secondHash[i])
                {
                    return false;
                }
            }
            return true;
        }

        private static ConcurrentDictionary<int, long> DataToTtlMap(byte[] data)
        {
            var ttlTable = new ConcurrentDictionary<int, long>();

            var offset = 0;
            var kvSize = kKeyBinarySize + kTtlBinarySize;

            // For example, with 40 data bytes, entries are read at offsets 0, 12 and 24; at offset
            // 36, 36+12 > 40 stops the loop and the last 4 bytes are ignored.
            while (offset + kvSize <= data.Length)
            {
                //get id
                var id = BitConverter.ToInt32(data, offset);
                offset += kKeyBinarySize;

                //get ttl
                var ttl = BitConverter.ToInt64(data, offset);
                offset += kTtlBinarySize;

                // A repeated id keeps the later entry's value.
                ttlTable.AddOrUpdate(id, ttl, (x, y) => ttl);
            }

            return ttlTable;
        }

        private static int CalcTtlMapDataBufferLength(ConcurrentDictionary<int, long> ttlMap)
        {
            return ttlMap.Count * kKeyBinarySize + ttlMap.Count * kTtlBinarySize;
        }

        private static void FillDataBuffer(ConcurrentDictionary<int, long> ttlMap, BinaryWriter buffWriter)
        {
            foreach (var kvp in ttlMap)
            {
                var idBytes = BitConverter.GetBytes(kvp.Key);
                var ttlBytes = BitConverter.GetBytes(kvp.Value);
                buffWriter.Write(idBytes);
                buffWriter.Write(ttlBytes);
            }
        }

        private void WriteTtlFile(MemoryStream memBuf)
        {
            // GetBuffer returns the stream's underlying array, not a copy; the hash and the
            // written data come from that same array.
            var hash = GetSha256(memBuf.GetBuffer());
            // FileMode.Create truncates any existing file, so each save replaces the whole file.
            using (var fileWriter = new BinaryWriter(new FileStream(_fileInfo.FullName, FileMode.Create)))
            {
                fileWriter.Write(hash);
                fileWriter.Write(memBuf.GetBuffer());
                fileWriter.Flush();
            }
        }

        private byte[] GetSha256(byte[] buffer)
        {
            using (var sha256 = SHA256.Create())
            {
                // SHA-256 yields 32 bytes, the size GetDataAndValidate expects at the start of the
                // file.
                return sha256.ComputeHash(buffer);
            }
        }
    }
}
