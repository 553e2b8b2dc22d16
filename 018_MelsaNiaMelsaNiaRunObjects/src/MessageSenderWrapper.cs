// Missing from the part (written from its callers, in the shape of 034's MessageSenderWrapper):
// wraps the core connection handed to every object and logs each outgoing message.
using DRAREREX.Misc;
using SharpHandlers;

namespace MelsaNia.MelsaNiaRun.Objects
{
    public class MessageSenderWrapper
    {
        internal MessageSenderWrapper(IntellectMessageHandler val)
        {
            Value = val;
        }

        internal IntellectMessageHandler Value { get; private set; }

        internal void SendEvent(Msg msg)
        {
            if (Program.Log.IsInfoEnabled)
            {
                Program.Log.InfoFormat("OUT: {0}", msg.ToString());
            }
            Value.MessageSender.SendMsg(ref msg);
        }
    }
}
