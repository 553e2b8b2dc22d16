/*
 * Carries nine boolean flags as one Thrift struct and converts it to and from a Thrift protocol
 * stream. Fields 1 to 5 and 7 to 9 are required, while field 6 (Pin_ref_in_DB) is optional and is
 * tracked by the __isset struct. Read walks the incoming fields by numeric ID and rejects the
 * struct if any required flag never arrived. Write emits the fields in ID order, 1 through 9,
 * including field 6 only when its isset flag is true. ToString lists the values in that same
 * order.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

[Serializable]
public class Usr_ctrl_ref : TBase
{
  /// <summary>
  /// Backing store for the optional field 6. Its value is written or printed only when
  /// __isset.pin_ref_in_DB is true.
  /// </summary>
  private bool _pin_ref_in_DB;

  public bool Ctrl_mode_ref_in_DB { get; set; }

  public bool User_record_ref_in_DB { get; set; }

  public bool Id_check_ref_in_DB { get; set; }

  public bool Id_check_ref_on_SC { get; set; }

  public bool Finger_ref_in_DB { get; set; }

  /// <summary>
  /// Assigning any value, even false, marks field 6 as present, so a later Write sends it. Reading
  /// it never changes the flag.
  /// </summary>
  public bool Pin_ref_in_DB
  {
    get
    {
      return _pin_ref_in_DB;
    }
    set
    {
      __isset.pin_ref_in_DB = true;
      this._pin_ref_in_DB = value;
    }
  }

  public bool Expiry_date_ref_in_DB { get; set; }

  public bool Access_schedule_ref_in_DB { get; set; }

  public bool Holiday_schedule_ref_in_DB { get; set; }


  /// <summary>
  /// Presence flags for optional fields; only field 6 has one. It starts false on a new instance,
  /// which keeps field 6 out of Write and ToString until Pin_ref_in_DB is assigned.
  /// </summary>
  public Isset __isset;
  [Serializable]
  public struct Isset {
    public bool pin_ref_in_DB;
  }

  public Usr_ctrl_ref() {
  }

  /// <summary>
  /// Sets the eight required flags. Pin_ref_in_DB is left unset, so an object built here writes no
  /// field 6.
  /// </summary>
  public Usr_ctrl_ref(
    bool ctrl_mode_ref_in_DB,
    bool user_record_ref_in_DB,
    bool id_check_ref_in_DB,
    bool id_check_ref_on_SC,
    bool finger_ref_in_DB,
    bool expiry_date_ref_in_DB,
    bool access_schedule_ref_in_DB,
    bool holiday_schedule_ref_in_DB)
    : this()
  {
    this.Ctrl_mode_ref_in_DB = ctrl_mode_ref_in_DB;
    this.User_record_ref_in_DB = user_record_ref_in_DB;
    this.Id_check_ref_in_DB = id_check_ref_in_DB;
    this.Id_check_ref_on_SC = id_check_ref_on_SC;
    this.Finger_ref_in_DB = finger_ref_in_DB;
    this.Expiry_date_ref_in_DB = expiry_date_ref_in_DB;
    this.Access_schedule_ref_in_DB = access_schedule_ref_in_DB;
    this.Holiday_schedule_ref_in_DB = holiday_schedule_ref_in_DB;
  }

  public void Read (TProtocol iprot)
  {
    // Counts nesting depth on the protocol. The finally block undoes the increment even when a
    // required-field check below throws.
    iprot.IncrementRecursionDepth();
    try
    {
      // Local per-call trackers for the required fields. A field counts as present only after a
      // value of type Bool has actually been read for it.
      bool isset_ctrl_mode_ref_in_DB = false;
      bool isset_user_record_ref_in_DB = false;
      bool isset_id_check_ref_in_DB = false;
      bool isset_id_check_ref_on_SC = false;
      bool isset_finger_ref_in_DB = false;
      bool isset_expiry_date_ref_in_DB = false;
      bool isset_access_schedule_ref_in_DB = false;
      bool isset_holiday_schedule_ref_in_DB = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        // A Stop field ends the struct, matching the WriteFieldStop call in Write.
        if (field.Type == TType.Stop) { 
          break;
        }
        // Each case accepts its ID only with type Bool. A mismatched type is consumed by Skip, so
        // the stream stays aligned, and the tracker stays false. For example, field 3 arriving as
        // an i32 is skipped, and after the loop "required field Id_check_ref_in_DB not set" is
        // thrown. If an ID repeats, the later value overwrites the earlier one.
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.Bool) {
              Ctrl_mode_ref_in_DB = iprot.ReadBool();
              isset_ctrl_mode_ref_in_DB = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Bool) {
              User_record_ref_in_DB = iprot.ReadBool();
              isset_user_record_ref_in_DB = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Bool) {
              Id_check_ref_in_DB = iprot.ReadBool();
              isset_id_check_ref_in_DB = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Bool) {
              Id_check_ref_on_SC = iprot.ReadBool();
              isset_id_check_ref_on_SC = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.Bool) {
              Finger_ref_in_DB = iprot.ReadBool();
              isset_finger_ref_in_DB = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Bool) {
              // Field 6 has no local tracker because the property setter raises
              // __isset.pin_ref_in_DB. If field 6 is absent, the property and its flag keep
              // whatever this instance held before the call.
              Pin_ref_in_DB = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Bool) {
              Expiry_date_ref_in_DB = iprot.ReadBool();
              isset_expiry_date_ref_in_DB = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.Bool) {
              Access_schedule_ref_in_DB = iprot.ReadBool();
              isset_access_schedule_ref_in_DB = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.Bool) {
              Holiday_schedule_ref_in_DB = iprot.ReadBool();
              isset_holiday_schedule_ref_in_DB = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // IDs outside 1 to 9 are skipped whatever their type, so a sender with extra fields (say
          // ID 10) still parses.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // Required checks run only after the whole struct has been consumed. The first missing
      // field, in ID order, decides the message.
      if (!isset_ctrl_mode_ref_in_DB)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Ctrl_mode_ref_in_DB not set");
      if (!isset_user_record_ref_in_DB)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field User_record_ref_in_DB not set");
      if (!isset_id_check_ref_in_DB)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Id_check_ref_in_DB not set");
      if (!isset_id_check_ref_on_SC)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Id_check_ref_on_SC not set");
      if (!isset_finger_ref_in_DB)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Finger_ref_in_DB not set");
      if (!isset_expiry_date_ref_in_DB)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Expiry_date_ref_in_DB not set");
      if (!isset_access_schedule_ref_in_DB)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Access_schedule_ref_in_DB not set");
      if (!isset_holiday_schedule_ref_in_DB)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Holiday_schedule_ref_in_DB not set");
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
      // A single TField instance is reused for every field. Name, Type and ID are all reassigned
      // before each WriteFieldBegin.
      TStruct struc = new TStruct("Usr_ctrl_ref");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "ctrl_mode_ref_in_DB";
      field.Type = TType.Bool;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Ctrl_mode_ref_in_DB);
      oprot.WriteFieldEnd();
      field.Name = "user_record_ref_in_DB";
      field.Type = TType.Bool;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(User_record_ref_in_DB);
      oprot.WriteFieldEnd();
      field.Name = "id_check_ref_in_DB";
      field.Type = TType.Bool;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Id_check_ref_in_DB);
      oprot.WriteFieldEnd();
      field.Name = "id_check_ref_on_SC";
      field.Type = TType.Bool;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Id_check_ref_on_SC);
      oprot.WriteFieldEnd();
      field.Name = "finger_ref_in_DB";
      field.Type = TType.Bool;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Finger_ref_in_DB);
      oprot.WriteFieldEnd();
      // Field 6 is emitted only when marked present. A reader of this output then leaves its own
      // Pin_ref_in_DB untouched.
      if (__isset.pin_ref_in_DB) {
        field.Name = "pin_ref_in_DB";
        field.Type = TType.Bool;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Pin_ref_in_DB);
        oprot.WriteFieldEnd();
      }
      field.Name = "expiry_date_ref_in_DB";
      field.Type = TType.Bool;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Expiry_date_ref_in_DB);
      oprot.WriteFieldEnd();
      field.Name = "access_schedule_ref_in_DB";
      field.Type = TType.Bool;
      field.ID = 8;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Access_schedule_ref_in_DB);
      oprot.WriteFieldEnd();
      field.Name = "holiday_schedule_ref_in_DB";
      field.Type = TType.Bool;
      field.ID = 9;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Holiday_schedule_ref_in_DB);
      oprot.WriteFieldEnd();
      // Terminates the field list. Read relies on this marker to exit its loop.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

  /// <summary>
  /// Builds a one-line description with every required flag in ID order. Booleans come out through
  /// StringBuilder.Append as True or False.
  /// </summary>
  public override string ToString() {
    StringBuilder __sb = new StringBuilder("Usr_ctrl_ref(");
    __sb.Append(", Ctrl_mode_ref_in_DB: ");
    __sb.Append(this.Ctrl_mode_ref_in_DB);
    __sb.Append(", User_record_ref_in_DB: ");
    __sb.Append(this.User_record_ref_in_DB);
    __sb.Append(", Id_check_ref_in_DB: ");
    __sb.Append(this.Id_check_ref_in_DB);
    __sb.Append(", Id_check_ref_on_SC: ");
    __sb.Append(this.Id_check_ref_on_SC);
    __sb.Append(", Finger_ref_in_DB: ");
    __sb.Append(this.Finger_ref_in_DB);
    // Mirrors Write: the optional field appears only when its isset flag is true, so an unset
    // false and an explicit false print differently.
    if (__isset.pin_ref_in_DB) {
      __sb.Append(", Pin_ref_in_DB: ");
      __sb.Append(this.Pin_ref_in_DB);
    }
    __sb.Append(", Expiry_date_ref_in_DB: ");
    __sb.Append(this.Expiry_date_ref_in_DB);
    __sb.Append(", Access_schedule_ref_in_DB: ");
    __sb.Append(this.Access_schedule_ref_in_DB);
    __sb.Append(", Holiday_schedule_ref_in_DB: ");
    __sb.Append(this.Holiday_schedule_ref_in_DB);
    __sb.Append(")");
    return __sb.ToString();
  }

}
