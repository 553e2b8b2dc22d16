/*
 * Holds one APDU made of pno, trt, mid, timeout and a UslRecord param, and converts it to and from
 * two forms. serialize writes mid, trt and pno in that order and then the param record; timeout
 * and direct_send_request are not written. parse builds a new instance from brace-delimited text
 * of 'name = value' fields, and stringify writes the same text form back. The trt names call, ret,
 * throw and notify stand for TRT_CALL through TRT_NOTIFY in both directions.
 */
using System;
using _uint = System.UInt32;
using _int = System.Int32;
using System.Runtime.InteropServices;

public class UalpApdu
{
	public const _uint TRT_CALL = 1;
	
	public const _uint TRT_RET = 2;
	
	public const _uint TRT_THROW = 3;

	public const _uint TRT_NOTIFY = 4;
	
	public _uint pno;
	
	public _uint trt;
	
	public _uint mid;
	
	public _uint timeout;
	
	public UslRecord param;
	
	public bool direct_send_request;
	
    /// <summary>
    /// Every numeric field starts at UNDEFINED so stringify can tell which ones were set; param
    /// starts as an empty record.
    /// </summary>
    public UalpApdu()
	{
        this.pno = UalpApdu.UNDEFINED;
        this.mid = UalpApdu.UNDEFINED;
        this.trt = UalpApdu.UNDEFINED;
        this.timeout = UalpApdu.UNDEFINED;
        this.param = new UslRecord();
		this.direct_send_request = false;
	}
	
	[return: MarshalAsAttribute(UnmanagedType.U1)]
	public unsafe bool serialize(mbw_t *mbw)
	{
		// Each put returns zero on failure; serialize stops at the first failure and returns false
		// without writing the remaining fields.
		if (Module1.usl_put_uint_from_u32(mbw, this.mid) == 0)
		{
			return false;
		}
		if (Module1.usl_put_uint_from_u32(mbw, this.trt) == 0)
		{
			return false;
		}
		if (Module1.usl_put_uint_from_u32(mbw, this.pno) == 0)
		{
			return false;
		}
		// A null param is replaced by an empty record, so the output always ends with a record.
		if (this.param == null)
		{
			this.param = new UslRecord();
		}
		return this.param.serialize(mbw);
	}
	
