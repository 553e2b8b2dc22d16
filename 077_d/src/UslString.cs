using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Text value (TypeInfo 17); its text form is a double-quoted string with \" and \\ escapes.
/// </summary>
public class UslString : UslData
{
    public string Value;

    public UslString(string aValue)
    {
        this.Value = aValue ?? "";
    }

    public override uint TypeInfo
    {
        get { return 17; }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe override bool serialize(mbw_t* pmbw)
    {
        return Module1.usl_put_string(pmbw, Value) != 0;
    }

    internal static unsafe UslString deserialize(mbw_t* pmbw)
    {
        string v;
        if (Module1.usl_get_string(pmbw, out v) == 0)
            throw new EConvertException("Blad odczytu wartosci typu string");
        return new UslString(v);
    }

    public static int parse(string s, int spos, int epos, ref UslString r)
    {
        int pos0 = spos;
        r = null;
        spos += Module1.ip(s, spos, epos);
        if (!Module1.ix(s, spos, epos, spos, '"'))
            throw new EConvertException("Spodziewano sie wartosci typu string");
        StringBuilder sb = new StringBuilder();
        spos++;
        while (spos < epos && s[spos] != '"')
        {
            if (s[spos] == '\\' && spos + 1 < epos)
                spos++;
            sb.Append(s[spos]);
            spos++;
        }
        if (!Module1.ix(s, spos, epos, spos, '"'))
            throw new EConvertException("Spodziewano sie znaku '\"' konczacego wartosc typu string");
        spos++;
        r = new UslString(sb.ToString());
        return spos - pos0;
    }

    public override string stringify(int indent)
    {
        return "\"" + Value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }
}
