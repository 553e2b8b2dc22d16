using System.Runtime.InteropServices;

public partial class UslInt : UslData
{
	/// <summary>
	/// Signed 32-bit payload; TypeInfo 2 marks it as int when records and arrays check element
	/// types.
	/// </summary>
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
        int r3;
		string s2;
		int pos0 = spos;

		r = null;
		s2 = null;
		// Leading whitespace is skipped before the optional sign; r3 carries the sign as +1 or -1.
		spos += Module1.ip(s, spos, epos);
		r3 = 1;
		if (Module1.ix(s, spos, epos, spos, '-'))
		{
			spos++;
			r3 = -1;
		}
		else
		{
			if (Module1.ix(s, spos, epos, spos, '+'))
			{
				spos++;
				r3 = 1;
			}
		}
		spos += Module1.iv(s, spos, epos, ref s2);
		if (s2 == null)
		{
			throw new EConvertException("Spodziewano siê wartoœci typu int");
		}
		// The digits are converted as unsigned and then cast to int before the sign is applied, so
		// magnitudes above int.MaxValue wrap rather than throw.
		r = new UslInt((int)Module1.ConvString2Uint_crules(s2) * r3);
		// Returns characters consumed from the original start, including skipped whitespace.
		return spos - pos0;
	}
	
    public override string stringify(int indent)
	{
        int r;
        string r3;

		r = Value;
		r3 = r.ToString();
		return r3;
	}
}
