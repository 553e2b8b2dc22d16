/*
 * Builds the bare command 0x22, 0x05, with no reader number, unlike the 0x22, 0x04 of
 * UpdateReaderFirmwarePacket.
 */
using MelsaNia.MelsaNiaRun.Packets;
using DRAREREX.Tools;
using log4net;

namespace MelsaNia.MelsaNiaRun.Objects.Version1.Packets
{
    class CheckProgressUpdateReaderFirmwarePacket : Packet
    {
        internal CheckProgressUpdateReaderFirmwarePacket(byte address)
        {
			Address = address;
			Command = new byte[] { 0x22, 0x05 };
		}

    }
}
