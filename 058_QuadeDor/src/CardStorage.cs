/*
 * Keeps a file of _cardLimit four-byte big-endian slots, mapping a space index to an id. A zero
 * slot counts as free. The constructor opens an existing non-empty file, or otherwise creates a
 * zero-filled one. reInitStorage deletes and recreates the file. TryGetFreeCardSpace scans forward
 * from a remembered hint, and RemoveCardSpace resets that hint to zero. The stream stays open
 * between calls until CloseStorage or RemoveStorage.
 */
using System;
using System.IO;
using System.Linq;

namespace QuadeDor
{
    internal class CardStorage
    {
        private readonly FileInfo _fi;
        private readonly uint _cardLimit;
        private uint _lastSearchedIndex;
        private FileStream _storageStream;

        internal CardStorage(String storeFile, uint cardLimit)
        {
            _cardLimit = cardLimit;
            _fi = new FileInfo(storeFile);
            // A missing or empty file is created fresh. An existing file is opened as is, with its
            // slots kept.
            if (!_fi.Exists || _fi.Length == 0)
            {
                reInitStorage();
                return;
            }
            _storageStream = _fi.Open(FileMode.Open, FileAccess.ReadWrite);
        }

        private void reInitStorage()
        {
            if (_storageStream != null)
            {
                _storageStream.Close();
                _storageStream = null;
            }
            _fi.Delete();
            _storageStream = _fi.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite);
            // The file holds _cardLimit*4 bytes; e.g. a limit of 1000 writes 4000 zero bytes, so
            // every slot starts free.
            _storageStream.Write(new byte[_cardLimit << 2], 0, (int) _cardLimit << 2);
            _storageStream.Flush();
            _storageStream.Position = 0;
            _lastSearchedIndex = 0;
        }

        internal void RemoveCardSpace(uint uintellectId)
        {
            uint spaceIndex;
            if (TryGetCardIndexById(uintellectId, out spaceIndex))
            {
                _storageStream.Position = spaceIndex << 2;
                _storageStream.Write(new byte[4], 0, 4);
                _storageStream.Flush();
                // A slot before the search hint may now be free, so the next free-slot search
                // restarts at zero.
                _lastSearchedIndex = 0;
            }
        }

        internal bool TryGetFreeCardSpace(out uint spaceIndex)
        {
            // The search resumes at the last free slot returned, not after it. Two calls without
            // SetCardSpace in between return the same index.
            _storageStream.Position = _lastSearchedIndex << 2;
            var buffer = new byte[4];
            while (_storageStream.Read(buffer, 0, 4) == 4)
            {
                if (buffer.All(x => x == 0))
                {
                    // Position is now past the slot just read; e.g. after reading slot 5 it is 24,
                    // and 24>>2 = 6, minus 1, gives 5.
                    spaceIndex = (uint)(_storageStream.Position >> 2) - 1;
                    _lastSearchedIndex = spaceIndex;
                    return true;
                }
            }
            spaceIndex = 0;
            return false;
        }

        public void RemoveStorage()
        {
            CloseStorage();
            _fi.Delete();
        }
        
        internal void CloseStorage()
        {
            if (_storageStream != null)
            {
                _storageStream.Close();
                _storageStream = null;
            }
        }

        internal uint GetCardSpace(uint spaceIndex)
        {
            // An index at or above the limit reads as 0, the same value as a free slot.
            if (spaceIndex >= _cardLimit) return 0;

            byte[] add = new byte[4];

            _storageStream.Position = spaceIndex << 2;
            _storageStream.Read(add, 0, add.Length);
            // Reversing the bytes turns the stored big-endian value into a uint on a little-endian
            // host, the inverse of what SetCardSpace writes.
            return BitConverter.ToUInt32(add.Reverse().ToArray(), 0);
        }

        internal void SetCardSpace(uint uintellectId, uint spaceIndex)
        {
            if (spaceIndex >= _cardLimit)
                throw new InvalidOperationException("Storage. User address limitation");

            _storageStream.Position = spaceIndex << 2;
            _storageStream.Write(BitConverter.GetBytes(uintellectId).Reverse().ToArray(), 0, 4);
            _storageStream.Flush();
        }

        internal void CleanCardSpaces()
        {
            reInitStorage();
        }

        internal bool TryGetCardIndexById(uint uintellectId, out uint spaceIndex)
        {
            spaceIndex = uint.MaxValue;
            // Id 0 marks a free slot, so it is never searched for.
            if (uintellectId == 0) return false;

            _storageStream.Position = 0;
            var buffer = new byte[4];
            while (_storageStream.Read(buffer, 0, 4) == 4)
            {
                // Builds a big-endian uint from the four bytes, the same order SetCardSpace
                // writes.
                if ((((uint)buffer[0] << 24) + ((uint)buffer[1] << 16) + ((uint)buffer[2] << 8) + buffer[3]) == uintellectId)
                {
                    spaceIndex = (uint)(_storageStream.Position >> 2) - 1;
                    return true;
                }
            }
            return false;
        }
    }
}
