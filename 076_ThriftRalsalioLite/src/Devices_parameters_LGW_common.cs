/*
 * Defines three serializable Thrift structs for a biometric control exchange: an acquisition
 * status with glass, hand-movement, depth, matching and temperature indicators, a final result
 * with a required success flag, and an operation reply that wraps the final result alongside
 * event, image and quality fields. Each struct decodes itself with Read and encodes with Write
 * against a TProtocol, and nesting follows the type graph: the reply calls the final result's Read
 * and Write, which in turn calls the acquisition status's. A per-field __isset flag, set by every
 * property setter, decides which optional fields reach the wire and appear in ToString.
 */
using System;
using System.Text;

using Thrift.Collections;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

/// <summary>
/// Flat struct of eight optional fields: booleans are sent as Thrift Bool and the status enums as
/// I32, with wire IDs 1 to 8 in declaration order; those IDs and types must match the peer's
/// definition or fields are silently skipped.
/// </summary>
[Serializable]
public class Bio_acquisition_status : TBase
{
  /// <summary>
  /// Backing fields keep C# defaults (false, or enum value 0) until assigned, and the getters
  /// return those defaults even when the field was never received.
  /// </summary>
  private bool _dirty_glass;
  private bool _scratched_glass;
  private Hand_swipe_status _swipe_status;
  private Bio_depth_status _depth_status;
  private Hand_wave_status _wave_status;
  private bool _nb_captured_bio_status;
  private Inter_matching_status _inter_matching_status;
  private Device_temperature_status _temperature_status;

  public bool Dirty_glass
  {
    get
    {
      return _dirty_glass;
    }
    set
    {
      // Raising the flag before storing is what makes the field count as present; assigning false
      // still marks it set, so it will be written as an explicit false rather than omitted.
      __isset.dirty_glass = true;
      this._dirty_glass = value;
    }
  }

  public bool Scratched_glass
  {
    get
    {
      return _scratched_glass;
    }
    set
    {
      __isset.scratched_glass = true;
      this._scratched_glass = value;
    }
  }

  public Hand_swipe_status Swipe_status
  {
    get
    {
      return _swipe_status;
    }
    set
    {
      __isset.swipe_status = true;
      this._swipe_status = value;
    }
  }

  public Bio_depth_status Depth_status
  {
    get
    {
      return _depth_status;
    }
    set
    {
      __isset.depth_status = true;
      this._depth_status = value;
    }
  }

  public Hand_wave_status Wave_status
  {
    get
    {
      return _wave_status;
    }
    set
    {
      __isset.wave_status = true;
      this._wave_status = value;
    }
  }

  public bool Nb_captured_bio_status
  {
    get
    {
      return _nb_captured_bio_status;
    }
    set
    {
      __isset.nb_captured_bio_status = true;
      this._nb_captured_bio_status = value;
    }
  }

  public Inter_matching_status Inter_matching_status
  {
    get
    {
      return _inter_matching_status;
    }
    set
    {
      __isset.inter_matching_status = true;
      this._inter_matching_status = value;
    }
  }

  public Device_temperature_status Temperature_status
  {
    get
    {
      return _temperature_status;
    }
    set
    {
      __isset.temperature_status = true;
      this._temperature_status = value;
    }
  }


  /// <summary>
  /// Public so callers can clear a flag directly, which is the only way to drop a field from Write
  /// and ToString once a setter has run.
  /// </summary>
  public Isset __isset;
  [Serializable]
  public struct Isset {
    public bool dirty_glass;
    public bool scratched_glass;
    public bool swipe_status;
    public bool depth_status;
    public bool wave_status;
    public bool nb_captured_bio_status;
    public bool inter_matching_status;
    public bool temperature_status;
  }

  /// <summary>
  /// A new instance has every __isset flag false, so Write emits only the stop marker until a
  /// property is assigned.
  /// </summary>
  public Bio_acquisition_status() {
  }

