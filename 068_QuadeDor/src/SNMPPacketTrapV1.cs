/*
 * Parses an SNMPv1 trap message. TryParseDataInfo reads five frames in wire order from one shared
 * index: enterprise OID, agent address, generic code, specific code and timestamp. Any frame of
 * the wrong type, or an empty integer frame, makes the parse fail. TryParseDataType always passes
 * TrapV1 as the expected type, and every decoded variable is kept. The static TryParse creates an
 * empty packet and hands the bytes to the base TryParse.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace QuadeDor
{
    /// <summary>
    /// TrapV1 packet class
    /// </summary>
    internal class SNMPPacketTrapV1 : SNMPPacket
    {
        /// <summary>
        /// Backing field for Enterprise, assigned only while parsing the trap body.
        /// </summary>
        private SNMPOID _enterprise;

        /// <summary>
        /// Sender's OID
        /// </summary>
        internal override SNMPOID Enterprise { get { return _enterprise; } }
        /// <summary>
        /// Is it TrapV1 packet?
        /// </summary>
        internal override bool IsTrap { get { return this.Type == SNMPFrame.TrapV1; } }

        /// <summary>
        /// The ip of TrapV1 sender
        /// </summary>
        internal IPAddress AgentAddress { get; private set; }
        /// <summary>
        /// Generic information about TrapV1 sender
        /// </summary>
        internal TrapGeneric Generic { get; private set; }
        /// <summary>
        /// Particular information about TrapV1 packet sender
        /// </summary>
        internal byte Specific { get; private set; }

        internal SNMPPacketTrapV1() : base(SNMPVersion.SNMPv1) { }
        /// <summary>
        /// Each CheckFrame call consumes the frame at index and moves index past it, so these reads
        /// must stay in this order. A false return partway through leaves the properties read
        /// before it already set.
        /// </summary>
        protected override bool TryParseDataInfo(List<byte> data, ref int index)
        {
            if (!Utils.CheckFrame(data, SNMPFrame.OID, ref index, out var snmpFrame, out var frame)) return false;
            _enterprise = new SNMPOID(frame);

            if (!Utils.CheckFrame(data, SNMPFrame.TrapAddress, ref index, out snmpFrame, out frame)) return false;
            AgentAddress = Utils.GetIPAddress(frame);

            if (!Utils.CheckFrame(data, SNMPFrame.Integer, ref index, out snmpFrame, out frame)) return false;
            // Only the first content byte of the integer is used, and a value that TrapGeneric
            // does not define rejects the whole packet.
            if (frame.Count == 0 || !Enum.IsDefined(typeof(TrapGeneric), frame[0])) return false;
            Generic = (TrapGeneric)frame[0];

            if (!Utils.CheckFrame(data, SNMPFrame.Integer, ref index, out snmpFrame, out frame)) return false;
            if (frame.Count == 0) return false;
            // Specific takes just the first content byte, so a multi-byte integer is cut to its
            // leading byte.
            Specific = frame[0];

            if (!Utils.CheckFrame(data, SNMPFrame.TrapTimeStamp, ref index, out snmpFrame, out frame)) return false;
            TimeStamp = Utils.GetReversedUInt(frame);

            return true;
        }
        protected override bool TryParseDataType(List<byte> data, ref int index, SNMPFrame? type)
        {
            // The type argument is ignored and TrapV1 is always the expected frame type.
            return base.TryParseDataType(data, ref index, SNMPFrame.TrapV1);
        }
       
        internal static bool TryParse(List<byte> data, out SNMPPacketTrapV1 packet)
        {
            packet = new SNMPPacketTrapV1();
            return packet.TryParse(data);
        }

        /// <summary>
        /// Adds every variable with no check, duplicates included.
        /// </summary>
        protected override void CheckAndAddVariable(SNMPVariable variable)
        {
            Variables.Add(variable);
        }
    }
}
