/*
 * Reverses the order of bits, bytes, 16-bit words or 32-bit halves inside unsigned integers. The
 * private loops take the unit count as a parameter, and the public overloads fix it to the width
 * of their argument type. Each loop shifts units off the low end of the source and pushes them
 * onto the low end of the result. The first unit read therefore ends up as the most significant
 * one. ReverseOperation calls these helpers for its per-byte, per-word and per-double-word modes.
 */
namespace QuadeDor
{
	internal static class BinaryUtils
	{
		/// <summary>
		/// Moves bytesCount*8 bits, one per pass, and drops any source bits above that width.
		/// Example with one byte: 0x01 gives 0x80, and 0x06 gives 0x60.
		/// </summary>
		static ulong bitReverse(ulong source, int bytesCount)
        {
            ulong result = 0;
            for (var i = 0; i < bytesCount * 8; i++)
            {
                result <<= 1;
                result |= source & 1UL;
                source >>= 1;
            }
            return result;
        }

        internal static byte BitReverse(byte source)
        {
            return (byte)bitReverse(source, 1);
        }

        internal static ushort BitReverse(ushort source)
        {
            return (ushort)bitReverse(source, 2);
        }

        internal static uint BitReverse(uint source)
        {
            return (uint)bitReverse(source, 4);
        }

        internal static ulong BitReverse(ulong source)
        {
            return bitReverse(source, 8);
        }
        

        /// <summary>
        /// Same scheme in 8-bit steps. Example with two bytes: 0x1234 gives 0x3412, because 0x34 is
        /// taken first and then shifted up before 0x12 is added.
        /// </summary>
        static ulong byteReverse(ulong source, int bytesCount)
        {
            ulong result = 0;
            for (var i = 0; i < bytesCount; i++)
            {
                result <<= 8;
                result |= source & 0xFFUL;
                source >>= 8;
            }
            return result;
        }

        internal static byte ByteReverse(byte source)
        {
            return (byte)byteReverse(source, 1);
        }

        internal static ushort ByteReverse(ushort source)
        {
            return (ushort)byteReverse(source, 2);
        }

        internal static uint ByteReverse(uint source)
        {
            return (uint)byteReverse(source, 4);
        }

        internal static ulong ByteReverse(ulong source)
        {
            return byteReverse(source, 8);
        }


        /// <summary>
        /// Same scheme in 16-bit steps. Example with two words: 0x12345678 gives 0x56781234.
        /// </summary>
        static ulong wordReverse(ulong source, int wordsCount)
        {
            ulong result = 0;
            for (var i = 0; i < wordsCount; i++)
            {
                result <<= 16;
                result |= source & 0xFFFFUL;
                source >>= 16;
            }
            return result;
        }

        internal static uint WordReverse(uint source)
        {
            return (uint)wordReverse(source, 2);
        }

        /// <summary>
        /// Swaps the two 32-bit halves. Example: 0x1122334455667788 gives 0x5566778811223344.
        /// </summary>
        internal static ulong DoubleWordReverse(ulong source)
        {
            ulong result = 0;
            for (var i = 0; i < 2; i++)
            {
                result <<= 32;
                result |= source & 0xFFFFFFFFUL;
                source >>= 32;
            }
            return result;
        }
    }
}
