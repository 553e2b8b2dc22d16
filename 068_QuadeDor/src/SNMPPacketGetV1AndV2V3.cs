/*
 * Adds the request ID, error status and error index to the SNMP packet base. They are read after
 * the PDU type and written in the same order ahead of the variable bindings.
 */
using System.Collections.Generic;

namespace QuadeDor
{
    internal abstract class SNMPPacketGetV1AndV2V3 : SNMPPacket
    {
        internal uint RequestID { get; private set; }
        internal uint ErrorStatus { get; private set; }
        internal uint ErrorIndex { get; private set; }
        /// <summary>
        /// Only a TrapV2 PDU counts as a trap; responses and inform requests do not.
        /// </summary>
        internal override bool IsTrap => Type == SNMPFrame.TrapV2;

        protected SNMPPacketGetV1AndV2V3(SNMPVersion version) : base(version) { }
        protected SNMPPacketGetV1AndV2V3(SNMPVersion version, SNMPFrame type, uint requestId, string community, SNMPVariable variable)
            : base(version, type, community, variable)
        {
            RequestID = requestId;
        }

        /// <summary>
        /// The three INTEGER frames must come as request ID, error status, then error index, and a
        /// missing one fails the parse.
        /// </summary>
        protected override bool TryParseDataInfo(List<byte> data, ref int index)
        {
            if (!Utils.CheckFrame(data, SNMPFrame.INTEGER, ref index, out _, out List<byte> t))
                return false;
            RequestID = Utils.GetReversedUInt(t);
            if (!Utils.CheckFrame(data, SNMPFrame.INTEGER, ref index, out _, out t))
                return false;
            ErrorStatus = Utils.GetReversedUInt(t);
            if (!Utils.CheckFrame(data, SNMPFrame.INTEGER, ref index, out _, out t))
                return false;
            ErrorIndex = Utils.GetReversedUInt(t);

            return true;
        }

        /// <summary>
        /// Ignores the requested type and tries TrapV2, InformRequest and GetResponce in that
        /// order. It resets index before each retry because a failed check may have moved it.
        /// </summary>
        protected override bool TryParseDataType(List<byte> data, ref int index, SNMPFrame? type)
        {
            int initIndex = index;
            if (!base.TryParseDataType(data, ref index, SNMPFrame.TrapV2))
            {
                index = initIndex;
                if (!base.TryParseDataType(data, ref index, SNMPFrame.InformRequest))
                {
                    index = initIndex;
                    if (!base.TryParseDataType(data, ref index, SNMPFrame.GetResponce))
                        return false;
                }
            }
            return true;
        }

        protected override void AddDataInfoBytes(ref List<byte> data)
        {
            // Written in the order TryParseDataInfo reads them; on a packet built by the
            // constructor, ErrorStatus and ErrorIndex stay zero.
            data.AddRange(Utils.CreateFrame(SNMPFrame.INTEGER, Utils.SetReversedUInt64(RequestID)));
            data.AddRange(Utils.CreateFrame(SNMPFrame.INTEGER, Utils.SetReversedUInt64(ErrorStatus)));
            data.AddRange(Utils.CreateFrame(SNMPFrame.INTEGER, Utils.SetReversedUInt64(ErrorIndex)));
        }
    }
}
