/*
 * Renders a BitArray as a string of '1' and '0' characters, one per bit in index order; a null
 * array yields null.
 */
using System.Collections;
using System.Text;

namespace QuadeDor {
    internal static class BitArrayExtension {
        internal static string Print(this BitArray array) {
            if (array == null) { 
                return null; 
            }

            var sb = new StringBuilder();
            foreach (bool bit in array) {
                sb.Append(bit ? "1" : "0");
            }

            return sb.ToString();
        }
    }
}
