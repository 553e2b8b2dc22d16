/*
 * Holds a signed 32-bit value with type code 2, written by usl_put_int_from_i32, parsed from an
 * optional sign and digits, and printed with int.ToString.
 */
using System.Runtime.InteropServices;

public partial class UslInt : UslData
{
	public int Value;

    public override uint TypeInfo
	{
		get
		{
			return 2;
		}
	}

	[return: MarshalAsAttribute(UnmanagedType.U1)]
    public unsafe override bool serialize(mbw_t *pmbw)
	{
		return Module1.usl_put_int_from_i32(pmbw, Value) != 0;
	}
	
    public static int parse(string s, int spos, int epos, ref UslInt r)
	{
        int sign;
		string digits;
		int pos0 = spos;

		r = null;
		digits = null;
		// Leading whitespace is skipped before the optional sign; sign is +1 or -1.
		spos += Module1.ip(s, spos, epos);
		sign = 1;
		if (Module1.ix(s, spos, epos, spos, '-'))
		{
			spos++;
			sign = -1;
		}
		else
		{
			if (Module1.ix(s, spos, epos, spos, '+'))
			{
				spos++;
				sign = 1;
			}
		}
		spos += Module1.iv(s, spos, epos, ref digits);
		if (digits == null)
		{
			throw new EConvertException("Spodziewano siê wartoœci typu int");
		}
		// The digits are converted as unsigned, cast to int and multiplied by sign, so "-42" gives
		// 42 and then -42.
		r = new UslInt((int)Module1.ConvString2Uint_crules(digits) * sign);
		return spos - pos0;
	}
	
    public override string stringify(int indent)
	{
        int r;
        string sign;

		r = Value;
		sign = r.ToString();
		return sign;
	}
}
