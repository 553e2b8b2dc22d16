/*
 * Adds a fixed parameter count to the extended one. For base name foo it requires foo_params_count
 * and reads it together with foo_ex_params_count. Its GetInfoFromMessage hides the base method, so
 * which version runs depends on the type named in the call.
 */
using DRAREREX.Misc;
using System;

namespace JaldeRen
{
    sealed class FixedParamsDataInfo : ExtendedParamsDataInfo
    {
        internal readonly int FixedParamsCount;

        private FixedParamsDataInfo(int fixedParamsCount, int exParamsCount)
        : base(exParamsCount)
        {
            FixedParamsCount = fixedParamsCount;
        }

        internal static new FixedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            string countParamName = $"{baseParamName}_params_count";

            if (!message.IsExists(countParamName))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            return new FixedParamsDataInfo(message.GetParamAsInt32(countParamName),
                message.GetParamAsInt32($"{baseParamName}_ex_params_count"));

        }
    }
}
