/*
 * Sends event messages on behalf of an object, and every send path ends in the single-Msg
 * SendEvent, which forwards to a MessageSenderWrapper built from the handler given to the
 * constructor. The command helpers turn a received command Msg into a CMD_START, CMD_DONE or
 * CMD_FAIL reply whose param0 names the original action plus extra text. SendMessage builds INFO
 * and ERROR messages addressed with the type and id held in _params. Each param0 set here passes
 * through NormalizeParam0, while the plain SendEvent(Msg) forwards its message untouched.
 * ProtectedObject wraps the parameter Msg so that its reads and writes are atomic.
 */
using System;
using DRAREREX.Misc;
using log4net;
using MelsaNia.MelsaNiaRun.Properties;
using SharpHandlers;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects
{
    class BaseObject : IEventSender
    {
        protected readonly MessageSenderWrapper _messageSender;
        protected ProtectedObject<Msg> _params;
        protected ProtectedObject<Msg> _oldParams;

        internal BaseObject(IntellectMessageHandler messageHandler)
        {
            _messageSender = new MessageSenderWrapper(messageHandler);
            _params = new ProtectedObject<Msg>();
            _oldParams = new ProtectedObject<Msg>();
        }

        /// <summary>
        /// Leaves _messageSender and _params null, so every send method would dereference a null
        /// reference on an object made this way.
        /// </summary>
        public BaseObject()
        {
        }

        protected MessageSenderWrapper MessageSender
        {
            get { return _messageSender; }
        }

        public void SendEvent(Msg msg)
        {
            _messageSender.SendEvent(msg);
        }

        public void SendEvent(Msg msg, string newAction, string addInfo = null)
        {
            Msg newMsg = new Msg(msg.ToString());
            newMsg.Action = newAction;
            // The reply carries the new action and keeps the command's action in source_react;
            // param0 starts with that action followed by whatever MsgUtils.AddInfoFromReact
            // returns for newMsg.
            newMsg.SetParam("source_react", msg.Action);
            string actionWithInfo = msg.Action + MsgUtils.AddInfoFromReact(newMsg);
            if (string.IsNullOrEmpty(addInfo))
                newMsg.SetParam("param0", NormalizeParam0(actionWithInfo));
            else
            {
                string info = string.Format("{0} {1}", actionWithInfo, addInfo);
                newMsg.SetParam("param0", NormalizeParam0(info));
            }
            SendEvent(newMsg);
        }

        private static string NormalizeParam0(string addInfo)
        {
            // Replaces angle brackets with braces and single quotes with double quotes, then cuts
            // the text to 255 characters; the replacements keep the length, so the cut can use the
            // input length. Example: <a>'b' becomes {a}"b". Null stays null.
            return addInfo == null ? addInfo : addInfo.Replace('<', '{').Replace('>', '}').Replace('\'', '"').Substring(0, addInfo.Length > 255 ? 255 : addInfo.Length);
        }  

        public void SendEvent(string objType, string objId, string action, string param0 = null)
        {
            Msg msg = new Msg(objType, objId, action);
            if (param0 != null)
                msg.SetParam("param0", NormalizeParam0(param0));
            SendEvent(msg);
        }

        public void SendMessage(string action, string fmtString, params object[] parameters)
        {
            Msg msg = new Msg(_params.Value.SourceType, _params.Value.SourceId, action);
            msg.SetParam("param0", NormalizeParam0(string.Format(fmtString, parameters)));
            SendEvent(msg);
        }

        public void SendCmdStartEvent(Msg command, string addInfo = null)
        {
            SendEvent(command, "CMD_START", addInfo);
        }

        public void SendCmdDoneEvent(Msg command, string addInfo = null)
        {
            SendEvent(command, "CMD_DONE", addInfo);
        }

        public void SendCmdFailEvent(Msg command, string addInfo = null, string reason = null)
        {
            // With addInfo A and reason B the text is A, two spaces, then the parenthesised
            // Resources.Reason label and B; with both null it is empty, which SendEvent treats as
            // no extra info.
            string reasonStr = reason == null ? string.Empty : string.Format("({0}: {1})", Resources.Reason, reason);
            if (addInfo != null)
                reasonStr = string.Format("{0}  {1}", addInfo, reasonStr);
            SendEvent(command, "CMD_FAIL", reasonStr);
        }

        public void SendInfoMessage(string fmtString, params object[] parameters)
        {
            SendMessage("INFO", fmtString, parameters);
        }

        public void SendErrorMessage(string fmtString, params object[] parameters)
        {
            SendMessage("ERROR", fmtString, parameters);
        }

        public void SendCommandResult(Msg react, bool? result, string addInfo = null, string reason = null, DateTime? startTime = null)
        {
            if (startTime != null)
            {
                if (addInfo == null) addInfo = string.Empty;
                // Only the minutes, seconds and milliseconds components are used, and minutes and
                // seconds appear only when above zero; hours are dropped, so 75.3 s shows as 1
                // minute, 15 seconds and 300 ms in the resource formats.
                TimeSpan timeSpan = DateTime.Now - startTime.Value;

                string totalTime = string.Format(Resources.SetTotalCmdTime,
                    timeSpan.Minutes > 0 ? string.Format(" " + Resources.SetTotalCmdTimeMinutes, timeSpan.Minutes) : string.Empty,
                    timeSpan.Seconds > 0 ? string.Format(" " + Resources.SetTotalCmdTimeSeconds, timeSpan.Seconds) : string.Empty,
                    string.Format(" " + Resources.SetTotalCmdTimeMilliseconds, timeSpan.Milliseconds));

                addInfo += totalTime;
            }

            // A null result sends nothing, even when a duration was computed above.
            if (!result.HasValue)
                return;
            if (result.Value)
                SendCmdDoneEvent(react, addInfo);
            else
                SendCmdFailEvent(react, addInfo, reason);
        }
    }

    class ProtectedObject<T> where T : class
    {
        private T _t;
        internal T Value
        {
            // CompareExchange with comparand null either leaves a non-null _t in place or swaps
            // null for null, so it amounts to an atomic read of the current reference.
            get { return System.Threading.Interlocked.CompareExchange<T>(ref _t, _t, null); }
            set { System.Threading.Interlocked.Exchange<T>(ref _t, value); }
        }
    }
}
