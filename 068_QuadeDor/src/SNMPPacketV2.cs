/*
 * Handles SNMPv2c packets. All building and parsing live in the base class, which only receives
 * the SNMPv2 version here; the parameterless constructor exists for TryParse to fill from bytes.
 */
using System.Collections.Generic;

namespace QuadeDor
{
    /// <summary>
    /// Takes care of packets for SNMPv2c protocol
    /// </summary>
    internal class SNMPPacketV2 : SNMPPacketGetV1AndV2V3
    {
        internal SNMPPacketV2(SNMPFrame type, uint requestId, string community, SNMPVariable variable) : base(SNMPVersion.SNMPv2, type, requestId, community, variable) { }

        internal SNMPPacketV2() : base(SNMPVersion.SNMPv2) { }

        internal static bool TryParse(List<byte> data, out SNMPPacketV2 packet)
        {
            packet = new SNMPPacketV2();
            return packet.TryParse(data);
        }
    }
}
