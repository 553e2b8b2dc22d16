/*
 * Holds an object identifier as an immutable list of arcs and converts it between dotted text, the
 * BER byte encoding and names resolved through Utils. Byte input is decoded by the List<byte>
 * constructor, and GetBytes does the reverse. Parse checks text before building an instance.
 * Equality and hashing both follow the arc sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using QuadeDor.snmpwrapper_run.Properties;

namespace QuadeDor
{
    internal class SNMPOID
    {
        private readonly ReadOnlyCollection<uint> _data;

        internal SNMPOID() : this(new List<uint>()) { }
        internal SNMPOID(List<uint> data)
        {
            _data = new ReadOnlyCollection<uint>(data);
        }

        /// <summary>
        /// Decodes BER arcs. Bytes below 0x80 are single arcs; longer arcs are 7-bit groups whose
        /// high bit marks continuation, e.g. 0x86 0x48 gives (6 &lt;&lt; 7) | 0x48 = 840. A leading
        /// 0x2B expands to 1.3, and any other first byte is kept as one arc. A group sequence cut
        /// off by the end of the data is dropped.
        /// </summary>
        internal SNMPOID(List<byte> data)
        {
            var tmp = new List<uint>();
            for (int i = 0, val = 0; i < data.Count; i++)
            {
                if (i == 0 && data[0] == 0x2B) //1.3
                {
                    tmp.Add(1);
                    tmp.Add(3);
                }
                else if (data[i] < 0x80)
                {
                    tmp.Add(data[i]);
                }
                else
                {
                    val = 0;
                    while (data[i] >= 0x80)
                    {
                        val <<= 7;
                        val |= data[i] & 127;
                        ++i;
                        if (i >= data.Count)
                            break;
                    }
                    if (i < data.Count)
                    {
                        val <<= 7;
                        val |= data[i] & 127;
                        tmp.Add((uint)val);
                    }
                }
            }
            _data = new ReadOnlyCollection<uint>(tmp);
        }

        public string GetDigestString()
        {
            return string.Join(".", _data);
        }
        internal string ToStairsString()
        {
            return Utils.GetNearestKnownName(_data, true);
        }

        internal static SNMPOID Parse(string value)
        {
            var numbersList = new List<uint>();
            if (!string.IsNullOrWhiteSpace(value))
            {
                // Any run of digits counts as an arc and separators are not checked, so "1.3.6"
                // and "1 3 6" parse alike.
                var rgx = new Regex(@"\d+");
                foreach (Match m in rgx.Matches(value))
                    if (m.Success)
                    {
                        uint val = uint.Parse(m.Value);
                        numbersList.Add(val);
                    }
            }

            // Requires at least two arcs, with the first at most 2 and the second at most 40, so
            // GetBytes can pack them into one byte.
            if (numbersList.Count < 2 || numbersList[0] > 2 || numbersList[1] > 40)
                throw new FormatException(Resources.ERROR_OID_NOT_VALID);

            return new SNMPOID(numbersList);
        }

        public override string ToString()
        {
            return Utils.GetNearestKnownName(_data, false);
        }

        /// <summary>
        /// Encodes arcs back to BER. The first two join as first*40+second (1.3 gives 43), arcs
        /// below 128 take one byte, and larger ones are split into 7-bit groups.
        /// </summary>
        internal List<byte> GetBytes()
        {
            var bytes = new List<byte>();
            for (int i = 0; i < _data.Count; i++)
            {
                if (i == 0 && _data[i] < 3 && _data[i + 1] < 41)
                {
                    bytes.Add((byte)(_data[i] * 40 + _data[++i]));
                }
                else if (_data[i] < 128)
                {
                    bytes.Add((byte)(_data[i]));
                }
                else
                {
                    uint val = _data[i];
                    var insBuff = bytes.Count;
                    // The lowest group goes in last without the high bit. Each higher group is
                    // inserted in front of it with 0x80 set, so 840 becomes 0x86 0x48.
                    bytes.Add((byte)(val & 127));
                    val >>= 7;
                    while (val != 0)
                    {
                        bytes.Insert(insBuff, (byte)((val & 127) | 128));
                        val >>= 7;
                    }
                }
            }
            return bytes;
        }

        /// <summary>
        /// Two OIDs are equal when their dotted arc strings match, which agrees with GetHashCode
        /// built from the same arcs.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SNMPOID moid)
                return GetDigestString() == moid.GetDigestString();
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            int num = 17;
            foreach (var each in _data)
                num = num * 23 + each.GetHashCode();
            return num;
        }
    }
}
