/*
 * Reads from a message how many extended parameters a named record carries, and for
 * FixedParamsDataInfo also how many fixed ones. It also defines the control-character separators
 * used to split packed records. Both readers throw ArgumentException when the count parameter they
 * check for is absent.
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
            this.ExParamsCount = exParamsCount;
        }

        internal static ExtendedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            // For base name "level" this reads level_ex_params_count.
            string exParamsCountParamName = string.Format("{0}_ex_params_count", baseParamName);
            if (!message.IsExists(exParamsCountParamName))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            return new ExtendedParamsDataInfo(message.GetParamAsInt32(exParamsCountParamName));
        }
    }

    internal sealed class FixedParamsDataInfo : ExtendedParamsDataInfo
    {
        internal readonly int FixedParamsCount;

        private FixedParamsDataInfo(int fixedParamsCount, int exParamsCount)
            : base(exParamsCount)
        {
            this.FixedParamsCount = fixedParamsCount;
        }

        internal static FixedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            string paramsCountParamName = string.Format("{0}_params_count", baseParamName);
            // For base name "level" this requires level_params_count and also reads
            // level_ex_params_count.
            if (!message.IsExists(paramsCountParamName))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            return new FixedParamsDataInfo(message.GetParamAsInt32(paramsCountParamName), message.GetParamAsInt32(string.Format("{0}_ex_params_count", baseParamName)));
        }
    }

    internal static class SeparatorConfig
    {
        internal static readonly char CII_TYPE_DELIM = '\x0001';
        internal static readonly char CII_PARAM_NAME_DELIM = '\x0002';
        internal static readonly char CII_PARAM_NAMES_DELIM = '\x0003';
        internal static readonly char CII_PARAM_DELIM = '\x0004';
        internal static readonly char CII_INSTANCE_DELIM = '\x0005';
        /// <summary>
        /// SEPARATOR1 to SEPARATOR3 have the same character values as the first three CII
        /// delimiters. Level and Timezone split their strings on SEPARATOR2.
        /// </summary>
        internal static readonly char SEPARATOR1 = '\x0001';
        internal static readonly char SEPARATOR2 = '\x0002';
        internal static readonly char SEPARATOR3 = '\x0003';
    }

}