    public static int parse(string s, int spos, int epos, ref UalpApdu r)
	{
		string fieldName;
		bool isnotfirst;
        string pnoText, midText, trtText, timeoutText;

		fieldName = null;
		timeoutText = null;
		trtText = null;
		midText = null;
		pnoText = null;
		int startpos = spos;
		
		// When spos reaches epos after the Module1.ip step, no APDU is created: r stays null and
		// the return covers only the characters consumed so far.
		r = null;
		spos += Module1.ip(s, spos, epos);
		if (spos >= epos)
		{
			return spos - startpos;
		}
		if (s[spos] != '{')
		{
			throw new EConvertException("Spodziewano siê znaku '{' rozpoczynaj¹cego APDU");
		}
		
		// eot is an absolute position computed from spos, and epos is narrowed to eot - 1 so the
		// field loop stays inside the braces; the final return measures through eot regardless of
		// where the loop stopped.
		int eot = (Module1.it(s, spos, epos, '{', '}')) + spos;
		
		spos++;
		epos = eot - 1;
		r = new UalpApdu();
		
		// isnotfirst is true while a new field is allowed: it starts true, is cleared after each
		// field name, and is set again only by a ';' or ',' separator, so two fields without a
		// separator throw.
		isnotfirst = true;
		if (spos < epos)
		{
			do
			{
				spos += Module1.ip(s, spos, epos);
				fieldName = null;
				spos += Module1.iv(s, spos, epos, ref fieldName);
				if (fieldName == null)
				{
					if (spos >= epos)
					{
						break;
					}
					throw new EConvertException("Podczas parsowania APDU spodziewano siê identyfikatora pola");
				}
				
				if (isnotfirst == false)
				{
					throw new EConvertException("Spodziewano siê znaku ';' oddzielaj¹cego pola");
				}
				isnotfirst = false;
				
				spos += Module1.ip(s, spos, epos);
				
				// Field names are lowercased, so 'PNO' and 'pno' both match.
				fieldName = fieldName.ToLower();
				
				// pos1 keeps the position checked for '=', while spos already points past it.
				int pos1 = spos;
				spos++;
				if (!Module1.ix(s, spos, epos, pos1, '='))
				{
					throw new EConvertException("Spodziewano siê znaku '=' oddzielaj¹cego nazwê pola od wartoœci");
				}
				
				spos += Module1.ip(s, spos, epos);
				
				if (fieldName == "pno")
				{
					spos += Module1.iv(s, spos, epos, ref pnoText);
					if (pnoText == null)
					{
						throw new EConvertException("Nieprawid³owa wartoœæ parametru '" + fieldName + "'");
					}
					r.pno = Module1.ConvString2Uint_crules(pnoText);
				}
				else
				{
					if (fieldName == "mid")
					{
						spos += Module1.iv(s, spos, epos, ref midText);
						if (midText == null)
						{
							throw new EConvertException("Nieprawid³owa wartoœæ parametru '" + fieldName + "'");
						}
						r.mid = Module1.ConvString2Uint_crules(midText);
					}
					else
					{
						if (fieldName == "trt")
						{
							spos += Module1.iv(s, spos, epos, ref trtText);
							if (trtText == null)
							{
								throw new EConvertException("Nieprawid³owa wartoœæ parametru '" + fieldName + "'");
							}
							trtText = trtText.ToLower();
							if (trtText == "call")
							{
								r.trt = 1;
							}
							else
							{
								if (trtText == "ret")
								{
									r.trt = 2;
								}
								else
								{
									if (trtText == "throw")
									{
										r.trt = 3;
									}
									else
									{
										if (trtText == "notify")
										{
											r.trt = 4;
										}
										else
										{
											// Text that is none of the four names must start with
											// a digit and is converted as a number, so 'trt = 7'
											// gives 7 while 'trt = foo' throws.
											if (!char.IsDigit(trtText[0]))
											{
												throw new EConvertException("Nieprawid³owa wartoœæ parametru '" + fieldName + "'");
											}
											r.trt = Module1.ConvString2Uint_crules(trtText);
										}
									}
								}
							}
						}
						else
						{
							if (fieldName == "timeout")
							{
								spos += Module1.iv(s, spos, epos, ref timeoutText);
								if (timeoutText == null)
								{
									throw new EConvertException("Nieprawid³owa wartoœæ parametru '" + fieldName + "'");
								}
								r.timeout = Module1.ConvString2Uint_crules(timeoutText);
							}
							else
							{
								if (!(fieldName == "param"))
								{
									throw new EConvertException("Nieznany identyfikator pola '" + fieldName + "' podczas parsowania APDU");
								}
								// The param text goes to UslRecord.parse, which assigns the newly
								// parsed record to r.param through the ref argument.
								spos += UslRecord.parse(s, spos, epos, ref r.param);
							}
						}
					}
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
		return eot - startpos;
	}
	
	public string stringify(int indent)
	{
		string _string;
		
		_string = "";
		_string = _string + "{";
		// Inner lines sit one level deeper than indent, at four spaces per level after a CRLF.
		// With indent 0, each field line starts with "\r\n" plus four spaces, and the closing
		// brace uses indent - 1, so it gets no spaces.
		indent += 1;
		int tabscount = indent;
        string tabs = "\r\n";
        if (tabscount > 0)
        {
            do
            {
                tabscount--;
                tabs = tabs + "    ";
            }
            while (tabscount > 0);
        }
        _string = _string + tabs;
		_string = _string + "pno = " + this.pno + ";";

        tabscount = indent;
        tabs = "\r\n";
        if (tabscount > 0)
        {
            do
            {
                tabscount--;
                tabs = tabs + "    ";
            }
            while (tabscount > 0);
        }
        _string = _string + tabs;

		_string = _string + "trt = ";
		switch (this.trt)
		{
			case 1:
			{
				_string = _string + "call";
				break;
			}
			case 2:
			{
				_string = _string + "ret";
				break;
			}
			case 3:
			{
				_string = _string + "throw";
				break;
			}
			case 4:
			{
				_string = _string + "notify";
				break;
			}
			default:
			{
				_string = _string + this.trt;
				break;
			}
		}
		_string = _string + ";";
		// mid is left out only for a call whose mid is still UNDEFINED; every other trt prints it.
		if (this.trt != 1 || this.mid != UalpApdu.UNDEFINED)
		{
            tabscount = indent;
            tabs = "\r\n";
            if (tabscount > 0)
            {
                do
                {
                    tabscount--;
                    tabs = tabs + "    ";
                }
                while (tabscount > 0);
            }
            _string = _string + tabs;
            _string = _string + "mid = " + this.mid + ";";
		}
		// timeout is printed only for a call that has a timeout set.
		if (this.trt == 1 && this.timeout != UalpApdu.UNDEFINED)
		{
			_string = _string + Module1.iz(indent);

            _string = _string + "timeout = " + this.timeout + "; #nieuzywany";
        }

        tabscount = indent;
        tabs = "\r\n";
        if (tabscount > 0)
        {
            do
            {
                tabscount--;
                tabs = tabs + "    ";
            }
            while (tabscount > 0);
        }
        _string = _string + tabs;
		
		_string = _string + "param = ";
		if (this.param == null)
		{
			_string = _string + "{} ";
		}
		else
		{
			_string = _string + this.param.stringify(indent);
		}
		_string = _string + ";";

        tabscount = indent - 1;
        tabs = "\r\n";
        if (tabscount > 0)
        {
            do
            {
                tabscount--;
                tabs = tabs + "    ";
            }
            while (tabscount > 0);
        }
        _string = _string + tabs;

		_string = _string + "}";
		return _string;
	}

    public static _uint UNDEFINED = 0xFFFFFFFF;
}
