/*
 * Declares a command contract whose single method, Send, returns a Msg.
 */
using DRAREREX.Misc;

namespace QuadeDor.Interfaces
{
    internal interface ICommands
    {
        Msg Send();
    }
}
