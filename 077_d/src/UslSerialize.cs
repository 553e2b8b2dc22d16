using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// The other halves of the Usl* value classes: their constructors, the binary writers over the USL
// library's mbw_t (serialize) and the readers that rebuild a value tree from a received frame
// (deserialize).

public partial class UslUint
{
    public UslUint(uint aValue)
    {
        this.Value = aValue;
    }

    internal static unsafe UslUint deserialize(mbw_t* pmbw)
    {
        uint v;
        if (Module1.usl_get_uint(pmbw, out v) == 0)
            throw new EConvertException("Blad odczytu wartosci typu uint");
        return new UslUint(v);
    }
}

public partial class UslInt
{
    public UslInt(int aValue)
    {
        this.Value = aValue;
    }

    internal static unsafe UslInt deserialize(mbw_t* pmbw)
    {
        int v;
        if (Module1.usl_get_int(pmbw, out v) == 0)
            throw new EConvertException("Blad odczytu wartosci typu int");
        return new UslInt(v);
    }
}

public partial class UslRaw
{
    public UslRaw(byte[] aValue, ushort aSize)
    {
        this.Value = aValue ?? new byte[0];
        this.size = (ushort)Math.Min(aSize, this.Value.Length);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe override bool serialize(mbw_t* pmbw)
    {
        return Module1.usl_put_raw(pmbw, Value, size) != 0;
    }

    internal static unsafe UslRaw deserialize(mbw_t* pmbw)
    {
        byte[] v;
        if (Module1.usl_get_raw(pmbw, out v) == 0)
            throw new EConvertException("Blad odczytu wartosci typu raw");
        return new UslRaw(v, (ushort)v.Length);
    }
}

public partial class UslRecord
{
    public UslRecord()
    {
        this.fields = new List<UslRecField>();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe override bool serialize(mbw_t* pmbw)
    {
        if (Module1.usl_put_record(pmbw, (ushort)fields.Count) == 0)
            return false;
        foreach (UslRecField f in fields)
        {
            if (!f.serialize(pmbw))
                return false;
        }
        return true;
    }

    internal static unsafe UslRecord deserialize(mbw_t* pmbw)
    {
        ushort count;
        if (Module1.usl_get_record(pmbw, out count) == 0)
            throw new EConvertException("Blad odczytu rekordu");
        UslRecord r = new UslRecord();
        for (int i = 0; i < count; i++)
        {
            uint fid;
            if (Module1.usl_get_fid(pmbw, out fid) == 0)
                throw new EConvertException("Blad odczytu FID pola rekordu");
            r.Add(fid, deserialize_any(pmbw));
        }
        return r;
    }

    /// <summary>Reads one value of whatever type its code names.</summary>
    internal static unsafe UslData deserialize_any(mbw_t* pmbw)
    {
        uint ti;
        if (Module1.usl_peek_typeinfo(pmbw, out ti) == 0)
            throw new EConvertException("Nieoczekiwany koniec danych");
        switch (ti & UslTypeinfo.T_MASK)
        {
            case UslTypeinfo.UINT: return UslUint.deserialize(pmbw);
            case UslTypeinfo.INT: return UslInt.deserialize(pmbw);
            case UslTypeinfo.RAW: return UslRaw.deserialize(pmbw);
            case UslTypeinfo.STRING: return UslString.deserialize(pmbw);
            case UslTypeinfo.RECORD: return UslRecord.deserialize(pmbw);
            case UslTypeinfo.ARRAY: return UslArray.deserialize(pmbw);
            default: throw new EConvertException("Nieznany typ " + UslData.TypeInfo2String(ti));
        }
    }

    protected partial class UslRecField
    {
        public UslRecField(uint aFid, UslData aContent)
        {
            this.fid = aFid;
            this.content = aContent;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe override bool serialize(mbw_t* pmbw)
        {
            return Module1.usl_put_fid(pmbw, fid) != 0 && content.serialize(pmbw);
        }
    }
}

public partial class UslArray
{
    public UslArray(uint aItemsTypeinfo)
    {
        this.f_items = new List<UslData>();
        this.f_ItemsTypeinfo = aItemsTypeinfo;
    }

    public UslData this[int idx]
    {
        get { return op_Subscript(idx); }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe override bool serialize(mbw_t* pmbw)
    {
        if (Module1.usl_put_array(pmbw, f_ItemsTypeinfo, (ushort)f_items.Count) == 0)
            return false;
        foreach (UslData item in f_items)
        {
            if (!item.serialize(pmbw))
                return false;
        }
        return true;
    }

    internal static unsafe UslArray deserialize(mbw_t* pmbw)
    {
        uint itti;
        ushort count;
        if (Module1.usl_get_array(pmbw, out itti, out count) == 0)
            throw new EConvertException("Blad odczytu tablicy");
        UslArray r = new UslArray(itti);
        for (int i = 0; i < count; i++)
            r.Add(UslRecord.deserialize_any(pmbw));
        return r;
    }
}
