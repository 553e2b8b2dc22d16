/*
 * Declares a generic packet event handler, limited to SNMPPacket subtypes.
 */
namespace QuadeDor
{
  internal delegate void PacketEventHandler<TPacket>(object sender, PacketEventArgs<TPacket> e)
    where TPacket : SNMPPacket;
}
