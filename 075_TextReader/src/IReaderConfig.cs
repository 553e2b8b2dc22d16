/*
 * Read-only reader settings: an input format, a custom-parse switch, and layout options for range,
 * code and facility fields.
 */
namespace TextReader {

	interface IReaderConfig {
		InputFormat InputFormat { get; }

		bool UseCustomParse { get; }
		/// <summary>
		/// Each field group has a length, an offset, and switches that invert its byte order and
		/// its bits.
		/// </summary>
		int LenghtRange { get; }
		int OffsetRange { get; }
		bool InvertRangeByteOrder { get; }
		bool InvertRangeBits { get; }
		bool AddLsbParity { get; }
		int LsbParityType { get; }
		bool AddMsbParity { get; }
		int MsbParityType { get; }
		int LenghtCode { get; }
		int OffsetCode { get; }
		bool InvertCodeByteOrder { get; }
		bool InvertCodeBitOrder { get; }
		int LenghtFac { get; }
		int OffsetFac { get; }
		bool InvertFacByteOrder { get; }
		bool InvertFacBitOrder { get; }
		bool FullHexCodeCard { get; }
		bool FullDecCodeCard { get; }
		string CustomFacility { get; }
	}
}
