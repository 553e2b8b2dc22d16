/*
 * Declares what register settings must provide: serialization, a register count and byte
 * interpretation. It also defines the operations that settings apply to a raw value. Each
 * operation carries an Index that fixes its place when settings sort them. Operate transforms a
 * ulong given the value's byte width. Clone copies an operation's parameters under a new Index.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuadeDor
{
	internal abstract class RegisterSettingsBase
	{
		/// <summary>
		/// Compare orders only by Index. A null argument throws when its Index is read.
		/// </summary>
		internal abstract class Operation : IComparer<Operation>
		{
			[JsonProperty]
			internal readonly int Index;

			/// <summary>
			/// JSON deserialization can use the public parameterless constructors, which all leave
			/// Index at 0.
			/// </summary>
			public Operation() : this(0) { }

			protected Operation(int index)
			{
				this.Index = index;
			}


			public int Compare(Operation x, Operation y)
			{
				return x.Index.CompareTo(y.Index);
			}
			/// <summary>
			/// Returns an operation with the same parameters but the given Index.
			/// </summary>
			internal abstract Operation Clone(int index);
			internal abstract ulong Operate(int bytesCount, ulong source);
		}

		internal sealed class ShiftOperation : Operation
		{
			internal enum Directions
			{
				Left,
				Right
			}


			[JsonProperty]
			internal readonly Directions Direction;

			[JsonProperty]
			internal readonly int Count;


			public ShiftOperation() : base()
			{
				this.Direction = Directions.Left;
				this.Count = 1;
			}

			internal ShiftOperation(int index, Directions dir, int count) : base(index)
			{
				this.Direction = dir;
				// Counts below 1 are raised to 1. By C# shift rules on ulong, counts of 64 or more
				// wrap modulo 64.
				this.Count = count >= 1 ? count : 1;
			}

			internal override Operation Clone(int index)
			{
				return new ShiftOperation(index, this.Direction, this.Count);
			}

			internal override ulong Operate(int bytesCount, ulong source)
			{
				switch (this.Direction)
				{
					case Directions.Left:
						source <<= this.Count;
						break;
					case Directions.Right:
						source >>= this.Count;
						break;
					default:
						throw new InvalidOperationException(string.Format("Unexpected Shift operation direction '{0}'!", Direction));
				}

				// Builds a mask of bytesCount 0xFF bytes so bits shifted past the width are
				// cleared. Example with two bytes: 0x8001 shifted left by 1 is 0x10002, which
				// becomes 0x0002.
				var localMask = 0UL;
				for (var i = 0; i < bytesCount; i++)
				{
					localMask <<= 8;
					localMask |= 0xFFUL;
				}

				return source & localMask;
			}
		}

		internal sealed class ReverseOperation : Operation
		{
			internal enum Modes
			{
				OverallPerBytes,
				OverallPerBits,
				BitsInBytes,
				BitsInWords,
				BytesInWords,
				BytesInDoubleWords,
				WordsInDoubleWords,
				BitsInDoubleWords,
				DoubleWords
			}


			[JsonProperty]
			internal readonly Modes Mode;


			public ReverseOperation() : base()
			{
				this.Mode = Modes.OverallPerBits;
			}

			internal ReverseOperation(int index, Modes mode) : base(index)
			{
				this.Mode = mode;
			}


			internal override Operation Clone(int index)
			{
				return new ReverseOperation(index, this.Mode);
			}

			internal override ulong Operate(int bytesCount, ulong source)
			{
				var localRes = 0UL;

				switch (this.Mode)
				{
					// Reverses the byte order across the whole width, so two-byte 0x1234 becomes
					// 0x3412.
					case Modes.OverallPerBytes:
						for (var i = 0; i < bytesCount; i++)
						{
							localRes <<= 8;
							localRes |= (byte)(source & 0xFF);
							source >>= 8;
						}
						return localRes;
					// Reverses all bits across the width, so two-byte 0x0001 becomes 0x8000.
					case Modes.OverallPerBits:
						for (var i = 0; i < bytesCount * 8; i++)
						{
							localRes <<= 1;
							localRes |= (byte)(source & 1);
							source >>= 1;
						}
						return localRes;
					// Reverses the bits inside each byte and keeps the byte positions. Example:
					// 0x0180 becomes 0x8001.
					case Modes.BitsInBytes:
						for (var i = 0; i < bytesCount; i++)
						{
							localRes |= (ulong)(BinaryUtils.BitReverse((byte)((source >> (i * 8)) & 0xFF))) << (i * 8);
						}
						return localRes;
					case Modes.BitsInWords:
						for (var i = 0; i < bytesCount; i += 2)
						{
							localRes |= (ulong)(BinaryUtils.BitReverse((ushort)((source >> (i * 8)) & 0xFFFF))) << (i * 8);
						}
						return localRes;
					// Swaps the two bytes of each 16-bit word. Example: 0x12345678 becomes
					// 0x34127856.
					case Modes.BytesInWords:
						for (var i = 0; i < bytesCount; i += 2)
						{
							localRes |= (ulong)(BinaryUtils.ByteReverse((ushort)((source >> (i * 8)) & 0xFFFF))) << (i * 8);
						}
						return localRes;
					case Modes.BytesInDoubleWords:
						for (var i = 0; i < bytesCount; i += 4)
						{
							localRes |= (ulong)(BinaryUtils.ByteReverse((uint)((source >> (i * 8)) & 0xFFFFFFFF))) << (i * 8);
						}
						return localRes;
					case Modes.WordsInDoubleWords:
						for (var i = 0; i < bytesCount; i += 4)
						{
							localRes |= (ulong)(BinaryUtils.WordReverse((uint)((source >> (i * 8)) & 0xFFFFFFFF))) << (i * 8);
						}
						return localRes;
					case Modes.BitsInDoubleWords:
						for (var i = 0; i < bytesCount; i += 4)
						{
							localRes |= (ulong)(BinaryUtils.BitReverse((uint)((source >> (i * 8)) & 0xFFFFFFFF))) << (i * 8);
						}
						return localRes;
					// Swaps the 32-bit halves of the full 64-bit value, whatever the width.
					case Modes.DoubleWords:
						return BinaryUtils.DoubleWordReverse(source);
					default:
						// An unknown mode returns the value unchanged, whereas unknown shift
						// directions and mask modes throw.
						return source;
				}
			}
		}

		/// <summary>
		/// Masks act on all 64 bits and do not clip to the width. The default, And with 0, turns
		/// every value into 0.
		/// </summary>
		internal sealed class BitMaskOperation : Operation
		{
			internal enum Modes
			{
				Or,
				And,
				Xor
			}


			[JsonProperty]
			internal readonly Modes Mode;
			[JsonProperty]
			internal readonly ulong Mask;


			public BitMaskOperation() : base()
			{
				Mode = Modes.And;
				Mask = 0UL;
			}

			internal BitMaskOperation(int index, Modes mode, ulong mask) : base(index)
			{
				Mode = mode;
				Mask = mask;
			}


			internal override Operation Clone(int index)
			{
				return new BitMaskOperation(index, this.Mode, this.Mask);
			}

			internal override ulong Operate(int bytesCount, ulong source)
			{
				switch (Mode)
				{
					case Modes.Or:
						return source | Mask;
					case Modes.And:
						return source & Mask;
					case Modes.Xor:
						return source ^ Mask;
					default:
						throw new InvalidOperationException(string.Format("Unexpected Mask operation mode '{0}'!", Mode));
				}
			}
		}

		internal sealed class InversionOperation : Operation
		{
			public InversionOperation() : base()
			{
			}

			internal InversionOperation(int index) : base(index)
			{
			}

			internal override Operation Clone(int index)
			{
				return new InversionOperation(index);
			}

			/// <summary>
			/// Complements the value, then clips it to the width. Example with one byte: 0x0F
			/// becomes 0xF0, not 0xFFFFFFFFFFFFFFF0.
			/// </summary>
			internal override ulong Operate(int bytesCount, ulong source)
			{
				source = ~source;

				var localMask = 0UL;
				for (var i = 0; i < bytesCount; i++)
				{
					localMask <<= 8;
					localMask |= 0xFFUL;
				}

				return source & localMask;
			}
		}


		internal abstract string Serialize();
		internal abstract ushort RegistersCount { get; }

		/// <summary>
		/// Implementations return false with a null result when the bytes do not fit their mode.
		/// </summary>
		internal abstract bool TryInterpret(byte[] source, out RegisterValue result);
	}
}
