/*
 * Rejects a PIN holding any non-digit character, echoing every character with digits black and
 * offenders red; an empty PIN passes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace QuadeDor.GUI
{
	internal class DigitValidator : PinValidatorBase
	{
		internal DigitValidator() { }

		internal override bool Vaidate(string pin, out List<System.Tuple<char, System.Drawing.Color>> failureColorizedOut)
		{
			failureColorizedOut = new List<System.Tuple<char, System.Drawing.Color>>();
			// char.IsDigit also accepts non-ASCII Unicode decimal digits.
			if (pin.Any(c => !char.IsDigit(c)))
			{
				failureColorizedOut.AddRange(pin.Select(c => System.Tuple.Create(c, (char.IsDigit(c) ? System.Drawing.Color.Black : System.Drawing.Color.Red))));
				return false;
			}
			return true;
		}
	}
}
