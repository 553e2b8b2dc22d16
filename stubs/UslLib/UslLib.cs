// Stands in for the native USL value library that part 077 (d) was linked against: the write
// buffer mbw_t, its allocation (new/delete, mbw_init), the binary writers and readers of USL
// values, and the text-scanning helpers the Usl*.parse methods call (ip, iv, iw, ix, it, iz and
// the number converters). Only the members 077 calls; the encoding is this stand-in's own:
//   every value is its type code (1 byte: 1 uint, 2 int, 16 raw, 17 string, 18 record, 20 array)
//   then its payload: uint/int 4 bytes little-endian; raw 2-byte length + bytes; string 2-byte
//   length + UTF-8 bytes; record 2-byte field count, then per field a 4-byte fid and the value;
//   array the item type code (1 byte), a 2-byte count, then the items.
using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>A window on native memory written (or read) from pos up to size.</summary>
public unsafe struct mbw_t
{
    public byte* buf;
    public ushort size;
    public ushort pos;
}

public static unsafe class Module1
{
    public const byte T_UINT = 1, T_INT = 2, T_RAW = 16, T_STRING = 17, T_RECORD = 18, T_ARRAY = 20;

    public static void* @new(uint size)
    {
        return (void*)Marshal.AllocHGlobal((int)size);
    }

    public static void delete(void* p)
    {
        Marshal.FreeHGlobal((IntPtr)p);
    }

    public static void mbw_init(mbw_t* m, void* mem, ushort size)
    {
        m->buf = (byte*)mem;
        m->size = size;
        m->pos = 0;
    }

    // ---- writers: 1 on success, 0 when the buffer is full ----

    static int put(mbw_t* m, uint v, int n)
    {
        if (m->buf == null || m->pos + n > m->size) return 0;
        for (int i = 0; i < n; i++) { m->buf[m->pos++] = (byte)v; v >>= 8; }
        return 1;
    }

    static int put(mbw_t* m, byte[] v, int n)
    {
        if (m->buf == null || m->pos + n > m->size) return 0;
        for (int i = 0; i < n; i++) m->buf[m->pos++] = v[i];
        return 1;
    }

    public static int usl_put_uint_from_u32(mbw_t* m, uint v)
    {
        return put(m, T_UINT, 1) != 0 ? put(m, v, 4) : 0;
    }

    public static int usl_put_int_from_i32(mbw_t* m, int v)
    {
        return put(m, T_INT, 1) != 0 ? put(m, (uint)v, 4) : 0;
    }

    public static int usl_put_raw(mbw_t* m, byte[] v, ushort size)
    {
        if (v == null) size = 0;
        return put(m, T_RAW, 1) != 0 && put(m, size, 2) != 0 ? put(m, v, size) : 0;
    }

    public static int usl_put_string(mbw_t* m, string s)
    {
        byte[] b = Encoding.UTF8.GetBytes(s ?? "");
        if (b.Length > ushort.MaxValue) return 0;
        return put(m, T_STRING, 1) != 0 && put(m, (uint)b.Length, 2) != 0 ? put(m, b, b.Length) : 0;
    }

    public static int usl_put_record(mbw_t* m, ushort fieldsCount)
    {
        return put(m, T_RECORD, 1) != 0 ? put(m, fieldsCount, 2) : 0;
    }

    public static int usl_put_fid(mbw_t* m, uint fid)
    {
        return put(m, fid, 4);
    }

    public static int usl_put_array(mbw_t* m, uint itemsTypeinfo, ushort count)
    {
        return put(m, T_ARRAY, 1) != 0 && put(m, itemsTypeinfo & 0x3F, 1) != 0 ? put(m, count, 2) : 0;
    }

    // ---- readers: 1 on success, 0 when the buffer ends or the type code differs ----

    static int get(mbw_t* m, out uint v, int n)
    {
        v = 0;
        if (m->buf == null || m->pos + n > m->size) return 0;
        for (int i = 0; i < n; i++) v |= (uint)m->buf[m->pos++] << (8 * i);
        return 1;
    }

    static int tag(mbw_t* m, byte t)
    {
        uint v;
        if (usl_peek_typeinfo(m, out v) == 0 || v != t) return 0;
        m->pos++;
        return 1;
    }

    public static int usl_peek_typeinfo(mbw_t* m, out uint ti)
    {
        ti = 0;
        if (m->buf == null || m->pos >= m->size) return 0;
        ti = m->buf[m->pos];
        return 1;
    }

    public static int usl_get_uint(mbw_t* m, out uint v)
    {
        v = 0;
        return tag(m, T_UINT) != 0 ? get(m, out v, 4) : 0;
    }

    public static int usl_get_int(mbw_t* m, out int v)
    {
        uint u = 0;
        int r = tag(m, T_INT) != 0 ? get(m, out u, 4) : 0;
        v = (int)u;
        return r;
    }

    static int bytes(mbw_t* m, out byte[] v)
    {
        uint n;
        v = null;
        if (get(m, out n, 2) == 0 || m->pos + n > m->size) return 0;
        v = new byte[n];
        for (int i = 0; i < n; i++) v[i] = m->buf[m->pos++];
        return 1;
    }