  /// <summary>
  /// Reads field headers until the Stop marker, dispatching on field ID and then checking the wire
  /// type; fields are assigned through the properties so each decoded field raises its __isset
  /// flag, and fields absent from the stream stay unset.
  /// </summary>
  public void Read (TProtocol iprot)
  {
    // Counts nesting depth on the protocol; the matching decrement sits in finally so the count
    // stays balanced even when a read throws partway through.
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        // A field header carries only an ID and a type, never the name, so matching relies on the
        // numeric ID alone.
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            // When the ID is known but the type differs, the value is skipped rather than misread,
            // leaving the property and its flag untouched.
            if (field.Type == TType.Bool) {
              Dirty_glass = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Bool) {
              Scratched_glass = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              // The C# enum cast accepts any 32-bit value, so a number the enum does not name is
              // kept as-is and shows up numerically in ToString.
              Swipe_status = (Hand_swipe_status)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              Depth_status = (Bio_depth_status)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              Wave_status = (Hand_wave_status)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.Bool) {
              Nb_captured_bio_status = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.I32) {
              Inter_matching_status = (Inter_matching_status)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.I32) {
              Temperature_status = (Device_temperature_status)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          // Unknown IDs are skipped whole, which lets this reader accept streams carrying fields
          // it does not define.
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        // If the same ID appears twice, the later value overwrites the earlier one because each
        // case simply reassigns the property.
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
  /// Emits only flagged fields, in ascending ID order, and ends with a stop marker; a freshly
  /// constructed instance therefore encodes as an empty struct.
  /// </summary>
  public void Write(TProtocol oprot) {
    oprot.IncrementRecursionDepth();
    try
    {
      TStruct struc = new TStruct("Bio_acquisition_status");
      oprot.WriteStructBegin(struc);
      // One TField is reused, with Name, Type and ID overwritten before every WriteFieldBegin, so
      // all three must be set together in each block.
      TField field = new TField();
      if (__isset.dirty_glass) {
        field.Name = "dirty_glass";
        field.Type = TType.Bool;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Dirty_glass);
        oprot.WriteFieldEnd();
      }
      if (__isset.scratched_glass) {
        field.Name = "scratched_glass";
        field.Type = TType.Bool;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Scratched_glass);
        oprot.WriteFieldEnd();
      }
      if (__isset.swipe_status) {
        field.Name = "swipe_status";
        field.Type = TType.I32;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Swipe_status);
        oprot.WriteFieldEnd();
      }
      if (__isset.depth_status) {
        field.Name = "depth_status";
        field.Type = TType.I32;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Depth_status);
        oprot.WriteFieldEnd();
      }
      if (__isset.wave_status) {
        field.Name = "wave_status";
        field.Type = TType.I32;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Wave_status);
        oprot.WriteFieldEnd();
      }
      if (__isset.nb_captured_bio_status) {
        field.Name = "nb_captured_bio_status";
        field.Type = TType.Bool;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Nb_captured_bio_status);
        oprot.WriteFieldEnd();
      }
      if (__isset.inter_matching_status) {
        field.Name = "inter_matching_status";
        field.Type = TType.I32;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Inter_matching_status);
        oprot.WriteFieldEnd();
      }
      if (__isset.temperature_status) {
        field.Name = "temperature_status";
        field.Type = TType.I32;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Temperature_status);
        oprot.WriteFieldEnd();
      }
      // The stop marker is what ends the reader's loop on the other side; without it the peer
      // would keep reading field headers.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

  /// <summary>
  /// Lists only flagged fields, using the property names rather than the wire names.
  /// </summary>
  public override string ToString() {
    StringBuilder __sb = new StringBuilder("Bio_acquisition_status(");
    // Tracks whether a separator is needed; with only Swipe_status and Wave_status set the result
    // reads "Bio_acquisition_status(Swipe_status: …, Wave_status: …)" with one comma between them.
    bool __first = true;
    if (__isset.dirty_glass) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Dirty_glass: ");
      __sb.Append(Dirty_glass);
    }
    if (__isset.scratched_glass) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Scratched_glass: ");
      __sb.Append(Scratched_glass);
    }
    if (__isset.swipe_status) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Swipe_status: ");
      __sb.Append(Swipe_status);
    }
    if (__isset.depth_status) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Depth_status: ");
      __sb.Append(Depth_status);
    }
    if (__isset.wave_status) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Wave_status: ");
      __sb.Append(Wave_status);
    }
    if (__isset.nb_captured_bio_status) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Nb_captured_bio_status: ");
      __sb.Append(Nb_captured_bio_status);
    }
    if (__isset.inter_matching_status) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Inter_matching_status: ");
      __sb.Append(Inter_matching_status);
    }
    if (__isset.temperature_status) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Temperature_status: ");
      __sb.Append(Temperature_status);
    }
    __sb.Append(")");
    return __sb.ToString();
  }

}

/// <summary>
/// Result struct whose field 1, Success, is required: it has no __isset flag, is always written,
/// and its absence on read raises an exception, while fields 2 to 7 are optional and flag-driven
/// like those of Bio_acquisition_status.
/// </summary>
[Serializable]
public class Bio_control_final_result : TBase
{
  private Bio_failure_cause _cause;

