/*
 * Converts the arguments and results of two database authentication calls to and from a Thrift
 * protocol stream, and into readable strings. The argument classes write only the fields whose
 * Isset flag is raised, and string or struct fields must also be non-null. Each result class holds
 * either a reply or one of several error structs. It reads fields until the Stop marker and writes
 * back only the first flagged member in field-ID order. The property setters raise the Isset
 * flags, and Read, Write and ToString all consult those flags. Each Read and Write brackets its
 * work with IncrementRecursionDepth and DecrementRecursionDepth, so nested structs count toward
 * the protocol's depth limit.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

public partial class MA5G_generic_commands {

  public partial class biofinger_authenticate_db_args : TBase {

    /// <summary>
    /// One flag per argument field. Write and ToString test these flags instead of comparing values
    /// to defaults, so a Database_id or Threshold explicitly set to 0 is still sent, while an
    /// unflagged one is left out of the stream entirely.
    /// </summary>
    [Serializable]
    public struct Isset {
      public bool database_id;
      public bool timeout_in_sec;
      public bool threshold;
      public bool user_id_UTF8;
      public bool enable_intermediate_replies;
      /// <summary>
      /// For this struct-valued field, Write and ToString need both this flag and a non-null
      /// Optional_param.
      /// </summary>
      public bool optional_param;
    }

    /// <summary>
    /// Emits the struct header, then each flagged argument in ascending field-ID order from 1 to 6,
    /// then the Stop marker and struct end. A reader relies on that Stop marker to end its field
    /// loop.
    /// </summary>
    public void Write(TProtocol oprot) {
      // Adds one nesting level on the protocol. The finally block removes it even if a write
      // throws, so the counter stays balanced for later messages on the same protocol.
      oprot.IncrementRecursionDepth();
      try {
        TStruct struc = new TStruct("biofinger_authenticate_db_args");
        oprot.WriteStructBegin(struc);
        // A single TField variable is refilled for every field, so each branch must set Name, Type
        // and ID before calling WriteFieldBegin; leaving one out would reuse the previous field's
        // value.
        TField field = new TField();
        if (__isset.database_id) {
          field.Name = "database_id";
          field.Type = TType.Byte;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          // Field 1 goes out as a single Thrift Byte.
          oprot.WriteByte(Database_id);
          oprot.WriteFieldEnd();
        }
        if (__isset.timeout_in_sec) {
          field.Name = "timeout_in_sec";
          field.Type = TType.I32;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          // Field 2 is a 32-bit signed integer; here timeout is ID 2, whereas the face-call
          // arguments below use ID 1 for it.
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (__isset.threshold) {
          field.Name = "threshold";
          field.Type = TType.Byte;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteByte(Threshold);
          oprot.WriteFieldEnd();
        }
        // The string is written only when it is flagged and not null. A flag raised over a null
        // value drops field 4 instead of passing null to WriteString.
        if (User_id_UTF8 != null && __isset.user_id_UTF8) {
          field.Name = "user_id_UTF8";
          field.Type = TType.String;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(User_id_UTF8);
          oprot.WriteFieldEnd();
        }
        if (__isset.enable_intermediate_replies) {
          field.Name = "enable_intermediate_replies";
          field.Type = TType.Bool;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          // Field 5 is a Thrift boolean; with the flag down the receiver sees no field 5 at all,
          // which is not the same as sending false.
          oprot.WriteBool(Enable_intermediate_replies);
          oprot.WriteFieldEnd();
        }
        // The nested struct writes its own content between the begin and end markers of field 6,
        // through the same protocol instance.
        if (Optional_param != null && __isset.optional_param) {
          field.Name = "optional_param";
          field.Type = TType.Struct;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          Optional_param.Write(oprot);
          oprot.WriteFieldEnd();
        }
        // Written whether or not any field was emitted. Without it, a reading loop would keep
        // taking field headers beyond the end of this struct.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Lists only the flagged fields, in field order; __first decides whether ", " comes before an
    /// entry. For example, with only Threshold = 5 and User_id_UTF8 = "ab" set, it returns
    /// "biofinger_authenticate_db_args(Threshold: 5, User_id_UTF8: ab)". With nothing set, it
    /// returns "biofinger_authenticate_db_args()".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("biofinger_authenticate_db_args(");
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
      if (__isset.threshold) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Threshold: ");
        __sb.Append(Threshold);
      }
      // The same null check as in Write, so a flagged but null id is left out of the text as well.
      if (User_id_UTF8 != null && __isset.user_id_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("User_id_UTF8: ");
        __sb.Append(User_id_UTF8);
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


  /// <summary>
  /// Holds the outcome of the finger call: the reply at field 0, or one of seven error structs at
  /// fields 1 to 7. Each property setter raises its Isset flag, which is how Read records what
  /// arrived and how Write chooses what to send.
  /// </summary>
  [Serializable]
  public class biofinger_authenticate_db_result : TBase {
    /// <summary>
    /// Backing fields: assigning one directly skips its flag, and Write would then ignore the
    /// value, so go through the properties.
    /// </summary>
    private Bio_control_operation_reply _success;
    private Inexistent_user_id_error _inexistant_user_xcept;
    private DB_empty_error _DB_empty_xcept;
    private Timeout_error _timeout_xcept;
    private Invalid_argument_error _invalid_argument_xcept;
    private Cancelled_error _cancelled_xcept;
    private Misplaced_finger_error _misplaced_finger_xcept;
    private Generic_error _generic_xcept;

    public Bio_control_operation_reply Success {
      get {
        return _success;
      }
      set {
        // The flag is raised even when null is assigned. A flagged null Success makes Write emit
        // an empty result and never reach the error members.
        __isset.success = true;
        this._success = value;
      }
    }

    public Inexistent_user_id_error Inexistant_user_xcept {
      get {
        return _inexistant_user_xcept;
      }
      set {
        __isset.inexistant_user_xcept = true;
        this._inexistant_user_xcept = value;
      }
    }

    public DB_empty_error DB_empty_xcept {
      get {
        return _DB_empty_xcept;
      }
      set {
        __isset.DB_empty_xcept = true;
        this._DB_empty_xcept = value;
      }
    }

    public Timeout_error Timeout_xcept {
      get {
        return _timeout_xcept;
      }
      set {
        __isset.timeout_xcept = true;
        this._timeout_xcept = value;
      }
    }

    public Invalid_argument_error Invalid_argument_xcept {
      get {
        return _invalid_argument_xcept;
      }
      set {
        __isset.invalid_argument_xcept = true;
        this._invalid_argument_xcept = value;
      }
    }

    public Cancelled_error Cancelled_xcept {
      get {
        return _cancelled_xcept;
      }
      set {
        __isset.cancelled_xcept = true;
        this._cancelled_xcept = value;
      }
    }

    public Misplaced_finger_error Misplaced_finger_xcept {
      get {
        return _misplaced_finger_xcept;
      }
      set {
        __isset.misplaced_finger_xcept = true;
        this._misplaced_finger_xcept = value;
      }
    }

    public Generic_error Generic_xcept {
      get {
        return _generic_xcept;
      }
      set {
        __isset.generic_xcept = true;
        this._generic_xcept = value;
      }
    }


    /// <summary>
    /// The properties only ever raise flags; lowering one, for example to reuse an instance, means
    /// assigning this field directly.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool success;
      public bool inexistant_user_xcept;
      public bool DB_empty_xcept;
      public bool timeout_xcept;
      public bool invalid_argument_xcept;
      public bool cancelled_xcept;
      public bool misplaced_finger_xcept;
      public bool generic_xcept;
    }

    /// <summary>
    /// Starts with every member null and every flag down; writing a fresh instance produces only
    /// the Stop marker.
    /// </summary>
    public biofinger_authenticate_db_result() {
    }

    /// <summary>
    /// Fills members from the stream until the Stop marker. A known ID carrying a Struct builds a
    /// new reply or error object and lets it read itself; a wrong type or an unknown ID is skipped.
    /// If several IDs arrive, each one is stored and flagged, and a repeated ID replaces the
    /// earlier object.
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
          // A Stop header has no ID or body, so the loop ends here, before the switch and before
          // ReadFieldEnd.
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 0:
              if (field.Type == TType.Struct) {
                // Assigning through the property raises the flag before the nested Read runs, so
                // the flag is already up if that Read throws partway through.
                Success = new Bio_control_operation_reply();
                Success.Read(iprot);
              } else { 
                // Consumes the whole value of the announced type, keeping the stream aligned on
                // the next field header.
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 1:
              if (field.Type == TType.Struct) {
                Inexistant_user_xcept = new Inexistent_user_id_error();
                Inexistant_user_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Struct) {
                DB_empty_xcept = new DB_empty_error();
                DB_empty_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.Struct) {
                Timeout_xcept = new Timeout_error();
                Timeout_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.Struct) {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.Struct) {
                Cancelled_xcept = new Cancelled_error();
                Cancelled_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.Struct) {
                Misplaced_finger_xcept = new Misplaced_finger_error();
                Misplaced_finger_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 7:
              if (field.Type == TType.Struct) {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Any ID outside 0 to 7 is skipped by its type, so an unexpected field does not abort
            // the read.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          // Each field's end is matched before the next header is read.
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
    /// Writes at most one member. The if/else chain checks the flags in field order 0 to 7 and
    /// commits to the first raised one. For example, if both success and timeout_xcept are flagged,
    /// only field 0 goes out. If success is flagged but Success is null, nothing is written and the
    /// timeout error is never considered.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try {
        TStruct struc = new TStruct("biofinger_authenticate_db_result");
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
        } else if (this.__isset.inexistant_user_xcept) {
          if (Inexistant_user_xcept != null) {
            field.Name = "Inexistant_user_xcept";
            field.Type = TType.Struct;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            Inexistant_user_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.DB_empty_xcept) {
          if (DB_empty_xcept != null) {
            field.Name = "DB_empty_xcept";
            field.Type = TType.Struct;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            DB_empty_xcept.Write(oprot);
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
        } else if (this.__isset.misplaced_finger_xcept) {
          if (Misplaced_finger_xcept != null) {
            field.Name = "Misplaced_finger_xcept";
            field.Type = TType.Struct;
            field.ID = 6;
            oprot.WriteFieldBegin(field);
            Misplaced_finger_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.generic_xcept) {
          if (Generic_xcept != null) {
            field.Name = "Generic_xcept";
            field.Type = TType.Struct;
            field.ID = 7;
            oprot.WriteFieldBegin(field);
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        // Written even when no member was emitted, giving a well-formed empty struct.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Unlike Write, this lists every member that is both flagged and non-null. A result read with
    /// several fields therefore shows all of them here, even though Write would send only the
    /// first.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("biofinger_authenticate_db_result(");
      bool __first = true;
      if (Success != null && __isset.success) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Success: ");
        __sb.Append(Success== null ? "<null>" : Success.ToString());
      }
      if (Inexistant_user_xcept != null && __isset.inexistant_user_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Inexistant_user_xcept: ");
        __sb.Append(Inexistant_user_xcept== null ? "<null>" : Inexistant_user_xcept.ToString());
      }
      if (DB_empty_xcept != null && __isset.DB_empty_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("DB_empty_xcept: ");
        __sb.Append(DB_empty_xcept== null ? "<null>" : DB_empty_xcept.ToString());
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
      if (Misplaced_finger_xcept != null && __isset.misplaced_finger_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Misplaced_finger_xcept: ");
        __sb.Append(Misplaced_finger_xcept== null ? "<null>" : Misplaced_finger_xcept.ToString());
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
  /// Four argument fields for the face call, numbered 1 to 4. Compared with
  /// biofinger_authenticate_db_args, it has no database or intermediate-reply fields and shifts
  /// timeout to ID 1, threshold to ID 2, user id to ID 3 and optional param to ID 4. The two
  /// argument types are therefore not wire-compatible.
  /// </summary>
  [Serializable]
  public class bioface_authenticate_db_args : TBase {
    private int _timeout_in_sec;
    /// <summary>
    /// Signed byte carried as a Thrift Byte, so the threshold can hold only -128 to 127.
    /// </summary>
    private sbyte _threshold;
    private string _user_id_UTF8;
    private Bio_control_optional_param _optional_param;

    /// <summary>
    /// Setting Timeout_in_sec to 0 still raises the flag, so Write sends field 1 with the value 0
    /// instead of omitting it.
    /// </summary>
    public int Timeout_in_sec {
      get {
        return _timeout_in_sec;
      }
      set {
        __isset.timeout_in_sec = true;
        this._timeout_in_sec = value;
      }
    }

    public sbyte Threshold {
      get {
        return _threshold;
      }
      set {
        __isset.threshold = true;
        this._threshold = value;
      }
    }

    public string User_id_UTF8 {
      get {
        return _user_id_UTF8;
      }
      set {
        __isset.user_id_UTF8 = true;
        this._user_id_UTF8 = value;
      }
    }

    public Bio_control_optional_param Optional_param {
      get {
        return _optional_param;
      }
      set {
        __isset.optional_param = true;
        this._optional_param = value;
      }
    }


    /// <summary>
    /// Raised by the setters and read by Write and ToString; the properties never lower a flag.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool timeout_in_sec;
      public bool threshold;
      public bool user_id_UTF8;
      public bool optional_param;
    }

    /// <summary>
    /// Nothing is flagged at construction, so Write on a fresh instance emits only the struct
    /// header, the Stop marker and the struct end.
    /// </summary>
    public bioface_authenticate_db_args() {
    }

    /// <summary>
    /// Reads fields until Stop, accepting each ID only with its declared type: 1 as I32, 2 as Byte,
    /// 3 as String and 4 as Struct. Mismatches and unknown IDs are skipped. Values go through the
    /// properties, so each accepted field also raises its Isset flag for a later Write or ToString.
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
            case 1:
              if (field.Type == TType.I32) {
                Timeout_in_sec = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Byte) {
                // ReadByte yields a signed byte, matching Threshold's type with no conversion.
                Threshold = iprot.ReadByte();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.String) {
                User_id_UTF8 = iprot.ReadString();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.Struct) {
                // A new parameter object is built for each occurrence, so a second field 4
                // replaces the first one.
                Optional_param = new Bio_control_optional_param();
                Optional_param.Read(iprot);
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
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Same pattern as the finger-call arguments: the flagged fields are written in ID order 1 to
    /// 4, then Stop. The depth counter is restored in finally even if a write throws.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try {
        TStruct struc = new TStruct("bioface_authenticate_db_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (__isset.timeout_in_sec) {
          field.Name = "timeout_in_sec";
          field.Type = TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (__isset.threshold) {
          field.Name = "threshold";
          field.Type = TType.Byte;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteByte(Threshold);
          oprot.WriteFieldEnd();
        }
        // Requires both the flag and a non-null string, so a null id never reaches WriteString.
        if (User_id_UTF8 != null && __isset.user_id_UTF8) {
          field.Name = "user_id_UTF8";
          field.Type = TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(User_id_UTF8);
          oprot.WriteFieldEnd();
        }
        if (Optional_param != null && __isset.optional_param) {
          field.Name = "optional_param";
          field.Type = TType.Struct;
          field.ID = 4;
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
    /// Lists flagged fields in ID order; for example, with only Timeout_in_sec = 10 set, it returns
    /// "bioface_authenticate_db_args(Timeout_in_sec: 10)".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("bioface_authenticate_db_args(");
      bool __first = true;
      if (__isset.timeout_in_sec) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Timeout_in_sec: ");
        __sb.Append(Timeout_in_sec);
      }
      if (__isset.threshold) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Threshold: ");
        __sb.Append(Threshold);
      }
      if (User_id_UTF8 != null && __isset.user_id_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("User_id_UTF8: ");
        __sb.Append(User_id_UTF8);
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
  public partial class bioface_authenticate_db_result : TBase {
    /// <summary>
    /// Holds the face call's outcome: seven members at IDs 0 to 6. With no misplaced-finger member,
    /// the generic error sits at ID 6 here but at ID 7 in biofinger_authenticate_db_result. A
    /// generic error from one type would therefore land in the misplaced-finger slot if read by the
    /// other.
    /// </summary>
    private Bio_control_operation_reply _success;
    private Inexistent_user_id_error _inexistant_user_xcept;
    private DB_empty_error _DB_empty_xcept;
    private Timeout_error _timeout_xcept;
    private Invalid_argument_error _invalid_argument_xcept;
    private Cancelled_error _cancelled_xcept;
    private Generic_error _generic_xcept;

    public Bio_control_operation_reply Success {
      get {
        return _success;
      }
      set {
        __isset.success = true;
        this._success = value;
      }
    }

    public Inexistent_user_id_error Inexistant_user_xcept {
      get {
        return _inexistant_user_xcept;
      }
      set {
        __isset.inexistant_user_xcept = true;
        this._inexistant_user_xcept = value;
      }
    }

    public DB_empty_error DB_empty_xcept {
      get {
        return _DB_empty_xcept;
      }
      set {
        __isset.DB_empty_xcept = true;
        this._DB_empty_xcept = value;
      }
    }

    public Timeout_error Timeout_xcept {
      get {
        return _timeout_xcept;
      }
      set {
        __isset.timeout_xcept = true;
        this._timeout_xcept = value;
      }
    }

    public Invalid_argument_error Invalid_argument_xcept {
      get {
        return _invalid_argument_xcept;
      }
      set {
        __isset.invalid_argument_xcept = true;
        this._invalid_argument_xcept = value;
      }
    }

    public Cancelled_error Cancelled_xcept {
      get {
        return _cancelled_xcept;
      }
      set {
        __isset.cancelled_xcept = true;
        this._cancelled_xcept = value;
      }
    }

    public Generic_error Generic_xcept {
      get {
        return _generic_xcept;
      }
      set {
        __isset.generic_xcept = true;
        this._generic_xcept = value;
      }
    }


    /// <summary>
    /// Flags raised by the property setters; Write picks the first raised one, and ToString shows
    /// every raised, non-null member.
    /// </summary>
    public Isset __isset;

    /// <summary>
    /// Every member starts null and unflagged, so Write on a fresh instance sends only the Stop
    /// marker.
    /// </summary>
    public bioface_authenticate_db_result() {
    }

    /// <summary>
    /// Same loop as the finger-call result, over IDs 0 to 6. A Struct at a known ID is read into a
    /// new object; other types and IDs are skipped, so the stream stays aligned.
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
            case 0:
              if (field.Type == TType.Struct) {
                Success = new Bio_control_operation_reply();
                Success.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 1:
              if (field.Type == TType.Struct) {
                Inexistant_user_xcept = new Inexistent_user_id_error();
                Inexistant_user_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Struct) {
                DB_empty_xcept = new DB_empty_error();
                DB_empty_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.Struct) {
                Timeout_xcept = new Timeout_error();
                Timeout_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.Struct) {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.Struct) {
                Cancelled_xcept = new Cancelled_error();
                Cancelled_xcept.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // ID 6 means the generic error in this type; the finger-call result uses ID 6 for the
            // misplaced-finger error.
            case 6:
              if (field.Type == TType.Struct) {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Emits only the first flagged member in order 0 to 6. A flagged but null member stops the
    /// chain with nothing written, leaving just the Stop marker.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try {
        TStruct struc = new TStruct("bioface_authenticate_db_result");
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
        } else if (this.__isset.inexistant_user_xcept) {
          if (Inexistant_user_xcept != null) {
            field.Name = "Inexistant_user_xcept";
            field.Type = TType.Struct;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            Inexistant_user_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.DB_empty_xcept) {
          if (DB_empty_xcept != null) {
            field.Name = "DB_empty_xcept";
            field.Type = TType.Struct;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            DB_empty_xcept.Write(oprot);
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
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Shows every flagged, non-null member, so its output can include more than Write would send
    /// for the same instance.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("bioface_authenticate_db_result(");
      bool __first = true;
      if (Success != null && __isset.success) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Success: ");
        __sb.Append(Success== null ? "<null>" : Success.ToString());
      }
      if (Inexistant_user_xcept != null && __isset.inexistant_user_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Inexistant_user_xcept: ");
        __sb.Append(Inexistant_user_xcept== null ? "<null>" : Inexistant_user_xcept.ToString());
      }
      if (DB_empty_xcept != null && __isset.DB_empty_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("DB_empty_xcept: ");
        __sb.Append(DB_empty_xcept== null ? "<null>" : DB_empty_xcept.ToString());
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

}
