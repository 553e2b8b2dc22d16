/*
 * Reads from a message how many extra parameters belong to a base parameter, taken from the field
 * named base plus _ex_params_count; FixedParamsDataInfo derives from it and adds a fixed count.
 */
using System;
using DRAREREX.Misc;

namespace JaldeRen
{
    internal class ExtendedParamsDataInfo
    {
        internal readonly int ExParamsCount;

        /// <summary>
        /// Protected so that FixedParamsDataInfo can pass the extra count up while setting its own.
        /// </summary>
        protected ExtendedParamsDataInfo(int exParamsCount)
        {
            ExParamsCount = exParamsCount;
        }

        internal static ExtendedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            var exParamsCountFieldName = $"{baseParamName}_ex_params_count";
            // If the count field is missing, parsing stops with an ArgumentException.
            if (!message.IsExists(exParamsCountFieldName))
            {
                //Значит это очень старый парсер, без поддержки доп параметров
                throw new ArgumentException("MDL parser version too old!");
            }

            var exParamsCount = message.GetParamAsInt32(exParamsCountFieldName);
            return new ExtendedParamsDataInfo(exParamsCount);
        }
    }
}
