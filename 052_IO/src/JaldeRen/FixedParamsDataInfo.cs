/*
 * Adds a second count to the base holder: the factory reads "{base}_params_count" and
 * "{base}_ex_params_count" from the same Msg and stores both in read-only fields.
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

        /// <summary>
        /// Hides the base factory with new, so a call through FixedParamsDataInfo returns both
        /// counts. Only the "_params_count" name is checked before reading; the ex count is read
        /// with no check of its own.
        /// </summary>
        internal static new FixedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            string paramName = String.Format("{0}_params_count", baseParamName);

            if (!message.IsExists(paramName))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            var fixedParamsCount = message.GetParamAsInt32(paramName);
            var exParamsCount = message.GetParamAsInt32(String.Format("{0}_ex_params_count", baseParamName));

            return new FixedParamsDataInfo(fixedParamsCount, exParamsCount);
        }
    }
}
