/*
 * Holds the keypad settings sent over Thrift: two required values, a timeout in seconds and a
 * keyboard type, plus three optional text lines. Read walks the incoming fields by ID until a Stop
 * field, skipping unknown IDs and mismatched types, and throws if either required value never
 * arrived. Write always emits fields 1 and 2, then each text line only when it is non-null and its
 * flag in __isset is set. The text-line setters raise those flags, so assigning a line is what
 * marks it for sending, and ToString uses the same test.
 */
using System;
using System.Text;
using System.Linq;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
#pragma warning disable 1591

namespace ThriftRalsalioLite
{
  /// <summary>
  ///* Some optional parameters of keypad.
  /// </summary>
  [Serializable]
  public class Keypad_optional_param : TBase
  {
    private string _text_line_1;
    private string _text_line_2;
    private string _text_line_3;

    /// <summary>
    /// Required field 1, written as an i32 on every Write; it has no isset flag, so an instance
    /// that never had it assigned sends 0.
    /// </summary>
    public int Timeout_in_sec { get; set; }

    /// <summary>
    ///* define if numpad or keyboard is used
    /// </summary>
    public ThriftRalsalioLite.Keyboard_type Keyboard_type { get; set; }

    public string Text_line_1
    {
      get
      {
        return _text_line_1;
      }
      set
      {
        // The flag is raised before the value is stored, and Read assigns through this setter, so
        // a line received in field 3 is flagged and will be written back out.
        __isset.text_line_1 = true;
        this._text_line_1 = value;
      }
    }

    public string Text_line_2
    {
      get
      {
        return _text_line_2;
      }
      set
      {
        __isset.text_line_2 = true;
        this._text_line_2 = value;
      }
    }

    public string Text_line_3
    {
      get
      {
        return _text_line_3;
      }
      set
      {
        __isset.text_line_3 = true;
        this._text_line_3 = value;
      }
    }


    /// <summary>
    /// Tracks only the optional text lines; the two required values have no flags here because Read
    /// checks them with local booleans instead.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool text_line_1;
      public bool text_line_2;
      public bool text_line_3;
    }

    public Keypad_optional_param()
    {
    }

    /// <summary>
    /// Sets only the required values; the text lines stay null and unflagged, so Write leaves
    /// fields 3 to 5 out.
    /// </summary>
    public Keypad_optional_param(int timeout_in_sec, ThriftRalsalioLite.Keyboard_type keyboard_type) : this()
    {
      this.Timeout_in_sec = timeout_in_sec;
      this.Keyboard_type = keyboard_type;
    }

    public void Read (TProtocol iprot)
    {
      // Paired with DecrementRecursionDepth in the finally block so the protocol's nesting count
      // stays balanced even when a field read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_timeout_in_sec = false;
        bool isset_keyboard_type = false;
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          // Each pass reads one field header; because dispatch is by ID, the fields may arrive in
          // any order, and a Stop type ends the struct.
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32) {
                Timeout_in_sec = iprot.ReadI32();
                isset_timeout_in_sec = true;
              } else { 
                // A field with ID 1 but the wrong wire type is skipped rather than rejected, which
                // leaves isset_timeout_in_sec false, so the check after the loop throws.
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.I32) {
                // The int is cast without checking it against the declared members, so a received
                // 5 is kept as a Keyboard_type with no name.
                Keyboard_type = (ThriftRalsalioLite.Keyboard_type)iprot.ReadI32();
                isset_keyboard_type = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.String) {
                Text_line_1 = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.String) {
                Text_line_2 = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.String) {
                Text_line_3 = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              // Unknown IDs, for example 9, are skipped so the remaining fields can still be read.
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // These checks run only after ReadStructEnd, so the whole struct has been consumed from
        // the stream even when an exception is thrown.
        if (!isset_timeout_in_sec)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Timeout_in_sec not set");
        if (!isset_keyboard_type)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Keyboard_type not set");
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("Keypad_optional_param");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "timeout_in_sec";
        field.Type = TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Timeout_in_sec);
        oprot.WriteFieldEnd();
        field.Name = "keyboard_type";
        field.Type = TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Keyboard_type);
        oprot.WriteFieldEnd();
        // A line set to null has its flag raised but is still omitted, because both conditions
        // must hold.
        if (Text_line_1 != null && __isset.text_line_1) {
          field.Name = "text_line_1";
          field.Type = TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Text_line_1);
          oprot.WriteFieldEnd();
        }
        if (Text_line_2 != null && __isset.text_line_2) {
          field.Name = "text_line_2";
          field.Type = TType.String;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Text_line_2);
          oprot.WriteFieldEnd();
        }
        if (Text_line_3 != null && __isset.text_line_3) {
          field.Name = "text_line_3";
          field.Type = TType.String;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Text_line_3);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Keypad_optional_param(");
      __sb.Append(", Timeout_in_sec: ");
      __sb.Append(Timeout_in_sec);
      __sb.Append(", Keyboard_type: ");
      __sb.Append(Keyboard_type);
      if (Text_line_1 != null && __isset.text_line_1) {
        __sb.Append(", Text_line_1: ");
        __sb.Append(Text_line_1);
      }
      if (Text_line_2 != null && __isset.text_line_2) {
        __sb.Append(", Text_line_2: ");
        __sb.Append(Text_line_2);
      }
      if (Text_line_3 != null && __isset.text_line_3) {
        __sb.Append(", Text_line_3: ");
        __sb.Append(Text_line_3);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
