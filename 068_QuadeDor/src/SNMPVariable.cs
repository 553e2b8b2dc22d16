/*
 * Represents one SNMP variable binding, an OID plus a typed value, and converts it between text
 * and the type-length-value frames carried in packets. Create parses a text value according to its
 * frame type. TryParse reads an OID frame followed by a value frame, and GetBytes writes the same
 * two frames back. Equality and hashing use the OID, the type and the value's text with angle
 * brackets removed, so variables whose values print alike compare equal. Float and Double values
 * are written inside Opaque frames, and TryParse returns them with their Float or Double type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuadeDor.snmpwrapper_run.Properties;

namespace QuadeDor
{
    internal class SNMPVariable
    {
        internal SNMPOID OID { get; private set; }
        internal SNMPFrame Type { get; private set; }
        internal Object Value { get; private set; }

        internal SNMPVariable(SNMPOID oid, SNMPFrame type = SNMPFrame.Null)
        {
            OID = oid;
            Type = type;
            // Until Create or TryParse replaces it, the value is a bare object whose text is
            // "System.Object".
            Value = new Object();
        }

        internal static SNMPVariable Create(SNMPOID oid, SNMPFrame type, string value)
        {
            if (oid == null)
                throw new Exception(Resources.ERROR_OID_NOT_VALID);

            var res = new SNMPVariable(oid, type);
            // The Parse calls throw FormatException or OverflowException on bad text, and Create
            // does not catch them. Types not listed, such as OctetString, keep the text unchanged.
            switch (type)             
            {
                case SNMPFrame.Integer: res.Value = int.Parse(value); break;
                case SNMPFrame.Counter32:
                case SNMPFrame.Gauge32:
                case SNMPFrame.TimeTicks:
                case SNMPFrame.UInteger32: res.Value = uint.Parse(value); break;
                case SNMPFrame.Float: res.Value = float.Parse(value); break;
                case SNMPFrame.Double: res.Value = double.Parse(value); break;
                case SNMPFrame.Counter64: res.Value = UInt64.Parse(value); break;
                // Opaque has no text form; callers pass Float or Double instead, which GetBytes
                // then writes as Opaque.
                case SNMPFrame.Opaque: throw new ArgumentException("Use custom Opaque types", "type");
                case SNMPFrame.OID: res.Value = SNMPOID.Parse(value); break;
                case SNMPFrame.IPAddress: res.Value = System.Net.IPAddress.Parse(value); break;
                default: res.Value = value; break;
            }
            return res;
        }

        internal static bool TryParse(List<byte> raw, out SNMPVariable variable)
        {
            int index = 0;
            SNMPFrame frame;
            List<byte> value;
            if (!Utils.CheckFrame(raw, SNMPFrame.OID, ref index, out frame, out value))
            {
                variable = null;
                return false;
            }
            var oid = new SNMPOID(value);

            variable = new SNMPVariable(oid);

            // The shared index now points just past the OID frame; a null expected type accepts
            // any defined tag for the value frame.
            if (!Utils.CheckFrame(raw, null, ref index, out frame, out value))
            {
                variable = null;
                return false;
            }
            variable.Type = frame;
            try
            {
                switch (frame)
                {
                    // ASCII decoding turns each byte above 127 into '?'.
                    case SNMPFrame.OctetString: variable.Value = Encoding.ASCII.GetString(value.ToArray()); break;
                    case SNMPFrame.Counter32:
                    case SNMPFrame.Gauge32:
                    case SNMPFrame.TimeTicks:
                    // A five-byte value with a leading 00 sign byte, such as 00 FF FF FF FF, still
                    // reads as 4294967295, because only the four low-order bytes are used after
                    // reversal.
                    case SNMPFrame.UInteger32: variable.Value = Utils.GetReversedUInt(value); break;
                    case SNMPFrame.Opaque:
                        {
                            SNMPFrame type;
                            variable.Value = Utils.GetOpaque(value, out type);
                            if (variable.Value != null)
                            {
                                // A decoded opaque takes the inner Float or Double type; an
                                // undecodable one makes the parse fail.
                                variable.Type = type;
                            }
                            else
                            {
                                variable = null;
                                return false;
                            }
                        }
                        break;
                    case SNMPFrame.OID: variable.Value = new SNMPOID(value); break;
                    case SNMPFrame.IPAddress: variable.Value = Utils.GetIPAddress(value); break;
                    case SNMPFrame.Integer: variable.Value = Utils.GetReversedInt(value); break;
                    case SNMPFrame.Counter64: variable.Value = Utils.GetReversedUInt64(value); break;
                    // Other types, such as Null, are kept as hex text: the bytes 0A FF become "0A
                    // FF", and an empty value becomes "".
                    default: variable.Value = string.Join(" ", value.Select(b => b.ToString("X2"))); break;
                }
                return true;
            }
            catch (Exception)
            {
                // Any decoding exception, for example from an empty Integer or a short Float,
                // makes the parse report failure.
                return false;
            }
        }

        internal string GetCorrectedStringValue()
        {
            // Removes every '<' and '>', so "<up>" becomes "up"; Equals and GetHashCode both rely
            // on this form.
            return Value.ToString().Replace(">", "").Replace("<", "");
        }

        public override string ToString()
        {
            return string.Format("{0} : {1} | {2}", OID.ToString(), Type.ToString(), Value.ToString());
        }

        internal bool EqualsOidType(SNMPVariable variable)
        {
            // Compares identity only, ignoring the value, so two readings of the same OID and type
            // match here even when their values differ.
            return OID.Equals(variable.OID) && Type == variable.Type;
        }

        public override bool Equals(object obj)
        {
            var other = obj as SNMPVariable;
            if (other != null)
            {
                return EqualsOidType(other) && GetCorrectedStringValue() == other.GetCorrectedStringValue();
            }
            // For anything that is not an SNMPVariable this falls back to reference equality.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            var hash = 17;
            const byte p = 23;
            // Combines the same three parts that Equals compares, using seed 17 and multiplier 23,
            // so equal variables hash alike as long as the OID's hash follows its own Equals.
            return ((hash * p + OID.GetHashCode()) * p + Type.GetHashCode()) * p + GetCorrectedStringValue().GetHashCode();
        }

        internal List<byte> GetBytes()
        {
            // The OID frame comes first, and the value frame is appended after it, mirroring the
            // order TryParse reads.
            var result = Utils.CreateFrame(SNMPFrame.OID, OID.GetBytes());
            IEnumerable<byte> value = null;
            var type = Type;
            switch (type)
            {
                case SNMPFrame.UInteger32:
                case SNMPFrame.Counter32:
                case SNMPFrame.Gauge32:
                // The 32-bit values are widened and written by the 64-bit encoder, which trims
                // leading zero bytes to the minimum signed length.
                case SNMPFrame.TimeTicks: value = Utils.SetReversedUInt64((uint)Value); break;
                case SNMPFrame.Counter64: value = Utils.SetReversedUInt64((UInt64)Value); break;
                case SNMPFrame.Integer: value = Utils.SetReversedInt((int)Value); break;
                case SNMPFrame.OctetString: value = Encoding.ASCII.GetBytes(Value.ToString()); break;
                case SNMPFrame.Float:
                    // A Float or Double is sent under the Opaque tag, with the inner tagged value
                    // SetOpaque builds; the variable's own Type stays unchanged.
                    type = SNMPFrame.Opaque;
                    value = Utils.SetOpaque((float) Value);
                    break;
                case SNMPFrame.Double:
                    type = SNMPFrame.Opaque;
                    value = Utils.SetOpaque((double) Value);
                    break;
                case SNMPFrame.Opaque:
                    // The runtime type chooses the encoding; anything that is not a double is
                    // unboxed as float.
                    value = Value is double ? Utils.SetOpaque((double)Value) : Utils.SetOpaque((float)Value);
                    break;
                case SNMPFrame.IPAddress: value = Utils.SetIPAddress((System.Net.IPAddress)Value); break;
                // Types not listed leave value null, so CreateFrame writes only the tag and a zero
                // length.
                case SNMPFrame.OID: value = ((SNMPOID)Value).GetBytes(); break;
            }
            result.AddRange(Utils.CreateFrame(type, value));
            return result;
        }
    }
}
