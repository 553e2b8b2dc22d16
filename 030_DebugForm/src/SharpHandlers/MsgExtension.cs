using DRAREREX.Misc;
using System.Collections.Generic;

namespace SharpHandlers
{
    /// <summary>
    /// Extensions to set and read message params.
    /// </summary>
    public static class MsgExtension
    {
        /// <summary>
        /// Set int value. Use ToString();
        /// </summary>
        public static void SetParamInt(this Msg msg, string name, int value)
        {
            // Ints are stored as text. Bool parameters built by CoreMessageHelper pass through
            // here as 1 or 0.
            msg.SetParam(name, value.ToString());
        }

        public static IEnumerable<string> GetParamNames(this Msg msg)
        {
            // The names are copied into a new list, so the result stays unchanged if msg is
            // modified afterwards.
            List<string> names = new List<string>();
            foreach (var item in msg)
            {
                names.Add(item.Key);
            }
            return names;
        }
    }
}
