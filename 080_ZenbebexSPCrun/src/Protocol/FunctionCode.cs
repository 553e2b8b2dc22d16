/*
 * Byte codes for the protocol functions: connection, event, panel command, system command and
 * crypto.
 */
namespace Zenbebex.SPC.run.Protocol
{
    internal enum FunctionCode : byte
    {
        Connection = 0x01,
        Event = 0x02,
        PanelCmd = 0x04,
        SystemCmd = 0x05,
        Crypto = 0x08,
    }
}
