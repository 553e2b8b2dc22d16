using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace QuadeDor
{
    /// <summary>
    /// Each slot is four bytes at offset index * 4, holding a card id in big-endian order; an
    /// all-zero slot counts as free, so id 0 cannot be stored as a card.
    /// </summary>
    internal class CardStorage
    {
        private uint _lastSearchedIndex = 0;
        private string _devId;
        private string _devType;
        private uint _cardLimit;

        private FileStream _storageStream;

        internal ushort LimitIndex { get; private set; }

        private string getStoreFilePath()
        {
            return $@"{Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)}\GateStore({_devType},{_devId}).cdb";
        }

        private void reInitStorage()
        {
            if (_storageStream != null)
            {
                _storageStream.Close();
                _storageStream = null;
            }
            string filepath = getStoreFilePath();
            if (File.Exists(filepath))
                File.Delete(filepath);
            // The file was deleted just above, so this always creates a new file.
            _storageStream = File.Open(getStoreFilePath(), FileMode.OpenOrCreate, FileAccess.ReadWrite);
            // The shift gives the byte size, four bytes per slot, and fills the file with free
            // slots.
            _storageStream.Write(new byte[_cardLimit << 2], 0, (int)(_cardLimit << 2));
            _storageStream.Flush();
            _storageStream.Position = 0;
            _lastSearchedIndex = 0;
        }

        /// <summary> Removes card int general mem space by given index </summary>
        /// <param name="uintellectId">Card UIntellectId to remove index by</param>
        public void RemoveCardSpace(uint uintellectId)
        {
            if (TryGetCardIndexById(uintellectId, out uint spaceIndex))
            {
                _storageStream.Position = spaceIndex << 2;
                _storageStream.Write(new byte[sizeof(int)], 0, sizeof(int));
                _storageStream.Flush();
                // A slot below the saved search point may now be free, so the next free-slot
                // search starts again from slot zero.
                _lastSearchedIndex = 0;
            }
        }

        /// <summary> Find card memory storage free place for new card from storage first </summary>
        /// <returns>First free storage memory space index</returns>
        public bool TryGetFreeCardSpace(out uint spaceIndex)
        {
            // We suppose that we already have last searched address and no more free place before it because to frequent remove not implemented
            _storageStream.Position = _lastSearchedIndex << 2;
            var bytesBuffer = new byte[sizeof(int)];
            // Search for the card space first to the end of file
            while (_storageStream.Read(bytesBuffer, 0, sizeof(int)) == sizeof(int))
            {
                if (bytesBuffer.All(x => x == 0))
                {
                    // Position has just moved past the slot read, so one is subtracted: after
                    // reading the slot at offset 12, Position is 16 and the index is 16 / 4 - 1 =
                    // 3.
                    spaceIndex = (uint)(_storageStream.Position >> 2) - 1;
                    // The next search resumes at this slot, so it is found again until something
                    // writes to it; slots freed below it are only found again after removal or
                    // reinit resets this to zero.
                    _lastSearchedIndex = spaceIndex;
                    return true;
                }
            }
            spaceIndex = 0;
            return false;
        }

        /// <summary>
        /// Constructs card storage
        /// </summary>
        /// <param name="deviceId">Device unit-id in host system</param>
        /// <param name="devType">Device type in host system</param>
        public CardStorage(string deviceId, string devType, uint cardLimit)
        {
            _devId = deviceId;
            _devType = devType;
            _cardLimit = cardLimit;
            LimitIndex = 0;
            _lastSearchedIndex = 0;
            // Find or create storage file
            string filepath = getStoreFilePath();
            // A missing or empty file is rebuilt as _cardLimit zeroed slots, e.g. a limit of 1000
            // gives a 4000-byte file.
            if (!File.Exists(filepath) || new FileInfo(filepath).Length == 0)
            {
                reInitStorage();
                return;
            }
            _storageStream = File.Open(filepath, FileMode.Open, FileAccess.ReadWrite);
            // Find limit card index
            var bytesBuffer = new byte[sizeof(int)];
            // Scans backwards from the last slot, so LimitIndex becomes one past the highest
            // non-zero slot; the read has already advanced Position, so Position / 4 is that
            // count.
            for (long i = _storageStream.Length - sizeof(int); i >= 0; i -= sizeof(int))
            {
                _storageStream.Position = i;
                _storageStream.Read(bytesBuffer, 0, sizeof(int));
                if (bytesBuffer.Any(x => x != 0))
                {
                    // If every slot is zero, the loop ends without a match and LimitIndex stays
                    // zero.
                    LimitIndex = (ushort)(_storageStream.Position >> 2);
                    break;
                }
            }
            _storageStream.Position = 0;
        }

        /// <summary> Removes user storage file </summary>
        public void RemoveStorage()
        {
            CloseStorage();
            File.Delete(getStoreFilePath());
        }

        /// <summary> Closes storage </summary>
        public void CloseStorage()
        {
            if (_storageStream != null)
            {
                _storageStream.Close();
                _storageStream = null;
            }
        }

        /// <summary> Gets stored in memory card uintellect ID </summary>
        /// <param name="spaceIndex">Memory index</param>
        /// <returns>Card UIntellect ID</returns>
        public uint GetCardSpace(uint spaceIndex)
        {
            if (spaceIndex >= _cardLimit)
            {
                return 0;
            }
            _storageStream.Position = spaceIndex << 2;
            var spaceValue = new byte[sizeof(int)];
            _storageStream.Read(spaceValue, 0, sizeof(int));
            // Bytes are combined most significant first, matching the reversed little-endian bytes
            // written by SetCardSpace.
            return (uint)((spaceValue[0] << 24) + (spaceValue[1] << 16) + (spaceValue[2] << 8) + spaceValue[3]);
        }
        /// <summary> Stores card uintellect ID by given index </summary>
        /// <param name="uintellectId">Card UIntellect ID</param>
        /// <param name="spaceIndex">Memory index</param>
        public void SetCardSpace(uint uintellectId, uint spaceIndex)
        {
            if (spaceIndex >= _cardLimit)
            {
                throw new InvalidOperationException("Storage. User address limitation");
            }
            _storageStream.Position = spaceIndex << 2;
            // BitConverter gives the platform byte order; it is reversed here so the file is
            // big-endian on little-endian hosts, matching the readers.
            var uintellectIdBytes = BitConverter.GetBytes(uintellectId).Reverse().ToArray();
            _storageStream.Write(uintellectIdBytes, 0, uintellectIdBytes.Length);
            _storageStream.Flush();
            // LimitIndex only grows here; clearing a slot does not lower it.
            if (spaceIndex >= LimitIndex)
                LimitIndex = (ushort)(spaceIndex + 1);
        }

        /// <summary> Cleans users in storage from }{ </summary>
        public void CleanCardSpaces()
        {
            reInitStorage();
        }

        /// <summary> Finds card storage index by card uintellect id</summary>
        /// <param name="uintellectId">Card UIntellect ID</param>
        /// <param name="spaceIndex">First found space for given uintellectId</param>
        /// <returns>True if card found in storage. Otherwise returns false</returns>
        public bool TryGetCardIndexById(uint uintellectId, out uint spaceIndex)
        {
            spaceIndex = 0xffffffff;
            // Zero is refused because it marks a free slot and would match the first empty one.
            if (uintellectId > uint.MaxValue || uintellectId == 0) return false;
            _storageStream.Position = 0;
            var uullectIdBufferBytes = new byte[sizeof(int)];
            while (_storageStream.Read(uullectIdBufferBytes, 0, sizeof(int)) == sizeof(int))
            {
                // Every lookup is a linear scan from the file start, so cost grows with the number
                // of slots.
                if ((uint)((uullectIdBufferBytes[0] << 24) + (uullectIdBufferBytes[1] << 16) + (uullectIdBufferBytes[2] << 8) + uullectIdBufferBytes[3]) == uintellectId)
                {
                    spaceIndex = (uint)(_storageStream.Position >> 2) - 1;
                    return true;
                }
            }
            return false;
        }
    }
}
