/*
 * Keeps an ordered list of UslData items that must all carry the array's item type code, and reads
 * and writes the bracketed text form. Add and Insert throw when an item's TypeInfo differs from
 * ItemsTypeInfo and ignore null items. parse picks the item parser from the type code it is given,
 * and stringify writes each item through that item's own stringify.
 */
using System;
using _uint = System.UInt32;
using _int = System.Int32;
using System.Collections.Generic;

public partial class UslArray : UslData
{
	private List<UslData> f_items;
	
	private _uint f_ItemsTypeinfo;
	
	public override _uint TypeInfo
	{
		get
		{
			return 20;
		}
	}
	
	public _uint ItemsTypeInfo
	{
		get
		{
			return this.f_ItemsTypeinfo;
		}
	}
	
	public int Count
	{
		get
		{
			return this.f_items.Count;
		}
	}
	
	public void Add(UslData item)
	{
        if (item != null)
        {

            uint myItemsTypeinfo = this.f_ItemsTypeinfo;
            if (item.TypeInfo != myItemsTypeinfo)
            {
                throw new Exception("Próba dodania do tablicy elementu niezgodnego typu");
            }
            this.f_items.Add(item);
        }
	}

	public void RemoveAt(int idx)
	{
		this.f_items.RemoveAt(idx);
	}
	
	public void Clear()
	{
		this.f_items.Clear();
	}
	
	public void Insert(int idx, UslData item)
	{
        if (item != null)
        {

            uint myItemsTypeinfo = this.f_ItemsTypeinfo;
            if (item.TypeInfo != myItemsTypeinfo)
            {
                throw new Exception("Próba wstawienia do tablicy elementu niezgodnego typu");
            }
            this.f_items.Insert(idx, item);
        }
	}

	public UslData op_Subscript(int idx)
	{
		return this.f_items[idx];
	}
	
    /// <summary>
    /// itti selects the item parser: 1 uint, 2 int, 16 raw, 17 string, 18 record; any other code
    /// throws once an item is present. UslRecord.parse maps only uint, int, string and record
    /// element names, so it never passes 16.
    /// </summary>
    public static int parse(string s, int spos, int epos, ref UslArray r, uint itti)
	{
		UslUint uintValue;
		
		UslInt intValue;
		
		UslRaw rawValue;
		
		UslString stringValue;
		
		UslRecord recordValue;
		
		uintValue = null;
		intValue = null;
		rawValue = null;
		stringValue = null;
		recordValue = null;
		r = null;
		int startpos = spos;
		
		spos += Module1.ip(s, spos, epos);
		

		int eot = (Module1.it(s, spos, epos, '[', ']')) + spos;
		
		spos++;
		
		// eot_param is the last position inside the brackets; items and separators are parsed only
		// before it, and the return measures through eot.
		int eot_param = eot - 1;
		
		r = new UslArray(itti);
		if (spos < (eot_param))
		{
			do
			{
				spos += Module1.ip(s, spos, eot_param);
				if (spos >= (eot_param))
				{
					break;
				}
                
				if (itti == 1)
				{
					spos += UslUint.parse(s, spos, eot_param, ref uintValue);
					r.Add(uintValue);
				}
				else
				{
					if (itti == 2)
					{
						spos += UslInt.parse(s, spos, eot_param, ref intValue);
						r.Add(intValue);
					}
					else
					{
						if (itti == 16)
						{
							spos += UslRaw.parse(s, spos, eot_param, ref rawValue);
							r.Add(rawValue);
						}
						else
						{
							if (itti == 17)
							{
								spos += UslString.parse(s, spos, eot_param, ref stringValue);
								r.Add(stringValue);
							}
							else
							{
								if (itti != 18)
								{
									throw new EConvertException("Podany typ elementu tablicy jest nieobs³ugiwany");
								}
								spos += UslRecord.parse(s, spos, eot_param, ref recordValue);
								r.Add(recordValue);
							}
						}
					}
				}
				
				spos += Module1.ip(s, spos, eot_param);
				// A ',' or ';' after an item is consumed if present; the loop continues either
				// way.
				if (Module1.ix(s, spos, eot_param, spos, ','))
				{
					spos++;
				}
				else
				{
					if (Module1.ix(s, spos, eot_param, spos, ';'))
					{
						spos++;
					}
				}
			}
			while (spos < eot_param);
		}
		return eot - startpos;
	}
	
    public override string stringify(int indent)
	{
		string r;
		UslData item;
		int idx;
		
		idx = 0;
		r = "[";
		List<UslData>.Enumerator enumerator = this.f_items.GetEnumerator();
		if (enumerator.MoveNext() == true)
		{
			do
			{
				item = enumerator.Current;
				
				bool newline = true;
				// Only the low six bits are compared. For uint and int items a line break comes
				// before every eighth item, so ten ints at indent 0 put items 0-7 on one line and
				// 8-9 on a second; other item types each get their own line.
				if ((this.f_ItemsTypeinfo & 63) == 1 || (this.f_ItemsTypeinfo & 63) == 2)
				{
					byte part0 = (byte) ((idx % 8) == 0 ? 0x01 : 0x00);
					newline = part0 != 0;
				}
				if (newline)
				{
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
                    r = r + respart;
				}
				
				r = r + item.stringify(indent + 1);
				// Every item, including the last, is followed by ", ".
				r = r + ", ";
				idx++;
			}
			while (enumerator.MoveNext() == true);
			
			// The closing bracket goes on its own line at the array's own indent; an empty array
			// prints as "[]".
			if (idx != 0)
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
		}
		return r + "]";
	}
}
