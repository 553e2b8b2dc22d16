// JaldeRen.Extensions of the host SDK, which no part declares: the member Root calls.
using DRAREREX.Misc;

namespace JaldeRen.Extensions
{
    internal static class MsgExtensions
    {
        /// <summary>Row count of a table column: the parameter "table.column.count".</summary>
        internal static int GetCount(this Msg msg, string tableColumn)
        {
            return msg.GetParamAsInt32(tableColumn + ".count");
        }
    }
}
