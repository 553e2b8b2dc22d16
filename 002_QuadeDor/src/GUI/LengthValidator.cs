/*
 * Checks a PIN's length against an inclusive range and, on failure, builds a colored echo showing
 * what is missing or in excess.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace QuadeDor.GUI
{
	internal class LengthValidator : PinValidatorBase
	{
		private readonly int _minLength;
		private readonly int _maxLength;

		internal LengthValidator(int minLength, int maxLength)
		{
			// Swapped bounds are reordered, so (8, 4) acts as 4..8.
			_minLength = System.Math.Min(minLength, maxLength);
			_maxLength = System.Math.Max(minLength, maxLength);
		}

		internal override bool Vaidate(string pin, out List<System.Tuple<char, System.Drawing.Color>> failureColorizedOut)
		{
			failureColorizedOut = new List<System.Tuple<char, System.Drawing.Color>>();
			if (pin.Length < _minLength)
			{
				failureColorizedOut.AddRange(pin.Select(c => System.Tuple.Create(c, System.Drawing.Color.Black)));
				// Missing positions show as red '?' after the black PIN: with minimum 4, "12"
				// becomes "12??".
				failureColorizedOut.AddRange(Enumerable.Repeat('?', _minLength - pin.Length).Select(c => System.Tuple.Create(c, System.Drawing.Color.Red)));
				return false;
			}
			if (pin.Length > _maxLength)
			{
				// Characters past the maximum turn red: with maximum 6, "12345678" shows "78" in
				// red.
				failureColorizedOut.AddRange(pin.Take(_maxLength).Select(c => System.Tuple.Create(c, System.Drawing.Color.Black)));
				failureColorizedOut.AddRange(pin.Skip(_maxLength).Select(c => System.Tuple.Create(c, System.Drawing.Color.Red)));
				return false;
			}
			return true;
		}
	}
}