  /// <summary>
  /// A plain auto-property, so setting it leaves no trace in __isset; its presence is checked only
  /// inside Read.
  /// </summary>
  public bool Success { get; set; }

  public Bio_failure_cause Cause
  {
    get
    {
      return _cause;
    }
    set
    {
      __isset.cause = true;
      this._cause = value;
    }
  }

  /// <summary>
  /// Carried as a Thrift Byte, so the stored score is signed and limited to -128 through 127.
  /// </summary>
  private sbyte _matching_score;

  public sbyte Matching_score
  {
    get
    {
      return _matching_score;
    }
    set
    {
      __isset.matching_score = true;
      this._matching_score = value;
    }
  }

  private sbyte _matching_template_number;

  public sbyte Matching_template_number
  {
    get
    {
      return _matching_template_number;
    }
    set
    {
      __isset.matching_template_number = true;
      this._matching_template_number = value;
    }
  }

  /// <summary>
  /// Written as a Thrift String; a null value is never written even when the flag is set.
  /// </summary>
  private string _user_ID_UTF8;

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

  private int _biometric_matching_score;

  public int Biometric_matching_score
  {
    get
    {
      return _biometric_matching_score;
    }
    set
    {
      __isset.biometric_matching_score = true;
      this._biometric_matching_score = value;
    }
  }

  /// <summary>
  /// Holds a nested struct by reference; Read replaces it with a new instance instead of updating
  /// the existing one.
  /// </summary>
  private Bio_acquisition_status _acquisition_status;

  public Bio_acquisition_status Acquisition_status
  {
    get
    {
      return _acquisition_status;
    }
    set
    {
      __isset.acquisition_status = true;
      this._acquisition_status = value;
    }
  }


  /// <summary>
  /// Has no entry for Success, because that field is tracked only by the local flag inside Read.
  /// </summary>
  public Isset __isset;
  [Serializable]
  public struct Isset {
    public bool cause;
    public bool matching_score;
    public bool matching_template_number;
    public bool user_ID_UTF8;
    public bool biometric_matching_score;
    public bool acquisition_status;
  }

  public Bio_control_final_result() {
  }

  /// <summary>
  /// Chains to the parameterless constructor, so every optional flag still starts false and only
  /// Success carries a value.
  /// </summary>
  public Bio_control_final_result(bool success) : this() {
    this.Success = success;
  }

  /// <summary>
  /// Same decode loop as the acquisition status, plus a local flag that records whether Success
  /// arrived with the Bool type.
  /// </summary>
  public void Read (TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      // Kept local rather than in __isset, so a previously deserialized Success on this instance
      // does not count toward this read.
      bool isset_success = false;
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
            if (field.Type == TType.Bool) {
              // Only this path sets the local flag; a field 1 with a non-Bool type is skipped and
              // later treated as missing.
              Success = iprot.ReadBool();
              isset_success = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              Cause = (Bio_failure_cause)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Byte) {
              Matching_score = iprot.ReadByte();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Byte) {
              Matching_template_number = iprot.ReadByte();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.String) {
              User_ID_UTF8 = iprot.ReadString();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              Biometric_matching_score = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.Struct) {
              // The nested Read raises the protocol's depth count again, and any exception it
              // throws propagates through this loop after its own finally runs.
              Acquisition_status = new Bio_acquisition_status();
              Acquisition_status.Read(iprot);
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
      // Checked only after the whole struct, stop marker included, has been consumed, so the
      // stream stays aligned even when this exception is thrown.
      if (!isset_success)
        throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Success not set");
    }
    finally
    {
      iprot.DecrementRecursionDepth();
    }
  }

