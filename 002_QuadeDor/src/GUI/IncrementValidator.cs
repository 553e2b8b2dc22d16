/*
 * Checks a PIN for a run of characters whose codes rise or fall by exactly one per step, and
 * rejects it when a run reaches the configured length. The mode picks rising runs, falling runs,
 * or both when it is Undefined. Runs are tried from the first position after any skipped leading
 * zeros, or from every later position when shifting is allowed. On failure it returns false and
 * fills the output with the run in red and every other character in gray; otherwise it returns
 * true with an empty list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace QuadeDor.GUI
{
#region Class IncrementValidator
    /// <summary>
    /// Incrementation pin code validator
    /// <remarks>
    /// Detect groups of equidistantly increased or decreased digits.
    /// </remarks>
    /// </summary>
    internal class IncrementValidator : PinValidatorBase
    {
        private readonly int _minGroupLength;
        private readonly bool _skipLeadingZeros;
        private readonly bool _shiftPossible;
        private readonly StorageObjects.IncrementModes _mode;

        internal IncrementValidator(int minGroupLength, StorageObjects.IncrementModes mode, bool skipLeadingZeros,
            bool shiftPossible)
        {
            _minGroupLength = Math.Max(2, minGroupLength);
            _mode = mode;
            _minGroupLength--;
            _skipLeadingZeros = skipLeadingZeros;

            _shiftPossible = shiftPossible;
        }

        internal override bool Vaidate(string pin, out List<Tuple<char, Color>> failureColorizedOut)
        {
            failureColorizedOut = new List<Tuple<char, Color>>();
            // Null, empty and one-character PINs always pass.
            if ((string.IsNullOrEmpty(pin)) || (pin.Length == 1)) //entry is not evaluated
                return true;
            //offset
            int offset = (_skipLeadingZeros ? pin.TakeWhile(c => c == '0').Count() : 0);
            // Without shifting, only one start position is tried. If the PIN is all zeros and
            // zeros are skipped, offset equals the PIN length, so the loop never runs and the PIN
            // passes.
            int max = (_shiftPossible) ? pin.Length : Math.Min(offset + 1, pin.Length);

            while (offset < max)
            {

                char v = pin[offset];
                int totalLen = pin.Length - offset;
                int incLen = 0;
                for (int x = 1; x < totalLen; x++)
                {
                    // For "1234" at offset 0, each character is '1'+x, so incLen reaches 3.
                    if (pin[x + offset] != v + x)
                        break;
                    incLen++;
                }

                int decLen = 0;
                for (int x = 1; x < totalLen; x++)
                {
                    if (pin[x + offset] != v - x)
                        break;
                    decLen++;
                }

                int lenIncrem = 0;
                if ((_mode == StorageObjects.IncrementModes.Undefined) ||
                    (_mode == StorageObjects.IncrementModes.Increment))
                    lenIncrem = Math.Max(lenIncrem, incLen);
                if ((_mode == StorageObjects.IncrementModes.Undefined) ||
                    (_mode == StorageObjects.IncrementModes.Decrement))
                    lenIncrem = Math.Max(lenIncrem, decLen);

                // With a requested length of 3, the stored value is 2, so "1234" fails with all
                // four characters red.
                if (lenIncrem >= _minGroupLength)
                {
                    failureColorizedOut = pin.Take(offset).Select(c => Tuple.Create(c, Color.Gray)).ToList();
                    failureColorizedOut.AddRange(pin.Skip(offset).Take(lenIncrem + 1)
                        .Select(c => Tuple.Create(c, Color.Red)));
                    failureColorizedOut.AddRange(pin.Skip(offset + lenIncrem + 1).Select(c => Tuple.Create(c, Color.Gray)));
                    return false;
                }

                offset++;
            }

            return true;
        }
    }
#endregion
}
