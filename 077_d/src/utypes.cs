/*
 * CMbw is a read/write cursor over a window [start, end) of a byte array. Put writes and Get reads
 * at the current position and advance it; the Put and Get overloads first check Remaining and
 * return false without touching anything when the window is too short. Multi-byte integers are
 * packed and unpacked in little- or big-endian order. GetChild hands out a sub-window over the
 * same array, and the direct-access members let a caller write into the array and then advance the
 * cursor. UslTypeinfo holds type code constants, and EConvertException is a plain exception type.
 */
using System;

/* ---------- class CMbw ---------- */
public class CMbw {
    public enum Endianness { Little,Big};
    /// <summary>
    /// Positions are absolute array indices; f_pos starts at f_start and only moves forward, apart
    /// from Reset and the Pos setter.
    /// </summary>
    byte[] f_mem;
    uint f_start,f_end,f_pos;
    private void PutByte(byte b) { f_mem[f_pos++] = b; }

    public CMbw(byte[] aMem,uint aStart,uint aEnd) {
        f_mem = aMem;
        f_start = aStart;
        f_end = aEnd;
        f_pos = aStart;
    }
    public CMbw(byte[] aMem) {
        f_mem = aMem;
        f_start = 0;
        f_end = (uint)aMem.Length;
        f_pos = 0;
    }
    public CMbw(uint aSize) {
        f_mem = new byte[aSize];
        f_start = 0;
        f_end = aSize;
        f_pos = 0;
    }
    /// <summary>
    /// No array: Remaining and Size report 0, so checked Put and Get calls with a nonzero count
    /// return false.
    /// </summary>
    public CMbw() {
        f_mem = null;
        f_start = 0;
        f_end = 0;
        f_pos = 0;
    }
    public void Reset() {
        f_pos = f_start;
    }

    /* ---------- properties ---------- */
    public uint Remaining { get {
        uint pos = f_pos;
        if(f_mem != null) {
            uint end;
            end = f_end;
            if( pos < end && pos >= f_start) {
                return(end-pos);
            }
        }
        return(0);
    }}

    public uint Size { get {
        uint start,mem_end;
        if(f_mem != null) {
            start = f_start;
            mem_end = f_end;
            if(start < mem_end) {
                return(mem_end-start);
            }
        }
        return(0);
    }}

    /// <summary>
    /// Relative to the window start; the setter does no range check.
    /// </summary>
    public uint Pos { get {
        return(f_pos-f_start);
    } set {
        f_pos = f_start+value;
    }}

    /// <summary>
    /// Covers the whole window regardless of the position and leaves the position where it is.
    /// </summary>
    public void Fill(byte ch) {
        uint ndx;
        if(f_mem != null) {
            ndx = f_start;
            if(ndx < f_end) {
                do {
                    f_mem[ndx++] = ch;
                } while(ndx < f_end);
            }
        }
    }
    public void Clear() { Fill(0); }
    public void FillRemaining(byte ch) {
        uint l_end,ndx;
        if(Remaining != 0) {
            l_end = f_end;
            ndx = f_pos;
            if(ndx < l_end) {
                do {
                    f_mem[ndx++] = ch;
                } while(ndx < l_end);
            }
        }
    }
    public void ClearRemaining() { FillRemaining(0); }

    public Boolean Put(CMbw mbw) { return(Put(mbw,mbw.Remaining)); }

    /// <summary>
    /// Copies from the source's current position and advances both cursors; the source moves only
    /// if the copy fits here.
    /// </summary>
    public Boolean Put(CMbw mbw,uint count) {
        if(count > mbw.Remaining) return(false);
        Boolean res = Put(mbw.f_mem,mbw.f_pos,count);
        if(res) {
            mbw.f_pos += count;
        }
        return(res);
    }

    public Boolean Put(byte val,uint bcnt) {
        if(Remaining < bcnt) return(false);
        if(bcnt != 0) {
            do {
                bcnt--;
                f_mem[f_pos] = val;
                f_pos++;
            } while (bcnt != 0);
        }
        return(true);
    }

    public Boolean Put(byte[] arr,uint offset,uint count) {
        if(Remaining < count) return(false);
        Array.Copy(arr,offset,f_mem,f_pos,count);
        f_pos += count;
        return(true);
    }

