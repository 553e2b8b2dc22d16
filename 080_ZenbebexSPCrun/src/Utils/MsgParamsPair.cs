/*
 * Pairs an old and a new Msg so that callers can ask whether a named parameter differs between
 * them.
 */
using DRAREREX.Misc;

namespace Zenbebex.SPC.run.Utils
{
    internal class MsgParamsPair
    {
        internal Msg Old { get; private set; }
        internal Msg New { get; private set; }

        internal MsgParamsPair(Msg oldParams, Msg newParams)
        {
            Old = oldParams;
            New = newParams;
        }

        internal bool IsChanged(string name)
        {
            // A missing Msg on either side counts as string.Empty. A single null side therefore
            // reports a change only when the other side's value differs from that.
            var oldValue = Old != null ? Old.GetParam(name) : string.Empty;
            var newValue = New != null ? New.GetParam(name) : string.Empty;
            return oldValue != newValue;
        }

        /// <summary>
        /// Factory that only forwards to the constructor.
        /// </summary>
        internal static MsgParamsPair Creat(Msg oldParams, Msg newParams)
        {
            return new MsgParamsPair(oldParams, newParams);
        }
    }
}
