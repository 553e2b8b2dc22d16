namespace JaldeRen {
    internal static class ByteUtils {
        /// <summary>The low 16 bits of value, low byte first.</summary>
        internal static byte[] GetLowHighBytes(int value) {
            return new byte[] { (byte)(value & 0xFF), (byte)((value >> 8) & 0xFF) };
        }

        /// <summary>The low 16 bits of value, high byte first.</summary>
        internal static byte[] GetHighLowBytes(int value) {
            return new byte[] { (byte)((value >> 8) & 0xFF), (byte)(value & 0xFF) };
        }
    }

    internal static class MsgUtils1 {
        private const int MAX_VALUE_LENGTH = 32;

        /// <summary>
        /// The react's parameters as " (name=value, ...)" for the text of its CMD_* event, each
        /// value cut to 32 characters; empty when it has none.
        /// </summary>
        internal static string AddInfoFromReact(DRAREREX.Misc.Msg react) {
            var parts = new System.Collections.Generic.List<string>();
            foreach (var param in react) {
                string value = param.Value ?? string.Empty;
                parts.Add(param.Key + "=" + (value.Length > MAX_VALUE_LENGTH ? value.Substring(0, MAX_VALUE_LENGTH) + "..." : value));
            }
            return parts.Count == 0 ? string.Empty : " (" + string.Join(", ", parts) + ")";
        }
    }
}
