/*
 * Reads how many extended parameters a message carries, stored under the base parameter name plus
 * "_ex_params_count". A message without that key is rejected with an ArgumentException.
 */
using DRAREREX.Misc;
using System;

namespace JaldeRen
{
    /// <summary>
    /// Информация о расширенных параметрах (версия2 и выше)
    /// </summary>
    class ExtendedParamsDataInfo
    {
        /// <summary>
        /// Количество расширенных параметров
        /// </summary>
        internal readonly int ExParamsCount;

        /// <summary>
        /// Protected so that FixedParamsDataInfo can build on it; outside code goes through
        /// GetInfoFromMessage.
        /// </summary>
        protected ExtendedParamsDataInfo(int exParamsCount)
        {
            this.ExParamsCount = exParamsCount;
        }

        internal static ExtendedParamsDataInfo GetInfoFromMessage(Msg message, string baseParamName)
        {
            string exParamsCount = baseParamName + "_ex_params_count";
            if (!message.IsExists(exParamsCount))
            {
                throw new ArgumentException("MDL parser version too old!");
            }

            return new ExtendedParamsDataInfo(message.GetParamAsInt32(exParamsCount));
        }
    }
}
