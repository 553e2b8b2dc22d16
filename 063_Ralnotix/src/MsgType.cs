/*
 * Message kinds; Unknown is zero, the default value.
 */
namespace Ralnotix
{
    internal enum MsgType
    {
        Unknown = 0,
        Cmd = 1,
        Read = 2,
        Write = 3,
    }
}
