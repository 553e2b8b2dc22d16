/*
 * Builds Intellect messages, sends them and logs what was sent. It also edits state strings that
 * hold a '|'-separated set of states. Every send overload, including CreateObject and
 * DeleteObject, ends in the first SendMsgToIntellect. That method sends through the handler's
 * MessageSender and both logs and returns "OUT: " plus the message text. ReplaceState is built
 * from RemoveState followed by AddState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharpHandlers;
using DRAREREX.Misc;

namespace Satel2Run
{
    /// <summary>
    /// Статические функции, по которым нет точных метаданных и не ясно, куда их отнести.
    /// </summary>
    static class Functions
    {
        /// <summary>
        /// The message is passed by ref, so the text that is logged and returned is read after
        /// SendMsg has returned.
        /// </summary>
        public static string SendMsgToIntellect(IntellectMessageHandler ic, Msg ev)
        {
            ic.MessageSender.SendMsg(ref ev);
            Program.Log.InfoFormat("OUT: {0}", ev.ToString());
            return "OUT: " + ev.ToString();
        }

        public static string SendMsgToIntellect(IntellectMessageHandler ic, string objType, string objId, string sEvent, string addInfo = "")
        {
            Msg ev = new Msg(objType, objId, sEvent);
            // param0 is always set, even when addInfo is the default empty string.
            ev.SetParam("param0", addInfo);
            return SendMsgToIntellect(ic, ev);
        }

        public static string SendMsgToIntellect(IntellectMessageHandler ic, string objType, string objId, string sEvent, DateTime time, string addInfo = "")
        {
            Msg ev = new Msg(objType, objId, sEvent);
            ev.SetParam("param0", addInfo);
            // The timestamp is split into three params. For 14:05:09.042, time is "14:05:09" and
            // fraction is "42", since Millisecond is not zero-padded.
            ev.SetParam("date", time.ToString("dd-MM-yy"));
            ev.SetParam("time", time.ToString("HH:mm:ss"));
            ev.SetParam("fraction", time.Millisecond.ToString());
            return SendMsgToIntellect(ic, ev);
        }

        public static string SendObjectInfo(IntellectMessageHandler ic, string objType, string objId, string addInfo)
        {
            Msg ev = new Msg(objType, objId, "SYSTEM_MESSAGE");
            // This sends a SYSTEM_MESSAGE through the string overload, with addInfo as param0.
            return SendMsgToIntellect(ic, objType, objId, "SYSTEM_MESSAGE", addInfo);
        }

        public static void CreateObject(IntellectMessageHandler ic, string parentId, string objId, string objType, string objName)
        {
            Msg createObjectMsg = new Msg("CORE", "", "UPDATE_OBJECT");
            createObjectMsg.SetParam("objid", objId);
            createObjectMsg.SetParam("objtype", objType);
            createObjectMsg.SetParam("objname", objName);
            // "name" is copied from the objname param that was just set, so both params carry
            // objName.
            createObjectMsg.SetParam("name", createObjectMsg.GetParam("objname"));
            createObjectMsg.SetParam("parent_id", parentId);
            SendMsgToIntellect(ic, createObjectMsg);
        }

        public static void DeleteObject(IntellectMessageHandler ic, string objId, string objType)
        {
            Msg deleteObjectMsg = new Msg("CORE", "", "DELETE_OBJECT");
            deleteObjectMsg.SetParam("objid", objId);
            deleteObjectMsg.SetParam("objtype", objType);
            SendMsgToIntellect(ic, deleteObjectMsg);
        }

        /// <summary>
        /// If source is null or empty, state is returned as it is. If state is null or empty,
        /// source is returned. For example, AddState("A|B", "C") gives "A|B|C" and AddState("A|B",
        /// "B") leaves "A|B".
        /// </summary>
        public static string AddState(string source, string state)
        {
            if ((null == source) || ("" == source))
            {
                return state;
            }
            else
            {
                if ((null == state) || ("" == state))
                {
                    return source;
                }
            }

            List<string> states = source.Split('|').ToList();
            // Each segment is compared as an exact string, so a state is never added twice.
            if (!states.Contains(state))
            {
                states.Add(state);
                source = string.Join("|", states);
            }

            return source;
        }

        public static string RemoveState(string source, string state)
        {
            if ((null == source) || (null == state))
            {
                return source;
            }

            // List.Remove drops only the first match. "A|B|A" minus "A" gives "B|A", and a state
            // that is not present leaves the segments unchanged.
            List<string> states = source.Split('|').ToList();
            states.Remove(state);
            // Removing the only segment, as in "A" minus "A", leaves no segments and gives "".
            if (states.Count > 0)
            {
                source = string.Join("|", states);
            }
            else
            {
                source = "";
            }

            return source;
        }

        public static string ReplaceState(string source, string oldState, string newState)
        {
            // The old state is removed first, so the new one goes to the end. ReplaceState("A|B",
            // "A", "C") gives "B|C".
            source = RemoveState(source, oldState);
            return AddState(source, newState);
        }
        
        public static string getUnicodeValue(byte[] source)
        {
            // This decodes with Encoding.Default, whose code page depends on the runtime and the
            // system settings.
            return System.Text.Encoding.Default.GetString(source);
        }

        /// <summary>
        /// Тест строки на соответствие целочисленному типу
        /// </summary>
        /// <param name="value">Строка, которую необходимо проверить</param>
        /// <returns>Целочисленное значение либо строка, в случае не соответстия</returns>
        internal static object TryGetAsInt(string value)
        {
            int result;
            // On success a boxed int is returned, otherwise the input string. "42" gives 42, "4x"
            // gives "4x", and null gives null.
            if (Int32.TryParse(value, out result))
            {
                return result;
            };
            return value;
        }
    }
}
