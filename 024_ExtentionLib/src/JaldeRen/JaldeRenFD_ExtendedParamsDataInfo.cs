/*
 * Reads parameter counts from a message, under names built from a base parameter name.
 * ExtendedParamsDataInfo carries the "<base>_ex_params_count" value. FixedParamsDataInfo adds
 * "<base>_params_count" and hides the base factory with its own. A missing checked count parameter
 * raises ArgumentException.
 */
using DRAREREX.Misc;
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

        internal static ExtendedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            // Example: the base name "item" gives "item_ex_params_count".
            string countParam = string.Format("{0}_ex_params_count", baseParamName);
            if (!message.IsExists(countParam))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            return new ExtendedParamsDataInfo(message.GetParamAsInt32(countParam));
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
        /// new hides the inherited static factory, so a call through FixedParamsDataInfo reads both
        /// counts.
        /// </summary>
        internal static new FixedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            string countParam = string.Format("{0}_params_count", baseParamName);
            if (!message.IsExists(countParam))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            return new FixedParamsDataInfo(message.GetParamAsInt32(countParam), message.GetParamAsInt32(string.Format("{0}_ex_params_count", baseParamName)));
        }
    }
}
