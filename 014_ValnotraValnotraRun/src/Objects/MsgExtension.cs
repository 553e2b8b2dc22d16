/*
 * Adds helpers on Msg for reading and writing uint parameters and for taking the last
 * dot-separated part of the source id.
 */
using System;
using System.Runtime.CompilerServices;
using DRAREREX.Misc;

namespace Valnotra.ValnotraRun.Objects
{
    /// <summary>
    /// Класс Расширений для класса сообщений
    /// </summary>
    static class MsgExtension
    {
        internal static uint GetParamAsUInt32(this Msg msg, string paramName)
        {
            return Convert.ToUInt32(msg.GetParam(paramName));
        }

        internal static string GetLastId(this Msg msg)
        {
            // E.g. "1.2.3" gives "3", and an id with no dot comes back whole.
            int index = msg.SourceId.LastIndexOf('.');

            if (index == -1)
            {
                return msg.SourceId;
            }

            return msg.SourceId.Substring(index + 1);
        }

        internal static void SetParamUInt32(this Msg msg, string paramName, uint value)
        {
            msg.SetParam(paramName, value.ToString());
        }
    }
}
