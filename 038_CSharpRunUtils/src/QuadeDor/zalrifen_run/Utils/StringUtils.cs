/*
 * Formats card bytes as a 0x-prefixed uppercase hex string, skipping leading zero bytes: {00, 0A,
 * 00} gives "0x0A00".
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuadeDor.zalrifen_run.Utils {
    internal static class StringUtils {
        public static String CardNumberToString(IEnumerable<byte> cardNumber) {
            if (cardNumber == null)
                throw new ArgumentNullException("cardNumber");

            StringBuilder builder = new StringBuilder();
            foreach (Byte data in cardNumber) {
                // Zero bytes after the first non-zero one are kept.
                if (builder.Length != 0 || data != 0)
                    builder.AppendFormat("{0:X2}", data);
            }
            // Empty or all-zero input still yields "0x00".
            if (builder.Length == 0)
                builder.AppendFormat("{0:X2}", 0);
            return "0x" + builder.ToString();
        }
    }
}
