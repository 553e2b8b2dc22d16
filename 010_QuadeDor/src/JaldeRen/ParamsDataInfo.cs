/*
 * Reads parameter counts from a Msg, under names built from a base name plus a fixed suffix. The
 * base type reads only the extended count. The derived type hides the base factory with its own
 * and adds the fixed count, so the static type named at the call site decides which counts are
 * read. Instances come only from these factories, since both constructors are non-public.
 */
using DRAREREX.Misc;
using System;

namespace JaldeRen
{
    /// <summary>
    /// Сведения о количестве дополнительных параметров
    /// </summary>
    internal class ExtendedParamsDataInfo
    {
        internal readonly int ExParamsCount;

        protected ExtendedParamsDataInfo(int exParamsCount)
        {
            ExParamsCount = exParamsCount;
        }

        internal static ExtendedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            // For baseParamName "door" the name looked up is "door_ex_params_count"; if that entry
            // is missing, the method throws before any value is read.
            string exCountParamName = string.Format("{0}_ex_params_count", baseParamName);
            if (!message.IsExists(exCountParamName))
            {
                throw new ArgumentException("MDL parser version too old!");
            }
            return new ExtendedParamsDataInfo(message.GetParamAsInt32(exCountParamName));
        }
    }

    /// <summary>
    /// Сведения о количестве фиксированных и дополнительных параметров
    /// </summary>
    internal sealed class FixedParamsDataInfo : ExtendedParamsDataInfo
    {
        internal readonly int FixedParamsCount;

        private FixedParamsDataInfo(int fixedParamsCount, int exParamsCount) : base(exParamsCount)
        {
            FixedParamsCount = fixedParamsCount;
        }

        /// <summary>
        /// Declared with new, so a call through FixedParamsDataInfo reads
        /// "&lt;base&gt;_params_count" and "&lt;base&gt;_ex_params_count", while the base factory
        /// still reads only the second.
        /// </summary>
        internal static new FixedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            string countParamName = string.Format("{0}_params_count", baseParamName);
            if (!message.IsExists(countParamName))
            {
                throw new ArgumentException("MDL parser version too old!");
            }
            return new FixedParamsDataInfo(
                message.GetParamAsInt32(countParamName),
                message.GetParamAsInt32(string.Format("{0}_ex_params_count", baseParamName)));
        }
    }
}