    public static int usl_get_raw(mbw_t* m, out byte[] v)
    {
        v = null;
        return tag(m, T_RAW) != 0 ? bytes(m, out v) : 0;
    }

    public static int usl_get_string(mbw_t* m, out string v)
    {
        byte[] b = null;
        v = null;
        if (tag(m, T_STRING) == 0 || bytes(m, out b) == 0) return 0;
        v = Encoding.UTF8.GetString(b);
        return 1;
    }

    public static int usl_get_record(mbw_t* m, out ushort fieldsCount)
    {
        uint n = 0;
        int r = tag(m, T_RECORD) != 0 ? get(m, out n, 2) : 0;
        fieldsCount = (ushort)n;
        return r;
    }

    public static int usl_get_fid(mbw_t* m, out uint fid)
    {
        return get(m, out fid, 4);
    }

    public static int usl_get_array(mbw_t* m, out uint itemsTypeinfo, out ushort count)
    {
        uint n = 0;
        itemsTypeinfo = 0;
        int r = tag(m, T_ARRAY) != 0 && get(m, out itemsTypeinfo, 1) != 0 ? get(m, out n, 2) : 0;
        count = (ushort)n;
        return r;
    }

    // ---- text scanning: positions run from spos up to (not including) epos ----

    /// <summary>Count of white-space characters (and # comments to the line end) at spos.</summary>
    public static int ip(string s, int spos, int epos)
    {
        int p = spos;
        while (p < epos && p < s.Length)
        {
            if (char.IsWhiteSpace(s[p])) { p++; continue; }
            if (s[p] == '#')
            {
                while (p < epos && p < s.Length && s[p] != '\n') p++;
                continue;
            }
            break;
        }
        return p - spos;
    }

    /// <summary>Reads a word (letters, digits, '_', '.') at spos into v; v stays null for none.</summary>
    public static int iv(string s, int spos, int epos, ref string v)
    {
        int p = spos;
        while (p < epos && p < s.Length && (char.IsLetterOrDigit(s[p]) || s[p] == '_' || s[p] == '.')) p++;
        v = p > spos ? s.Substring(spos, p - spos) : null;
        return p - spos;
    }

    /// <summary>Reads the text from spos up to the character stop (not included) into v.</summary>
    public static int iw(string s, int spos, int epos, ref string v, char stop)
    {
        int p = spos;
        while (p < epos && p < s.Length && s[p] != stop) p++;
        v = s.Substring(spos, p - spos);
        return p - spos;
    }

    /// <summary>True when the character at pos, inside the bound epos, is c.</summary>
    public static bool ix(string s, int spos, int epos, int pos, char c)
    {
        return pos >= 0 && pos < epos && pos < s.Length && s[pos] == c;
    }

    /// <summary>
    /// Length from spos (which holds open) up to and including the matching close; quoted text
    /// is skipped. Throws when the close is missing.
    /// </summary>
    public static int it(string s, int spos, int epos, char open, char close)
    {
        if (!ix(s, spos, epos, spos, open))
            throw new FormatException("Expected '" + open + "'");
        int depth = 0;
        for (int p = spos; p < epos && p < s.Length; p++)
        {
            char c = s[p];
            if (c == '"')
            {
                for (p++; p < epos && p < s.Length && s[p] != '"'; p++)
                    if (s[p] == '\\') p++;
                continue;
            }
            if (c == open) depth++;
            else if (c == close && --depth == 0) return p - spos + 1;
        }
        throw new FormatException("Missing '" + close + "'");
    }

    /// <summary>A line break followed by four spaces per indent level.</summary>
    public static string iz(int indent)
    {
        return "\r\n" + new string(' ', 4 * Math.Max(0, indent));
    }

    /// <summary>Number by the C rules: 0x.. hexadecimal, a leading 0 octal, else decimal.</summary>
    public static uint ConvString2Uint_crules(string s)
    {
        if (string.IsNullOrEmpty(s)) throw new FormatException("Empty number");
        try
        {
            if (s.StartsWith("0x") || s.StartsWith("0X")) return Convert.ToUInt32(s.Substring(2), 16);
            if (s.Length > 1 && s[0] == '0') return Convert.ToUInt32(s.Substring(1), 8);
            return Convert.ToUInt32(s, 10);
        }
        catch (Exception e)
        {
            throw new FormatException("Invalid number '" + s + "': " + e.Message);
        }
    }

    /// <summary>Hexadecimal text, two characters a byte; an odd last character is dropped.</summary>
    public static byte[] ConvString2ByteArray(string s)
    {
        byte[] r = new byte[s.Length / 2];
        try
        {
            for (int i = 0; i < r.Length; i++) r[i] = Convert.ToByte(s.Substring(2 * i, 2), 16);
        }
        catch (Exception e)
        {
            throw new FormatException("Invalid raw value '" + s + "': " + e.Message);
        }
        return r;
    }
}
