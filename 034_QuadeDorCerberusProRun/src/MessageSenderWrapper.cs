/*
 * Wraps the host message handler so that every outgoing message is logged at info level before
 * being passed to the handler's sender.
 */
using SharpHandlers;
using JaldeRen;
using DRAREREX.Misc;

namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// враппер для отправки сообщений
    /// </summary>
    public class MessageSenderWrapper
    {
        internal MessageSenderWrapper(IntellectMessageHandler val)
        {
            Value = val;
        }

        internal IntellectMessageHandler Value { get; private set; }

        internal void SendEvent(Msg msg)
        {
            // The check avoids formatting the message when info logging is off.
            if (Program.Log.IsInfoEnabled)
            {
                Program.Log.InfoFormat("OUT: {0}", msg.ToString());
            }
            Value.MessageSender.SendMsg(ref msg);
        }
    }
}
