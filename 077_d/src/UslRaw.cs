using System;
using _uint = System.UInt32;
using _int = System.Int32;
using _char = System.Char;

public partial class UslRaw : UslData
{
	public byte[] Value;
	
	public ushort size;
	
	public override uint TypeInfo
	{
		get
		{
			return 16;
		}
	}
	
    public static int parse(string s, int spos, int epos, ref UslRaw r)
	{
		string hexText;
		ushort ss;
		byte[] res;
		int pos0 = spos;

		r = null;
		spos += Module1.ip(s, spos, epos);
		hexText = null;
		spos += Module1.iv(s, spos, epos, ref hexText);
		if (hexText == null)
		{
			throw new EConvertException("Spodziewano siê wartoœci typu raw");
		}
		// Two text characters per byte, so "0A1B" gives ss = 2; an odd trailing character is not
		// counted.
		ss = (ushort)(hexText.Length / 2);
		res = Module1.ConvString2ByteArray(hexText);
		r = new UslRaw(res, ss);
		return spos - pos0;
	}
	
    public override string stringify(int indent)
	{
		int i;
		string r;
		
		i = 0;
		r = "";
		// Each byte is appended as two hex digits with no separator, so {0x0A, 0x1B} prints
		// "0A1B", the same two-characters-per-byte form that parse reads.
		if (i < this.size)
		{
			do
			{
				r = r + this.Value[i].ToString("X2");
				i++;
			}
			while (i < this.size);
		}
		return r;
	}
}
