/*
 * Fixed-capacity byte ring buffer: writes go in at the write index and reads come out at the read
 * index, and both wrap to 0 at the end of the array. A full flag tells a full buffer from an empty
 * one when the two indices meet. Single bytes and whole blocks can be queued and read back. A
 * producer can also write straight into the backing array through the direct-write members and
 * then commit the count.
 */
using System;
public class CCircBuffer {
    private byte[] f_buffer;
    private uint f_rdidx;
    private uint f_wridx;
    /// <summary>
    /// Set only when a write makes the write index catch up with the read index; every successful
    /// Get clears it.
    /// </summary>
    private Boolean f_full;
	public CCircBuffer(uint aCapacity) {
        f_buffer = new byte[aCapacity];
        f_rdidx = 0;
        f_wridx = 0;
        f_full = false;
    }
    public uint Capacity { get {
        return((uint)f_buffer.Length);
    }}
    /// <summary>
    /// Unsigned wraparound makes the second case work: with capacity 8, read 6 and write 2, the
    /// subtraction 2-6 wraps, and adding 8 gives 4 bytes used.
    /// </summary>
    public uint UsedCount      { get {
        uint rd_idx,wr_idx;
        if(f_full) {
            return((uint)f_buffer.Length);
        }
        rd_idx = f_rdidx;
        wr_idx = f_wridx;
        if(wr_idx >= rd_idx) {
            return(wr_idx-rd_idx);
        }
        return((uint)f_buffer.Length+(wr_idx-rd_idx));
    }}
    /// <summary>
    /// Complement of UsedCount; equal indices without the full flag mean all capacity is free.
    /// Example: capacity 8, read 2, write 6 gives 8+(2-6) = 4 free.
    /// </summary>
    public uint FreeCount      { get {
        uint rd_idx,wr_idx;
        if(f_full) {
            return(0);
        }
        rd_idx = f_rdidx;
        wr_idx = f_wridx;
        if(rd_idx > wr_idx) {
            return(rd_idx-wr_idx);
        }
        return((uint)f_buffer.Length+(rd_idx-wr_idx));
    }}
    public Boolean Put(byte b) {
        uint ndx;
        if(FreeCount<1) {
            return(false);
        }
        f_buffer[f_wridx] = b;
        ndx = f_wridx+1;
        f_wridx = ndx;
        if(ndx >= (uint)f_buffer.Length) f_wridx = 0;
        if(f_wridx == f_rdidx) {
            f_full = true;
        }
        return(true);
    }
    /// <summary>
    /// Returns false without writing anything when the whole count does not fit, so a block is
    /// never partly queued.
    /// </summary>
    public Boolean Put(byte[] arr,uint offset,uint count) {
        if(FreeCount<count) {
            return(false);
        }
        if(count == 0) return(true);
        uint f_len,wr,rd;
        byte[] f;
        uint l1;
        f = f_buffer;
        f_len = (uint)f.Length;
        wr = f_wridx;
        rd = f_rdidx;
        // l1 is the part that fits before the end of the array, and the rest goes to the front.
        // Capacity 8, write 6, count 4: two bytes land at 6..7, the index wraps to 0, two more
        // land at 0..1, and the write index ends at 2.
        l1 = f_len-wr;
        if(l1 > count) l1 = count;
        Array.Copy(arr,offset,f,wr,l1);
        count = count - l1;
        wr = wr + l1;
        f_wridx = wr;
        if(wr >= f_len) f_wridx = 0;
        if(count != 0) {
            Array.Copy(arr,offset+l1,f,f_wridx,count);
            f_wridx = f_wridx + count;
        }
        if(f_wridx == f_rdidx) {
            f_full = true;
        }
        return(true);
    }
    /// <summary>
    /// The caller must pass a valid pointer; returns false and leaves it untouched when the buffer
    /// is empty.
    /// </summary>
    public unsafe Boolean Get(byte *b) {
        uint ndx;
        if(UsedCount<1) {
            return(false);
        }
        *b = f_buffer[f_rdidx];
        ndx = f_rdidx+1;
        f_rdidx = ndx;
        if(ndx >= (uint)f_buffer.Length) f_rdidx = 0;
        f_full = false;
        return(true);
    }
    /// <summary>
    /// Mirror of the block Put: all or nothing, copied in at most two pieces around the end of the
    /// array.
    /// </summary>
    public Boolean Get(byte[] arr,uint offset,uint count) {
        if(UsedCount<count) {
            return(false);
        }
        if(count == 0) return(true);
        uint f_len,wr,rd;
        byte[] f;
        uint l1;
        f = f_buffer;
        f_len = (uint)f.Length;
        wr = f_wridx;
        rd = f_rdidx;
        l1 = f_len-rd;
        if(l1 > count) l1 = count;
        Array.Copy(f,rd,arr,offset,l1);
        count = count - l1;
        rd = rd + l1;
        f_rdidx = rd;
        if(rd >= f_len) f_rdidx = 0;
        if(count != 0) {
            Array.Copy(f,f_rdidx,arr,offset+l1,count);
            f_rdidx = f_rdidx + count;
        }
        f_full = false;
        return(true);
    }

    /* ---------- direct access ---------- */
    public uint DirectWriteCount { get {
        uint rd,wr;
        if(f_full) {
            return(0);
        }
        wr = f_wridx;
        rd = f_rdidx;
        if(wr >= rd) {
            return((uint)f_buffer.Length-wr);
        }
        return(rd-wr);
    }}
    public byte[] DirectWriteBuffer { get {
        return(f_buffer);
    }}
    public uint DirectWriteOffset   { get {
        return(f_wridx);
    }}
    /// <summary>
    /// Commits bytes written into DirectWriteBuffer at DirectWriteOffset. The index is reset to 0
    /// on reaching the end rather than taken modulo, so the count has to stay within
    /// DirectWriteCount read beforehand.
    /// </summary>
    public void DirectWriteFinish(uint written_count) {
        uint ndx;
        if(written_count == 0) return;
        ndx = f_wridx+written_count;
        f_wridx = ndx;
        if(f_wridx >= (uint)f_buffer.Length) f_wridx = 0;
        if(f_wridx == f_rdidx) {
            f_full = true;
        }
    }
}
