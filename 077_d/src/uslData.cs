/*
 * Defines the shared payload contract (type code, native serialization, indented text output) and
 * turns type codes into readable names.
 */
using System;
using System.Runtime.InteropServices;


public abstract class UslData{

    /// <summary>
    /// Type info
    /// </summary>
    public abstract UInt32 TypeInfo { get; }


    /// <summary>
    /// Serializacja ³adunku
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe abstract bool serialize(mbw_t* pmbw);


    /// <summary>
    /// Zapis informacji o ³adunku do stringa
    /// </summary>
    public abstract string stringify(int indent);
    /// <summary>
    /// Only the low six bits select the name, so 0x41 gives "uint"; an unknown code returns the
    /// masked number, so 0x45 gives "5".
    /// </summary>
    public static string TypeInfo2String(UInt32 ti)
    {
        switch (ti & 0x3F)
        {
            case 1: return "uint";
            case 2: return "int";
            case 16: return "raw";
            case 17: return "string";
            case 18: return "record";
            case 19: return "bittab";
            case 20: return "array";
            default: return (ti & 0x3F).ToString();
        }
    }
}
