/*
 * Holds Thrift-serializable message types for two remote calls: the result of a face-reference
 * authentication, and the argument and result structs of a finger enrollment. Each type keeps
 * private backing fields. Each property setter also raises a matching flag in an Isset struct, and
 * those flags decide which fields Write emits and ToString prints. Read loops over incoming fields
 * by numeric ID, rebuilds nested structs through their own Read, and skips unknown IDs or
 * unexpected wire types. Write emits fields in ascending ID order and ends with a stop marker; the
 * result types emit at most one field, so a reply carries either the success value or one error.
 * Every Read and Write raises the protocol's recursion depth on entry and lowers it in a finally
 * block.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

public partial class MA5G_generic_commands {
  public partial class bioface_authenticate_ref_result : TBase
  {
    /// <summary>
    /// One presence flag for each possible reply member. Write tests them in the declared order,
    /// success first, so when several are true only the earliest one is sent.
    /// </summary>
    [Serializable]
    public struct Isset {
      public bool success;
      public bool unsupported_format_xcept;
      public bool incomptible_ref_xcept;
      public bool timeout_xcept;
      public bool invalid_argument_xcept;
      public bool cancelled_xcept;
      public bool generic_xcept;
    }

    /// <summary>
    /// Serializes the reply as a struct with at most one field: success under ID 0, or one error
    /// under IDs 1 to 6. The else-if chain picks the first raised flag. If the member behind that
    /// flag is null, no field is written and later flags are not looked at, which leaves an empty
    /// struct. For example, with the flags for timeout_xcept and generic_xcept both raised and
    /// Timeout_xcept non-null, only ID 3 goes out.
    /// </summary>
    public void Write(TProtocol oprot) {
      // Counts this struct toward the protocol's nesting depth. The finally block undoes the count
      // even if a nested Write throws, so the depth stays balanced across calls.
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("bioface_authenticate_ref_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();

        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Struct;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.unsupported_format_xcept) {
          if (Unsupported_format_xcept != null) {
            field.Name = "Unsupported_format_xcept";
            field.Type = TType.Struct;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            Unsupported_format_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.incomptible_ref_xcept) {
          if (Incomptible_ref_xcept != null) {
            field.Name = "Incomptible_ref_xcept";
            field.Type = TType.Struct;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            Incomptible_ref_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.timeout_xcept) {
          if (Timeout_xcept != null) {
            field.Name = "Timeout_xcept";
            field.Type = TType.Struct;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            Timeout_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.invalid_argument_xcept) {
          if (Invalid_argument_xcept != null) {
            field.Name = "Invalid_argument_xcept";
            field.Type = TType.Struct;
            field.ID = 4;
            oprot.WriteFieldBegin(field);
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.cancelled_xcept) {
          if (Cancelled_xcept != null) {
            field.Name = "Cancelled_xcept";
            field.Type = TType.Struct;
            field.ID = 5;
            oprot.WriteFieldBegin(field);
            Cancelled_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.generic_xcept) {
          if (Generic_xcept != null) {
            field.Name = "Generic_xcept";
            field.Type = TType.Struct;
            field.ID = 6;
            oprot.WriteFieldBegin(field);
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        // The stop marker is written even when no field was, so a reader can always find where the
        // struct ends.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Builds a readable dump that lists only members which are both flagged and non-null,
    /// separated by commas. Unlike Write, it lists every such member, not just the first. With
    /// nothing set, the result is the type name followed by empty parentheses.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("bioface_authenticate_ref_result(");
      // __first stays true until the first entry is appended, so the ", " separator goes only
      // between entries and never before the first one.
      bool __first = true;
      if (Success != null && __isset.success) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Success: ");
        __sb.Append(Success== null ? "<null>" : Success.ToString());
      }
      if (Unsupported_format_xcept != null && __isset.unsupported_format_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Unsupported_format_xcept: ");
        __sb.Append(Unsupported_format_xcept== null ? "<null>" : Unsupported_format_xcept.ToString());
      }
      if (Incomptible_ref_xcept != null && __isset.incomptible_ref_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Incomptible_ref_xcept: ");
        __sb.Append(Incomptible_ref_xcept== null ? "<null>" : Incomptible_ref_xcept.ToString());
      }
      if (Timeout_xcept != null && __isset.timeout_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Timeout_xcept: ");
        __sb.Append(Timeout_xcept== null ? "<null>" : Timeout_xcept.ToString());
      }
      if (Invalid_argument_xcept != null && __isset.invalid_argument_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Invalid_argument_xcept: ");
        __sb.Append(Invalid_argument_xcept== null ? "<null>" : Invalid_argument_xcept.ToString());
      }
      if (Cancelled_xcept != null && __isset.cancelled_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Cancelled_xcept: ");
        __sb.Append(Cancelled_xcept== null ? "<null>" : Cancelled_xcept.ToString());
      }
      if (Generic_xcept != null && __isset.generic_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Generic_xcept: ");
        __sb.Append(Generic_xcept== null ? "<null>" : Generic_xcept.ToString());
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

  /// <summary>
  /// Arguments of the finger enrollment call, numbered 1 to 8 on the wire. A new instance has all
  /// flags false, so it serializes as an empty struct until properties are assigned.
  /// </summary>
  [Serializable]
  public class biofinger_enroll_args : TBase
  {
    /// <summary>
    /// Backing fields for the properties below. Those properties are the only code here that
    /// assigns them, and each assignment also raises the field's presence flag.
    /// </summary>
    private sbyte _database_id;
    private int _timeout_in_sec;
    private Enrollment_type _enrollment_type;
    private sbyte _nb_of_finger;
    private string _user_id_UTF8;
    private User_DB_record _user_fields;
    private bool _enable_intermediate_replies;
    private Bio_enroll_optional_param _optional_param;

    /// <summary>
    /// The setter raises the flag for any value, including the default. Assigning 0 therefore still
    /// sends a byte field holding 0.
    /// </summary>
    public sbyte Database_id
    {
      get
      {
        return _database_id;
      }
      set
      {
        __isset.database_id = true;
        this._database_id = value;
      }
    }

    public int Timeout_in_sec
    {
      get
      {
        return _timeout_in_sec;
      }
      set
      {
        __isset.timeout_in_sec = true;
        this._timeout_in_sec = value;
      }
    }

    public Enrollment_type Enrollment_type
    {
      get
      {
        return _enrollment_type;
      }
      set
      {
        __isset.enrollment_type = true;
        this._enrollment_type = value;
      }
    }

    public sbyte Nb_of_finger
    {
      get
      {
        return _nb_of_finger;
      }
      set
      {
        __isset.nb_of_finger = true;
        this._nb_of_finger = value;
      }
    }

    /// <summary>
    /// Assigning null raises the flag, but Write and ToString still leave this field out because
    /// they also require a non-null value.
    /// </summary>
    public string User_id_UTF8
    {
      get
      {
        return _user_id_UTF8;
      }
      set
      {
        __isset.user_id_UTF8 = true;
        this._user_id_UTF8 = value;
      }
    }

    public User_DB_record User_fields
    {
      get
      {
        return _user_fields;
      }
      set
      {
        __isset.user_fields = true;
        this._user_fields = value;
      }
    }

    public bool Enable_intermediate_replies
    {
      get
      {
        return _enable_intermediate_replies;
      }
      set
      {
        __isset.enable_intermediate_replies = true;
        this._enable_intermediate_replies = value;
      }
    }

    public Bio_enroll_optional_param Optional_param
    {
      get
      {
        return _optional_param;
      }
      set
      {
        __isset.optional_param = true;
        this._optional_param = value;
      }
    }


    /// <summary>
    /// Presence flags, kept as a public field. Callers can read a flag, or clear one to drop that
    /// field from the next Write without changing the stored value.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool database_id;
      public bool timeout_in_sec;
      public bool enrollment_type;
      public bool nb_of_finger;
      public bool user_id_UTF8;
      public bool user_fields;
      public bool enable_intermediate_replies;
      public bool optional_param;
    }

    /// <summary>
    /// Leaves every backing field at its type default and every presence flag false.
    /// </summary>
    public biofinger_enroll_args() {
    }

    /// <summary>
    /// Fills this instance from the protocol, reading fields until the stop marker. Fields may
    /// arrive in any order, and absent ones keep their earlier values and flags. Each known ID with
    /// the expected wire type is stored through its property, which raises its flag. An ID with
    /// another type, or an unknown ID, is skipped whole so the next ReadFieldBegin starts at a
    /// field boundary. A repeated ID overwrites the earlier value.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      // Balanced by the decrement in finally, so nested reads through User_fields and
      // Optional_param count toward the protocol's depth limit, and an exception does not leave
      // the count raised.
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // The stop marker ends the loop before ReadFieldEnd is called, which mirrors how Write
          // closes the struct with WriteFieldStop.
          if (field.Type == TType.Stop) { 
            break;
          }
          // Dispatch uses the numeric ID alone. The field name carried in TField is never
          // consulted here.
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.Byte) {
                Database_id = iprot.ReadByte();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.I32) {
                Timeout_in_sec = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.I32) {
                // The int is cast to the enum without a range check, so a value with no named
                // member is kept as it arrived.
                Enrollment_type = (Enrollment_type)iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.Byte) {
                Nb_of_finger = iprot.ReadByte();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.String) {
                User_id_UTF8 = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.Struct) {
                // Each nested struct gets a fresh instance, so a repeated field replaces the
                // earlier object instead of merging into it.
                User_fields = new User_DB_record();
                User_fields.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 7:
              if (field.Type == TType.Bool) {
                Enable_intermediate_replies = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 8:
              if (field.Type == TType.Struct) {
                Optional_param = new Bio_enroll_optional_param();
                Optional_param.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Skip walks the value by its wire type, so nested containers or structs under an
            // unknown ID are consumed entirely.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          // Called after every handled or skipped field, so each ReadFieldBegin is paired with a
          // ReadFieldEnd.
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Writes the flagged fields in ID order, 1 to 8. Value-type fields depend only on their flag;
    /// the string and the two nested structs also need a non-null value. For example, after setting
    /// only Database_id = 2 and Nb_of_finger = 1, the struct holds field 1 as byte 2 and field 4 as
    /// byte 1, then the stop marker.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("biofinger_enroll_args");
        oprot.WriteStructBegin(struc);
        // One TField object is reused for every field. Its name, type and ID are overwritten
        // before each WriteFieldBegin.
        TField field = new TField();
        if (__isset.database_id) {
          field.Name = "database_id";
          field.Type = TType.Byte;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteByte(Database_id);
          oprot.WriteFieldEnd();
        }
        if (__isset.timeout_in_sec) {
          field.Name = "timeout_in_sec";
          field.Type = TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (__isset.enrollment_type) {
          field.Name = "enrollment_type";
          field.Type = TType.I32;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          // The enum goes out as its underlying int, the same form that Read casts back.
          oprot.WriteI32((int)Enrollment_type);
          oprot.WriteFieldEnd();
        }
        if (__isset.nb_of_finger) {
          field.Name = "nb_of_finger";
          field.Type = TType.Byte;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteByte(Nb_of_finger);
          oprot.WriteFieldEnd();
        }
        // A flagged but null string is left out rather than passed to WriteString.
        if (User_id_UTF8 != null && __isset.user_id_UTF8) {
          field.Name = "user_id_UTF8";
          field.Type = TType.String;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(User_id_UTF8);
          oprot.WriteFieldEnd();
        }
        if (User_fields != null && __isset.user_fields) {
          field.Name = "user_fields";
          field.Type = TType.Struct;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          User_fields.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (__isset.enable_intermediate_replies) {
          field.Name = "enable_intermediate_replies";
          field.Type = TType.Bool;
          field.ID = 7;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Enable_intermediate_replies);
          oprot.WriteFieldEnd();
        }
        if (Optional_param != null && __isset.optional_param) {
          field.Name = "optional_param";
          field.Type = TType.Struct;
          field.ID = 8;
          oprot.WriteFieldBegin(field);
          Optional_param.Write(oprot);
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
    /// Lists the flagged fields in ID order. The enum prints by its name, or by its number when it
    /// has no named member, and the user id string is appended without quotes. For instance,
    /// setting only Database_id = 3 and Timeout_in_sec = 10 gives
    /// biofinger_enroll_args(Database_id: 3, Timeout_in_sec: 10).
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("biofinger_enroll_args(");
      bool __first = true;
      if (__isset.database_id) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Database_id: ");
        __sb.Append(Database_id);
      }
      if (__isset.timeout_in_sec) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Timeout_in_sec: ");
        __sb.Append(Timeout_in_sec);
      }
      if (__isset.enrollment_type) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Enrollment_type: ");
        __sb.Append(Enrollment_type);
      }
      if (__isset.nb_of_finger) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Nb_of_finger: ");
        __sb.Append(Nb_of_finger);
      }
      if (User_id_UTF8 != null && __isset.user_id_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("User_id_UTF8: ");
        __sb.Append(User_id_UTF8);
      }
      if (User_fields != null && __isset.user_fields) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("User_fields: ");
        __sb.Append(User_fields== null ? "<null>" : User_fields.ToString());
      }
      if (__isset.enable_intermediate_replies) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Enable_intermediate_replies: ");
        __sb.Append(Enable_intermediate_replies);
      }
      if (Optional_param != null && __isset.optional_param) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Optional_param: ");
        __sb.Append(Optional_param== null ? "<null>" : Optional_param.ToString());
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }

  [Serializable]
  public partial class biofinger_enroll_result : TBase
  {
    /// <summary>
    /// Backing fields for the success reply (ID 0) and eleven error kinds (IDs 1 to 11). Write
    /// sends at most one of them per reply.
    /// </summary>
    private Bio_enroll_operation_reply _success;
    private Incompatible_ref_error _incompatbile_ref_xcept;
    private Timeout_error _timeout_xcept;
    private Invalid_argument_error _invalid_argument_xcept;
    private Cancelled_error _cancelled_xcept;
    private DB_duplicate_record_error _duplicate_record_xcept;
    private DB_full_error _DB_full_xcept;
    private User_DB_unavailable_field _unavailable_field_xcept;
    private Duplicated_finger_error _duplicated_finger_xcept;
    private Generic_error _generic_xcept;
    private SD_card_not_found _sd_card_not_found_xcept;
    private Unsupported_format_error _unsupported_format_xcept;

    /// <summary>
    /// Like every setter here, this raises its own flag without clearing the others. A caller that
    /// sets an error after Success still gets Success written, because Write checks success first.
    /// </summary>
    public Bio_enroll_operation_reply Success
    {
      get
      {
        return _success;
      }
      set
      {
        __isset.success = true;
        this._success = value;
      }
    }

    public Incompatible_ref_error Incompatbile_ref_xcept
    {
      get
      {
        return _incompatbile_ref_xcept;
      }
      set
      {
        __isset.incompatbile_ref_xcept = true;
        this._incompatbile_ref_xcept = value;
      }
    }

    public Timeout_error Timeout_xcept
    {
      get
      {
        return _timeout_xcept;
      }
      set
      {
        __isset.timeout_xcept = true;
        this._timeout_xcept = value;
      }
    }

    public Invalid_argument_error Invalid_argument_xcept
    {
      get
      {
        return _invalid_argument_xcept;
      }
      set
      {
        __isset.invalid_argument_xcept = true;
        this._invalid_argument_xcept = value;
      }
    }

    public Cancelled_error Cancelled_xcept
    {
      get
      {
        return _cancelled_xcept;
      }
      set
      {
        __isset.cancelled_xcept = true;
        this._cancelled_xcept = value;
      }
    }

    public DB_duplicate_record_error Duplicate_record_xcept
    {
      get
      {
        return _duplicate_record_xcept;
      }
      set
      {
        __isset.duplicate_record_xcept = true;
        this._duplicate_record_xcept = value;
      }
    }

    public DB_full_error DB_full_xcept
    {
      get
      {
        return _DB_full_xcept;
      }
      set
      {
        __isset.DB_full_xcept = true;
        this._DB_full_xcept = value;
      }
    }

    public User_DB_unavailable_field Unavailable_field_xcept
    {
      get
      {
        return _unavailable_field_xcept;
      }
      set
      {
        __isset.unavailable_field_xcept = true;
        this._unavailable_field_xcept = value;
      }
    }

    public Duplicated_finger_error Duplicated_finger_xcept
    {
      get
      {
        return _duplicated_finger_xcept;
      }
      set
      {
        __isset.duplicated_finger_xcept = true;
        this._duplicated_finger_xcept = value;
      }
    }

    public Generic_error Generic_xcept
    {
      get
      {
        return _generic_xcept;
      }
      set
      {
        __isset.generic_xcept = true;
        this._generic_xcept = value;
      }
    }

    public SD_card_not_found Sd_card_not_found_xcept
    {
      get
      {
        return _sd_card_not_found_xcept;
      }
      set
      {
        __isset.sd_card_not_found_xcept = true;
        this._sd_card_not_found_xcept = value;
      }
    }

    public Unsupported_format_error Unsupported_format_xcept
    {
      get
      {
        return _unsupported_format_xcept;
      }
      set
      {
        __isset.unsupported_format_xcept = true;
        this._unsupported_format_xcept = value;
      }
    }


    /// <summary>
    /// Presence flags used for the twelve members. Write walks them in ID order and stops at the
    /// first one raised.
    /// </summary>
    public Isset __isset;

    /// <summary>
    /// Leaves every member null and every flag false, so Write on a fresh instance produces an
    /// empty struct.
    /// </summary>
    public biofinger_enroll_result() {
    }

    /// <summary>
    /// Decodes a reply by ID: 0 for success, 1 to 11 for errors, each stored through its property.
    /// Unlike Write, it does not stop at one field. If the stream carried several, each is stored
    /// and flagged, and a later Write would forward only the lowest-numbered one.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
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
            // ID 0 is the success value. Each error ID below maps to a distinct error struct type,
            // built fresh and filled by its own Read.
            case 0:
              if (field.Type == TType.Struct) {
                Success = new Bio_enroll_operation_reply();
                Success.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 1:
              if (field.Type == TType.Struct) {
                Incompatbile_ref_xcept = new Incompatible_ref_error();
                Incompatbile_ref_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Struct) {
                Timeout_xcept = new Timeout_error();
                Timeout_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.Struct) {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.Struct) {
                Cancelled_xcept = new Cancelled_error();
                Cancelled_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.Struct) {
                Duplicate_record_xcept = new DB_duplicate_record_error();
                Duplicate_record_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.Struct) {
                DB_full_xcept = new DB_full_error();
                DB_full_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 7:
              if (field.Type == TType.Struct) {
                Unavailable_field_xcept = new User_DB_unavailable_field();
                Unavailable_field_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 8:
              if (field.Type == TType.Struct) {
                Duplicated_finger_xcept = new Duplicated_finger_error();
                Duplicated_finger_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 9:
              if (field.Type == TType.Struct) {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 10:
              if (field.Type == TType.Struct) {
                Sd_card_not_found_xcept = new SD_card_not_found();
                Sd_card_not_found_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 11:
              if (field.Type == TType.Struct) {
                Unsupported_format_xcept = new Unsupported_format_error();
                Unsupported_format_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown IDs are consumed by Skip, so fields this type has no case for do not stop
            // the rest of the reply from being read.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Emits at most one field, in this priority: success, then the errors by ID from 1 to 11. The
    /// chosen branch also needs a non-null member. A raised flag with a null member writes nothing
    /// and hides any later flag. For example, with the flags for DB_full_xcept (ID 6) and
    /// generic_xcept (ID 9) both raised and both set, only ID 6 is written.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("biofinger_enroll_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();

        // this.__isset and __isset name the same field. The prefix makes no difference to which
        // flag is read.
        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = TType.Struct;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.incompatbile_ref_xcept) {
          if (Incompatbile_ref_xcept != null) {
            field.Name = "Incompatbile_ref_xcept";
            field.Type = TType.Struct;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            Incompatbile_ref_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.timeout_xcept) {
          if (Timeout_xcept != null) {
            field.Name = "Timeout_xcept";
            field.Type = TType.Struct;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            Timeout_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.invalid_argument_xcept) {
          if (Invalid_argument_xcept != null) {
            field.Name = "Invalid_argument_xcept";
            field.Type = TType.Struct;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.cancelled_xcept) {
          if (Cancelled_xcept != null) {
            field.Name = "Cancelled_xcept";
            field.Type = TType.Struct;
            field.ID = 4;
            oprot.WriteFieldBegin(field);
            Cancelled_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.duplicate_record_xcept) {
          if (Duplicate_record_xcept != null) {
            field.Name = "Duplicate_record_xcept";
            field.Type = TType.Struct;
            field.ID = 5;
            oprot.WriteFieldBegin(field);
            Duplicate_record_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.DB_full_xcept) {
          if (DB_full_xcept != null) {
            field.Name = "DB_full_xcept";
            field.Type = TType.Struct;
            field.ID = 6;
            oprot.WriteFieldBegin(field);
            DB_full_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.unavailable_field_xcept) {
          if (Unavailable_field_xcept != null) {
            field.Name = "Unavailable_field_xcept";
            field.Type = TType.Struct;
            field.ID = 7;
            oprot.WriteFieldBegin(field);
            Unavailable_field_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.duplicated_finger_xcept) {
          if (Duplicated_finger_xcept != null) {
            field.Name = "Duplicated_finger_xcept";
            field.Type = TType.Struct;
            field.ID = 8;
            oprot.WriteFieldBegin(field);
            Duplicated_finger_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.generic_xcept) {
          if (Generic_xcept != null) {
            field.Name = "Generic_xcept";
            field.Type = TType.Struct;
            field.ID = 9;
            oprot.WriteFieldBegin(field);
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.sd_card_not_found_xcept) {
          if (Sd_card_not_found_xcept != null) {
            field.Name = "Sd_card_not_found_xcept";
            field.Type = TType.Struct;
            field.ID = 10;
            oprot.WriteFieldBegin(field);
            Sd_card_not_found_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.unsupported_format_xcept) {
          if (Unsupported_format_xcept != null) {
            field.Name = "Unsupported_format_xcept";
            field.Type = TType.Struct;
            field.ID = 11;
            oprot.WriteFieldBegin(field);
            Unsupported_format_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        // The stop marker and struct end follow whichever branch ran, or none, so the output is
        // always a well-formed struct.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        // Runs even when a member's Write throws, so the depth count does not drift upward across
        // failed writes.
        oprot.DecrementRecursionDepth();
      }
    }
  }

}
