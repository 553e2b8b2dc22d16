/*
 * Declares what an event-sending object offers: plain events, events re-sent under a new action,
 * formatted text messages, and command start, done and fail notices.
 */
using DRAREREX.Misc;

namespace SyneLia.SyneLiaRun.Objects
{
    internal interface IEventSender
    {
        void SendEvent(Msg msg);
        void SendEvent(Msg msg, string newAction);
        void SendMessage(string action, string fmtString, params object[] parameters);
        void SendCmdStartEvent(Msg command);
        void SendCmdDoneEvent(Msg command);
        void SendCmdFailEvent(Msg command);
        void SendInfoMessage(string fmtString, params object[] parameters);
        void SendErrorMessage(string fmtString, params object[] parameters);
    }
}
