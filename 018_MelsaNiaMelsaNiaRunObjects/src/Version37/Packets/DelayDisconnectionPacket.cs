/*
 * Two-byte TCP_RQDELAYONHUPCNN command carrying the delay time; updateFirmware sends 120 through
 * delayDissconnection.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class DelayDisconnectionPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal DelayDisconnectionPacket(byte address, byte time) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RQDELAYONHUPCNN, time
            };
        }
    }
}
