/*
 * Reply codes for panel commands: zero means no reply, and the other codes lie in 0xF0 to 0xFF.
 */
namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal enum ReplyCode : int
    {
        NoReply = 0x00,
        NoError = 0xF0,
        Invalid = 0xF2,
        EngineerMode = 0xFC,
        NotReady = 0xFD,
        NotEnabled = 0xFE,
        NotImplemented = 0xFF,
    }
}
