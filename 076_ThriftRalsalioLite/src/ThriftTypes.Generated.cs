// Structs, exceptions and enums that the MA5G_generic_commands service names but no file of this part
// declares. Fields are given only where a caller reads or sets them (the driver 015: users, schedules,
// the event log, configuration values, enrolment); the others travel as empty structs.
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;

public partial class AES128_key : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("AES128_key"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Access_schedule : TBase
{
  private sbyte _schedule_index;

  public sbyte Schedule_index
  {
    get { return _schedule_index; }
    set { __isset.schedule_index = true; this._schedule_index = value; }
  }

  private List<Schedule_period> _periods;

  public List<Schedule_period> Periods
  {
    get { return _periods; }
    set { __isset.periods = true; this._periods = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool schedule_index;
    public bool periods;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.Byte)
            {
              Schedule_index = iprot.ReadByte();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 2:
            if (field.Type == TType.List)
            {
              Periods = new List<Schedule_period>();
              {
                TList _list202 = iprot.ReadListBegin();
                for (int _i203 = 0; _i203 < _list202.Count; ++_i203)
                {
                  Schedule_period _elem204;
                  _elem204 = new Schedule_period();
                  _elem204.Read(iprot);
                  Periods.Add(_elem204);
                }
                iprot.ReadListEnd();
              }
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Access_schedule"));
      if (__isset.schedule_index)
      {
        oprot.WriteFieldBegin(new TField("Schedule_index", TType.Byte, 1));
        oprot.WriteByte(Schedule_index);
        oprot.WriteFieldEnd();
      }
      if (Periods != null && __isset.periods)
      {
        oprot.WriteFieldBegin(new TField("Periods", TType.List, 2));
        oprot.WriteListBegin(new TList(TType.Struct, Periods.Count));
        foreach (Schedule_period _iter205 in Periods)
        {
          _iter205.Write(oprot);
        }
        oprot.WriteListEnd();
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

}

public partial class Authenticity_params : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Authenticity_params"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public enum Bio_acquisition_threshold
{
  DEFAULT = 0,
}

public enum Bio_async_event
{
  PROGRESS = 0,
  FINISH = 1,
  RESULT = 2,
}

public partial class Bio_control_optional_param : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Bio_control_optional_param"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public enum Bio_depth_status
{
  UNKNOWN = 0,
}

public partial class Bio_enroll_final_result : TBase
{
  private bool _success;

  public bool Success
  {
    get { return _success; }
    set { __isset.success = true; this._success = value; }
  }

  private Bio_failure_cause _cause;

  public Bio_failure_cause Cause
  {
    get { return _cause; }
    set { __isset.cause = true; this._cause = value; }
  }

  private List<User_templates> _bio1_templates;

  public List<User_templates> Bio1_templates
  {
    get { return _bio1_templates; }
    set { __isset.bio1_templates = true; this._bio1_templates = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool success;
    public bool cause;
    public bool bio1_templates;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.Bool)
            {
              Success = iprot.ReadBool();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 2:
            if (field.Type == TType.I32)
            {
              Cause = (Bio_failure_cause)iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 3:
            if (field.Type == TType.List)
            {
              Bio1_templates = new List<User_templates>();
              {
                TList _list206 = iprot.ReadListBegin();
                for (int _i207 = 0; _i207 < _list206.Count; ++_i207)
                {
                  User_templates _elem208;
                  _elem208 = new User_templates();
                  _elem208.Read(iprot);
                  Bio1_templates.Add(_elem208);
                }
                iprot.ReadListEnd();
              }
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Bio_enroll_final_result"));
      if (__isset.success)
      {
        oprot.WriteFieldBegin(new TField("Success", TType.Bool, 1));
        oprot.WriteBool(Success);
        oprot.WriteFieldEnd();
      }
      if (__isset.cause)
      {
        oprot.WriteFieldBegin(new TField("Cause", TType.I32, 2));
        oprot.WriteI32((int)Cause);
        oprot.WriteFieldEnd();
      }
      if (Bio1_templates != null && __isset.bio1_templates)
      {
        oprot.WriteFieldBegin(new TField("Bio1_templates", TType.List, 3));
        oprot.WriteListBegin(new TList(TType.Struct, Bio1_templates.Count));
        foreach (User_templates _iter209 in Bio1_templates)
        {
          _iter209.Write(oprot);
        }
        oprot.WriteListEnd();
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

}

public partial class Bio_enrollment_step : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Bio_enrollment_step"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Bio_sensor_image : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Bio_sensor_image"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Bio_template : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Bio_template"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Biometric_sensor_incompatible_version_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Biometric_sensor_incompatible_version_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Cancelled_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Cancelled_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Cls_cards_definition : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Cls_cards_definition"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Cls_info : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Cls_info"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Cls_key_desfire : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Cls_key_desfire"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Cls_key_iclass : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Cls_key_iclass"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Cls_key_l1 : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Cls_key_l1"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Cls_key_mifare : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Cls_key_mifare"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Cls_key_rsa : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Cls_key_rsa"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Cls_key_seos : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Cls_key_seos"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class DB_duplicate_record_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("DB_duplicate_record_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class DB_empty_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("DB_empty_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class DB_full_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("DB_full_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class DB_status : TBase
{
  private int _size;

  public int Size
  {
    get { return _size; }
    set { __isset.size = true; this._size = value; }
  }

  private int _capacity;

  public int Capacity
  {
    get { return _capacity; }
    set { __isset.capacity = true; this._capacity = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool size;
    public bool capacity;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32)
            {
              Size = iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 2:
            if (field.Type == TType.I32)
            {
              Capacity = iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("DB_status"));
      if (__isset.size)
      {
        oprot.WriteFieldBegin(new TField("Size", TType.I32, 1));
        oprot.WriteI32(Size);
        oprot.WriteFieldEnd();
      }
      if (__isset.capacity)
      {
        oprot.WriteFieldBegin(new TField("Capacity", TType.I32, 2));
        oprot.WriteI32(Capacity);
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

}

public partial class Date_time : TBase
{
  private int _year;

  public int Year
  {
    get { return _year; }
    set { __isset.year = true; this._year = value; }
  }

  private int _month;

  public int Month
  {
    get { return _month; }
    set { __isset.month = true; this._month = value; }
  }

  private int _day;

  public int Day
  {
    get { return _day; }
    set { __isset.day = true; this._day = value; }
  }

  private int _hour;

  public int Hour
  {
    get { return _hour; }
    set { __isset.hour = true; this._hour = value; }
  }

  private int _minute;

  public int Minute
  {
    get { return _minute; }
    set { __isset.minute = true; this._minute = value; }
  }

  private int _second;

  public int Second
  {
    get { return _second; }
    set { __isset.second = true; this._second = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool year;
    public bool month;
    public bool day;
    public bool hour;
    public bool minute;
    public bool second;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32)
            {
              Year = iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 2:
            if (field.Type == TType.I32)
            {
              Month = iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 3:
            if (field.Type == TType.I32)
            {
              Day = iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 4:
            if (field.Type == TType.I32)
            {
              Hour = iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 5:
            if (field.Type == TType.I32)
            {
              Minute = iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 6:
            if (field.Type == TType.I32)
            {
              Second = iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Date_time"));
      if (__isset.year)
      {
        oprot.WriteFieldBegin(new TField("Year", TType.I32, 1));
        oprot.WriteI32(Year);
        oprot.WriteFieldEnd();
      }
      if (__isset.month)
      {
        oprot.WriteFieldBegin(new TField("Month", TType.I32, 2));
        oprot.WriteI32(Month);
        oprot.WriteFieldEnd();
      }
      if (__isset.day)
      {
        oprot.WriteFieldBegin(new TField("Day", TType.I32, 3));
        oprot.WriteI32(Day);
        oprot.WriteFieldEnd();
      }
      if (__isset.hour)
      {
        oprot.WriteFieldBegin(new TField("Hour", TType.I32, 4));
        oprot.WriteI32(Hour);
        oprot.WriteFieldEnd();
      }
      if (__isset.minute)
      {
        oprot.WriteFieldBegin(new TField("Minute", TType.I32, 5));
        oprot.WriteI32(Minute);
        oprot.WriteFieldEnd();
      }
      if (__isset.second)
      {
        oprot.WriteFieldBegin(new TField("Second", TType.I32, 6));
        oprot.WriteI32(Second);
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

}

public partial class Default_password_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Default_password_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Display_text_optional_param : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Display_text_optional_param"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Distant_session_optional_param : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Distant_session_optional_param"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Door_open_schedule : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Door_open_schedule"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Duplicated_finger_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Duplicated_finger_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Dynamic_msg_DB_record : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Dynamic_msg_DB_record"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Ethernet_config_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Ethernet_config_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Event_config : TBase
{
  private bool _enable;

  public bool Enable
  {
    get { return _enable; }
    set { __isset.enable = true; this._enable = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool enable;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.Bool)
            {
              Enable = iprot.ReadBool();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Event_config"));
      if (__isset.enable)
      {
        oprot.WriteFieldBegin(new TField("Enable", TType.Bool, 1));
        oprot.WriteBool(Enable);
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

}

public partial class File_chunk : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("File_chunk"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class File_commit_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("File_commit_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class File_details : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("File_details"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class File_inexistent_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("File_inexistent_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class File_name_missing_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("File_name_missing_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Generic_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Generic_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Get_distant_session_state : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Get_distant_session_state"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Holiday_schedule : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Holiday_schedule"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Host_configuration : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Host_configuration"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Host_not_found : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Host_not_found"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class IP_settings : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("IP_settings"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Incompatible_ref_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Incompatible_ref_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Inexistent_user_id_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Inexistent_user_id_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Invalid_IP_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Invalid_IP_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Invalid_argument_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Invalid_argument_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Invalid_card_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Invalid_card_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Invalid_file_extension_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Invalid_file_extension_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Invalid_file_name_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Invalid_file_name_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Invalid_job_code_array_length : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Invalid_job_code_array_length"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Invalid_schedule_index : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Invalid_schedule_index"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Invalid_size_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Invalid_size_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Invalid_wiegand_string_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Invalid_wiegand_string_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Job_code_list_array_full : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Job_code_list_array_full"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Job_code_list_data_invalid : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Job_code_list_data_invalid"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Job_code_validation_failed : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Job_code_validation_failed"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Jobcode_list : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Jobcode_list"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Keypad_input : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Keypad_input"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class MMI_play_params : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("MMI_play_params"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Mobile_network_settings : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Mobile_network_settings"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Parameter_range : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Parameter_range"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Read_level_params : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Read_level_params"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class SD_card_not_found : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("SD_card_not_found"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Schedule_period : TBase
{
  private sbyte _day_mask;

  public sbyte Day_mask
  {
    get { return _day_mask; }
    set { __isset.day_mask = true; this._day_mask = value; }
  }

  private short _begin_minute;

  public short Begin_minute
  {
    get { return _begin_minute; }
    set { __isset.begin_minute = true; this._begin_minute = value; }
  }

  private short _end_minute;

  public short End_minute
  {
    get { return _end_minute; }
    set { __isset.end_minute = true; this._end_minute = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool day_mask;
    public bool begin_minute;
    public bool end_minute;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.Byte)
            {
              Day_mask = iprot.ReadByte();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 2:
            if (field.Type == TType.I16)
            {
              Begin_minute = iprot.ReadI16();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 3:
            if (field.Type == TType.I16)
            {
              End_minute = iprot.ReadI16();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Schedule_period"));
      if (__isset.day_mask)
      {
        oprot.WriteFieldBegin(new TField("Day_mask", TType.Byte, 1));
        oprot.WriteByte(Day_mask);
        oprot.WriteFieldEnd();
      }
      if (__isset.begin_minute)
      {
        oprot.WriteFieldBegin(new TField("Begin_minute", TType.I16, 2));
        oprot.WriteI16(Begin_minute);
        oprot.WriteFieldEnd();
      }
      if (__isset.end_minute)
      {
        oprot.WriteFieldBegin(new TField("End_minute", TType.I16, 3));
        oprot.WriteI16(End_minute);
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

}

public partial class Sdac_status : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Sdac_status"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Send_ctrl_params : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Send_ctrl_params"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Terminal_security_state : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Terminal_security_state"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Time_local_date_time_settings : TBase
{
  private Date_time _date_time;

  public Date_time Date_time
  {
    get { return _date_time; }
    set { __isset.date_time = true; this._date_time = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool date_time;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.Struct)
            {
              Date_time = new Date_time();
              Date_time.Read(iprot);
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Time_local_date_time_settings"));
      if (Date_time != null && __isset.date_time)
      {
        oprot.WriteFieldBegin(new TField("Date_time", TType.Struct, 1));
        Date_time.Write(oprot);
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

}

public partial class Timeout_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Timeout_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Transaction_log_DB_record : TBase
{
  private Transaction_log_action_code _action;

  public Transaction_log_action_code Action
  {
    get { return _action; }
    set { __isset.action = true; this._action = value; }
  }

  private Date_time _date_time;

  public Date_time Date_time
  {
    get { return _date_time; }
    set { __isset.date_time = true; this._date_time = value; }
  }

  private string _userid_csn;

  public string Userid_csn
  {
    get { return _userid_csn; }
    set { __isset.userid_csn = true; this._userid_csn = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool action;
    public bool date_time;
    public bool userid_csn;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32)
            {
              Action = (Transaction_log_action_code)iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 2:
            if (field.Type == TType.Struct)
            {
              Date_time = new Date_time();
              Date_time.Read(iprot);
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 3:
            if (field.Type == TType.String)
            {
              Userid_csn = iprot.ReadString();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Transaction_log_DB_record"));
      if (__isset.action)
      {
        oprot.WriteFieldBegin(new TField("Action", TType.I32, 1));
        oprot.WriteI32((int)Action);
        oprot.WriteFieldEnd();
      }
      if (Date_time != null && __isset.date_time)
      {
        oprot.WriteFieldBegin(new TField("Date_time", TType.Struct, 2));
        Date_time.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Userid_csn != null && __isset.userid_csn)
      {
        oprot.WriteFieldBegin(new TField("Userid_csn", TType.String, 3));
        oprot.WriteString(Userid_csn);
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

}

public partial class Transaction_log_filter : TBase
{
  private Transaction_log_filter_type _filter_type;

  public Transaction_log_filter_type Filter_type
  {
    get { return _filter_type; }
    set { __isset.filter_type = true; this._filter_type = value; }
  }

  private Transaction_log_retrieve_stats _tlog_stats;

  public Transaction_log_retrieve_stats Tlog_stats
  {
    get { return _tlog_stats; }
    set { __isset.tlog_stats = true; this._tlog_stats = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool filter_type;
    public bool tlog_stats;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32)
            {
              Filter_type = (Transaction_log_filter_type)iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 2:
            if (field.Type == TType.Struct)
            {
              Tlog_stats = new Transaction_log_retrieve_stats();
              Tlog_stats.Read(iprot);
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Transaction_log_filter"));
      if (__isset.filter_type)
      {
        oprot.WriteFieldBegin(new TField("Filter_type", TType.I32, 1));
        oprot.WriteI32((int)Filter_type);
        oprot.WriteFieldEnd();
      }
      if (Tlog_stats != null && __isset.tlog_stats)
      {
        oprot.WriteFieldBegin(new TField("Tlog_stats", TType.Struct, 2));
        Tlog_stats.Write(oprot);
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

}

public partial class Transaction_log_retrieve_stats : TBase
{
  private int _offset;

  public int Offset
  {
    get { return _offset; }
    set { __isset.offset = true; this._offset = value; }
  }

  private int _num_tlogs;

  public int Num_tlogs
  {
    get { return _num_tlogs; }
    set { __isset.num_tlogs = true; this._num_tlogs = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool offset;
    public bool num_tlogs;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32)
            {
              Offset = iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 2:
            if (field.Type == TType.I32)
            {
              Num_tlogs = iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Transaction_log_retrieve_stats"));
      if (__isset.offset)
      {
        oprot.WriteFieldBegin(new TField("Offset", TType.I32, 1));
        oprot.WriteI32(Offset);
        oprot.WriteFieldEnd();
      }
      if (__isset.num_tlogs)
      {
        oprot.WriteFieldBegin(new TField("Num_tlogs", TType.I32, 2));
        oprot.WriteI32(Num_tlogs);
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

}

public partial class Transaction_log_status : TBase
{
  private DB_status _log_status;

  public DB_status Log_status
  {
    get { return _log_status; }
    set { __isset.log_status = true; this._log_status = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool log_status;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.Struct)
            {
              Log_status = new DB_status();
              Log_status.Read(iprot);
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Transaction_log_status"));
      if (Log_status != null && __isset.log_status)
      {
        oprot.WriteFieldBegin(new TField("Log_status", TType.Struct, 1));
        Log_status.Write(oprot);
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

}

public partial class USB_script_key : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("USB_script_key"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Unsupported_format_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Unsupported_format_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class User_DB_record : TBase
{
  private string _name_UTF8;

  public string Name_UTF8
  {
    get { return _name_UTF8; }
    set { __isset.name_UTF8 = true; this._name_UTF8 = value; }
  }

  private string _first_name_UTF8;

  public string First_name_UTF8
  {
    get { return _first_name_UTF8; }
    set { __isset.first_name_UTF8 = true; this._first_name_UTF8 = value; }
  }

  private sbyte _schedule_nb;

  public sbyte Schedule_nb
  {
    get { return _schedule_nb; }
    set { __isset.schedule_nb = true; this._schedule_nb = value; }
  }

  private List<User_templates> _templates;

  public List<User_templates> Templates
  {
    get { return _templates; }
    set { __isset.templates = true; this._templates = value; }
  }

  private User_access_rule _access_rule;

  public User_access_rule Access_rule
  {
    get { return _access_rule; }
    set { __isset.access_rule = true; this._access_rule = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool name_UTF8;
    public bool first_name_UTF8;
    public bool schedule_nb;
    public bool templates;
    public bool access_rule;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.String)
            {
              Name_UTF8 = iprot.ReadString();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 2:
            if (field.Type == TType.String)
            {
              First_name_UTF8 = iprot.ReadString();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 3:
            if (field.Type == TType.Byte)
            {
              Schedule_nb = iprot.ReadByte();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 4:
            if (field.Type == TType.List)
            {
              Templates = new List<User_templates>();
              {
                TList _list210 = iprot.ReadListBegin();
                for (int _i211 = 0; _i211 < _list210.Count; ++_i211)
                {
                  User_templates _elem212;
                  _elem212 = new User_templates();
                  _elem212.Read(iprot);
                  Templates.Add(_elem212);
                }
                iprot.ReadListEnd();
              }
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 5:
            if (field.Type == TType.Struct)
            {
              Access_rule = new User_access_rule();
              Access_rule.Read(iprot);
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("User_DB_record"));
      if (Name_UTF8 != null && __isset.name_UTF8)
      {
        oprot.WriteFieldBegin(new TField("Name_UTF8", TType.String, 1));
        oprot.WriteString(Name_UTF8);
        oprot.WriteFieldEnd();
      }
      if (First_name_UTF8 != null && __isset.first_name_UTF8)
      {
        oprot.WriteFieldBegin(new TField("First_name_UTF8", TType.String, 2));
        oprot.WriteString(First_name_UTF8);
        oprot.WriteFieldEnd();
      }
      if (__isset.schedule_nb)
      {
        oprot.WriteFieldBegin(new TField("Schedule_nb", TType.Byte, 3));
        oprot.WriteByte(Schedule_nb);
        oprot.WriteFieldEnd();
      }
      if (Templates != null && __isset.templates)
      {
        oprot.WriteFieldBegin(new TField("Templates", TType.List, 4));
        oprot.WriteListBegin(new TList(TType.Struct, Templates.Count));
        foreach (User_templates _iter213 in Templates)
        {
          _iter213.Write(oprot);
        }
        oprot.WriteListEnd();
        oprot.WriteFieldEnd();
      }
      if (Access_rule != null && __isset.access_rule)
      {
        oprot.WriteFieldBegin(new TField("Access_rule", TType.Struct, 5));
        Access_rule.Write(oprot);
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

}

public partial class User_DB_unavailable_field : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("User_DB_unavailable_field"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class User_access_rule : TBase
{
  private User_rule_trigger_check _trigger_check;

  public User_rule_trigger_check Trigger_check
  {
    get { return _trigger_check; }
    set { __isset.trigger_check = true; this._trigger_check = value; }
  }

  private User_rule_reference_check _reference_check;

  public User_rule_reference_check Reference_check
  {
    get { return _reference_check; }
    set { __isset.reference_check = true; this._reference_check = value; }
  }

  private User_rule_control_check _control_check;

  public User_rule_control_check Control_check
  {
    get { return _control_check; }
    set { __isset.control_check = true; this._control_check = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool trigger_check;
    public bool reference_check;
    public bool control_check;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.Struct)
            {
              Trigger_check = new User_rule_trigger_check();
              Trigger_check.Read(iprot);
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 2:
            if (field.Type == TType.Struct)
            {
              Reference_check = new User_rule_reference_check();
              Reference_check.Read(iprot);
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
            break;
          case 3:
            if (field.Type == TType.Struct)
            {
              Control_check = new User_rule_control_check();
              Control_check.Read(iprot);
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("User_access_rule"));
      if (Trigger_check != null && __isset.trigger_check)
      {
        oprot.WriteFieldBegin(new TField("Trigger_check", TType.Struct, 1));
        Trigger_check.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Reference_check != null && __isset.reference_check)
      {
        oprot.WriteFieldBegin(new TField("Reference_check", TType.Struct, 2));
        Reference_check.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Control_check != null && __isset.control_check)
      {
        oprot.WriteFieldBegin(new TField("Control_check", TType.Struct, 3));
        Control_check.Write(oprot);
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

}

public partial class Variant : TBase
{
  private int _int32_value;

  public int Int32_value
  {
    get { return _int32_value; }
    set { __isset.int32_value = true; this._int32_value = value; }
  }

  public Isset __isset;
  [Serializable]
  public struct Isset
  {
    public bool int32_value;
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32)
            {
              Int32_value = iprot.ReadI32();
            }
            else
              TProtocolUtil.Skip(iprot, field.Type);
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Variant"));
      if (__isset.int32_value)
      {
        oprot.WriteFieldBegin(new TField("Int32_value", TType.I32, 1));
        oprot.WriteI32(Int32_value);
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

}

public partial class Video_phone_params : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Video_phone_params"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class WIFI_module_not_connected : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("WIFI_module_not_connected"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class WIFI_network_info : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("WIFI_network_info"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class WIFI_settings : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("WIFI_settings"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class Wiegand_out_disabled_error : TException, TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("Wiegand_out_disabled_error"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class XY_coordinates : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("XY_coordinates"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class cls_authent_user_params : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("cls_authent_user_params"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}

public partial class cls_authent_user_reply : TBase
{
  public Isset __isset;
  [Serializable]
  public struct Isset
  {
  }

  public void Read(TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) break;
        switch (field.ID)
        {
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

  public void Write(TProtocol oprot)
  {
    oprot.IncrementRecursionDepth();
    try
    {
      oprot.WriteStructBegin(new TStruct("cls_authent_user_reply"));
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

}
