/*
 * Holds a 32-bit unsigned payload and implements the UslData contract for it: it writes the value
 * through the native writer, parses it from a text span, and prints it as decimal text.
 */
using System;
using System.Runtime.InteropServices;

public partial class UslUint : UslData
{
    public UInt32 Value = 0;
    public override UInt32 TypeInfo
    {
        // Code 1 is the one TypeInfo2String maps to "uint".
        get { return (1u); }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe override bool serialize(mbw_t* pmbw)
    {
        return (Module1.usl_put_uint_from_u32(pmbw, Value) != 0);
    }
    /// <summary>
    /// Returns how many characters were consumed from spos; r is cleared first, so it stays null if
    /// no value text is found and the exception is thrown.
    /// </summary>
    public static int parse(string s, int spos, int epos, ref UslUint r)
    {
        string it = null;
        int spos0 = spos;
        r = null;
        spos += Module1.ip(s, spos, epos);
        spos += Module1.iv(s, spos, epos, ref it);
        if (it == null)
        { throw (new EConvertException("Spodziewano siê wartoœci typu uint")); }
        r = new UslUint(Module1.ConvString2Uint_crules(it));
        return (spos - spos0);
    }
    public override string stringify(int indent)
    {
        return (Value.ToString());
    }
}
