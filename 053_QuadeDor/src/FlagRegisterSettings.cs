/*
 * Holds the settings for flag registers read as 1, 8 or 16 single-bit values, stored as Base64
 * text of their JSON form in the same way as the digital settings. TryInterpret takes one byte for
 * up to eight flags and two bytes for sixteen. It reverses the byte order and builds a raw value,
 * then applies the inversion and mask operations in Index order. It returns a bool, a byte or a
 * ushort inside a RegisterValue.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QuadeDor
{
	internal sealed class FlagRegisterSettings : RegisterSettingsBase
	{
		internal enum Interpretations
		{
			OneFlag,
			EightFlags,
			SixteenFlags
		}


		[JsonProperty]
		internal readonly Interpretations Mode;

		[JsonProperty]
		internal readonly BitMaskOperation[] MaskOperations;

		[JsonProperty]
		internal readonly InversionOperation[] InversionOperations;


		/// <summary>
		/// Each flag counts as one register, so the count equals the number of flags.
		/// </summary>
		internal override ushort RegistersCount
		{
			get
			{
				switch (this.Mode)
				{
					case Interpretations.OneFlag:
						return 1;
					case Interpretations.EightFlags:
						return 8;
					case Interpretations.SixteenFlags:
						return 16;
					default:
						throw new InvalidOperationException("Unknown interpretation mode!");
				}
			}
		}


		internal FlagRegisterSettings()
		{
			this.Mode = Interpretations.OneFlag;
			this.MaskOperations = new BitMaskOperation[0];
			this.InversionOperations = new InversionOperation[0];
		}

		internal FlagRegisterSettings(Interpretations mode,
										BitMaskOperation[] bOps,
										InversionOperation[] iOps)
		{
			this.Mode = mode;
			this.MaskOperations = bOps;
			this.InversionOperations = iOps;
		}


		/// <summary>
		/// Same decoding as the digital settings: empty input or a JSON null gives OneFlag defaults
		/// with no operations.
		/// </summary>
		internal static FlagRegisterSettings Parse(string source)
		{
			if (string.IsNullOrEmpty(source))
			{
				return new FlagRegisterSettings();
			}

			var localJsonSource = System.Text.Encoding.Default.GetString(Convert.FromBase64String(source));
			using (var strReader = new StringReader(localJsonSource))
			{
				using (var reader = new JsonTextReader(strReader))
				{
					return JsonSerializer.Create().Deserialize<FlagRegisterSettings>(reader) ?? new FlagRegisterSettings();
				}
			}
		}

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

		internal override bool TryInterpret(byte[] source, out RegisterValue result)
		{
			result = null;

			// Expected byte count: OneFlag gives max(8,1)/8 = 1, EightFlags gives 8/8 = 1, and
			// SixteenFlags gives 16/8 = 2.
			if (source.Length != Math.Max((ushort)8, this.RegistersCount) / 8)
				return false;

			// The stable sort means that, at equal Index, inversions run before masks.
			var localOps = new List<Operation>(this.InversionOperations);
			localOps.AddRange(this.MaskOperations);

			// After the reversal, the first input byte is the high byte of the sixteen-flag value.
			// Example: {0x01,0x02} becomes 0x0102.
			var localMsbSource = source.Reverse().ToArray();
			ulong localRawRes;
			switch (this.Mode)
			{
				case Interpretations.OneFlag:
					localRawRes = (ulong)(localMsbSource.First() & 1);
					break;
				case Interpretations.EightFlags:
					localRawRes = localMsbSource.First();
					break;
				case Interpretations.SixteenFlags:
					localRawRes = (ushort)(localMsbSource[1] << 8 | localMsbSource[0]);
					break;
				default:
					return false;
			}
			foreach (var op in localOps.OrderBy(op => op.Index))
			{
				// The width passed is the byte count, 1 or 2. Example: a OneFlag raw value of 1
				// inverted within one byte becomes 0xFE, and the & 1 below then yields false.
				localRawRes = op.Operate(localMsbSource.Length, localRawRes);
			}

			// unsigned value conversions
			var asUInt16 = (ushort)localRawRes;
			byte[] localRes;
			switch (this.Mode)
			{
				case Interpretations.OneFlag:
					localRes = new byte[] { (byte)(localRawRes & 1) };
					result = new RegisterValue((localRawRes & 1) == 1, source, localRes);
					break;
				case Interpretations.EightFlags:
					localRes = new byte[] { (byte)(localRawRes & 0xFF) };
					result = new RegisterValue(localRes[0], source, localRes);
					break;
				case Interpretations.SixteenFlags:
					// On a little-endian host this reverses the native bytes back into
					// high-byte-first order.
					localRes = BitConverter.GetBytes(asUInt16).Reverse().ToArray();
					result = new RegisterValue(asUInt16, source, localRes);
					break;
				default:
					return false;
			}

			return true;
		}
	}
}
