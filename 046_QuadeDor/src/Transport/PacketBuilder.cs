/*
 * Builds the outgoing Packet for output switching, clock setting, and user record writes and
 * reads. Each has a fixed packet type and an ASCII prefix, optionally followed by a byte payload,
 * and callers pass the result to a connection's DoCommandSync.
 */
using QuadeDor.Parsing;
using System;

namespace QuadeDor.Transport
{
    internal static class PacketBuilder
    {
        internal static Packet BuildSetOutputCommand(int address, bool activate)
        {
            var length = -1;
            var outputIndex = GalaxyAddressConverter.GetProtocolOutputIndex(address);
            // A negative protocol index yields a bare POS_ACK packet instead of a control packet.
            if (outputIndex < 0)
                return new Packet(Protocol.PacketType.POS_ACK);
            var prefix = "";
            if (outputIndex < 136)
            {
                length = 34;
                prefix = "OR1000*";
            }
            else
            {
                length = 32;
                //глобальная нумерация выходов сквозная, учитываем смещение
                prefix = "OR1001*";
                outputIndex -= 136;
            }

            // Four outputs share a byte. Index 6 gives group 1 and function 2, so activation sets
            // bit 2 and the always-set bit 6, making data[1] 0x44.
            var group     = (byte)(outputIndex / 4);
            var functions = (byte)((outputIndex % 4));

            var data = new byte[length];
            if (activate)
                data[group] |= (byte)(1 << functions);
            data[group] |= (byte)(1 << (functions + 4));
            return new Packet(Protocol.PacketType.CONTROL, prefix, data);
        }

        internal static Packet BuildSendTimeCommand(DateTime time)
        {
            // The year goes as two bytes, high then low, between the month and the second.
            return new Packet(Protocol.PacketType.EXTEND, "TD*",
                              new byte[] {(byte) time.Hour, (byte) time.Minute, (byte) time.Day, (byte) time.Month, (byte) (time.Year >> 8), (byte) time.Year, (byte) time.Second });
        }

        public static Packet BuildSendUserCommand(uint number, GalaxyUser user)
        {
            return new Packet(Protocol.PacketType.EXTEND, string.Format("UR{0}*", number), user.ToArray());
        }

        public static Packet BuildReadUserCommand(uint number)
        {
            return new Packet(Protocol.PacketType.EXTEND, string.Format("UR{0}", number));
        }
    }
}
