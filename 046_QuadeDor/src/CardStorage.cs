/*
 * Keeps a fixed table of card slots in a file beside the running assembly, with one file per
 * device type and id. Each slot is four bytes holding a big-endian card id, and a zero slot counts
 * as free. The constructor opens the file, or creates it zero-filled with room for cardLimit
 * slots. The other methods then seek the one shared stream to slot index times four before each
 * read or write. After CloseStorage or RemoveStorage the stream is null, so the object cannot be
 * used again.
 */
using System;
using System.IO;
using System.Reflection;
using System.Linq;

namespace QuadeDor
{
    internal class CardStorage
    {
        /// <summary>
        /// Slot where TryGetFreeCardSpace resumes scanning; it is reset to zero whenever a slot may
        /// have been freed.
        /// </summary>
        private uint _lastSearchedIndex;
        private string _devId;
        private string _devType;
        private uint _cardLimit;
        private FileStream _storageStream;

        private string getStoreFilePath()
        {
            return String.Format("{0}\\Glx2Store({1},{2}).cdb",
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), _devType, _devId);
        }

        private void reInitStorage()
        {
            if (_storageStream != null)
            {
                _storageStream.Close();
                _storageStream = null;
            }
            var path = getStoreFilePath();
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            _storageStream = File.Open(getStoreFilePath(), FileMode.OpenOrCreate, FileAccess.ReadWrite);
            // Zero-fills the whole table so every slot starts free; a limit of 1000, for example,
            // writes 4000 bytes.
            _storageStream.Write(new byte[_cardLimit << 2], 0, (int)(_cardLimit << 2));
            _storageStream.Flush();
            _storageStream.Position = 0;
            _lastSearchedIndex = 0;
        }

        public void RemoveCardSpace(uint uintellectId)
        {
            uint spaceIndex;
            if (TryGetCardIndexById(uintellectId, out spaceIndex))
            {
                _storageStream.Position = spaceIndex<<2;
                _storageStream.Write(new byte[4], 0, 4);
                _storageStream.Flush();
                // The freed slot may lie before the resume point, so the next free-slot scan
                // starts from the beginning.
                _lastSearchedIndex = 0;
            }
        }

        public bool TryGetFreeCardSpace(out uint spaceIndex)
        {
            _storageStream.Position = _lastSearchedIndex << 2;
            var buffer = new byte[4];
            while (_storageStream.Read(buffer, 0, 4) == 4)
            {
                if (!buffer.All(x => x == 0))
                {
                    continue;
                }
                // Read has already moved past the matching slot: a match at bytes 8 to 11 leaves
                // Position at 12, giving index 12 / 4 - 1 = 2.
                spaceIndex = (uint)((_storageStream.Position >> 2) - 1);
                // The hint points at the found slot itself, so the same slot is offered again
                // until something is written there.
                _lastSearchedIndex = spaceIndex;
                return true;
            }
            spaceIndex = 0;
            return false;
        }

        public CardStorage(String deviceId, String devType, uint cardLimit)
        {
            _devId = deviceId;
            _devType = devType;
            _cardLimit = cardLimit;
            _lastSearchedIndex = 0;
            var path = getStoreFilePath();
            // An empty file is treated like a missing one and rebuilt.
            if (!File.Exists(path) || (new FileInfo(path)).Length == 0)
            {
                reInitStorage();
                return;
            }
            _storageStream = File.Open(path, FileMode.Open, FileAccess.ReadWrite);
        }

        public void RemoveStorage()
        {
            CloseStorage();
            File.Delete(getStoreFilePath());
        }

        public void CloseStorage()
        {
            if (_storageStream != null)
            {
                _storageStream.Close();
                _storageStream = null;
            }
        }

        public uint GetCardSpace(uint spaceIndex)
        {
            if (spaceIndex >= _cardLimit)
            {
                return 0;
            }
            _storageStream.Position = spaceIndex << 2;
            var buffer = new byte[4];
            _storageStream.Read(buffer, 0, 4);
            // Decodes big-endian, so bytes 00 00 01 02 give 258.
            return unchecked((uint)((buffer[0] << 24) + (buffer[1] << 16) + (buffer[2] << 8) + buffer[3]));
        }

        public void SetCardSpace(uint uintellectId, uint spaceIndex)
        {
            if (spaceIndex >= _cardLimit)
            {
                throw new InvalidOperationException("Storage. User address limitation");
            }
            _storageStream.Position = spaceIndex << 2;
            // BitConverter uses machine byte order, so on a little-endian machine reversing gives
            // the big-endian layout that GetCardSpace reads.
            _storageStream.Write(BitConverter.GetBytes(uintellectId).Reverse().ToArray(), 0, 4);
            _storageStream.Flush();
        }

        public void CleanCardSpaces()
        {
            reInitStorage();
        }

        public bool TryGetCardIndexById(uint uintellectId, out uint spaceIndex)
        {
            spaceIndex = UInt32.MaxValue;
            // Zero marks a free slot, so it is never looked up as an id.
            if (uintellectId > UInt32.MaxValue || uintellectId == 0)
            {
                return false;
            }
            _storageStream.Position = 0;
            var buffer = new byte[4];
            while (_storageStream.Read(buffer, 0, 4) == 4)
            {
                if (unchecked((uint)((buffer[0] << 24) + (buffer[1] << 16) + (buffer[2] << 8) + buffer[3])) != uintellectId)
                {
                    continue;
                }
                spaceIndex = (uint)((_storageStream.Position >> 2) - 1);
                return true;
            }
            return false;
        }
    }
}
