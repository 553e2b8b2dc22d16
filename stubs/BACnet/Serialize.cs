// Stand-in BACnet stack (see BacnetTypes.cs): the ASN.1 tag encoding of BACnet APDUs for the
// values and services the parts use.
using System.Collections.Generic;
using System.Text;

namespace System.IO.BACnet
{
    public static class Serialize
    {
        [Flags]
        public enum EncodeResult { Good = 0, NotEnoughBuffer = 1 }
    }

    /// <summary>The encoded reply of a (would-be segmented) response; this stack sends every reply whole.</summary>
    public class EncodeBuffer
    {
        public Serialize.EncodeResult result;
    }

    internal class Writer
    {
        readonly List<byte> _b = new List<byte>();

        public byte[] ToArray() { return _b.ToArray(); }
        public void Byte(int x) { _b.Add((byte)x); }
        public void Bytes(byte[] x) { _b.AddRange(x); }

        void header(int tag, bool context, int lvt, int length)
        {
            _b.Add((byte)((tag <= 14 ? tag << 4 : 0xF0) | (context ? 8 : 0) | lvt));
            if (tag > 14) _b.Add((byte)tag);
            if (lvt != 5) return;
            if (length <= 253) _b.Add((byte)length);
            else if (length <= 65535) { _b.Add(254); _b.Add((byte)(length >> 8)); _b.Add((byte)length); }
            else { _b.Add(255); Bytes(new[] { (byte)(length >> 24), (byte)(length >> 16), (byte)(length >> 8), (byte)length }); }
        }

        void tagged(int tag, bool context, byte[] data) { header(tag, context, data.Length <= 4 ? data.Length : 5, data.Length); Bytes(data); }

        public void Open(int tag) { header(tag, true, 6, 0); }
        public void Close(int tag) { header(tag, true, 7, 0); }
        public void Ctx(int tag, uint v) { tagged(tag, true, unsigned(v)); }
        public void CtxBool(int tag, bool v) { tagged(tag, true, new[] { (byte)(v ? 1 : 0) }); }
        public void CtxObjectId(int tag, BacnetObjectId id) { tagged(tag, true, objectId(id)); }
        public void CtxReal(int tag, float v) { tagged(tag, true, bigEndian(BitConverter.GetBytes(v))); }
        public void AppEnum(uint v) { tagged(9, false, unsigned(v)); }

        public void App(BacnetValue v)
        {
            object x = v.Value;
            switch (v.Tag)
            {
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL: header(0, false, 0, 0); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN: header(1, false, Convert.ToBoolean(x) ? 1 : 0, 0); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED: tagged((int)v.Tag, false, unsigned(Convert.ToUInt32(x))); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT: tagged(3, false, signed(Convert.ToInt32(x))); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL: tagged(4, false, bigEndian(BitConverter.GetBytes(Convert.ToSingle(x)))); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE: tagged(5, false, bigEndian(BitConverter.GetBytes(Convert.ToDouble(x)))); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING: tagged(6, false, (byte[])x); break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING:
                    var text = new List<byte> { 0 }; // character set 0: UTF-8
                    text.AddRange(Encoding.UTF8.GetBytes(Convert.ToString(x)));
                    tagged(7, false, text.ToArray());
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING:
                    var bits = (BacnetBitString)x;
                    int count = (bits.bits_used + 7) / 8;
                    var data = new byte[count + 1];
                    data[0] = (byte)(count * 8 - bits.bits_used);
                    for (int i = 0; i < bits.bits_used; i++)
                        if (bits.GetBit(i)) data[1 + i / 8] |= (byte)(0x80 >> (i % 8));
                    tagged(8, false, data);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE:
                    var d = (DateTime)x;
                    tagged(10, false, new[] { (byte)(d.Year - 1900), (byte)d.Month, (byte)d.Day, (byte)(d.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)d.DayOfWeek) });
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME:
                    var t = (DateTime)x;
                    tagged(11, false, new[] { (byte)t.Hour, (byte)t.Minute, (byte)t.Second, (byte)(t.Millisecond / 10) });
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID: tagged(12, false, objectId((BacnetObjectId)x)); break;
                default: throw new NotSupportedException("Cannot encode a value of kind " + v.Tag);
            }
        }

        public void Values(int tag, IEnumerable<BacnetValue> values)
        {
            Open(tag);
            foreach (var v in values) App(v);
            Close(tag);
        }

        static byte[] unsigned(uint v)
        {
            var r = bigEndian(BitConverter.GetBytes(v));
            int skip = v > 0xFFFFFF ? 0 : v > 0xFFFF ? 1 : v > 0xFF ? 2 : 3;
            return Sub(r, skip, 4 - skip);
        }

        static byte[] signed(int v)
        {
            var r = bigEndian(BitConverter.GetBytes(v));
            int skip = 0;
            while (skip < 3 && (r[skip] == 0 && (r[skip + 1] & 0x80) == 0 || r[skip] == 0xFF && (r[skip + 1] & 0x80) != 0)) skip++;
            return Sub(r, skip, 4 - skip);
        }

        static byte[] objectId(BacnetObjectId id) { return bigEndian(BitConverter.GetBytes((uint)id.type << 22 | id.instance & 0x3FFFFF)); }

