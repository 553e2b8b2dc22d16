/*
 * Holds the settings for reading 1, 2 or 4 consecutive 16-bit registers as one integer or floating
 * value. The settings are kept as Base64 text of their JSON form: Parse and Serialize are inverse
 * steps that use the same text encoding. TryInterpret swaps the two bytes of each register and
 * builds an unsigned raw value of the mode's width. It then runs every shift, mask and reverse
 * operation in Index order. Finally it reinterprets the resulting bits as the numeric type chosen
 * by Mode and wraps them in a RegisterValue.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QuadeDor
{
	internal sealed class DigitalRegisterSettings : RegisterSettingsBase
	{
		internal enum Interpretations
		{
			TwoBytes,
			TwoBytesSigned,
			FourBytes,
			FourBytesSigned,
			FourBytesFloating,
			EightBytes,
			EightBytesSigned,
			EightFloating
		}


		/// <summary>
		/// Mode sets both the width and the numeric type. RegistersCount, BytesCount and both
		/// switches in TryInterpret branch on it.
		/// </summary>
		[JsonProperty]
		internal readonly Interpretations Mode;

		/// <summary>
		/// The three operation arrays are merged and sorted by Index in TryInterpret, so their
		/// relative order comes from Index and not from which array holds them.
		/// </summary>
		[JsonProperty]
		internal readonly ReverseOperation[] ReverseOperations;

		[JsonProperty]
		internal readonly ShiftOperation[] ShiftOperations;

		[JsonProperty]
		internal readonly BitMaskOperation[] MaskOperations;


		/// <summary>
		/// Defaults are a two-byte unsigned value with no operations. The arrays are empty rather
		/// than null, so TryInterpret can build its operation list from them directly.
		/// </summary>
		internal DigitalRegisterSettings()
		{
			this.Mode = Interpretations.TwoBytes;
			this.ReverseOperations = new ReverseOperation[0];
			this.ShiftOperations = new ShiftOperation[0];
			this.MaskOperations = new BitMaskOperation[0];
		}

		internal DigitalRegisterSettings(Interpretations mode,
										ReverseOperation[] rOps,
										ShiftOperation[] sOps,
										BitMaskOperation[] bOps)
		{
			this.Mode = mode;
			this.ReverseOperations = rOps;
			this.ShiftOperations = sOps;
			this.MaskOperations = bOps;
		}


		/// <summary>
		/// Each register carries 16 bits, so this is always BytesCount divided by two.
		/// </summary>
		internal override ushort RegistersCount
		{
			get
			{
				switch (this.Mode)
				{
					case Interpretations.TwoBytes:
					case Interpretations.TwoBytesSigned:
						return 1;
					case Interpretations.FourBytes:
					case Interpretations.FourBytesSigned:
					case Interpretations.FourBytesFloating:
						return 2;
					case Interpretations.EightBytes:
					case Interpretations.EightBytesSigned:
					case Interpretations.EightFloating:
						return 4;
					default:
						throw new InvalidOperationException("Unknown interpretation mode!");
				}
			}
		}

		internal int BytesCount
		{
			get
			{
				switch (this.Mode)
				{
					case Interpretations.TwoBytes:
					case Interpretations.TwoBytesSigned:
						return 2 * sizeof(byte);
					case Interpretations.FourBytes:
					case Interpretations.FourBytesSigned:
					case Interpretations.FourBytesFloating:
						return 4 * sizeof(byte);
					case Interpretations.EightBytes:
					case Interpretations.EightBytesSigned:
					case Interpretations.EightFloating:
						return 8 * sizeof(byte);
					default:
						throw new InvalidOperationException("Uknown interpretation mode!");
				}
			}
		}


		/// <summary>
		/// A null or empty string gives default settings. Otherwise the text is Base64-decoded,
		/// turned into a string with Encoding.Default and deserialized. A JSON null also falls back
		/// to defaults. Text that is not valid Base64 makes Convert.FromBase64String throw.
		/// </summary>
		internal static DigitalRegisterSettings Parse(string source)
		{
			if (string.IsNullOrEmpty(source))
				return new DigitalRegisterSettings();

			var localJsonSource = System.Text.Encoding.Default.GetString(Convert.FromBase64String(source));
			using (var strReader = new StringReader(localJsonSource))
			{
				using (var reader = new JsonTextReader(strReader))
				{
					return JsonSerializer.Create().Deserialize<DigitalRegisterSettings>(reader) ?? new DigitalRegisterSettings();
				}
			}
		}

		/// <summary>
		/// Mirrors Parse: JSON, then Encoding.Default bytes, then Base64. A string made here only
		/// parses back where Encoding.Default is the same.
		/// </summary>
		internal override string Serialize()
		{
			var localJsonSource = new System.Text.StringBuilder();
			using (var strWriter = new StringWriter(localJsonSource))
			{
				using (var writer = new JsonTextWriter(strWriter))
				{
					var localSerializer = JsonSerializer.Create();
					localSerializer.Serialize(writer, this);
				}
			}
			return Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(localJsonSource.ToString()));
		}

		/// <summary>
		/// Returns false, with a null result, when the byte count does not match the mode.
		/// </summary>
		internal override bool TryInterpret(byte[] source, out RegisterValue result)
		{
			result = null;

			if (source.Length != this.BytesCount)
				return false;

			var localOps = new List<Operation>(this.ShiftOperations);
			localOps.AddRange(this.MaskOperations);
			localOps.AddRange(this.ReverseOperations);

			// Swaps each register's byte pair. On a little-endian host, BitConverter then reads
			// every register high byte first and puts the first register in the low word. Example:
			// {0x12,0x34,0x56,0x78} becomes {0x34,0x12,0x78,0x56}, and ToUInt32 gives 0x56781234.
			// The length check guarantees an even count here.
			var localSourceLsb = new byte[source.Length];
			for (var i = 0; i < source.Length; i += 2)
			{
				localSourceLsb[i] = source[i + 1];
				localSourceLsb[i + 1] = source[i];
			}

			ulong localRawRes;
			switch (this.Mode)
			{
				case Interpretations.TwoBytes:
				case Interpretations.TwoBytesSigned:
					localRawRes = BitConverter.ToUInt16(localSourceLsb, 0);
					break;
				case Interpretations.FourBytes:
				case Interpretations.FourBytesSigned:
				case Interpretations.FourBytesFloating:
					localRawRes = BitConverter.ToUInt32(localSourceLsb, 0);
					break;
				case Interpretations.EightBytes:
				case Interpretations.EightBytesSigned:
				case Interpretations.EightFloating:
					localRawRes = BitConverter.ToUInt64(localSourceLsb, 0);
					break;
				default:
					return false;
			}
			// OrderBy is a stable sort, so operations that share an Index run in list order:
			// shifts, then masks, then reverses. Each operation is given the byte width so it can
			// keep its result inside it.
			foreach (var op in localOps.OrderBy(op => op.Index))
			{
				localRawRes = op.Operate(localSourceLsb.Length, localRawRes);
			}

			// unsigned value conversions
			var asUInt16 = (ushort)(localRawRes & 0xFFFFUL);
			// Cuts the raw value down to each width. Bits above the mode's width, for example ones
			// set by an Or mask, are dropped for two- and four-byte modes. The msb arrays reverse
			// BitConverter's native-order bytes and become the post-operation bytes stored in the
			// result.
			var asUInt16raw = BitConverter.GetBytes(asUInt16);
			var asUInt16msb = asUInt16raw.Reverse().ToArray();

			var asUInt32 = (uint)(localRawRes & 0xFFFFFFFFUL);
			var asUInt32raw = BitConverter.GetBytes(asUInt32);
			var asUInt32msb = asUInt32raw.Reverse().ToArray();

			var asUInt64 = localRawRes;
			var asUInt64raw = BitConverter.GetBytes(asUInt64);
			var asUInt64msb = asUInt64raw.Reverse().ToArray();

			byte[] localRes;
			// The signed and floating modes reinterpret the same bits from the native-order bytes.
			// For example, 0xFFFF in TwoBytesSigned gives -1. Every branch passes the untouched
			// input bytes as the initial raw value.
			switch (this.Mode)
			{
				case Interpretations.TwoBytes:
					localRes = asUInt16msb;
					result = new RegisterValue(asUInt16, source, localRes);
					break;
				case Interpretations.TwoBytesSigned:
					localRes = asUInt16msb;
					result = new RegisterValue(BitConverter.ToInt16(asUInt16raw, 0), source, localRes);
					break;
				case Interpretations.FourBytes:
					localRes = asUInt32msb;
					result = new RegisterValue(asUInt32, source, localRes);
					break;
				case Interpretations.FourBytesSigned:
					localRes = asUInt32msb;
					result = new RegisterValue(BitConverter.ToInt32(asUInt32raw, 0), source, localRes);
					break;
				case Interpretations.FourBytesFloating:
					localRes = asUInt32msb;
					result = new RegisterValue(BitConverter.ToSingle(asUInt32raw, 0), source, localRes);
					break;
				case Interpretations.EightBytes:
					localRes = asUInt64msb;
					result = new RegisterValue(localRawRes, source, localRes);
					break;
				case Interpretations.EightBytesSigned:
					localRes = asUInt64msb;
					result = new RegisterValue(BitConverter.ToInt64(asUInt64raw, 0), source, localRes);
					break;
				case Interpretations.EightFloating:
					localRes = asUInt64msb;
					result = new RegisterValue(BitConverter.ToDouble(asUInt64raw, 0), source, localRes);
					break;
				default:
					return false;
			}

			return true;
		}
	}
}
