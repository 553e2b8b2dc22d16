/*
 * Two-byte TCP_RQDELAYONHUPALLCNN command whose second byte is the time before the controllers
 * reconnect.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets {
    internal class DisconnectWithControllersPacket : MelsaNia.MelsaNiaRun.Packets.Packet {
        internal DisconnectWithControllersPacket(byte address, byte timeOfReconnection) {
            Address = address;
            Command = new byte[] {
                (byte) OperationCodes.TCP_RQDELAYONHUPALLCNN, timeOfReconnection
            };
        }
    }
}
