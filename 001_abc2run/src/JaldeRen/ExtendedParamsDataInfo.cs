/*
 * Reads how many extended parameters a Msg declares for a base name, and for the derived type also
 * how many fixed parameters. It throws ArgumentException when the expected count key is absent.
 */
using System;

using DRAREREX.Misc;

namespace JaldeRen
{
    internal class ExtendedParamsDataInfo
    {
        internal readonly int ExParamsCount;

        protected ExtendedParamsDataInfo(int exParamsCount)
        {
            ExParamsCount = exParamsCount;
        }

        internal static ExtendedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            // With baseParamName "level" the key checked and read is "level_ex_params_count".
            string exParamsCountStr = string.Format("{0}_ex_params_count", baseParamName);

            if (!message.IsExists(exParamsCountStr))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            return new ExtendedParamsDataInfo(message.GetParamAsInt32(exParamsCountStr));
        }
    }

    internal sealed class FixedParamsDataInfo : ExtendedParamsDataInfo
    {
        internal readonly int FixedParamsCount;

        private FixedParamsDataInfo(int fixedParamsCount, int exParamsCount) : base(exParamsCount)
        {
            FixedParamsCount = fixedParamsCount;
        }

        /// <summary>
        /// Hides the base method with new, so which version runs depends on the type named at the
        /// call. Only "&lt;base&gt;_params_count" is checked for presence before both counts are
        /// read.
        /// </summary>
        internal static new FixedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            string paramsCountStr = string.Format("{0}_params_count", baseParamName);

            if (!message.IsExists(paramsCountStr))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            return new FixedParamsDataInfo(message.GetParamAsInt32(paramsCountStr), message.GetParamAsInt32(string.Format("{0}_ex_params_count", baseParamName)));
        }
    }
}
