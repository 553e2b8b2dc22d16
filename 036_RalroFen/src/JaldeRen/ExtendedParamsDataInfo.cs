/*
 * Reads the extended parameter count of a named parameter group from a message. For base name foo
 * it requires foo_ex_params_count and reads it as an Int32, and it throws ArgumentException when
 * that parameter is absent.
 */
using DRAREREX.Misc;
using System;

namespace JaldeRen
{
    class ExtendedParamsDataInfo
    {
        internal readonly int ExParamsCount;   

        /// <summary>
        /// The constructor is protected, so instances come only from GetInfoFromMessage or from
        /// derived types.
        /// </summary>
        protected ExtendedParamsDataInfo(int exParamsCount)
        {
            ExParamsCount = exParamsCount;
        }

        internal static ExtendedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            string exCountParamName = $"{baseParamName}_ex_params_count";

            if (!message.IsExists(exCountParamName))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            return new ExtendedParamsDataInfo(message.GetParamAsInt32(exCountParamName));

        }
    }
}
