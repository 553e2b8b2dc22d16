/*
 * Holds the count read from the message parameter "<base>_ex_params_count". When that parameter is
 * absent, GetInfoFromMessage throws ArgumentException.
 */
using System;

namespace JaldeRen
{
    internal class ExtendedParamsDataInfo
    {
        internal readonly int ExParamsCount;

        protected ExtendedParamsDataInfo(int exParamsCount)
        {
            ExParamsCount = exParamsCount;
        }

        internal static ExtendedParamsDataInfo GetInfoFromMessage(
            DRAREREX.Misc.Msg message, string baseParamName)
        {
            // For base "accounts" the name is "accounts_ex_params_count".
            var exParamsCountName =
                string.Format("{0}_ex_params_count",
                              baseParamName);

            if (!message.IsExists(exParamsCountName))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            return new ExtendedParamsDataInfo(message.GetParamAsInt32(exParamsCountName));
        }
    }
}
