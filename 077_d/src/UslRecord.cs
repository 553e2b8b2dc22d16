using System;
using _uint = System.UInt32;
using _int = System.Int32;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public partial class UslRecord : UslData
{
    /// <summary>
    /// Field order is insertion order and is kept on output; duplicate fids are allowed, and
    /// lookups return the first match.
    /// </summary>
    protected List<UslRecField> fields;
	
	/// <summary>
	/// Linear scan returning the first index with the given fid, or -1.
	/// </summary>
	protected int SearchByFid(_uint fid)
	{
		int i = 0;
		
		if (0 < this.fields.Count)
		{
			do
			{
				if (this.fields[i].fid == fid)
				{
					return i;
				}
				i++;
			}
			while (i < this.fields.Count);
		}
		return -1;
	}
	
	public override _uint TypeInfo
	{
		get
		{
			return 18;
		}
	}
	
	public int FieldsCount
	{
		get
		{
			return this.fields.Count;
		}
	}
	
    public UslData GetFieldByFid(_uint fid)
	{
		int fi = this.SearchByFid(fid);
		if (fi < 0)
		{
			return null;
		}
		return this.fields[fi].content;
	}
	
    public _uint GetFieldFidAt(int idx)
	{
		return this.fields[idx].fid;
	}
	
    public UslData GetFieldAt(int idx)
	{
		return this.fields[idx].content;
	}
	
	public void Clear()
	{
		this.fields.Clear();
	}
	
	[return: MarshalAsAttribute(UnmanagedType.U1)]
	public bool Remove(_uint fid)
	{
		int fi = this.SearchByFid(fid);
		if (fi < 0)
		{
			return false;
		}
		this.fields.RemoveAt(fi);
		return true;
	}
	
    public void Add(_uint fid, UslData aField)
	{
        // Null content is dropped without error, matching UslArray.Add.
        if (aField != null)
        {
            this.fields.Add(new UslRecField(fid, aField));
        }
	}

    public void AddString(_uint fid, string val)
	{
		UslData _UslData;
		
		_UslData = new UslString(val);
		if (_UslData != null)
		{
			this.fields.Add(new UslRecField(fid, _UslData));
		}
	}
	
    public void AddUint(_uint fid, _uint val)
	{
		UslData _UslData;
		
		_UslData = new UslUint(val);
		if (_UslData != null)
		{
			this.fields.Add(new UslRecField(fid, _UslData));
		}
	}

    public void AddInt(_uint fid, _int val)
	{
		UslData _UslData;
		
		_UslData = new UslInt(val);
		if (_UslData != null)
		{
			this.fields.Add(new UslRecField(fid, _UslData));
		}
	}
	
    public void AddRaw(_uint fid, byte[] v, ushort s)
	{
		UslData _UslData;
		
		_UslData = new UslRaw(v, s);
		if (_UslData != null)
		{
			this.fields.Add(new UslRecField(fid, _UslData));
		}
	}
	
	
    public static int parse(string s, int spos, int epos, ref UslRecord r)
	{
		_int startpos;
		_uint fid;
		string s2;
		_uint secondtypeCode;
		bool isnotfirst;
        string s3;
		
		UslUint validata0;
		
		UslInt validata1;
		
		UslRaw validata2;
		
		UslString validata3;
		
		UslRecord validata4;
		
		UslArray validata5;
		
		validata0 = null;
		validata1 = null;
		validata2 = null;
		validata3 = null;
		validata4 = null;
		validata5 = null;
		startpos = spos;
		r = null;
		s3 = null;
		s2 = null;
		spos += Module1.ip(s, spos, epos);
		if (!Module1.ix(s, spos, epos, spos, '{'))
		{
			throw new EConvertException("Spodziewano siê znaku '{' rozpoczynaj¹cego wartoœæ rekordu");
		}
		
		// Absolute offset of the matching '}'; epos is then narrowed so field parsing stays inside
		// the braces.
		int eot = (Module1.it(s, spos, epos, '{', '}')) + spos;
		
		r = new UslRecord();
		
		spos++;
		epos = eot - 1;
		// isnotfirst starts true so the first field needs no preceding separator; after each field
		// it is true only if ';' or ',' followed.
		isnotfirst = true;
		if (spos < epos)
		{
			do
			{
				spos += Module1.ip(s, spos, epos);
				if (spos >= epos)
				{
					break;
				}
				if (isnotfirst == false)
				{
					throw new EConvertException("Spodziewano siê znaku ';' oddzielaj¹cego poszczególne pola rekordu");
				}
				isnotfirst = false;
				// A null s3 here is passed straight to the converter and message texts; no null
				// check is made for the fid.
				spos += Module1.iv(s, spos, epos, ref s3);
				fid = Module1.ConvString2Uint_crules(s3);
				spos += Module1.ip(s, spos, epos);
				if (!Module1.ix(s, spos, epos, spos, ':'))
				{
					throw new EConvertException("Spodziewano siê znaku ':' oddzielaj¹cego FID=" + s3 + " od typu pola");
				}
				spos++;
				spos += Module1.ip(s, spos, epos);
				// Reads the type name up to '='; the following check then verifies the character
				// at pos1 really is '='.
				spos += Module1.iw(s, spos, epos, ref s2, '=');
				int pos1 = spos;
				spos++;
				if (!Module1.ix(s, spos, epos, pos1, '='))
				{
					throw new EConvertException("Spodziewano siê znaku '=' oddzielaj¹cego typ od wartoœci pola");
				}
				// Type names are matched case-insensitively, and each has a plain and an _t
				// spelling.
				s2 = s2.Trim().ToLower();
				spos += Module1.ip(s, spos, epos);
				if (!(s2 == "uint") && !(s2 == "uint_t"))
				{
					if (!(s2 == "int") && !(s2 == "int_t"))
					{
						if (!(s2 == "raw") && !(s2 == "raw_t"))
						{
							if (!(s2 == "string") && !(s2 == "string_t"))
							{
								if (!(s2 == "record") && !(s2 == "record_t"))
								{
									if (s2 == "bittab" || s2 == "bittab_t")
									{
										throw new EConvertException("Typ '" + s2 + "' nie jest jeszcze obs³ugiwany");
									}
									if (!s2.StartsWith("array of") && !s2.StartsWith("array_t of"))
									{
										throw new EConvertException("Nieznany typ '" + s2 + "' pola FID=" + s3);
									}
									// Strips the eight- or ten-character prefix, leaving the
									// element type; raw is not accepted as an array element type
									// here.
									if (s2.StartsWith("array of"))
									{
										s2 = s2.Substring(8);
									}
									else
									{
										s2 = s2.Substring(10);
									}
									s2 = s2.Trim();
									if (!(s2 == "uint") && !(s2 == "uint_t"))
									{
										if (!(s2 == "int") && !(s2 == "int_t"))
										{
											if (!(s2 == "string") && !(s2 == "string_t"))
											{
												if (!(s2 == "record") && !(s2 == "record_t"))
												{
													throw new EConvertException("Typ '" + s2 + "' jest nieprawid³owym typem elementów tablicy");
												}
												secondtypeCode = 18;
											}
											else
											{
												secondtypeCode = 17;
											}
										}
										else
										{
											secondtypeCode = 2;
										}
									}
									else
									{
										secondtypeCode = 1;
									}
									spos += UslArray.parse(s, spos, epos, ref validata5, secondtypeCode);
									r.Add(fid, validata5);
								}
								else
								{
									spos += UslRecord.parse(s, spos, epos, ref validata4);
									if (validata4 == null)
									{
										throw new EConvertException("B³¹d podczas parsowania rekordu o '" + s3 + "'");
									}
									r.Add(fid, validata4);
								}
							}
							else
							{
								spos += UslString.parse(s, spos, epos, ref validata3);
								r.Add(fid, validata3);
							}
						}
						else
						{
							spos += UslRaw.parse(s, spos, epos, ref validata2);
							r.Add(fid, validata2);
						}
					}
					else
					{
						spos += UslInt.parse(s, spos, epos, ref validata1);
						r.Add(fid, validata1);
					}
				}
				else
				{
					spos += UslUint.parse(s, spos, epos, ref validata0);
					r.Add(fid, validata0);
				}
				spos += Module1.ip(s, spos, epos);
				if (Module1.ix(s, spos, epos, spos, ';'))
				{
					spos++;
					isnotfirst = true;
				}
				else
				{
					if (Module1.ix(s, spos, epos, spos, ','))
					{
						spos++;
						isnotfirst = true;
					}
				}
			}
			while (spos < epos);
		}
		// The character just past the field area must be the matching '}'; epos + 1 widens the
		// bound to include it.
		int pos2 = spos;
		spos++;
		if (!(Module1.ix(s, spos, epos + 1, pos2, '}')))
		{
			throw new EConvertException("B³¹d wewnêtrzny - spodziewano siê znaku '}'");
		}
		// Returns up to eot, so the caller stands on the closing brace.
		return eot - startpos;
	}
	
    public override string stringify(int indent)
	{
		string r;
		UslRecord.UslRecField fld;

		r = "";
		r = r + "{";
		List<UslRecField>.Enumerator enumerator = this.fields.GetEnumerator();
		if (enumerator.MoveNext() == true)
		{
			do
			{
				fld = enumerator.Current;

                int howmuchtabs = indent + 1;
                string respart = "\r\n";
                if (howmuchtabs > 0)
                {
                    do
                    {
                        howmuchtabs--;
                        respart = respart + "    ";
                    }
                    while (howmuchtabs > 0);
                }
                // Each field goes on its own line one level deeper and ends with ';'.
                r = r + respart + fld.stringify(indent + 1) + ";";
			}
			while (enumerator.MoveNext() == true);
		}
		if (this.fields.Count != 0)
		{

            int howmuchtabs = indent;
            string respart = "\r\n";
            if (howmuchtabs > 0)
            {
                do
                {
                    howmuchtabs--;
                    respart = respart + "    ";
                }
                while (howmuchtabs > 0);
            }
            r = r + respart;
        }
		return r + "}";
	}
	
    protected partial class UslRecField : UslData
	{
		public _uint fid;
		
		public UslData content;
		
		public override uint TypeInfo
		{
			get
			{
				return this.content.TypeInfo;
			}
		}
		
        public override string stringify(int indent)
		{
			string r;
			
			r = "";
			r = r + this.fid;
			r = r + ": ";
			r = r + UslData.TypeInfo2String(this.content.TypeInfo);
			// Arrays print their element type as well, giving e.g. "5: array of uint = [...]", the
			// form parse expects.
			if ((this.content.TypeInfo & 63) == 20)
			{
				r = r + " of " + UslData.TypeInfo2String(((UslArray)this.content).ItemsTypeInfo);
			}
			r = r + " = ";
            return r + this.content.stringify(indent);
		}
	}
}
