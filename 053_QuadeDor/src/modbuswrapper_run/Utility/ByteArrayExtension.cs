/*
 * Reads a big-endian 16-bit value from a byte array, taking the byte at offset as the high byte
 * and the next byte as the low byte.
 */
using System;

namespace QuadeDor.modbuswrapper_run.Utility
{
    static class ByteArrayExtension
    {
        internal static UInt16 ExtractUInt16(this byte[] theArray, int offset)
        {
            if (theArray == null)
            {
                throw new ArgumentNullException("Array is null");
            }
            // Both offset and offset + 1 must be in range, so a 4-byte array allows offsets 0 to
            // 2.
            if (offset < 0 || theArray.Length <= offset + 1)
            {
                throw new ArgumentNullException("Requested index is not valid to extract 'ushort'");
            }
            UInt16 extractedValue = 0;
            extractedValue = theArray[offset++];
            extractedValue <<= 8;
            // Bytes 0x12 then 0x34 give 0x1234.
            extractedValue += theArray[offset];
            return extractedValue;
        }
    }
}
