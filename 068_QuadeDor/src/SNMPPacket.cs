/*
 * Base for SNMP messages that parses and builds the common envelope: an outer SEQUENCE holding the
 * version, the community and a PDU. The PDU holds its type, fields specific to the subclass and
 * the variable bindings. TryParse walks these parts in that order, each step advancing a shared
 * index, and stops at the first failure. GetBytes builds from the innermost part outward and calls
 * overridable hooks and Finalize, so subclasses can change the header or the finished bytes.
 * Parsed bindings pass through CheckAndAddVariable, which pulls out the uptime and trap OID
 * values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QuadeDor
{
    internal abstract class SNMPPacket
    {
        /// <summary>
        /// Templates for sysUpTime.0 and snmpTrapOID.0, used only to recognise those bindings.
        /// </summary>
        private readonly SNMPVariable TIMESTAMP_VAR = new SNMPVariable(SNMPOID.Parse("1.3.6.1.2.1.1.3.0"), SNMPFrame.TimeTicks);
        private readonly SNMPVariable TYPED_OID = new SNMPVariable(SNMPOID.Parse("1.3.6.1.6.3.1.1.4.1.0"), SNMPFrame.OID);
        private const string DEFAULT_COMMUNITY = "public";

        protected SNMPFrame Type;

        internal abstract bool IsTrap { get; }
        
        protected abstract bool TryParseDataInfo(List<byte> data, ref int index);

        internal SNMPVersion Version { get; private set; }
        internal string Community { get; private set; }
        internal List<SNMPVariable> Variables { get; private set; }
        protected internal uint TimeStamp { get; protected set; }
        internal virtual SNMPOID Enterprise { get; private set; }

        /// <summary>
        /// A binding matching the uptime template sets TimeStamp and is not kept in Variables. One
        /// matching the trap OID template sets Enterprise and is still kept.
        /// </summary>
        protected virtual void CheckAndAddVariable(SNMPVariable variable)
        {
            if (variable.EqualsOidType(TIMESTAMP_VAR))
            {
                TimeStamp = (uint)variable.Value;
                return;
            }

            if (variable.EqualsOidType(TYPED_OID))
                Enterprise = variable.Value as SNMPOID;

            Variables.Add(variable);
        }

        protected SNMPPacket(SNMPVersion version)
            : this(version, SNMPFrame.NULL, DEFAULT_COMMUNITY, null) { }
        protected SNMPPacket(SNMPVersion version, SNMPFrame type, string community, SNMPVariable variable)
        {
            Version = version;
            Type = type;
            Community = community;
            Variables = new List<SNMPVariable>();
            Enterprise = new SNMPOID();
            if (variable != null)
                Variables.Add(variable);
        }

        private bool tryParseHeaderVersion(List<byte> data, ref int index)
        {
            // Only the first content byte is compared, against the version this packet was
            // constructed with.
            return Utils.CheckFrame(data, SNMPFrame.INTEGER, ref index, out _, out List<byte> t) && t[0] == (byte)Version;
        }
        protected virtual bool TryParseHeaderData(ref List<byte> data, ref int index)
        {
            if (!Utils.CheckFrame(data, SNMPFrame.OCTSTRING, ref index, out _, out List<byte> t))
                return false;
            Community = Encoding.ASCII.GetString(t.ToArray());
            return true;
        }
        /// <summary>
        /// On success Type takes the frame type found. Parsing then resumes from the position
        /// CheckFrame reports in newIndex, not from the one it moved index to.
        /// </summary>
        protected virtual bool TryParseDataType(List<byte> data, ref int index, SNMPFrame? type = SNMPFrame.GetResponce)
        {
            int newIndex = 0;
            if (!Utils.CheckFrame(data, type, ref index, out SNMPFrame frame, out List<byte> t, out newIndex))
                return false;
            Type = frame;
            index = newIndex;
            return true;
        }
        private bool tryParseDataVaribles(List<byte> data, ref int index)
        {
            int newIndex = 0;
            if (!Utils.CheckFrame(data, SNMPFrame.SEQQUENCE, ref index, out SNMPFrame frame, out List<byte> t, out newIndex))
                return false;
            // Bindings are read until the end of the whole buffer, each as its own SEQUENCE. One
            // bad binding fails the parse and leaves the earlier ones already added.
            while (newIndex < data.Count)
            {
                if (!Utils.CheckFrame(data, SNMPFrame.SEQQUENCE, ref newIndex, out frame, out t) || !SNMPVariable.TryParse(t, out var var))
                    return false;
                CheckAndAddVariable(var);
            }
            return true;
        }

        /// <summary>
        /// Parsing fills this instance's properties as it goes, so after a false return some of
        /// them may already be set.
        /// </summary>
        protected bool TryParse(List<byte> data)
        {
            int index = 0;
            int newIndex = 0;
            return Utils.CheckFrame(data, SNMPFrame.SEQQUENCE, ref index, out SNMPFrame frame, out List<byte> d, out newIndex) &&
                tryParseHeaderVersion(data, ref newIndex) &&
                TryParseHeaderData(ref data, ref newIndex) &&
                TryParseDataType(data, ref newIndex, SNMPFrame.GetResponce) &&
                TryParseDataInfo(data, ref newIndex) &&
                tryParseDataVaribles(data, ref newIndex);
        }

        protected virtual void Finalize(ref List<byte> data) { }

        internal List<byte> GetBytes()
        {
            List<byte> data = new List<byte>();
            // Layers are added from the inside out: PDU fields and bindings first, then the PDU
            // type frame. Community and version are then inserted in front, and the outer SEQUENCE
            // wraps everything.
            AddDataInfoBytes(ref data);
            data.AddRange(Utils.CreateFrame(SNMPFrame.SEQQUENCE, Variables.SelectMany(v => Utils.CreateFrame(SNMPFrame.SEQQUENCE, v.GetBytes())).ToArray()));
            data = Utils.CreateFrame(Type, data);
            AddHeaderDataBytes(ref data);
            AddVersionBytes(ref data);
            AddPacketFrameBytes(ref data);
            Finalize(ref data);
            return data;
        }

        protected void AddPacketFrameBytes(ref List<byte> data)
        {
            data = Utils.CreateFrame(SNMPFrame.SEQQUENCE, data);
        }
        protected void AddVersionBytes(ref List<byte> data)
        {
            data.InsertRange(0, Utils.CreateFrame(SNMPFrame.INTEGER, (byte)Version));
        }
        protected virtual void AddHeaderDataBytes(ref List<byte> data)
        {
            data.InsertRange(0, Utils.CreateFrame(SNMPFrame.OCTSTRING, Encoding.ASCII.GetBytes(Community)));
        }
        protected virtual void AddDataInfoBytes(ref List<byte> data) { }
    }
}
