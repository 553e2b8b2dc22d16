/*
 * Sub-codes of the panel command function: the command, its acceptance and its reply.
 */
namespace Zenbebex.SPC.run.Protocol
{
    internal enum PanelCmdSubCode : byte
    {
        Command = 0x00,
        Accept = 0x01,
        Reply = 0x02,
    }
}
