/*
 * Three serializable record types move between a Thrift protocol and C# objects: a proximity card
 * whose five fields are all required, a user card with one required mode and many optional
 * credential fields, and a commit reply with a required status and optional progress and error
 * numbers. Each Read walks the incoming struct one field at a time, matching on field ID and wire
 * type, and skips anything unknown or of the wrong type. Each Write emits its fields in ascending
 * ID order and ends with a stop marker. Optional fields are tracked in a public Isset struct whose
 * flags the property setters turn on. Read and Write raise the protocol's recursion depth and
 * lower it again in finally, so nested structs count toward the protocol's depth limit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;
using ThriftRalsalioLite.DeviceGen;

/// <summary>
/// Card record in which every field is required. There is no Isset struct, so Read tracks presence
/// in local flags and Write always emits all five fields.
/// </summary>
[Serializable]
public class Cls_prox_card : TBase
{

  
   /// <summary>
   /// Field 1, sent as binary. Write throws if it is null.
   /// </summary>
   public byte[] Serial_number { get; set; }

  
   /// <summary>
   /// Field 2, sent as binary. Write throws if it is null.
   /// </summary>
   public byte[] Wiegand_string { get; set; }

  
   /// <summary>
   /// Field 3, sent as a string. Write throws if it is null.
   /// </summary>
   public string User_id { get; set; }

  
   /// <summary>
   /// Field 4. Being a value type, it is always written, as 0 if it was never assigned. Read still
   /// requires it on the wire.
   /// </summary>
   public short Port_id { get; set; }

  
   /// <summary>
   /// Field 5, carried as an I32. The casts in both directions do not check the value, so an
   /// integer with no named member still round-trips unchanged.
   /// </summary>
   public Wiegand_protocol_type Protocol_type { get; set; }

  public Cls_prox_card() {
  }

  /// <summary>
  /// Write passes its null checks only if all three reference arguments are non-null.
  /// </summary>
  public Cls_prox_card(byte[] serial_number, byte[] wiegand_string, string user_id, short port_id, Wiegand_protocol_type protocol_type) : this() {
    this.Serial_number = serial_number;
    this.Wiegand_string = wiegand_string;
    this.User_id = user_id;
    this.Port_id = port_id;
    this.Protocol_type = protocol_type;
  }

  public void Read (TProtocol iprot)
  {
    // Increment comes first so any nested read counts toward the depth limit. The finally block
    // restores the depth even when a required-field check throws.
    iprot.IncrementRecursionDepth();
    try
    {
      // Presence flags are locals, so they reset on every call. Values assigned by an earlier Read
      // are not treated as present.
      bool isset_serial_number = false;
      bool isset_wiegand_string = false;
      bool isset_user_id = false;
      bool isset_port_id = false;
      bool isset_protocol_type = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        // The loop ends only on the Stop marker, not on a field count. A struct is done when its
        // writer emits WriteFieldStop.
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            // A field with the right ID but the wrong wire type is skipped and its flag stays
            // false. For example, an I32 under ID 1 is skipped, and Read then throws "required
            // field Serial_number not set".
            if (field.Type == TType.String) {
              Serial_number = iprot.ReadBinary();
              isset_serial_number = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              Wiegand_string = iprot.ReadBinary();
              isset_wiegand_string = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              User_id = iprot.ReadString();
              isset_user_id = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I16) {
              Port_id = iprot.ReadI16();
              isset_port_id = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              Protocol_type = (Wiegand_protocol_type)iprot.ReadI32();
              isset_protocol_type = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped over whole, so a struct carrying extra fields still parses.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // The checks run only after ReadStructEnd, so the whole struct is consumed before any
      // exception. Properties read before the failure keep their new values.
      if (!isset_serial_number)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Serial_number not set");
      if (!isset_wiegand_string)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Wiegand_string not set");
      if (!isset_user_id)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field User_id not set");
      if (!isset_port_id)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Port_id not set");
      if (!isset_protocol_type)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Protocol_type not set");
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
      // A single TField instance is reused, and its name, type and ID are overwritten before each
      // field.
      TStruct struc = new TStruct("Cls_prox_card");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      // This check runs after WriteStructBegin. A null here throws with a partly written struct
      // already in the protocol.
      if (Serial_number == null)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Serial_number not set");
      field.Name = "serial_number";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBinary(Serial_number);
      oprot.WriteFieldEnd();
      if (Wiegand_string == null)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Wiegand_string not set");
      field.Name = "wiegand_string";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteBinary(Wiegand_string);
      oprot.WriteFieldEnd();
      if (User_id == null)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field User_id not set");
      field.Name = "user_id";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(User_id);
      oprot.WriteFieldEnd();
      // The last two fields are value types with no null check, so Write always emits them.
      field.Name = "port_id";
      field.Type = TType.I16;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI16(Port_id);
      oprot.WriteFieldEnd();
      field.Name = "protocol_type";
      field.Type = TType.I32;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Protocol_type);
      oprot.WriteFieldEnd();
      // The stop marker is what ends the reading loop in Read.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

  /// <summary>
  /// Lists all five fields unconditionally, in ID order.
  /// </summary>
  public override string ToString() {
    StringBuilder __sb = new StringBuilder("Cls_prox_card(");
    __sb.Append(", Serial_number: ");
    __sb.Append(Serial_number);
    __sb.Append(", Wiegand_string: ");
    __sb.Append(Wiegand_string);
    __sb.Append(", User_id: ");
    __sb.Append(User_id);
    __sb.Append(", Port_id: ");
    __sb.Append(Port_id);
    __sb.Append(", Protocol_type: ");
    __sb.Append(Protocol_type);
    __sb.Append(")");
    return __sb.ToString();
  }

}


/// <summary>
/// Record with one required field, Card_mode. Every other field is optional and is emitted only
/// when its Isset flag is on and its value is non-null.
/// </summary>
[Serializable]
public class Cls_user_card : TBase
{

  private string _user_ID_UTF8;

  /// <summary>
  /// Each property setter sets its flag to true, and nothing in this class clears one. Assigning
  /// null still sets the flag, but Write and ToString also test for null, so a null value is never
  /// emitted.
  /// </summary>
  public Isset __isset;
  [Serializable]
  public struct Isset {
    public bool user_ID_UTF8;
    public bool template_1;
    public bool template_2;
    public bool pin_code;
    public bool biopin_code;
    public bool user_name_UTF8;
    public bool expiry_date;
    public bool duress_template;
    public bool templates;
  }

  /// <summary>
  /// The setter flags the field as present. Read assigns through this property too, so optional
  /// fields that were read are written back out.
  /// </summary>
  public string User_ID_UTF8
  {
    get
    {
      return _user_ID_UTF8;
    }
    set
    {
      __isset.user_ID_UTF8 = true;
      this._user_ID_UTF8 = value;
    }
  }

  
   /// <summary>
   /// Auto-property with no presence flag. It is always written, as the integer 0 cast to the enum
   /// if never assigned.
   /// </summary>
   public Cls_card_mode Card_mode { get; set; }

  private byte[] _template_1;

  public byte[] Template_1
  {
    get
    {
      return _template_1;
    }
    set
    {
      __isset.template_1 = true;
      this._template_1 = value;
    }
  }

  private byte[] _template_2;

  public byte[] Template_2
  {
    get
    {
      return _template_2;
    }
    set
    {
      __isset.template_2 = true;
      this._template_2 = value;
    }
  }

  private byte[] _pin_code;

  public byte[] Pin_code
  {
    get
    {
      return _pin_code;
    }
    set
    {
      __isset.pin_code = true;
      this._pin_code = value;
    }
  }

  private byte[] _biopin_code;

  public byte[] Biopin_code
  {
    get
    {
      return _biopin_code;
    }
    set
    {
      __isset.biopin_code = true;
      this._biopin_code = value;
    }
  }

  private string _user_name_UTF8;

  public string User_name_UTF8
  {
    get
    {
      return _user_name_UTF8;
    }
    set
    {
      __isset.user_name_UTF8 = true;
      this._user_name_UTF8 = value;
    }
  }

  /// <summary>
  /// Nested struct serialized through its own Read and Write. That nesting adds one more recursion
  /// level.
  /// </summary>
  private Date_time _expiry_date;

  public Date_time Expiry_date
  {
    get
    {
      return _expiry_date;
    }
    set
    {
      __isset.expiry_date = true;
      this._expiry_date = value;
    }
  }

  private byte[] _duress_template;

  public byte[] Duress_template
  {
    get
    {
      return _duress_template;
    }
    set
    {
      __isset.duress_template = true;
      this._duress_template = value;
    }
  }

  /// <summary>
  /// Optional list sent under field ID 12. Each element serializes itself.
  /// </summary>
  private List<User_templates> _templates;

  public List<User_templates> Templates
  {
    get
    {
      return _templates;
    }
    set
    {
      __isset.templates = true;
      this._templates = value;
    }
  }

  public Cls_user_card() {
  }

  /// <summary>
  /// Takes only the required field. Optional fields start with their flags off and are omitted from
  /// Write until assigned.
  /// </summary>
  public Cls_user_card(Cls_card_mode card_mode) : this() {
    this.Card_mode = card_mode;
  }

  public void Read (TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      // Only the required field needs a local flag. Optional fields record their presence in
      // __isset through the setters.
      bool isset_card_mode = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.String) {
              User_ID_UTF8 = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              Card_mode = (Cls_card_mode)iprot.ReadI32();
              isset_card_mode = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              Template_1 = iprot.ReadBinary();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.String) {
              Template_2 = iprot.ReadBinary();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              Pin_code = iprot.ReadBinary();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.String) {
              Biopin_code = iprot.ReadBinary();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.String) {
              User_name_UTF8 = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            // A fresh Date_time is created and filled in place. Its Read raises the depth again
            // while it runs.
            if (field.Type == TType.Struct) {
              Expiry_date = new Date_time();
              Expiry_date.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.String) {
              Duress_template = iprot.ReadBinary();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // IDs 10 and 11 have no case, so they fall to default and are skipped.
          case 12:
            if (field.Type == TType.List) {
              {
                // Read replaces the list rather than appending to it. The loop runs as many times
                // as the header count says, and each element is read as a User_templates struct.
                Templates = new List<User_templates>();
                TList templateList = iprot.ReadListBegin();
                for( int index = 0; index < templateList.Count; ++index)
                {
                  User_templates template = new User_templates();
                  template.Read(iprot);
                  Templates.Add(template);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // Only Card_mode is enforced. A struct holding nothing but field 2 reads successfully.
      if (!isset_card_mode)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Card_mode not set");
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
      TStruct struc = new TStruct("Cls_user_card");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      // Written only when both the flag is on and the value is non-null. A flagged null is
      // silently omitted.
      if (User_ID_UTF8 != null && __isset.user_ID_UTF8) {
        field.Name = "user_ID_UTF8";
        field.Type = TType.String;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(User_ID_UTF8);
        oprot.WriteFieldEnd();
      }
      // The required mode is written with no flag check, between the optional fields 1 and 3,
      // keeping ascending ID order.
      field.Name = "card_mode";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Card_mode);
      oprot.WriteFieldEnd();
      if (Template_1 != null && __isset.template_1) {
        field.Name = "template_1";
        field.Type = TType.String;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteBinary(Template_1);
        oprot.WriteFieldEnd();
      }
      if (Template_2 != null && __isset.template_2) {
        field.Name = "template_2";
        field.Type = TType.String;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteBinary(Template_2);
        oprot.WriteFieldEnd();
      }
      if (Pin_code != null && __isset.pin_code) {
        field.Name = "pin_code";
        field.Type = TType.String;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteBinary(Pin_code);
        oprot.WriteFieldEnd();
      }
      if (Biopin_code != null && __isset.biopin_code) {
        field.Name = "biopin_code";
        field.Type = TType.String;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteBinary(Biopin_code);
        oprot.WriteFieldEnd();
      }
      if (User_name_UTF8 != null && __isset.user_name_UTF8) {
        field.Name = "user_name_UTF8";
        field.Type = TType.String;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(User_name_UTF8);
        oprot.WriteFieldEnd();
      }
      if (Expiry_date != null && __isset.expiry_date) {
        field.Name = "expiry_date";
        field.Type = TType.Struct;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        Expiry_date.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Duress_template != null && __isset.duress_template) {
        field.Name = "duress_template";
        field.Type = TType.String;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        oprot.WriteBinary(Duress_template);
        oprot.WriteFieldEnd();
      }
      if (Templates != null && __isset.templates) {
        field.Name = "templates";
        field.Type = TType.List;
        field.ID = 12;
        oprot.WriteFieldBegin(field);
        {
          // The list header records the element type Struct and the current count before the
          // elements. The count must match the number of elements written after it.
          oprot.WriteListBegin(new TList(TType.Struct, Templates.Count));
          foreach (User_templates template in Templates)
          {
            template.Write(oprot);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      // Closes the struct so the reading loop in Read stops.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

  public override string ToString() {
    StringBuilder __sb = new StringBuilder("Cls_user_card(");
    // __first decides whether a separator is needed before Card_mode. With User_ID_UTF8 set to
    // "a", the output begins "Cls_user_card(User_ID_UTF8: a, Card_mode: ". Without it, the output
    // begins "Cls_user_card(Card_mode: ".
    bool __first = true;
    if (User_ID_UTF8 != null && __isset.user_ID_UTF8) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("User_ID_UTF8: ");
      __sb.Append(User_ID_UTF8);
    }
    if(!__first) { __sb.Append(", "); }
    __sb.Append("Card_mode: ");
    __sb.Append(Card_mode);
    if (Template_1 != null && __isset.template_1) {
      __sb.Append(", Template_1: ");
      __sb.Append(Template_1);
    }
    if (Template_2 != null && __isset.template_2) {
      __sb.Append(", Template_2: ");
      __sb.Append(Template_2);
    }
    if (Pin_code != null && __isset.pin_code) {
      __sb.Append(", Pin_code: ");
      __sb.Append(Pin_code);
    }
    if (Biopin_code != null && __isset.biopin_code) {
      __sb.Append(", Biopin_code: ");
      __sb.Append(Biopin_code);
    }
    if (User_name_UTF8 != null && __isset.user_name_UTF8) {
      __sb.Append(", User_name_UTF8: ");
      __sb.Append(User_name_UTF8);
    }
    if (Expiry_date != null && __isset.expiry_date) {
      __sb.Append(", Expiry_date: ");
      __sb.Append(Expiry_date== null ? "<null>" : Expiry_date.ToString());
    }
    if (Duress_template != null && __isset.duress_template) {
      __sb.Append(", Duress_template: ");
      __sb.Append(Duress_template);
    }
    if (Templates != null && __isset.templates) {
      __sb.Append(", Templates: ");
      __sb.Append(Templates);
    }
    __sb.Append(")");
    return __sb.ToString();
  }

}


/// <summary>
/// Reply with a required Status and two optional shorts. Whether each short is written depends only
/// on its Isset flag.
/// </summary>
[Serializable]
public class Commit_operation_reply : TBase
{

  /// <summary>
  /// A short cannot be null, so presence rests on the flag alone. Setting Percentage to 0 turns the
  /// flag on and writes 0, while a Percentage never assigned is left out.
  /// </summary>
  private short _percentage;

  private short _error;

  public Isset __isset;
  [Serializable]
  public struct Isset {
    public bool percentage;
    public bool error;
  }

  /// <summary>
  /// No presence flag, so Write always emits it. Read throws if it is absent.
  /// </summary>
  public Commit_status Status { get; set; }

  public short Percentage
  {
    get
    {
      return _percentage;
    }
    set
    {
      __isset.percentage = true;
      this._percentage = value;
    }
  }

  public short Error
  {
    get
    {
      return _error;
    }
    set
    {
      __isset.error = true;
      this._error = value;
    }
  }

  public Commit_operation_reply() {
  }

  /// <summary>
  /// Sets only the required status. Percentage and Error stay unflagged until assigned.
  /// </summary>
  public Commit_operation_reply(Commit_status status) : this() {
    this.Status = status;
  }

  public void Read (TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      // Percentage and Error need no local flags, because reading them through their setters turns
      // on __isset.
      bool isset_status = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32) {
              Status = (Commit_status)iprot.ReadI32();
              isset_status = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I16) {
              // Assignment through the property flags Percentage, so a reply that is read and then
              // written keeps field 2.
              Percentage = iprot.ReadI16();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I16) {
              Error = iprot.ReadI16();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // Only Status is required. A reply holding just field 1 is valid.
      if (!isset_status)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Status not set");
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
      TStruct struc = new TStruct("Commit_operation_reply");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "status";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Status);
      oprot.WriteFieldEnd();
      // Unlike the reference fields in Cls_user_card, this test checks only the flag, because the
      // value cannot be null.
      if (__isset.percentage) {
        field.Name = "percentage";
        field.Type = TType.I16;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI16(Percentage);
        oprot.WriteFieldEnd();
      }
      if (__isset.error) {
        field.Name = "error";
        field.Type = TType.I16;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI16(Error);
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

  /// <summary>
  /// Status is always listed, and Percentage and Error appear only when flagged.
  /// </summary>
  public override string ToString() {
    StringBuilder __sb = new StringBuilder("Commit_operation_reply(");
    __sb.Append(", Status: ");
    __sb.Append(Status);
    if (__isset.percentage) {
      __sb.Append(", Percentage: ");
      __sb.Append(Percentage);
    }
    if (__isset.error) {
      __sb.Append(", Error: ");
      __sb.Append(Error);
    }
    __sb.Append(")");
    return __sb.ToString();
  }

}
