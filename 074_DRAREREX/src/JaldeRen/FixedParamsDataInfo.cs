/*
 * Adds a fixed count, read from "<base>_params_count", to the inherited extended count. Its
 * GetInfoFromMessage hides the base method with new, so the type it is called through decides
 * which check runs.
 */
using System;

namespace JaldeRen
{
    internal sealed class FixedParamsDataInfo : ExtendedParamsDataInfo
    {
        internal readonly int FixedParamsCount;

        private FixedParamsDataInfo(
            int fixedParamsCount, int exParamsCount) : base(exParamsCount)
        {
            FixedParamsCount = fixedParamsCount;
        }

        internal static new FixedParamsDataInfo GetInfoFromMessage(
            DRAREREX.Misc.Msg message, string baseParamName)
        {
            var paramsCountName =
                string.Format("{0}_params_count",
                              baseParamName);

            if (!message.IsExists(paramsCountName))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            // Only the fixed count is checked for presence; the ex count is read without a check.
            return new FixedParamsDataInfo(
                message.GetParamAsInt32(paramsCountName),
                message.GetParamAsInt32(
                    string.Format("{0}_ex_params_count",
                                  baseParamName)));
        }
    }
}
