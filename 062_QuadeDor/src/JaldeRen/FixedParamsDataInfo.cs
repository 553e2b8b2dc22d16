/*
 * Reads both parameter counts a message declares for a base parameter: the fixed count from
 * base_params_count, plus the extra count that is passed to the base class.
 */
using System;
using DRAREREX.Misc;

namespace JaldeRen
{
    internal sealed class FixedParamsDataInfo : ExtendedParamsDataInfo
    {
        internal readonly int FixedParamsCount;

        /// <summary>
        /// Private, so instances come only from GetInfoFromMessage.
        /// </summary>
        private FixedParamsDataInfo(int fixedParamsCount, int exParamsCount)
            : base(exParamsCount)
        {
            FixedParamsCount = fixedParamsCount;
        }

        internal static FixedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            var paramsCountFieldName = $"{baseParamName}_params_count";

            if (!message.IsExists(paramsCountFieldName))
            {
                //Значит это очень старый парсер, без поддержки доп параметров
                throw new ArgumentException("MDL parser version too old!");
            }

            // Only the presence of the fixed-count field is checked; both counts are then read as
            // Int32.
            return new FixedParamsDataInfo(
                message.GetParamAsInt32(paramsCountFieldName),
                message.GetParamAsInt32($"{baseParamName}_ex_params_count")
            );
        }
    }
}
