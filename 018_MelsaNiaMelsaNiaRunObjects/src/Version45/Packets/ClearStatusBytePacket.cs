/*
 * Builds the three-byte SEQ_CLR command: code 37 followed by the two command-counter bytes in the
 * order the caller gives them.
 */
using MelsaNia.MelsaNiaRun.Objects.Version1_12;
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using System;
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// B9 SEQ_CLR SEQ1 SEQ2
    /// SEQ1 SEQ2 — старший-младший байт счетчика команд.
    /// </summary>
    internal class ClearStatusBytePacket : Packet
    {
        internal ClearStatusBytePacket(byte address, byte[] SEQ)
        {
            // Any counter length other than two throws before Address or Command is set.
            if (SEQ.Length != 2)
            {
                throw new ArgumentException("SEQ");
            }
            this.Address = address;
            this.Command = new byte[3]
            {
                37,
                SEQ[0],
                SEQ[1]
            };
        }
    }
}
