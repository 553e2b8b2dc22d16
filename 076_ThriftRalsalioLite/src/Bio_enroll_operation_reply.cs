/*
 * Holds one reply from an enrollment operation: a final result, a command event, a low- and a
 * high-resolution sensor image, an enrollment step and two integer qualities, each optional. Every
 * property setter raises its own flag in __isset, and those flags decide what Write encodes and
 * what ToString prints. Read decodes a Thrift struct by numeric field id and assigns through the
 * same setters, so received fields come back flagged. The first five fields are nested structs
 * whose own Read and Write run inside this one, so the protocol's recursion depth counter is
 * raised around each call and lowered in a finally block.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

[Serializable]
public class Bio_enroll_operation_reply : TBase
{
  /// <summary>
  /// Backing fields are only assigned through the property setters in this class, so each
  /// assignment also raises its __isset flag; a field never assigned keeps its default (null or 0)
  /// and stays unflagged.
  /// </summary>
  private Bio_enroll_final_result _final_result;
  private Bio_event _cb_bio_command;
  private Bio_sensor_image _cb_low_resol_live_image;
  private Bio_enrollment_step _cb_enroll_step;
  private Bio_sensor_image _cb_high_resol_capture_image;
  /// <summary>
  /// The two int qualities cannot be null, so their __isset flags are the only thing that tells
  /// Write and ToString an unset 0 from an explicitly assigned 0.
  /// </summary>
  private int _cb_capture_quality;
  private int _cb_live_quality;

  public Bio_enroll_final_result Final_result
  {
    get
    {
      return _final_result;
    }
    set
    {
      // Assigning null still sets the flag to true; Write and ToString also test for null, so a
      // null value is left out of the output while the flag stays set.
      __isset.final_result = true;
      this._final_result = value;
    }
  }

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
  /// Low resolution live image received from the sensor
  /// </summary>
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

  /// <summary>
  /// Notification of the bio enrollment step
  /// </summary>
  public Bio_enrollment_step Cb_enroll_step
  {
    get
    {
      return _cb_enroll_step;
    }
    set
    {
      __isset.cb_enroll_step = true;
      this._cb_enroll_step = value;
    }
  }

  /// <summary>
  /// High resolution capture image received from the sensor
  /// </summary>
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
  /// Quality of the high resolution capture image
  /// </summary>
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

  /// <summary>
  /// Quality of the live acquisition
  /// </summary>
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


  /// <summary>
  /// Public and mutable: clearing a flag by hand makes Write and ToString skip that field without
  /// changing its stored value. Isset is a struct held in a field, so changes through __isset apply
  /// in place, but a copy taken into a local is detached from this object.
  /// </summary>
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool final_result;
    public bool cb_bio_command;
    public bool cb_low_resol_live_image;
    public bool cb_enroll_step;
    public bool cb_high_resol_capture_image;
    public bool cb_capture_quality;
    public bool cb_live_quality;
  }

  /// <summary>
  /// Loops over field headers until the Stop marker that Write emits last. Fields are matched by
  /// numeric id, not by name; a known id with an unexpected wire type, or an unknown id, is passed
  /// over with TProtocolUtil.Skip so the reader stays aligned on the next field header. Fields
  /// missing from the input keep their current value and flag, so reading into a reused instance
  /// can mix old and new data, and a repeated id overwrites the earlier value.
  /// </summary>
  public void Read (TProtocol iprot)
  {
    // The counter goes up before any nested struct is read and comes down in finally, so it stays
    // balanced even when a read throws.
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
              // A fresh object is assigned through the property before its own Read runs, so the
              // flag is already true if that nested Read throws partway.
              Final_result = new Bio_enroll_final_result();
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
              Cb_enroll_step = new Bio_enrollment_step();
              Cb_enroll_step.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.Struct) {
              Cb_high_resol_capture_image = new Bio_sensor_image();
              Cb_high_resol_capture_image.Read(iprot);
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              Cb_capture_quality = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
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
  /// Emits fields in ascending id order and finishes with a Stop marker. A struct field is written
  /// only when its flag is set and it is non-null; an int field needs only its flag.
  /// </summary>
  public void Write(TProtocol oprot) {
    oprot.IncrementRecursionDepth();
    try
    {
      TStruct struc = new TStruct("Bio_enroll_operation_reply");
      oprot.WriteStructBegin(struc);
      // One TField instance is reused for every field; each block sets Name, Type and ID before
      // WriteFieldBegin, and a new block must do the same or it inherits the previous field's
      // header.
      TField field = new TField();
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
      if (Cb_enroll_step != null && __isset.cb_enroll_step) {
        field.Name = "cb_enroll_step";
        field.Type = TType.Struct;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        Cb_enroll_step.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Cb_high_resol_capture_image != null && __isset.cb_high_resol_capture_image) {
        field.Name = "cb_high_resol_capture_image";
        field.Type = TType.Struct;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        Cb_high_resol_capture_image.Write(oprot);
        oprot.WriteFieldEnd();
      }
      // Example: after Cb_capture_quality = 0 the flag is true and field 6 goes out with value 0;
      // on a new instance where the property was never assigned, nothing is written for id 6.
      if (__isset.cb_capture_quality) {
        field.Name = "cb_capture_quality";
        field.Type = TType.I32;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Cb_capture_quality);
        oprot.WriteFieldEnd();
      }
      if (__isset.cb_live_quality) {
        field.Name = "cb_live_quality";
        field.Type = TType.I32;
        field.ID = 7;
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
  /// Shows only fields that Write would also emit, with __first placing ', ' between entries;
  /// nested structs appear through their own ToString. Example: with only Cb_capture_quality = 80
  /// and Cb_live_quality = 55 assigned, the result is
  /// Bio_enroll_operation_reply(Cb_capture_quality: 80, Cb_live_quality: 55).
  /// </summary>
  public override string ToString() {
    StringBuilder __sb = new StringBuilder("Bio_enroll_operation_reply(");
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
    if (Cb_enroll_step != null && __isset.cb_enroll_step) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Cb_enroll_step: ");
      __sb.Append(Cb_enroll_step== null ? "<null>" : Cb_enroll_step.ToString());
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
    __sb.Append(")");
    return __sb.ToString();
  }

}
