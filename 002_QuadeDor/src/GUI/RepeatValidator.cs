/*
 * Rejects a PIN in which a chunk is immediately repeated more often than allowed, such as "1212".
 * For each allowed start and each group length up to half the PIN, it cuts full groups and counts
 * how many consecutive groups after the first equal it. The first count above the threshold ends
 * the search, coloring the run in alternating red and dark violet groups over a gray PIN.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace QuadeDor.GUI
{
	internal class RepeatValidator : PinValidatorBase
	{
		private readonly int _minRepeatAlarmCount;
		private readonly int _minGroupLength;
		private readonly bool _skipLeadingZeros;
		private readonly bool _shiftPossible;

		internal RepeatValidator(int minAlarmCount, int minGroupLength, bool skipLeadingZeros, bool shiftPossible)
		{
			// A threshold of 0 means a single repeat, two identical groups in a row, already
			// fails.
			_minRepeatAlarmCount = System.Math.Max(0, minAlarmCount);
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
			// With shifting, every start after the skipped zeros is tried; otherwise only the
			// first one.
			var loopCount = _shiftPossible ? pin.Length : leadingZerosCount + 1;
			for (int startPosition = leadingZerosCount; startPosition < loopCount; startPosition++)
			{
				// Half the length is the longest group that can appear twice; if the minimum group
				// exceeds it, nothing is checked and the PIN passes.
				for (int groupLength = _minGroupLength; groupLength <= pin.Length / 2; groupLength++)
				{
					var p = startPosition;
					var groups = new List<string>();
					// sequence never should contains incomplete group
					while (p + groupLength <= pin.Length)
					{
						groups.Add(pin.Substring(p, groupLength));
						p += groupLength;
					}
					if (groups.Count == 0)
						break;
					var restGroup = (p == pin.Length) ? null : pin.Substring(p, pin.Length - p);
					var firstGroup = groups.First();
					var repeatCount = 0;
					var repeatPosition = -1;
					for (int i = 1; i < groups.Count; i++)
					{
						if (groups[i] != firstGroup)
							break;
						if (repeatPosition == -1)
							// position of first repeated group need to colorize
							repeatPosition = startPosition + (i - 1) * groupLength;
						repeatCount++;
					}
					if (repeatCount > _minRepeatAlarmCount)
					{
						failureColorizedOut = pin.Select(c => System.Tuple.Create(c, System.Drawing.Color.Gray)).ToList();
						var errRestQueue = new Queue<char>(restGroup == null ? Enumerable.Empty<char>() : firstGroup.Skip(restGroup.Length));
						for (int i = repeatPosition; i < repeatPosition + (repeatCount + 1) * groupLength; i++)
						{
							if (i >= pin.Length)
							{
								// i - 1 = pin.Length - 1 => last element in pin is digit but not element of collection
								failureColorizedOut.Add(System.Tuple.Create(errRestQueue.Dequeue(), System.Drawing.Color.LightBlue));
							}
							else
							{
								// For example, "121212" with group length 2 and threshold 1 gives
								// repeatCount 2, coloring the three "12" groups red, dark violet
								// and red.
								var color = ((i - repeatPosition) / groupLength) % 2 == 0 ? System.Drawing.Color.Red : System.Drawing.Color.DarkViolet;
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
