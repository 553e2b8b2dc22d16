/*
 * Keeps an ordered list of fields, each pairing a numeric fid with a UslData value, and converts
 * it to and from the text form '{fid: type = value; ...}'. Lookups by fid scan from the start and
 * act on the first match. Add does not check for an existing fid, so repeated fids can coexist and
 * only the first is reachable by GetFieldByFid and Remove. parse sends each value to the parser of
 * its declared type, nesting into UslRecord and UslArray, and stringify delegates each line to
 * UslRecField.
 */
using System;
using _uint = System.UInt32;
using _int = System.Int32;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public partial class UslRecord : UslData
{
    protected List<UslRecField> fields;
	
	/// <summary>
	/// Linear search from index 0; returns -1 when no field has the fid, including on an empty
	/// list.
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
	
    /// <summary>
    /// Returns null when no field has the fid.
    /// </summary>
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
	
	/// <summary>
	/// Removes only the first field with the fid and reports whether one existed.
	/// </summary>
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
	
    /// <summary>
    /// A null value is dropped without error, so no field is added.
    /// </summary>
    public void Add(_uint fid, UslData aField)
	{
        if (aField != null)
        {
            this.fields.Add(new UslRecField(fid, aField));
        }
	}

    /// <summary>
    /// Wraps val in a UslString field; the helpers for uint, int and raw follow the same pattern,
    /// and none checks for an existing fid.
    /// </summary>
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
		string typeName;
		_uint secondtypeCode;
		bool isnotfirst;
        string fidText;
		
		UslUint uintValue;
		
		UslInt intValue;
		
		UslRaw rawValue;
		
		UslString stringValue;
		
		UslRecord recordValue;
		
		UslArray arrayValue;
		
		uintValue = null;
		intValue = null;
		rawValue = null;
		stringValue = null;
		recordValue = null;
		arrayValue = null;
		startpos = spos;
		r = null;
		fidText = null;
		typeName = null;
		spos += Module1.ip(s, spos, epos);
		if (!Module1.ix(s, spos, epos, spos, '{'))
		{
			throw new EConvertException("Spodziewano siê znaku '{' rozpoczynaj¹cego wartoœæ rekordu");
		}
		
		int eot = (Module1.it(s, spos, epos, '{', '}')) + spos;
		
		r = new UslRecord();
		
		spos++;
		epos = eot - 1;
		// isnotfirst works as a separator flag: it is cleared after each fid and set again only by
		// ';' or ',', so two fields in a row without one throw.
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
				// A null fidText here is passed straight to the converter and message texts; no null
				// check is made for the fid.
				spos += Module1.iv(s, spos, epos, ref fidText);
				// The fid text is converted before the ':' check, and the same text is quoted in
				// later error messages.
				fid = Module1.ConvString2Uint_crules(fidText);
				spos += Module1.ip(s, spos, epos);
				if (!Module1.ix(s, spos, epos, spos, ':'))
				{
					throw new EConvertException("Spodziewano siê znaku ':' oddzielaj¹cego FID=" + fidText + " od typu pola");
				}
				spos++;
				spos += Module1.ip(s, spos, epos);
				spos += Module1.iw(s, spos, epos, ref typeName, '=');
				int pos1 = spos;
				spos++;
				if (!Module1.ix(s, spos, epos, pos1, '='))
				{
					throw new EConvertException("Spodziewano siê znaku '=' oddzielaj¹cego typ od wartoœci pola");
				}
				// Trim and ToLower make the match ignore surrounding spaces and case, so ' UInt_T
				// ' is accepted as uint.
				typeName = typeName.Trim().ToLower();
				spos += Module1.ip(s, spos, epos);
				if (!(typeName == "uint") && !(typeName == "uint_t"))
				{
					if (!(typeName == "int") && !(typeName == "int_t"))
					{
						if (!(typeName == "raw") && !(typeName == "raw_t"))
						{
							if (!(typeName == "string") && !(typeName == "string_t"))
							{
								if (!(typeName == "record") && !(typeName == "record_t"))
								{
									if (typeName == "bittab" || typeName == "bittab_t")
									{
										throw new EConvertException("Typ '" + typeName + "' nie jest jeszcze obs³ugiwany");
									}
									if (!typeName.StartsWith("array of") && !typeName.StartsWith("array_t of"))
									{
										throw new EConvertException("Nieznany typ '" + typeName + "' pola FID=" + fidText);
									}
									// Array types are named 'array of X' or 'array_t of X'; the
									// prefix is cut by length, 8 or 10 characters, and the rest
									// trimmed, so 'array of  string' yields 'string' and item code
									// 17. Raw items are not accepted here.
									if (typeName.StartsWith("array of"))
									{
										typeName = typeName.Substring(8);
									}
									else
									{
										typeName = typeName.Substring(10);
									}
									typeName = typeName.Trim();
									if (!(typeName == "uint") && !(typeName == "uint_t"))
									{
										if (!(typeName == "int") && !(typeName == "int_t"))
										{
											if (!(typeName == "string") && !(typeName == "string_t"))
											{
												if (!(typeName == "record") && !(typeName == "record_t"))
												{
													throw new EConvertException("Typ '" + typeName + "' jest nieprawid³owym typem elementów tablicy");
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
									spos += UslArray.parse(s, spos, epos, ref arrayValue, secondtypeCode);
									r.Add(fid, arrayValue);
								}
								else
								{
									spos += UslRecord.parse(s, spos, epos, ref recordValue);
									// A nested record that yields null is reported with its fid.
									if (recordValue == null)
									{
										throw new EConvertException("B³¹d podczas parsowania rekordu o '" + fidText + "'");
									}
									r.Add(fid, recordValue);
								}
							}
							else
							{
								spos += UslString.parse(s, spos, epos, ref stringValue);
								r.Add(fid, stringValue);
							}
						}
						else
						{
							spos += UslRaw.parse(s, spos, epos, ref rawValue);
							r.Add(fid, rawValue);
						}
					}
					else
					{
						spos += UslInt.parse(s, spos, epos, ref intValue);
						r.Add(fid, intValue);
					}
				}
				else
				{
					spos += UslUint.parse(s, spos, epos, ref uintValue);
					r.Add(fid, uintValue);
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
		// The position reached after the loop is checked against '}' with the bound widened to
		// epos + 1, since epos was narrowed to eot - 1 to exclude the closing brace; the return
		// still measures through eot.
		int pos2 = spos;
		spos++;
		if (!(Module1.ix(s, spos, epos + 1, pos2, '}')))
		{
			throw new EConvertException("B³¹d wewnêtrzny - spodziewano siê znaku '}'");
		}
		return eot - startpos;
	}
	
    /// <summary>
    /// Each field goes on its own line one level deeper than indent, at four spaces per level after
    /// a CRLF, and ends with ';'. The closing brace returns to indent, and an empty record prints
    /// "{}". With indent 0, one field gives "{", then "\r\n" plus four spaces, the field text and
    /// ";", then "\r\n}".
    /// </summary>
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
		
		/// <summary>
		/// The field reports the type code of the value it wraps, so a UslRecField is typed by its
		/// content.
		/// </summary>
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
			// For arrays, where the low six bits equal 20, the item type name is appended after '
			// of '.
			if ((this.content.TypeInfo & 63) == 20)
			{
				r = r + " of " + UslData.TypeInfo2String(((UslArray)this.content).ItemsTypeInfo);
			}
			r = r + " = ";
            return r + this.content.stringify(indent);
		}
	}
}
