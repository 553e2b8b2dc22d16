/*
 * Builds events and sends them through the handler's message sender. Events made from a format
 * string carry the system's own type and id, with the formatted text, cut to 255 characters, in
 * param0. The command helpers report a message's Action under CMD_START, CMD_FAIL or CMD_DONE.
 */
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;
using System;

namespace WinPak.WinPakRun.Objects
{
    class MyEventSender
    {
        /// <summary>
        /// The handler whose MessageSender carries every outgoing message.
        /// </summary>
        internal IntellectMessageHandler EventSender { get; private set; }

        string _systemIntellectType;
        string _systemIntellectId;

        internal MyEventSender(IntellectMessageHandler eventSender, string systemIntellectType, string systemIntellectId)
        {
            EventSender = eventSender;
            _systemIntellectType = systemIntellectType;
            _systemIntellectId = systemIntellectId;
        }

        internal void SendCmdStartEvent(Msg msg)
        {
            SendEvent("CMD_START", msg.Action);
        }

        internal void SendCmdFailEvent(Msg msg)
        {
            SendEvent("CMD_FAIL", msg.Action);
        }

        internal void SendCmdDoneEvent(Msg msg)
        {
            SendEvent("CMD_DONE", msg.Action);
        }

        internal void SendEvent(Msg msg)
        {
            // Every sent message is logged first, including ready-made ones passed in from
            // elsewhere.
            Program.Log.Info(msg.ToString());
            EventSender.MessageSender.SendMsg(ref msg);
        }

        internal void SendEvent(string action, string infoFmt, params object[] parameters)
        {
            var msg = new Msg(_systemIntellectType, _systemIntellectId, action);
            // With 300 formatted characters, only the first 255 are kept.
            msg.SetParam("param0", StringUtils.TruncateLongString(string.Format(infoFmt, parameters),255));
            SendEvent(msg);
        }
        internal void SendInternalErrorEvent(string infoFmt, params object[] parameters)
        {
            SendEvent("INTERNAL_ERROR", infoFmt, parameters);
        }

       /// <summary>
       /// The message goes into param0 as it is, braces included.
       /// </summary>
       internal void SendInfoMessage(string message)
        {
            // Passing the text as an argument to "{0}" keeps it from being read as a format string
            // itself.
            SendEvent("INFO", "{0}", message);
        }


    }
}
