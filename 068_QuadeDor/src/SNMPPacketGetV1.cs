/*
 * Version 1 SNMP packet that is never treated as a trap; TryParse creates a fresh instance and
 * fills it from the received bytes.
 */
using System.Collections.Generic;

namespace QuadeDor
{
    internal class SNMPPacketGetV1 : SNMPPacketGetV1AndV2V3
    {
        internal override bool IsTrap => false;

        internal SNMPPacketGetV1() : base(SNMPVersion.SNMPv1) { }
        internal SNMPPacketGetV1(SNMPFrame type, uint requestId, string community, SNMPVariable variable)
            : base(SNMPVersion.SNMPv1, type, requestId, community, variable) { }

        internal static bool TryParse(List<byte> data, out SNMPPacketGetV1 packet)
        {
            packet = new SNMPPacketGetV1();
            return packet.TryParse(data);
        }
    }
}
