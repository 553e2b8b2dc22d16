/*
 * Holds twenty boolean flags as a Thrift struct and moves them to and from a TProtocol stream.
 * Eleven flags are required plain auto-properties. The other nine are optional, and their setters
 * record presence in the shared __isset struct. Write and ToString read that struct to decide
 * whether to emit each optional flag. Read walks incoming fields by ID until the Stop marker,
 * skipping unknown IDs or wrong wire types, then throws if any required field never arrived.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;

    /// <summary>
    /// Required flags have no presence tracking, so an object can be written at any time: any
    /// required flag never assigned goes out as false.
    /// </summary>
    [System.SerializableAttribute()]
    public class Usr_ctrl_check : TBase
    {

    /// <summary>
    /// Required field 1. Write always emits it, and Read throws if the stream lacks it as a Bool.
    /// </summary>
    public bool Id_check_DB { get; set; }

    /// <summary>
    /// Backing value for optional field 2. Presence lives separately in __isset.id_check_SC, not in
    /// this value.
    /// </summary>
    private bool _id_check_SC;
    /// <summary>
    /// The setter marks the field present on every assignment, including false. After `Id_check_SC
    /// = false`, Write sends an explicit false instead of omitting field 2.
    /// </summary>
    public bool Id_check_SC
    {
      get
      {
        return _id_check_SC;
      }
      set
      {
        __isset.id_check_SC = true;
        this._id_check_SC = value;
      }
    }

    /// <summary>
    /// Required field 3. It follows the same always-written, must-be-read rule as Id_check_DB.
    /// </summary>
    public bool Bio_check { get; set; }

    /// <summary>
    /// Backing value for optional field 4, paired with __isset.pin_check.
    /// </summary>
    private bool _pin_check;
    public bool Pin_check
    {
      get
      {
        return _pin_check;
      }
      set
      {
        __isset.pin_check = true;
        this._pin_check = value;
      }
    }

    /// <summary>
    /// Required field 5.
    /// </summary>
    public bool Usr_rule_check { get; set; }

    /// <summary>
    /// Backing value for optional field 6, paired with __isset.biopin_check.
    /// </summary>
    private bool _biopin_check;
    public bool Biopin_check
    {
      get
      {
        return _biopin_check;
      }
      set
      {
        __isset.biopin_check = true;
        this._biopin_check = value;
      }
    }

    /// <summary>
    /// Backing value for optional field 7, paired with __isset.face_detection_check.
    /// </summary>
    private bool _face_detection_check;
    public bool Face_detection_check
    {
      get
      {
        return _face_detection_check;
      }
      set
      {
        __isset.face_detection_check = true;
        this._face_detection_check = value;
      }
    }

    /// <summary>
    /// Backing value for optional field 8. Its presence bit is independent of field 7, so either
    /// can be sent without the other.
    /// </summary>
    private bool _face_detection_mandatory;
    public bool Face_detection_mandatory
    {
      get
      {
        return _face_detection_mandatory;
      }
      set
      {
        __isset.face_detection_mandatory = true;
        this._face_detection_mandatory = value;
      }
    }

    /// <summary>
    /// Backing value for optional field 9, paired with __isset.face_detection_photo_check.
    /// </summary>
    private bool _face_detection_photo_check;
    public bool Face_detection_photo_check
    {
      get
      {
        return _face_detection_photo_check;
      }
      set
      {
        __isset.face_detection_photo_check = true;
        this._face_detection_photo_check = value;
      }
    }

    /// <summary>
    /// Required fields 10 through 17 run consecutively from here. None of them has a presence bit,
    /// and Read checks each one after the struct ends.
    /// </summary>
    public bool White_list_check { get; set; }

    public bool VIP_list_check { get; set; }

    public bool Stolen_SC_list_check { get; set; }

    public bool Multi_usr_check { get; set; }

    public bool Duress_check { get; set; }

    public bool Access_schedule_check { get; set; }

    public bool Holiday_schedule_check { get; set; }

    public bool Expiry_date_check { get; set; }

    /// <summary>
    /// Backing value for optional field 18, paired with __isset.tna_ext_mode_check.
    /// </summary>
    private bool _tna_ext_mode_check;
    public bool Tna_ext_mode_check
    {
      get
      {
        return _tna_ext_mode_check;
      }
      set
      {
        __isset.tna_ext_mode_check = true;
        this._tna_ext_mode_check = value;
      }
    }

    /// <summary>
    /// Backing value for optional field 19, paired with __isset.job_code_list_check.
    /// </summary>
    private bool _job_code_list_check;
    public bool Job_code_list_check
    {
      get
      {
        return _job_code_list_check;
      }
      set
      {
        __isset.job_code_list_check = true;
        this._job_code_list_check = value;
      }
    }

    /// <summary>
    /// Backing value for optional field 20, the last ID that Read recognises.
    /// </summary>
    private bool _timed_anti_passback_check;
    public bool Timed_anti_passback_check
    {
      get
      {
        return _timed_anti_passback_check;
      }
      set
      {
        __isset.timed_anti_passback_check = true;
        this._timed_anti_passback_check = value;
      }
    }


    /// <summary>
    /// Presence bits for the nine optional fields. The field is public, so a caller can clear a bit
    /// to make Write and ToString omit a field without changing its stored value. Setting a bit
    /// directly sends whatever value is stored, false by default.
    /// </summary>
    public Isset __isset;
    /// <summary>
    /// One bool per optional field. As a struct embedded in the object it starts all false, so a
    /// new object emits no optional fields.
    /// </summary>
    [System.SerializableAttribute()]
    public struct Isset {
      public bool id_check_SC;
      public bool pin_check;
      public bool biopin_check;
      public bool face_detection_check;
      public bool face_detection_mandatory;
      public bool face_detection_photo_check;
      public bool tna_ext_mode_check;
      public bool job_code_list_check;
      public bool timed_anti_passback_check;
    }

    /// <summary>
    /// Leaves every flag false and every presence bit clear. Write still succeeds, sending the
    /// eleven required fields as false.
    /// </summary>
    public Usr_ctrl_check() {
    }

    /// <summary>
    /// Assigns only the eleven required flags. The optional flags stay absent until their
    /// properties are set.
    /// </summary>
    public Usr_ctrl_check(bool id_check_DB, bool bio_check, bool usr_rule_check, bool white_list_check, bool VIP_list_check, bool stolen_SC_list_check, bool multi_usr_check, bool duress_check, bool access_schedule_check, bool holiday_schedule_check, bool expiry_date_check) : this() {
      this.Id_check_DB = id_check_DB;
      this.Bio_check = bio_check;
      this.Usr_rule_check = usr_rule_check;
      this.White_list_check = white_list_check;
      this.VIP_list_check = VIP_list_check;
      this.Stolen_SC_list_check = stolen_SC_list_check;
      this.Multi_usr_check = multi_usr_check;
      this.Duress_check = duress_check;
      this.Access_schedule_check = access_schedule_check;
      this.Holiday_schedule_check = holiday_schedule_check;
      this.Expiry_date_check = expiry_date_check;
    }

    /// <summary>
    /// Fills this existing instance rather than a fresh one. Only fields found in the stream are
    /// overwritten, and Read never clears __isset, so optional values and presence bits from
    /// earlier use survive if the stream omits them. The recursion-depth counter is raised here and
    /// lowered in the finally block, so an exception cannot leave it raised.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        // Local presence flags exist only for the required fields, because those have no __isset
        // entries. They start false on every call, so an earlier Read cannot satisfy the checks
        // below.
        bool isset_id_check_DB = false;
        bool isset_bio_check = false;
        bool isset_usr_rule_check = false;
        bool isset_white_list_check = false;
        bool isset_VIP_list_check = false;
        bool isset_stolen_SC_list_check = false;
        bool isset_multi_usr_check = false;
        bool isset_duress_check = false;
        bool isset_access_schedule_check = false;
        bool isset_holiday_schedule_check = false;
        bool isset_expiry_date_check = false;
        TField field;
        iprot.ReadStructBegin();
        // Fields may arrive in any order. A repeated ID simply overwrites the earlier value, so
        // the last occurrence wins.
        while (true)
        {
          // A Stop field has no payload, so the loop breaks before reaching ReadFieldEnd.
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              // A field 1 with the wrong wire type is skipped and its local flag stays false. For
              // example, field 1 sent as I32 is skipped, and the check after the loop then throws
              // "required field Id_check_DB not set".
              if (field.Type == TType.Bool) {
                Id_check_DB = iprot.ReadBool();
                isset_id_check_DB = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Bool) {
                // Optional fields are assigned through their properties, so the setter marks them
                // present and a later Write re-emits what was read.
                Id_check_SC = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.Bool) {
                Bio_check = iprot.ReadBool();
                isset_bio_check = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == TType.Bool) {
                Pin_check = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == TType.Bool) {
                Usr_rule_check = iprot.ReadBool();
                isset_usr_rule_check = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 6:
              if (field.Type == TType.Bool) {
                Biopin_check = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 7:
              if (field.Type == TType.Bool) {
                Face_detection_check = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 8:
              if (field.Type == TType.Bool) {
                Face_detection_mandatory = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 9:
              if (field.Type == TType.Bool) {
                Face_detection_photo_check = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 10:
              if (field.Type == TType.Bool) {
                White_list_check = iprot.ReadBool();
                isset_white_list_check = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 11:
              if (field.Type == TType.Bool) {
                VIP_list_check = iprot.ReadBool();
                isset_VIP_list_check = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 12:
              if (field.Type == TType.Bool) {
                Stolen_SC_list_check = iprot.ReadBool();
                isset_stolen_SC_list_check = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 13:
              if (field.Type == TType.Bool) {
                Multi_usr_check = iprot.ReadBool();
                isset_multi_usr_check = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 14:
              if (field.Type == TType.Bool) {
                Duress_check = iprot.ReadBool();
                isset_duress_check = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 15:
              if (field.Type == TType.Bool) {
                Access_schedule_check = iprot.ReadBool();
                isset_access_schedule_check = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 16:
              if (field.Type == TType.Bool) {
                Holiday_schedule_check = iprot.ReadBool();
                isset_holiday_schedule_check = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 17:
              if (field.Type == TType.Bool) {
                Expiry_date_check = iprot.ReadBool();
                isset_expiry_date_check = true;
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 18:
              if (field.Type == TType.Bool) {
                Tna_ext_mode_check = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 19:
              if (field.Type == TType.Bool) {
                Job_code_list_check = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 20:
              if (field.Type == TType.Bool) {
                Timed_anti_passback_check = iprot.ReadBool();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // An unrecognised ID is skipped according to its wire type, which keeps the reader
            // aligned with the next field header.
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          // Runs after every non-Stop field, whether it was read, skipped for type, or skipped as
          // unknown.
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // The checks run only after ReadStructEnd, so the whole struct has been consumed when an
        // exception is thrown. They go in ID order, so only the lowest missing required ID is
        // reported. Values already assigned stay on the object.
        if (!isset_id_check_DB)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Id_check_DB not set");
        if (!isset_bio_check)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Bio_check not set");
        if (!isset_usr_rule_check)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Usr_rule_check not set");
        if (!isset_white_list_check)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field White_list_check not set");
        if (!isset_VIP_list_check)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field VIP_list_check not set");
        if (!isset_stolen_SC_list_check)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Stolen_SC_list_check not set");
        if (!isset_multi_usr_check)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Multi_usr_check not set");
        if (!isset_duress_check)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Duress_check not set");
        if (!isset_access_schedule_check)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Access_schedule_check not set");
        if (!isset_holiday_schedule_check)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Holiday_schedule_check not set");
        if (!isset_expiry_date_check)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Expiry_date_check not set");
      }
      finally
      {
        // Runs on both success and exception, balancing the increment at the top of Read.
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Emits fields in ascending ID order, matching the numbering Read expects. The eleven required
    /// fields are written unconditionally and the nine optional ones only when their __isset bit is
    /// true.
    /// </summary>
    public void Write(TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        TStruct struc = new TStruct("Usr_ctrl_check");
        oprot.WriteStructBegin(struc);
        // A single TField instance is reused for every field, with its name, type and ID
        // overwritten before each WriteFieldBegin.
        TField field = new TField();
        // Required field 1 is written with no presence check. An unassigned value goes out as
        // false.
        field.Name = "id_check_DB";
        field.Type = TType.Bool;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Id_check_DB);
        oprot.WriteFieldEnd();
        // Optional field 2 is written only if its setter ran or the bit was set directly.
        if (__isset.id_check_SC) {
          field.Name = "id_check_SC";
          field.Type = TType.Bool;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Id_check_SC);
          oprot.WriteFieldEnd();
        }
        // Required field 3.
        field.Name = "bio_check";
        field.Type = TType.Bool;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Bio_check);
        oprot.WriteFieldEnd();
        // Optional field 4.
        if (__isset.pin_check) {
          field.Name = "pin_check";
          field.Type = TType.Bool;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Pin_check);
          oprot.WriteFieldEnd();
        }
        // Required field 5.
        field.Name = "usr_rule_check";
        field.Type = TType.Bool;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Usr_rule_check);
        oprot.WriteFieldEnd();
        // Optional fields 6 through 9 follow, each guarded by its own presence bit.
        if (__isset.biopin_check) {
          field.Name = "biopin_check";
          field.Type = TType.Bool;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Biopin_check);
          oprot.WriteFieldEnd();
        }
        if (__isset.face_detection_check) {
          field.Name = "face_detection_check";
          field.Type = TType.Bool;
          field.ID = 7;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Face_detection_check);
          oprot.WriteFieldEnd();
        }
        if (__isset.face_detection_mandatory) {
          field.Name = "face_detection_mandatory";
          field.Type = TType.Bool;
          field.ID = 8;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Face_detection_mandatory);
          oprot.WriteFieldEnd();
        }
        if (__isset.face_detection_photo_check) {
          field.Name = "face_detection_photo_check";
          field.Type = TType.Bool;
          field.ID = 9;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Face_detection_photo_check);
          oprot.WriteFieldEnd();
        }
        // Required fields 10 through 17 follow with no guards.
        field.Name = "white_list_check";
        field.Type = TType.Bool;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(White_list_check);
        oprot.WriteFieldEnd();
        field.Name = "VIP_list_check";
        field.Type = TType.Bool;
        field.ID = 11;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(VIP_list_check);
        oprot.WriteFieldEnd();
        field.Name = "stolen_SC_list_check";
        field.Type = TType.Bool;
        field.ID = 12;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Stolen_SC_list_check);
        oprot.WriteFieldEnd();
        field.Name = "multi_usr_check";
        field.Type = TType.Bool;
        field.ID = 13;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Multi_usr_check);
        oprot.WriteFieldEnd();
        field.Name = "duress_check";
        field.Type = TType.Bool;
        field.ID = 14;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Duress_check);
        oprot.WriteFieldEnd();
        field.Name = "access_schedule_check";
        field.Type = TType.Bool;
        field.ID = 15;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Access_schedule_check);
        oprot.WriteFieldEnd();
        field.Name = "holiday_schedule_check";
        field.Type = TType.Bool;
        field.ID = 16;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Holiday_schedule_check);
        oprot.WriteFieldEnd();
        field.Name = "expiry_date_check";
        field.Type = TType.Bool;
        field.ID = 17;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Expiry_date_check);
        oprot.WriteFieldEnd();
        // Optional fields 18 through 20 follow, each guarded by its own presence bit.
        if (__isset.tna_ext_mode_check) {
          field.Name = "tna_ext_mode_check";
          field.Type = TType.Bool;
          field.ID = 18;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Tna_ext_mode_check);
          oprot.WriteFieldEnd();
        }
        if (__isset.job_code_list_check) {
          field.Name = "job_code_list_check";
          field.Type = TType.Bool;
          field.ID = 19;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Job_code_list_check);
          oprot.WriteFieldEnd();
        }
        if (__isset.timed_anti_passback_check) {
          field.Name = "timed_anti_passback_check";
          field.Type = TType.Bool;
          field.ID = 20;
          oprot.WriteFieldBegin(field);
          oprot.WriteBool(Timed_anti_passback_check);
          oprot.WriteFieldEnd();
        }
        // The Stop marker ends the field list, and it is what makes Read's loop break.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        // Balances the increment at the top of Write, even if writing throws.
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Builds a one-line description that follows Write's choices: required flags always appear and
    /// optional ones only when their presence bit is set. For a new object the text begins
    /// "Usr_ctrl_check(, Id_check_DB: False, Bio_check: False, Usr_rule_check: False", since a bool
    /// appends as "True" or "False".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("Usr_ctrl_check(");
      __sb.Append(", Id_check_DB: ");
      __sb.Append(Id_check_DB);
      // Optional entries are left out entirely when unset, so their absence in the text means the
      // bit is false, not that the value is false.
      if (__isset.id_check_SC) {
        __sb.Append(", Id_check_SC: ");
        __sb.Append(Id_check_SC);
      }
      __sb.Append(", Bio_check: ");
      __sb.Append(Bio_check);
      if (__isset.pin_check) {
        __sb.Append(", Pin_check: ");
        __sb.Append(Pin_check);
      }
      __sb.Append(", Usr_rule_check: ");
      __sb.Append(Usr_rule_check);
      if (__isset.biopin_check) {
        __sb.Append(", Biopin_check: ");
        __sb.Append(Biopin_check);
      }
      if (__isset.face_detection_check) {
        __sb.Append(", Face_detection_check: ");
        __sb.Append(Face_detection_check);
      }
      if (__isset.face_detection_mandatory) {
        __sb.Append(", Face_detection_mandatory: ");
        __sb.Append(Face_detection_mandatory);
      }
      if (__isset.face_detection_photo_check) {
        __sb.Append(", Face_detection_photo_check: ");
        __sb.Append(Face_detection_photo_check);
      }
      // The eight required flags for fields 10 through 17 appear unconditionally, in ID order.
      __sb.Append(", White_list_check: ");
      __sb.Append(White_list_check);
      __sb.Append(", VIP_list_check: ");
      __sb.Append(VIP_list_check);
      __sb.Append(", Stolen_SC_list_check: ");
      __sb.Append(Stolen_SC_list_check);
      __sb.Append(", Multi_usr_check: ");
      __sb.Append(Multi_usr_check);
      __sb.Append(", Duress_check: ");
      __sb.Append(Duress_check);
      __sb.Append(", Access_schedule_check: ");
      __sb.Append(Access_schedule_check);
      __sb.Append(", Holiday_schedule_check: ");
      __sb.Append(Holiday_schedule_check);
      __sb.Append(", Expiry_date_check: ");
      __sb.Append(Expiry_date_check);
      // The last three optional flags, fields 18 to 20, are appended only when present.
      if (__isset.tna_ext_mode_check) {
        __sb.Append(", Tna_ext_mode_check: ");
        __sb.Append(Tna_ext_mode_check);
      }
      if (__isset.job_code_list_check) {
        __sb.Append(", Job_code_list_check: ");
        __sb.Append(Job_code_list_check);
      }
      if (__isset.timed_anti_passback_check) {
        __sb.Append(", Timed_anti_passback_check: ");
        __sb.Append(Timed_anti_passback_check);
      }
      // The closing parenthesis is always added, even if no optional fields appear.
      __sb.Append(")");
      return __sb.ToString();
    }

  }
