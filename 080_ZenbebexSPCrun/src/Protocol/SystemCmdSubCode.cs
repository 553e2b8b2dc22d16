/*
 * Sub-codes of the system command function, separating a command from its reply.
 */
namespace Zenbebex.SPC.run.Protocol
{
    internal enum SystemCmdSubCode : byte
    {
        Command = 0x00,
        Reply = 0x01,
    }
}