  /// <summary>
  /// Writes Success unconditionally before the optional fields, so the result always contains field
  /// 1 and passes the reader's required-field check.
  /// </summary>
  public void Write(TProtocol oprot) {
    oprot.IncrementRecursionDepth();
    try
    {
      TStruct struc = new TStruct("Bio_control_final_result");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      // Field 1 goes out with whatever value Success holds, including the default false on an
      // instance where it was never assigned.
      field.Name = "success";
      field.Type = TType.Bool;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Success);
      oprot.WriteFieldEnd();
      if (__isset.cause) {
        field.Name = "cause";
        field.Type = TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Cause);
        oprot.WriteFieldEnd();
      }
      if (__isset.matching_score) {
        field.Name = "matching_score";
        field.Type = TType.Byte;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteByte(Matching_score);
        oprot.WriteFieldEnd();
      }
      if (__isset.matching_template_number) {
        field.Name = "matching_template_number";
        field.Type = TType.Byte;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteByte(Matching_template_number);
        oprot.WriteFieldEnd();
      }
      // Both checks are needed for reference types: the setter raises the flag even when given
      // null, and writing a null string would fail, so a null-with-flag field is simply left out.
      if (User_ID_UTF8 != null && __isset.user_ID_UTF8) {
        field.Name = "user_ID_UTF8";
        field.Type = TType.String;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteString(User_ID_UTF8);
        oprot.WriteFieldEnd();
      }
      if (__isset.biometric_matching_score) {
        field.Name = "biometric_matching_score";
        field.Type = TType.I32;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Biometric_matching_score);
        oprot.WriteFieldEnd();
      }
      // The nested struct writes its own begin, fields, stop marker and end between this field's
      // begin and end markers.
      if (Acquisition_status != null && __isset.acquisition_status) {
        field.Name = "acquisition_status";
        field.Type = TType.Struct;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        Acquisition_status.Write(oprot);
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
  /// Prints Success every time and each optional field only when flagged; every entry, including
  /// the first, carries its own leading separator because no first-entry tracking is kept here.
  /// </summary>
  public override string ToString() {
    StringBuilder __sb = new StringBuilder("Bio_control_final_result(");
    __sb.Append(", Success: ");
    __sb.Append(Success);
    if (__isset.cause) {
      __sb.Append(", Cause: ");
      __sb.Append(Cause);
    }
    if (__isset.matching_score) {
      __sb.Append(", Matching_score: ");
      __sb.Append(Matching_score);
    }
    if (__isset.matching_template_number) {
      __sb.Append(", Matching_template_number: ");
      __sb.Append(Matching_template_number);
    }
    if (User_ID_UTF8 != null && __isset.user_ID_UTF8) {
      __sb.Append(", User_ID_UTF8: ");
      __sb.Append(User_ID_UTF8);
    }
    if (__isset.biometric_matching_score) {
      __sb.Append(", Biometric_matching_score: ");
      __sb.Append(Biometric_matching_score);
    }
    // The null test inside the append repeats the guard already in the condition, so the
    // placeholder is never reached on this path.
    if (Acquisition_status != null && __isset.acquisition_status) {
      __sb.Append(", Acquisition_status: ");
      __sb.Append(Acquisition_status== null ? "<null>" : Acquisition_status.ToString());
    }
    __sb.Append(")");
    return __sb.ToString();
  }
}

/// <summary>
/// Reply struct with six optional fields: four nested structs at IDs 1 to 4 and two I32 qualities
/// at IDs 5 and 6, all of them flag-driven with no required member.
/// </summary>
[Serializable]
public class Bio_control_operation_reply : TBase
{
  private Bio_control_final_result _final_result;

  public Bio_control_final_result Final_result
  {
    get
    {
      return _final_result;
    }
    set
    {
      __isset.final_result = true;
      this._final_result = value;
    }
  }

  private Bio_event _cb_bio_command;

  public Bio_event Cb_bio_command
  {
    get
    {
      return _cb_bio_command;
    }
    set
    {
      __isset.cb_bio_command = true;
      this._cb_bio_command = value;
    }
  }

  /// <summary>
  /// The low- and high-resolution images use the same Bio_sensor_image type and are told apart only
  /// by wire IDs 3 and 4.
  /// </summary>
  private Bio_sensor_image _cb_low_resol_live_image;

  public Bio_sensor_image Cb_low_resol_live_image
  {
    get
    {
      return _cb_low_resol_live_image;
    }
    set
    {
      __isset.cb_low_resol_live_image = true;
      this._cb_low_resol_live_image = value;
    }
  }

  private Bio_sensor_image _cb_high_resol_capture_image;

  public Bio_sensor_image Cb_high_resol_capture_image
  {
    get
    {
      return _cb_high_resol_capture_image;
    }
    set
    {
      __isset.cb_high_resol_capture_image = true;
      this._cb_high_resol_capture_image = value;
    }
  }

  /// <summary>
  /// A quality of 0 is indistinguishable from an unset one through the getter; only
  /// __isset.cb_capture_quality tells them apart.
  /// </summary>
  private int _cb_capture_quality;

  public int Cb_capture_quality
  {
    get
    {
      return _cb_capture_quality;
    }
    set
    {
      __isset.cb_capture_quality = true;
      this._cb_capture_quality = value;
    }
  }

  private int _cb_live_quality;

  public int Cb_live_quality
  {
    get
    {
      return _cb_live_quality;
    }
    set
    {
      __isset.cb_live_quality = true;
      this._cb_live_quality = value;
    }
  }


