/*
 * Splits the low 48 bits of the value into three signed 16-bit axes, and bits 48–63 are ignored.
 * If any axis falls outside −8000..8000, the result is rejected.
 */
using System.Linq;

namespace Protocol
{
    internal static partial class Converters
    {
        internal static bool TryConvertToEcoMixedAxis(ulong digits, out string result)
        {
            // The unchecked cast keeps the bit pattern, so 0xFFFF becomes −1 rather than
            // overflowing.
            var axisX = unchecked((short)(digits & 0xFFFF));
            var axisY = unchecked((short)((digits >> 16) & 0xFFFF));
            var axisZ = unchecked((short)((digits >> 32) & 0xFFFF));
            if ((new[] { axisX, axisY, axisZ }).Any(v => (v < -8000 || v > 8000)))
            {
                result = null;
                return false;
            }

            result = string.Format("Axis X: {0}, Axis Y: {1}, Axis Z: {2}", axisZ, axisY, axisX);
            return true;
        }
    }
}