        internal static byte[] bigEndian(byte[] b) { if (BitConverter.IsLittleEndian) Array.Reverse(b); return b; }
        internal static byte[] Sub(byte[] b, int start, int count) { var r = new byte[count]; Array.Copy(b, start, r, 0, count); return r; }
    }

    internal class Reader
    {
        readonly byte[] _b;
        int _p;
        readonly int _end;

        public Reader(byte[] b, int offset, int end) { _b = b; _p = offset; _end = end; }

        public bool More { get { return _p < _end; } }
        public byte Byte() { return _b[_p++]; }

        // header of the next tag: number, context class, length/value/type field, data length
        void peek(out int tag, out bool context, out int lvt, out int length, out int size)
        {
            int p = _p;
            byte h = _b[p++];
            tag = h >> 4;
            if (tag == 15) tag = _b[p++];
            context = (h & 8) != 0;
            lvt = h & 7;
            length = lvt;
            if (lvt == 5)
            {
                length = _b[p++];
                if (length == 254) { length = _b[p] << 8 | _b[p + 1]; p += 2; }
                else if (length == 255) { length = _b[p] << 24 | _b[p + 1] << 16 | _b[p + 2] << 8 | _b[p + 3]; p += 4; }
            }
            size = p - _p;
        }

        bool isMark(int tag, int lvt)
        {
            if (!More) return false;
            int t, l, n, s; bool c;
            peek(out t, out c, out l, out n, out s);
            return c && t == tag && l == lvt;
        }

        public bool IsOpening(int tag) { return isMark(tag, 6); }
        public bool IsClosing(int tag) { return isMark(tag, 7); }
        public void Open(int tag) { if (!IsOpening(tag)) throw new InvalidDataException("opening tag " + tag + " expected"); _p++; }
        public void Close(int tag) { if (!IsClosing(tag)) throw new InvalidDataException("closing tag " + tag + " expected"); _p++; }

        /// <summary>Is the next item context tag <paramref name="tag"/> (not an opening/closing one)?</summary>
        public bool IsCtx(int tag)
        {
            if (!More) return false;
            int t, l, n, s; bool c;
            peek(out t, out c, out l, out n, out s);
            return c && t == tag && l < 6;
        }

        byte[] ctxData(int tag)
        {
            if (!IsCtx(tag)) throw new InvalidDataException("context tag " + tag + " expected");
            int t, l, n, s; bool c;
            peek(out t, out c, out l, out n, out s);
            _p += s;
            var data = Writer.Sub(_b, _p, n);
            _p += n;
            return data;
        }

        public uint Ctx(int tag) { return toUnsigned(ctxData(tag)); }
        public bool CtxBool(int tag) { return ctxData(tag)[0] != 0; }
        public float CtxReal(int tag) { return BitConverter.ToSingle(Writer.bigEndian(ctxData(tag)), 0); }
        public BacnetObjectId CtxObjectId(int tag) { return toObjectId(ctxData(tag)); }

        public BacnetValue App()
        {
            int tag, lvt, n, s; bool context;
            peek(out tag, out context, out lvt, out n, out s);
            if (context) throw new InvalidDataException("application tag expected");
            _p += s;
            if (tag == 1) return new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN, lvt != 0);
            var d = Writer.Sub(_b, _p, n);
            _p += n;
            object v;
            switch (tag)
            {
                case 0: v = null; break;
                case 2: case 9: v = toUnsigned(d); break;
                case 3: v = d.Length == 0 ? 0 : ((int)toUnsigned(d) << (32 - 8 * d.Length)) >> (32 - 8 * d.Length); break;
                case 4: v = BitConverter.ToSingle(Writer.bigEndian(d), 0); break;
                case 5: v = BitConverter.ToDouble(Writer.bigEndian(d), 0); break;
                case 6: v = d; break;
                case 7: v = Encoding.UTF8.GetString(d, 1, d.Length - 1); break;
                case 8:
                    var bits = new BacnetBitString { value = new byte[0] };
                    for (int i = 0; i < (d.Length - 1) * 8 - d[0]; i++) bits.SetBit((byte)i, (d[1 + i / 8] & (0x80 >> (i % 8))) != 0);
                    v = bits;
                    break;
                case 10: v = new DateTime(1900 + d[0], d[1], d[2]); break;
                case 11: v = new DateTime(1, 1, 1, d[0], d[1], d[2], d[3] * 10); break;
                case 12: v = toObjectId(d); break;
                default: throw new InvalidDataException("application tag " + tag + " not known");
            }
            return new BacnetValue((BacnetApplicationTags)tag, v);
        }

        /// <summary>Application values up to closing tag <paramref name="tag"/>; constructed (context) data is skipped.</summary>
        public IList<BacnetValue> Values(int tag)
        {
            Open(tag);
            var values = new List<BacnetValue>();
            int depth = 0;
            while (depth > 0 || !IsClosing(tag))
            {
                int t, l, n, s; bool c;
                peek(out t, out c, out l, out n, out s);
                if (!c) { values.Add(App()); continue; }
                if (l == 6) depth++;
                if (l == 7) depth--;
                _p += s + (l < 6 ? n : 0);
            }
            Close(tag);
            return values;
        }

        static uint toUnsigned(byte[] d) { uint r = 0; foreach (var x in d) r = r << 8 | x; return r; }
        static BacnetObjectId toObjectId(byte[] d) { uint v = toUnsigned(d); return new BacnetObjectId((BacnetObjectTypes)(v >> 22), v & 0x3FFFFF); }
    }
}
