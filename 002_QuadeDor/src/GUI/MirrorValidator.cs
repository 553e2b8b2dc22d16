/*
 * Rejects a PIN where a chunk is directly followed by its own reverse, such as "1221". From each
 * allowed start it tries group lengths from the minimum upward, cuts the PIN into full groups and
 * compares only the first two; the first hit grays the PIN and colors the head red and its mirror
 * dark violet.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace QuadeDor.GUI
{
	internal class MirrorValidator : PinValidatorBase
	{
		private readonly int _minGroupLength;
		private readonly bool _skipLeadingZeros;
		private readonly bool _shiftPossible;

		internal MirrorValidator(int minGroupLength, bool skipLeadingZeros, bool shiftPossible)
		{
			// A minimum below 1 is raised to 1; at length 1 any two equal adjacent characters
			// count as a mirror.
			_minGroupLength = System.Math.Max(1, minGroupLength);
			_skipLeadingZeros = skipLeadingZeros;
			_shiftPossible = shiftPossible;
		}

		internal override bool Vaidate(string pin, out List<System.Tuple<char, System.Drawing.Color>> failureColorizedOut)
		{
			failureColorizedOut = new List<System.Tuple<char, System.Drawing.Color>>();
			if (string.IsNullOrEmpty(pin) || pin.Length == 1)
				return true;

			var leadingZerosCount = _skipLeadingZeros ? pin.TakeWhile(c => c == '0').Count() : 0;
			// Without shifting, only the position after any skipped zeros is tried; for example,
			// "0110" with zero skipping starts at 1 and matches "1","1".
			var loopCount = _shiftPossible ? pin.Length : leadingZerosCount + 1;
			for (int startPosition = leadingZerosCount; startPosition < loopCount; startPosition++)
			{
				for (int groupLength = _minGroupLength; groupLength <= pin.Length; groupLength++)
				{
					var p = startPosition;
					var groups = new List<string>();
					// sequence never should contains incomplete group
					while (p + groupLength <= pin.Length)
					{
						groups.Add(pin.Substring(p, groupLength));
						p += groupLength;
					}
					// Both breaks end the length loop because longer groups never yield more
					// groups than this one.
					if (groups.Count == 0)
						break;
					var restGroup = (p == pin.Length) ? null : pin.Substring(p, pin.Length - p);
					var reversedHeadGroup = new string(groups.First().Reverse().ToArray());
					if (groups.Count < 2)
						break;
					if (groups[1] == reversedHeadGroup)
					{
						// With "1221" and minimum 2, "12" turns red and "21" dark violet.
						failureColorizedOut = pin.Select(c => System.Tuple.Create(c, System.Drawing.Color.Gray)).ToList();
						var errRestQueue = new Queue<char>(restGroup == null ? Enumerable.Empty<char>() : reversedHeadGroup.Skip(restGroup.Length));
						for (int i = startPosition; i < startPosition + 2 * groupLength; i++)
						{
							if (i >= pin.Length)
							{
                                // i - 1 = pin.Length - 1 => last element in pin is digit but not element of collection
								failureColorizedOut.Add(System.Tuple.Create(errRestQueue.Dequeue(), System.Drawing.Color.LightBlue));
							}
							else
							{
								var color = (i - startPosition < groupLength) ? System.Drawing.Color.Red : System.Drawing.Color.DarkViolet;
								failureColorizedOut[i] = System.Tuple.Create(failureColorizedOut[i].Item1, color);
							}
						}
						return false;
					}
				}
			}
			return true;
		}
	}
}