  public Isset __isset;
  [Serializable]
  public struct Isset {
    public bool final_result;
    public bool cb_bio_command;
    public bool cb_low_resol_live_image;
    public bool cb_high_resol_capture_image;
    public bool cb_capture_quality;
    public bool cb_live_quality;
  }

  public Bio_control_operation_reply() {
  }

  /// <summary>
  /// Decodes up to four nested structs, each through its own Read, so the protocol's recursion
  /// depth grows by one per nesting level, reaching three when the final result carries an
  /// acquisition status.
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
            if (field.Type == TType.Struct) {
              // A Final_result lacking Success makes its Read throw, which aborts this whole Read;
              // the property was already assigned, so the reply keeps the partially filled
              // instance.
              Final_result = new Bio_control_final_result();
              Final_result.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.Struct) {
              Cb_bio_command = new Bio_event();
              Cb_bio_command.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Struct) {
              Cb_low_resol_live_image = new Bio_sensor_image();
              Cb_low_resol_live_image.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Struct) {
              Cb_high_resol_capture_image = new Bio_sensor_image();
              Cb_high_resol_capture_image.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.I32) {
              Cb_capture_quality = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              Cb_live_quality = iprot.ReadI32();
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
  /// Writes each nested struct only when it is both non-null and flagged, then the two qualities by
  /// flag alone, then the stop marker.
  /// </summary>
  public void Write(TProtocol oprot) {
    oprot.IncrementRecursionDepth();
    try
    {
      TStruct struc = new TStruct("Bio_control_operation_reply");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      // Assigning null to a nested property raises its flag, so the null check is what keeps such
      // a field from being written.
      if (Final_result != null && __isset.final_result) {
        field.Name = "final_result";
        field.Type = TType.Struct;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        Final_result.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Cb_bio_command != null && __isset.cb_bio_command) {
        field.Name = "cb_bio_command";
        field.Type = TType.Struct;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        Cb_bio_command.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Cb_low_resol_live_image != null && __isset.cb_low_resol_live_image) {
        field.Name = "cb_low_resol_live_image";
        field.Type = TType.Struct;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        Cb_low_resol_live_image.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Cb_high_resol_capture_image != null && __isset.cb_high_resol_capture_image) {
        field.Name = "cb_high_resol_capture_image";
        field.Type = TType.Struct;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        Cb_high_resol_capture_image.Write(oprot);
        oprot.WriteFieldEnd();
      }
      // Value-type fields need only the flag; after setting Cb_capture_quality to 0, field 5 is
      // still written with value 0.
      if (__isset.cb_capture_quality) {
        field.Name = "cb_capture_quality";
        field.Type = TType.I32;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Cb_capture_quality);
        oprot.WriteFieldEnd();
      }
      if (__isset.cb_live_quality) {
        field.Name = "cb_live_quality";
        field.Type = TType.I32;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Cb_live_quality);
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
  /// Uses the same first-entry tracking as Bio_acquisition_status, so an empty reply prints as
  /// "Bio_control_operation_reply()".
  /// </summary>
  public override string ToString() {
    StringBuilder __sb = new StringBuilder("Bio_control_operation_reply(");
    bool __first = true;
    if (Final_result != null && __isset.final_result) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Final_result: ");
      __sb.Append(Final_result== null ? "<null>" : Final_result.ToString());
    }
    if (Cb_bio_command != null && __isset.cb_bio_command) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Cb_bio_command: ");
      __sb.Append(Cb_bio_command== null ? "<null>" : Cb_bio_command.ToString());
    }
    if (Cb_low_resol_live_image != null && __isset.cb_low_resol_live_image) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Cb_low_resol_live_image: ");
      __sb.Append(Cb_low_resol_live_image== null ? "<null>" : Cb_low_resol_live_image.ToString());
    }
    if (Cb_high_resol_capture_image != null && __isset.cb_high_resol_capture_image) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Cb_high_resol_capture_image: ");
      __sb.Append(Cb_high_resol_capture_image== null ? "<null>" : Cb_high_resol_capture_image.ToString());
    }
    if (__isset.cb_capture_quality) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Cb_capture_quality: ");
      __sb.Append(Cb_capture_quality);
    }
    if (__isset.cb_live_quality) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Cb_live_quality: ");
      __sb.Append(Cb_live_quality);
    }
    // The closing parenthesis is appended whatever was printed, keeping the output balanced when
    // no field is set.
    __sb.Append(")");
    return __sb.ToString();
  }

}
