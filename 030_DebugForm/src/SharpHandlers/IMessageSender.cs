// Host-side types of the core SDK that no part declares (the SDK can't be had), written from
// their callers: the sender of messages to the core, and a session of an extension.
using DRAREREX.Misc;

namespace SharpHandlers
{
    /// <summary>Sends a message to the core; implemented by DebugForm.DebugForm.</summary>
    public interface IMessageSender
    {
        int SendMsg(ref Msg msg);
    }

    /// <summary>A session an extension opened with an object of a driver.</summary>
    public interface ISession
    {
        bool IsValid { get; }
    }
}
