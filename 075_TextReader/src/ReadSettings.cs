/*
 * Reader options as single-bit flags, combinable with bitwise OR into one integer.
 */
using System;

namespace TextReader {
	[Flags]
	enum ReadSettings {
		/// <summary>
		/// OutputParseInfo has no matching IReaderConfig property.
		/// </summary>
		OutputParseInfo         = 1 << 0,
		InvertRangeByteOrder    = 1 << 1,
		InvertRangeBits         = 1 << 2,
		AddLsbParity            = 1 << 3,
		AddMsbParity            = 1 << 4,
		InvertCodeByteOrder     = 1 << 5,
		InvertCodeBitOrder      = 1 << 6,
		InvertFacByteOrder      = 1 << 7,
		InvertFacBitOrder       = 1 << 8,
		FullHexCodeCard         = 1 << 9,
		FullDecCodeCard         = 1 << 10,
	}
}
