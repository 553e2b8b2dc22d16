/*
 * Adds a Msg extension that reads a parameter as an unsigned 32-bit number, returning null instead
 * of throwing.
 */
using DRAREREX.Misc;

namespace QuadeDor.CerberusProRun
{
    internal static class MsgHelper
    {
        /// <summary>
        /// получить параметр ui32
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        internal static uint? GetParamUInt32(this Msg msg, string paramName)
        {
            uint i;
            // TryParse rejects missing, negative and too-large values. For example, "42" gives 42,
            // while "-1" gives null.
            if (uint.TryParse(msg.GetParam(paramName), out i))
            {
                return i;
            }
            return null;
        }
    }
}
