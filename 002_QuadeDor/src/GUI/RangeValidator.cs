/*
 * Parses the PIN as an unsigned integer and checks it against an inclusive range; a failure echo
 * shows either the culture's not-a-number symbol in blue or the violated bound after a red
 * comparison sign.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace QuadeDor.GUI
{
	internal class RangeValidator : PinValidatorBase
	{
		private readonly uint _min;
		private readonly uint _max;

		internal RangeValidator(uint min, uint max)
		{
			// Bounds are reordered if given swapped.
			_min = System.Math.Min(min, max);
			_max = System.Math.Max(min, max);
		}

		internal override bool Vaidate(string pin, out List<System.Tuple<char, System.Drawing.Color>> failureColorizedOut)
		{
			failureColorizedOut = new List<System.Tuple<char, System.Drawing.Color>>();
			uint number;
			// Negative values and values above uint.MaxValue also fail here and show the
			// not-a-number symbol.
			if (string.IsNullOrEmpty(pin) || !uint.TryParse(pin, out number))
			{
				failureColorizedOut.AddRange(CultureInfo.CurrentCulture.NumberFormat.NaNSymbol.Select(c => System.Tuple.Create(c, System.Drawing.Color.Blue)));
				return false;
			}
			if (number < _min)
			{
				failureColorizedOut.AddRange(_min.ToString().Select(c => System.Tuple.Create(c, System.Drawing.Color.Blue)));
				// Both inserts go to index 0, so '<' ends up first, then a black space: with
				// minimum 1000, "42" yields "< 1000".
				failureColorizedOut.Insert(0, System.Tuple.Create(' ', System.Drawing.Color.Black));
				failureColorizedOut.Insert(0, System.Tuple.Create('<', System.Drawing.Color.Red));
				return false;
			}
			if (number > _max)
			{
				failureColorizedOut.AddRange(_max.ToString().Select(c => System.Tuple.Create(c, System.Drawing.Color.Blue)));
				failureColorizedOut.Insert(0, System.Tuple.Create(' ', System.Drawing.Color.Black));
				failureColorizedOut.Insert(0, System.Tuple.Create('>', System.Drawing.Color.Red));
				return false;
			}
			return true;
		}
	}
}
