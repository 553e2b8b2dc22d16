/*
 * Turns a 16-bit reading into text: the low 14 bits are a value in thousandths and the top two
 * bits pick a test-type label. Values above 9999 are rejected with a null result.
 */
using System.Text;

namespace Protocol
{
    internal static partial class Converters
    {
        internal static bool TryConvertsToAlcoInBlood(ushort digits, out string result)
        {
            // The mask keeps bits 0–13 (0..16383), so anything from 10000 to 16383 falls through
            // to the rejection below.
            var status = (ushort)(digits & 0x3FFF);
            if (status > 9999)
            {
                result = null;
                return false;
            }

            // Two bits give 0..3, so both 2 and 3 end up as reserved.
            var testType = (ushort)(digits >> 14);
            var sb = new StringBuilder();
            // For example, 0x44D2 gives 1234 and type 1, so the result is "1.234 perlims.  (Active
            // test)".
            sb.AppendFormat("{0:F3} perlims. ", (double)status / 1000);
            switch (testType)
            {
                case 0: sb.Append(" (Passive test)"); break;
                case 1: sb.Append(" (Active test)"); break;
                default: sb.Append(" (*Reserved*)"); break;
            }

            result = sb.ToString();
            return true;
        }
    }
}