    /// <summary>
    /// Writes the low bcnt bytes of val. Little-endian emits the lowest byte first; past four bytes
    /// the shifted value is 0, so the extra bytes are zero. Big-endian writes bcnt-4 leading zero
    /// bytes when bcnt exceeds 4, then the bytes from the top down. Example: val 0x1234 with bcnt 3
    /// gives 00 12 34 for Big and 34 12 00 for Little.
    /// </summary>
    public Boolean Put(uint val,uint bcnt,Endianness e) {
        if(Remaining < (uint)bcnt) return(false);
        uint hb;
        if(e == Endianness.Little) {
            if(0 < bcnt) {
                uint cnt = bcnt;
                do {
                    f_mem[f_pos] = (byte)val;
                    f_pos += 1;
                    val = val >> 8;
                    cnt--;
                } while(cnt > 0);
            }
        } else {
            if(bcnt > 4) {
                hb = bcnt-4;
                do {
                    f_mem[f_pos] = 0x0;
                    f_pos += 1;
                    bcnt--;
                    hb--;
                } while(hb>0);
            }
            if(bcnt >= 4) {
                f_mem[f_pos] = (byte)(val >> 24);
                f_pos += 1;
            }
            if(bcnt >= 3) {
                f_mem[f_pos] = (byte)(val >> 16);
                f_pos += 1;
            }
            if(bcnt >= 2) {
                f_mem[f_pos] = (byte)(val >> 8);
                f_pos += 1;
            }
            if(bcnt >= 1) {
                f_mem[f_pos] = (byte)(val);
                f_pos += 1;
            }
        }
        return(true);
    }
    public Boolean Put(byte val) {
        if(Remaining == 0) return(false);
        f_mem[f_pos] = val;
        f_pos += 1;
        return(true);
    }
    public Boolean Get(byte[] arr,uint offset,uint count) {
        if(Remaining < count) return(false);
        Array.Copy(f_mem,f_pos,arr,offset,count);
        f_pos += count;
        return(true);
    }
    public unsafe Boolean Get(byte *val) {
        if(Remaining == 0) return(false);
        *val = f_mem[f_pos];
        f_pos += 1;
        return(true);
    }
    /// <summary>
    /// Both orders build the result by shifting left and OR-ing in the next byte. Little-endian
    /// walks from the last byte back to the first, then sets the position past all of them.
    /// Example: bytes 34 12 with bcnt 2 give 0x1234 for Little and 0x3412 for Big. With bcnt above
    /// 4, only the last four bytes OR-ed in survive the shifts.
    /// </summary>
    public unsafe Boolean Get(uint *val,uint bcnt,Endianness e) {
        uint hi;
        if(Remaining < bcnt) return(false);
        *val = 0;
        if(e == Endianness.Little) {
            uint f_mem_pos_start = f_pos+bcnt;
            if(bcnt > 0) {
                do {
                    bcnt--;
                    *val = *val << 8;
                    hi = *val;
                    *val = f_mem[f_pos+bcnt] | hi;
                } while(bcnt > 0);
            }
            f_pos = f_mem_pos_start;
        } else {
            if(bcnt > 0) {
                do {
                    bcnt--;
                    *val = *val << 8;
                    hi = *val;
                    *val = f_mem[f_pos] | hi;
                    f_pos += 1;
                } while(bcnt > 0);
            }
        }
        return(true);
    }
    public CMbw GetChild() {
        return(GetChild(Remaining));
    }
    /// <summary>
    /// Returns null when count exceeds Remaining. The child shares the array, starts at this
    /// cursor's position and does not move this cursor.
    /// </summary>
    public CMbw GetChild(uint count) {
        if(Remaining < count) return null;
        uint start = f_pos;
        CMbw mbw = new CMbw(f_mem,start,start+count);
        return(mbw);
    }

    /// <summary>
    /// No bounds check; overshooting makes Remaining return 0.
    /// </summary>
    public void Skip(uint cnt) {
        f_pos += cnt;
    }

    /* ---------- direct access ---------- */
    public byte[] DirectBuffer  { get {
        return(f_mem);
    }}
    public uint DirectOffset    { get {
        return(f_pos);
    }}
    /// <summary>
    /// Advances past the bytes the caller wrote into DirectBuffer from DirectOffset, with no check
    /// against the window end.
    /// </summary>
    public void DirectWriteFinish(uint written_count) {
        f_pos += written_count;
    }
}

/* ---------- class UslTypeinfo ---------- */
public class UslTypeinfo {
    /// <summary>
    /// T_MASK keeps the low six bits, enough for every code here. STRING, RECORD, BITTAB and ARRAY
    /// all carry the FLAG_COMPLEX bit, which has the same value as RAW.
    /// </summary>
    public const uint T_MASK        = 63;
    public const uint UNDEFINED     = 0;
    public const uint UINT          = 1;
    public const uint INT           = 2;
    public const uint RAW           = 16;
    public const uint FLAG_COMPLEX  = 16;
    public const uint STRING        = 17;
    public const uint RECORD        = 18;
    public const uint BITTAB        = 19;
    public const uint ARRAY         = 20;
}

/* ---------- special exceptions ---------- */

public class EConvertException : Exception {
    public EConvertException(String msg) : base(msg) {
    }
    public EConvertException() {}
};
