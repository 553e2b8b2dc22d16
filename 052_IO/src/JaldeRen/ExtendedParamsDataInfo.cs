/*
 * Reads the Int32 parameter named baseParamName plus "_ex_params_count" from a Msg and keeps it in
 * a read-only field. If the message lacks that parameter, the factory throws ArgumentException, so
 * every instance holds a value read from a message.
 */
using DRAREREX.Misc;
using System;

namespace JaldeRen
{
    class ExtendedParamsDataInfo
    {
        internal readonly int ExParamsCount;

        protected ExtendedParamsDataInfo(int exParamsCount)
        {
            ExParamsCount = exParamsCount;
        }

        internal static ExtendedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            string paramName = String.Format("{0}_ex_params_count", baseParamName);

            if (!message.IsExists(paramName))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            var exParamsCount = message.GetParamAsInt32(paramName);

            return new ExtendedParamsDataInfo(exParamsCount);
        }
    }
}
