/*
 * Wraps a decoded register value, boxed as an object, together with its raw bytes from before and
 * after the operations. The constructor classifies the value into a magnitude (held as a ulong or
 * a double), a sign flag and a floating flag. CompareTo uses these to compare values of different
 * numeric types, including other RegisterValue instances. Equals, GetHashCode and ToString defer
 * to the boxed value.
 */
using System;

namespace QuadeDor
{
	internal sealed class RegisterValue : IComparable
	{
		/// <summary>
		/// For accepted types, AbsoluteUlong is set for bool and integer values and ValueDouble for
		/// float, double and decimal. The other one stays null.
		/// </summary>
		internal readonly object Value;
		internal readonly bool IsNegative;
		internal readonly bool IsFloating;
		internal readonly ulong? AbsoluteUlong;
		internal readonly double? ValueDouble;

		internal readonly byte[] InitialRaw;
		internal readonly byte[] PostOperatedRaw;


		internal RegisterValue(object value, byte[] initialRaw, byte[] postOperatedRaw)
		{
			this.Value = value;

			// Unsupported types, sbyte among them, make the constructor throw.
			if (!analize(value, out this.AbsoluteUlong, out this.ValueDouble, out this.IsNegative, out this.IsFloating))
			{
				throw new InvalidOperationException("Unexpected numeric type! " + value.GetType().Name);
			}
			this.InitialRaw = initialRaw;
			this.PostOperatedRaw = postOperatedRaw;
		}

		/// <summary>
		/// Returns false, with every output at its default, for types it does not list. A bool
		/// becomes 0 or 1.
		/// </summary>
		static bool analize(object value,
							out ulong? absoluteUlong, out double? valueDouble,
							out bool isNegative, out bool isFloating)
		{
			absoluteUlong = null;
			valueDouble = null;
			isNegative = false;
			isFloating = false;
			if (value.GetType() == typeof(bool) ||
				value.GetType() == typeof(byte) ||
				value.GetType() == typeof(ushort) ||
				value.GetType() == typeof(uint) ||
				value.GetType() == typeof(ulong))
			{
				absoluteUlong = Convert.ToUInt64(value);
			}
			else if (value.GetType() == typeof(short))
			{
				var localVal = (short)value;
				isNegative = localVal < 0;
				// Widening to int first lets -32768 yield 32768.
				absoluteUlong = (ulong)Math.Abs((int)localVal);
			}
			else if (value.GetType() == typeof(int))
			{
				var localVal = (int)value;
				isNegative = localVal < 0;
				// Widening to long first lets int.MinValue yield 2147483648.
				absoluteUlong = Convert.ToUInt64(Math.Abs((long)localVal));
			}
			else if (value.GetType() == typeof(long))
			{
				var localVal = (long)value;
				isNegative = localVal < 0;
				// The negation is also unchecked, so long.MinValue stays the same bit pattern, and
				// the cast gives 9223372036854775808.
				absoluteUlong = unchecked((ulong)(localVal < 0 ? -localVal : localVal));
			}
			else if (value.GetType() == typeof(float))
			{
				isFloating = true;
				var localVal = (float)value;
				isNegative = localVal < 0;
				valueDouble = Convert.ToDouble(localVal);
			}
			else if (value.GetType() == typeof(double))
			{
				isFloating = true;
				var localVal = (double)value;
				isNegative = localVal < 0;
				valueDouble = (double)value;
			}
			else if (value.GetType() == typeof(decimal))
			{
				isFloating = true;
				var localVal = (decimal)value;
				isNegative = localVal < 0;
				valueDouble = Convert.ToDouble(localVal);
			}
			else
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// A raw value of the same type is compared directly. Anything else is treated as a
		/// RegisterValue and the boxed values are compared. Boxed Equals is type-sensitive, so a
		/// ushort 5 and an int 5 are not equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is null)
				return false;

			if (obj.GetType() == this.Value.GetType())
				return this.Value.Equals(obj);
			return this.Value.Equals((obj as RegisterValue).Value);
		}

		public override int GetHashCode()
		{
			return this.Value.GetHashCode();
		}

		public override string ToString()
		{
			return this.Value.ToString();
		}

		/// <summary>
		/// Values of identical runtime type use that type's own CompareTo. Other inputs are
		/// compared through their sign and magnitude.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is null)
				throw new ArgumentNullException("Comparing value is null");

			var localObjType = obj.GetType();
			if (obj.GetType() == this.Value.GetType())
			{
				if (localObjType == typeof(sbyte))
					return ((sbyte)this.Value).CompareTo((sbyte)obj);
				if (localObjType == typeof(byte))
					return ((byte)this.Value).CompareTo((byte)obj);
				if (localObjType == typeof(short))
					return ((short)this.Value).CompareTo((short)obj);
				if (localObjType == typeof(ushort))
					return ((ushort)this.Value).CompareTo((ushort)obj);
				if (localObjType == typeof(int))
					return ((int)this.Value).CompareTo((int)obj);
				if (localObjType == typeof(uint))
					return ((uint)this.Value).CompareTo((uint)obj);
				if (localObjType == typeof(long))
					return ((long)this.Value).CompareTo((long)obj);
				if (localObjType == typeof(ulong))
					return ((ulong)this.Value).CompareTo((ulong)obj);
				if (localObjType == typeof(float))
					return ((float)this.Value).CompareTo((float)obj);
				if (localObjType == typeof(decimal))
					return ((decimal)this.Value).CompareTo((decimal)obj);
				if (localObjType == typeof(double))
					return ((double)this.Value).CompareTo((double)obj);

				throw new ArgumentException("Unexpected value type (" + obj.GetType().Name + ")");
			}
			else
			{
				ulong? objUlong;
				double? objDouble;
				bool objNeg, objFltg;
				if (obj is RegisterValue localRegValue)
				{
					objUlong = localRegValue.AbsoluteUlong;
					objDouble = localRegValue.ValueDouble;
					objNeg = localRegValue.IsNegative;
					objFltg = localRegValue.IsFloating;
				}
				else if (!analize(obj, out objUlong, out objDouble, out objNeg, out objFltg))
				{
					throw new ArgumentNullException("Comparing value type '" + obj.GetType().Name + "' is unexpected!");
				}

				// Different signs decide the result by themselves: a negative value is smaller.
				// Zero counts as non-negative.
				if (objNeg != this.IsNegative)
				{
					if (!objNeg || this.IsNegative)
						return -1;
					return 1;
				}
				else
				{
					if (objFltg && this.IsFloating)
					{
						return this.ValueDouble.Value.CompareTo(objDouble.Value);
					}

					double objVal, thisVal;

					// Both are integers: this value's signed magnitude is compared with obj's,
					// both as doubles. Magnitudes above 2^53 can round to the same double.
					if (!objFltg && !this.IsFloating)
					{
						double localObjVal = (Convert.ToDouble(this.AbsoluteUlong) * (this.IsNegative ? -1 : 1));
						double localThisVal = (Convert.ToDouble(objUlong) * (objNeg ? -1 : 1));
						return localObjVal.CompareTo(localThisVal);
					}
					else if (objFltg)
					{
						// The signs are equal in this branch, so objNeg also gives this value's
						// sign.
						thisVal = this.AbsoluteUlong.Value * (objNeg ? -1.0 : 1.0);
						objVal = objDouble.Value;
					}
					else
					{
						objVal = objUlong.Value * (objNeg ? -1.0 : 1.0);
						thisVal = this.ValueDouble.Value;
					}

					return thisVal.CompareTo(objVal);
				}
			}
		}
	}
}
