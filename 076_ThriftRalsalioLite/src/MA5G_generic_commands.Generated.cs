// The generated parts of the MA5G_generic_commands service that no file of this part holds:
// argument/result structs, their missing pieces and processor handlers, written in the form of the
// pieces that are here (field ids in the order the client writes and checks them).
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;
using ThriftRalsalioLite;
using ThriftRalsalioLite.DeviceGen;

public partial class MA5G_generic_commands
{
  public partial class MMI_play_args : TBase
  {
    private MMI_config _mmi_config;

    public MMI_config Mmi_config
    {
      get { return _mmi_config; }
      set { __isset.mmi_config = true; this._mmi_config = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool mmi_config;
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
                Mmi_config = new MMI_config();
                Mmi_config.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("MMI_play_args"));
        if (Mmi_config != null && __isset.mmi_config)
        {
          oprot.WriteFieldBegin(new TField("Mmi_config", TType.Struct, 1));
          Mmi_config.Write(oprot);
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

  public partial class MMI_play_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("MMI_play_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class MMI_play_advanced_args : TBase
  {
    private MMI_play_params _mmi_play_params;

    public MMI_play_params Mmi_play_params
    {
      get { return _mmi_play_params; }
      set { __isset.mmi_play_params = true; this._mmi_play_params = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool mmi_play_params;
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
                Mmi_play_params = new MMI_play_params();
                Mmi_play_params.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("MMI_play_advanced_args"));
        if (Mmi_play_params != null && __isset.mmi_play_params)
        {
          oprot.WriteFieldBegin(new TField("Mmi_play_params", TType.Struct, 1));
          Mmi_play_params.Write(oprot);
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

  public partial class MMI_play_advanced_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("MMI_play_advanced_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class PIN_authenticate_db_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    private string _user_id_UTF8;

    public string User_id_UTF8
    {
      get { return _user_id_UTF8; }
      set { __isset.user_id_UTF8 = true; this._user_id_UTF8 = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
      public bool user_id_UTF8;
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
                Timeout_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.String)
              {
                User_id_UTF8 = iprot.ReadString();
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
        oprot.WriteStructBegin(new TStruct("PIN_authenticate_db_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (User_id_UTF8 != null && __isset.user_id_UTF8)
        {
          oprot.WriteFieldBegin(new TField("User_id_UTF8", TType.String, 2));
          oprot.WriteString(User_id_UTF8);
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

  public partial class PIN_authenticate_db_result : TBase
  {
    private bool _success;

    public bool Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Bool)
              {
                Success = iprot.ReadBool();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("PIN_authenticate_db_result"));
        if (__isset.success)
        {
          oprot.WriteFieldBegin(new TField("Success", TType.Bool, 0));
          oprot.WriteBool(Success);
          oprot.WriteFieldEnd();
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class access_schedule_delete_args : TBase
  {
    private List<sbyte> _schedule_index;

    public List<sbyte> Schedule_index
    {
      get { return _schedule_index; }
      set { __isset.schedule_index = true; this._schedule_index = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool schedule_index;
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
              if (field.Type == TType.List)
              {
                Schedule_index = new List<sbyte>();
                {
                  TList _list1 = iprot.ReadListBegin();
                  for (int _i2 = 0; _i2 < _list1.Count; ++_i2)
                  {
                    sbyte _elem3;
                    _elem3 = iprot.ReadByte();
                    Schedule_index.Add(_elem3);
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
        oprot.WriteStructBegin(new TStruct("access_schedule_delete_args"));
        if (Schedule_index != null && __isset.schedule_index)
        {
          oprot.WriteFieldBegin(new TField("Schedule_index", TType.List, 1));
          oprot.WriteListBegin(new TList(TType.Byte, Schedule_index.Count));
          foreach (sbyte _iter4 in Schedule_index)
          {
            oprot.WriteByte(_iter4);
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

  public partial class access_schedule_delete_result
  {
    private Invalid_schedule_index _invalid_schedule_index_ex;

    public Invalid_schedule_index Invalid_schedule_index_ex
    {
      get { return _invalid_schedule_index_ex; }
      set { __isset.invalid_schedule_index_ex = true; this._invalid_schedule_index_ex = value; }
    }

    private Config_inexistent_parameter_error _inexistant_param_xcept;

    public Config_inexistent_parameter_error Inexistant_param_xcept
    {
      get { return _inexistant_param_xcept; }
      set { __isset.inexistant_param_xcept = true; this._inexistant_param_xcept = value; }
    }

    private Config_invalid_value_error _invalid_value_xcept;

    public Config_invalid_value_error Invalid_value_xcept
    {
      get { return _invalid_value_xcept; }
      set { __isset.invalid_value_xcept = true; this._invalid_value_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;

  }

  public partial class access_schedule_retrieve_args : TBase
  {
    private List<sbyte> _schedule_index;

    public List<sbyte> Schedule_index
    {
      get { return _schedule_index; }
      set { __isset.schedule_index = true; this._schedule_index = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool schedule_index;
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
              if (field.Type == TType.List)
              {
                Schedule_index = new List<sbyte>();
                {
                  TList _list5 = iprot.ReadListBegin();
                  for (int _i6 = 0; _i6 < _list5.Count; ++_i6)
                  {
                    sbyte _elem7;
                    _elem7 = iprot.ReadByte();
                    Schedule_index.Add(_elem7);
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
        oprot.WriteStructBegin(new TStruct("access_schedule_retrieve_args"));
        if (Schedule_index != null && __isset.schedule_index)
        {
          oprot.WriteFieldBegin(new TField("Schedule_index", TType.List, 1));
          oprot.WriteListBegin(new TList(TType.Byte, Schedule_index.Count));
          foreach (sbyte _iter8 in Schedule_index)
          {
            oprot.WriteByte(_iter8);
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

  public partial class access_schedule_retrieve_result : TBase
  {
    private List<Access_schedule> _success;

    public List<Access_schedule> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_schedule_index _invalid_schedule_index_ex;

    public Invalid_schedule_index Invalid_schedule_index_ex
    {
      get { return _invalid_schedule_index_ex; }
      set { __isset.invalid_schedule_index_ex = true; this._invalid_schedule_index_ex = value; }
    }

    private Config_inexistent_parameter_error _inexistant_param_xcept;

    public Config_inexistent_parameter_error Inexistant_param_xcept
    {
      get { return _inexistant_param_xcept; }
      set { __isset.inexistant_param_xcept = true; this._inexistant_param_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_schedule_index_ex;
      public bool inexistant_param_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.List)
              {
                Success = new List<Access_schedule>();
                {
                  TList _list9 = iprot.ReadListBegin();
                  for (int _i10 = 0; _i10 < _list9.Count; ++_i10)
                  {
                    Access_schedule _elem11;
                    _elem11 = new Access_schedule();
                    _elem11.Read(iprot);
                    Success.Add(_elem11);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_schedule_index_ex = new Invalid_schedule_index();
                Invalid_schedule_index_ex.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Inexistant_param_xcept = new Config_inexistent_parameter_error();
                Inexistant_param_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("access_schedule_retrieve_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.List, 0));
            oprot.WriteListBegin(new TList(TType.Struct, Success.Count));
            foreach (Access_schedule _iter12 in Success)
            {
              _iter12.Write(oprot);
            }
            oprot.WriteListEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_schedule_index_ex)
        {
          if (Invalid_schedule_index_ex != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_schedule_index_ex", TType.Struct, 1));
            Invalid_schedule_index_ex.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.inexistant_param_xcept)
        {
          if (Inexistant_param_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Inexistant_param_xcept", TType.Struct, 2));
            Inexistant_param_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class access_schedule_store_args : TBase
  {
    private List<Access_schedule> _schedule_data;

    public List<Access_schedule> Schedule_data
    {
      get { return _schedule_data; }
      set { __isset.schedule_data = true; this._schedule_data = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool schedule_data;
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
              if (field.Type == TType.List)
              {
                Schedule_data = new List<Access_schedule>();
                {
                  TList _list13 = iprot.ReadListBegin();
                  for (int _i14 = 0; _i14 < _list13.Count; ++_i14)
                  {
                    Access_schedule _elem15;
                    _elem15 = new Access_schedule();
                    _elem15.Read(iprot);
                    Schedule_data.Add(_elem15);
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
        oprot.WriteStructBegin(new TStruct("access_schedule_store_args"));
        if (Schedule_data != null && __isset.schedule_data)
        {
          oprot.WriteFieldBegin(new TField("Schedule_data", TType.List, 1));
          oprot.WriteListBegin(new TList(TType.Struct, Schedule_data.Count));
          foreach (Access_schedule _iter16 in Schedule_data)
          {
            _iter16.Write(oprot);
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

  public partial class access_schedule_store_result : TBase
  {
    private Invalid_schedule_index _invalid_schedule_index_ex;

    public Invalid_schedule_index Invalid_schedule_index_ex
    {
      get { return _invalid_schedule_index_ex; }
      set { __isset.invalid_schedule_index_ex = true; this._invalid_schedule_index_ex = value; }
    }

    private Config_inexistent_parameter_error _inexistant_param_xcept;

    public Config_inexistent_parameter_error Inexistant_param_xcept
    {
      get { return _inexistant_param_xcept; }
      set { __isset.inexistant_param_xcept = true; this._inexistant_param_xcept = value; }
    }

    private Config_invalid_value_error _invalid_value_xcept;

    public Config_invalid_value_error Invalid_value_xcept
    {
      get { return _invalid_value_xcept; }
      set { __isset.invalid_value_xcept = true; this._invalid_value_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_schedule_index_ex;
      public bool inexistant_param_xcept;
      public bool invalid_value_xcept;
      public bool generic_xcept;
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
                Invalid_schedule_index_ex = new Invalid_schedule_index();
                Invalid_schedule_index_ex.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Inexistant_param_xcept = new Config_inexistent_parameter_error();
                Inexistant_param_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Invalid_value_xcept = new Config_invalid_value_error();
                Invalid_value_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("access_schedule_store_result"));
        if (__isset.invalid_schedule_index_ex)
        {
          if (Invalid_schedule_index_ex != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_schedule_index_ex", TType.Struct, 1));
            Invalid_schedule_index_ex.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.inexistant_param_xcept)
        {
          if (Inexistant_param_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Inexistant_param_xcept", TType.Struct, 2));
            Inexistant_param_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_value_xcept)
        {
          if (Invalid_value_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_value_xcept", TType.Struct, 3));
            Invalid_value_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 4));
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

  }

  public partial class authorized_IP_add_args : TBase
  {
    private string _str_ip;

    public string Str_ip
    {
      get { return _str_ip; }
      set { __isset.str_ip = true; this._str_ip = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool str_ip;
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
                Str_ip = iprot.ReadString();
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
        oprot.WriteStructBegin(new TStruct("authorized_IP_add_args"));
        if (Str_ip != null && __isset.str_ip)
        {
          oprot.WriteFieldBegin(new TField("Str_ip", TType.String, 1));
          oprot.WriteString(Str_ip);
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

  public partial class authorized_IP_add_result : TBase
  {
    private DB_full_error _DB_full_xcept;

    public DB_full_error DB_full_xcept
    {
      get { return _DB_full_xcept; }
      set { __isset.DB_full_xcept = true; this._DB_full_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool DB_full_xcept;
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                DB_full_xcept = new DB_full_error();
                DB_full_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("authorized_IP_add_result"));
        if (__isset.DB_full_xcept)
        {
          if (DB_full_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("DB_full_xcept", TType.Struct, 1));
            DB_full_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 2));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class authorized_IP_add_range_args : TBase
  {
    private string _str_start_ip;

    public string Str_start_ip
    {
      get { return _str_start_ip; }
      set { __isset.str_start_ip = true; this._str_start_ip = value; }
    }

    private string _str_end_ip;

    public string Str_end_ip
    {
      get { return _str_end_ip; }
      set { __isset.str_end_ip = true; this._str_end_ip = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool str_start_ip;
      public bool str_end_ip;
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
                Str_start_ip = iprot.ReadString();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.String)
              {
                Str_end_ip = iprot.ReadString();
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
        oprot.WriteStructBegin(new TStruct("authorized_IP_add_range_args"));
        if (Str_start_ip != null && __isset.str_start_ip)
        {
          oprot.WriteFieldBegin(new TField("Str_start_ip", TType.String, 1));
          oprot.WriteString(Str_start_ip);
          oprot.WriteFieldEnd();
        }
        if (Str_end_ip != null && __isset.str_end_ip)
        {
          oprot.WriteFieldBegin(new TField("Str_end_ip", TType.String, 2));
          oprot.WriteString(Str_end_ip);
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

  public partial class authorized_IP_add_range_result : TBase
  {
    private DB_full_error _DB_full_xcept;

    public DB_full_error DB_full_xcept
    {
      get { return _DB_full_xcept; }
      set { __isset.DB_full_xcept = true; this._DB_full_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool DB_full_xcept;
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                DB_full_xcept = new DB_full_error();
                DB_full_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("authorized_IP_add_range_result"));
        if (__isset.DB_full_xcept)
        {
          if (DB_full_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("DB_full_xcept", TType.Struct, 1));
            DB_full_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 2));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class authorized_IP_delete_args : TBase
  {
    private string _str_ip;

    public string Str_ip
    {
      get { return _str_ip; }
      set { __isset.str_ip = true; this._str_ip = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool str_ip;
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
                Str_ip = iprot.ReadString();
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
        oprot.WriteStructBegin(new TStruct("authorized_IP_delete_args"));
        if (Str_ip != null && __isset.str_ip)
        {
          oprot.WriteFieldBegin(new TField("Str_ip", TType.String, 1));
          oprot.WriteString(Str_ip);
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

  public partial class authorized_IP_delete_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("authorized_IP_delete_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class authorized_IP_delete_range_args : TBase
  {
    private string _str_start_ip;

    public string Str_start_ip
    {
      get { return _str_start_ip; }
      set { __isset.str_start_ip = true; this._str_start_ip = value; }
    }

    private string _str_end_ip;

    public string Str_end_ip
    {
      get { return _str_end_ip; }
      set { __isset.str_end_ip = true; this._str_end_ip = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool str_start_ip;
      public bool str_end_ip;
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
                Str_start_ip = iprot.ReadString();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.String)
              {
                Str_end_ip = iprot.ReadString();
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
        oprot.WriteStructBegin(new TStruct("authorized_IP_delete_range_args"));
        if (Str_start_ip != null && __isset.str_start_ip)
        {
          oprot.WriteFieldBegin(new TField("Str_start_ip", TType.String, 1));
          oprot.WriteString(Str_start_ip);
          oprot.WriteFieldEnd();
        }
        if (Str_end_ip != null && __isset.str_end_ip)
        {
          oprot.WriteFieldBegin(new TField("Str_end_ip", TType.String, 2));
          oprot.WriteString(Str_end_ip);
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

  public partial class authorized_IP_delete_range_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("authorized_IP_delete_range_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class authorized_IP_get_list_args : TBase
  {
    private IP_protocol_type _ip_protocol_type;

    public IP_protocol_type Ip_protocol_type
    {
      get { return _ip_protocol_type; }
      set { __isset.ip_protocol_type = true; this._ip_protocol_type = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool ip_protocol_type;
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
                Ip_protocol_type = (IP_protocol_type)iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("authorized_IP_get_list_args"));
        if (__isset.ip_protocol_type)
        {
          oprot.WriteFieldBegin(new TField("Ip_protocol_type", TType.I32, 1));
          oprot.WriteI32((int)Ip_protocol_type);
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

  public partial class authorized_IP_get_list_result : TBase
  {
    private System.Collections.Generic.List<string> _success;

    public System.Collections.Generic.List<string> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.List)
              {
                Success = new List<string>();
                {
                  TList _list17 = iprot.ReadListBegin();
                  for (int _i18 = 0; _i18 < _list17.Count; ++_i18)
                  {
                    string _elem19;
                    _elem19 = iprot.ReadString();
                    Success.Add(_elem19);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("authorized_IP_get_list_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.List, 0));
            oprot.WriteListBegin(new TList(TType.String, Success.Count));
            foreach (string _iter20 in Success)
            {
              oprot.WriteString(_iter20);
            }
            oprot.WriteListEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class authorized_IP_get_range_list_args : TBase
  {
    private IP_protocol_type _ip_protocol_type;

    public IP_protocol_type Ip_protocol_type
    {
      get { return _ip_protocol_type; }
      set { __isset.ip_protocol_type = true; this._ip_protocol_type = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool ip_protocol_type;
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
                Ip_protocol_type = (IP_protocol_type)iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("authorized_IP_get_range_list_args"));
        if (__isset.ip_protocol_type)
        {
          oprot.WriteFieldBegin(new TField("Ip_protocol_type", TType.I32, 1));
          oprot.WriteI32((int)Ip_protocol_type);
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

  public partial class authorized_IP_get_range_list_result : TBase
  {
    private System.Collections.Generic.List<string> _success;

    public System.Collections.Generic.List<string> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.List)
              {
                Success = new List<string>();
                {
                  TList _list21 = iprot.ReadListBegin();
                  for (int _i22 = 0; _i22 < _list21.Count; ++_i22)
                  {
                    string _elem23;
                    _elem23 = iprot.ReadString();
                    Success.Add(_elem23);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("authorized_IP_get_range_list_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.List, 0));
            oprot.WriteListBegin(new TList(TType.String, Success.Count));
            foreach (string _iter24 in Success)
            {
              oprot.WriteString(_iter24);
            }
            oprot.WriteListEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class bioface_authenticate_db_result
  {
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool inexistant_user_xcept;
      public bool DB_empty_xcept;
      public bool timeout_xcept;
      public bool invalid_argument_xcept;
      public bool cancelled_xcept;
      public bool generic_xcept;
    }

  }

  public partial class bioface_authenticate_ref_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    private sbyte _threshold;

    public sbyte Threshold
    {
      get { return _threshold; }
      set { __isset.threshold = true; this._threshold = value; }
    }

    private List<User_templates> _ref_template_list;

    public List<User_templates> Ref_template_list
    {
      get { return _ref_template_list; }
      set { __isset.ref_template_list = true; this._ref_template_list = value; }
    }

    private Bio_control_optional_param _optional_param;

    public Bio_control_optional_param Optional_param
    {
      get { return _optional_param; }
      set { __isset.optional_param = true; this._optional_param = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
      public bool threshold;
      public bool ref_template_list;
      public bool optional_param;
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
                Timeout_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Byte)
              {
                Threshold = iprot.ReadByte();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.List)
              {
                Ref_template_list = new List<User_templates>();
                {
                  TList _list25 = iprot.ReadListBegin();
                  for (int _i26 = 0; _i26 < _list25.Count; ++_i26)
                  {
                    User_templates _elem27;
                    _elem27 = new User_templates();
                    _elem27.Read(iprot);
                    Ref_template_list.Add(_elem27);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Optional_param = new Bio_control_optional_param();
                Optional_param.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("bioface_authenticate_ref_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (__isset.threshold)
        {
          oprot.WriteFieldBegin(new TField("Threshold", TType.Byte, 2));
          oprot.WriteByte(Threshold);
          oprot.WriteFieldEnd();
        }
        if (Ref_template_list != null && __isset.ref_template_list)
        {
          oprot.WriteFieldBegin(new TField("Ref_template_list", TType.List, 3));
          oprot.WriteListBegin(new TList(TType.Struct, Ref_template_list.Count));
          foreach (User_templates _iter28 in Ref_template_list)
          {
            _iter28.Write(oprot);
          }
          oprot.WriteListEnd();
          oprot.WriteFieldEnd();
        }
        if (Optional_param != null && __isset.optional_param)
        {
          oprot.WriteFieldBegin(new TField("Optional_param", TType.Struct, 4));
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

  }

  public partial class bioface_authenticate_ref_result
  {
    private Bio_control_operation_reply _success;

    public Bio_control_operation_reply Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Unsupported_format_error _unsupported_format_xcept;

    public Unsupported_format_error Unsupported_format_xcept
    {
      get { return _unsupported_format_xcept; }
      set { __isset.unsupported_format_xcept = true; this._unsupported_format_xcept = value; }
    }

    private Incompatible_ref_error _incomptible_ref_xcept;

    public Incompatible_ref_error Incomptible_ref_xcept
    {
      get { return _incomptible_ref_xcept; }
      set { __isset.incomptible_ref_xcept = true; this._incomptible_ref_xcept = value; }
    }

    private Timeout_error _timeout_xcept;

    public Timeout_error Timeout_xcept
    {
      get { return _timeout_xcept; }
      set { __isset.timeout_xcept = true; this._timeout_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Cancelled_error _cancelled_xcept;

    public Cancelled_error Cancelled_xcept
    {
      get { return _cancelled_xcept; }
      set { __isset.cancelled_xcept = true; this._cancelled_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;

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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Bio_control_operation_reply();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Unsupported_format_xcept = new Unsupported_format_error();
                Unsupported_format_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Incomptible_ref_xcept = new Incompatible_ref_error();
                Incomptible_ref_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Timeout_xcept = new Timeout_error();
                Timeout_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 5:
              if (field.Type == TType.Struct)
              {
                Cancelled_xcept = new Cancelled_error();
                Cancelled_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 6:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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

  }

  public partial class bioface_enroll_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    private Enrollment_type _enrollment_type;

    public Enrollment_type Enrollment_type
    {
      get { return _enrollment_type; }
      set { __isset.enrollment_type = true; this._enrollment_type = value; }
    }

    private string _user_id_UTF8;

    public string User_id_UTF8
    {
      get { return _user_id_UTF8; }
      set { __isset.user_id_UTF8 = true; this._user_id_UTF8 = value; }
    }

    private User_DB_record _user_fields;

    public User_DB_record User_fields
    {
      get { return _user_fields; }
      set { __isset.user_fields = true; this._user_fields = value; }
    }

    private Bio_enroll_optional_param _optional_param;

    public Bio_enroll_optional_param Optional_param
    {
      get { return _optional_param; }
      set { __isset.optional_param = true; this._optional_param = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
      public bool enrollment_type;
      public bool user_id_UTF8;
      public bool user_fields;
      public bool optional_param;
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
                Timeout_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.I32)
              {
                Enrollment_type = (Enrollment_type)iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.String)
              {
                User_id_UTF8 = iprot.ReadString();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                User_fields = new User_DB_record();
                User_fields.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 5:
              if (field.Type == TType.Struct)
              {
                Optional_param = new Bio_enroll_optional_param();
                Optional_param.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("bioface_enroll_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (__isset.enrollment_type)
        {
          oprot.WriteFieldBegin(new TField("Enrollment_type", TType.I32, 2));
          oprot.WriteI32((int)Enrollment_type);
          oprot.WriteFieldEnd();
        }
        if (User_id_UTF8 != null && __isset.user_id_UTF8)
        {
          oprot.WriteFieldBegin(new TField("User_id_UTF8", TType.String, 3));
          oprot.WriteString(User_id_UTF8);
          oprot.WriteFieldEnd();
        }
        if (User_fields != null && __isset.user_fields)
        {
          oprot.WriteFieldBegin(new TField("User_fields", TType.Struct, 4));
          User_fields.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (Optional_param != null && __isset.optional_param)
        {
          oprot.WriteFieldBegin(new TField("Optional_param", TType.Struct, 5));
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

  }

  public partial class bioface_enroll_result : TBase
  {
    private Bio_enroll_operation_reply _success;

    public Bio_enroll_operation_reply Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Incompatible_ref_error _incompatbile_ref_xcept;

    public Incompatible_ref_error Incompatbile_ref_xcept
    {
      get { return _incompatbile_ref_xcept; }
      set { __isset.incompatbile_ref_xcept = true; this._incompatbile_ref_xcept = value; }
    }

    private Timeout_error _timeout_xcept;

    public Timeout_error Timeout_xcept
    {
      get { return _timeout_xcept; }
      set { __isset.timeout_xcept = true; this._timeout_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Cancelled_error _cancelled_xcept;

    public Cancelled_error Cancelled_xcept
    {
      get { return _cancelled_xcept; }
      set { __isset.cancelled_xcept = true; this._cancelled_xcept = value; }
    }

    private DB_duplicate_record_error _duplicate_record_xcept;

    public DB_duplicate_record_error Duplicate_record_xcept
    {
      get { return _duplicate_record_xcept; }
      set { __isset.duplicate_record_xcept = true; this._duplicate_record_xcept = value; }
    }

    private DB_full_error _DB_full_xcept;

    public DB_full_error DB_full_xcept
    {
      get { return _DB_full_xcept; }
      set { __isset.DB_full_xcept = true; this._DB_full_xcept = value; }
    }

    private User_DB_unavailable_field _unavailable_field_xcept;

    public User_DB_unavailable_field Unavailable_field_xcept
    {
      get { return _unavailable_field_xcept; }
      set { __isset.unavailable_field_xcept = true; this._unavailable_field_xcept = value; }
    }

    private Unsupported_format_error _unsupported_format_xcept;

    public Unsupported_format_error Unsupported_format_xcept
    {
      get { return _unsupported_format_xcept; }
      set { __isset.unsupported_format_xcept = true; this._unsupported_format_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool incompatbile_ref_xcept;
      public bool timeout_xcept;
      public bool invalid_argument_xcept;
      public bool cancelled_xcept;
      public bool duplicate_record_xcept;
      public bool DB_full_xcept;
      public bool unavailable_field_xcept;
      public bool unsupported_format_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Bio_enroll_operation_reply();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Incompatbile_ref_xcept = new Incompatible_ref_error();
                Incompatbile_ref_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Timeout_xcept = new Timeout_error();
                Timeout_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Cancelled_xcept = new Cancelled_error();
                Cancelled_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 5:
              if (field.Type == TType.Struct)
              {
                Duplicate_record_xcept = new DB_duplicate_record_error();
                Duplicate_record_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 6:
              if (field.Type == TType.Struct)
              {
                DB_full_xcept = new DB_full_error();
                DB_full_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 7:
              if (field.Type == TType.Struct)
              {
                Unavailable_field_xcept = new User_DB_unavailable_field();
                Unavailable_field_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 8:
              if (field.Type == TType.Struct)
              {
                Unsupported_format_xcept = new Unsupported_format_error();
                Unsupported_format_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 9:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("bioface_enroll_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.incompatbile_ref_xcept)
        {
          if (Incompatbile_ref_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Incompatbile_ref_xcept", TType.Struct, 1));
            Incompatbile_ref_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.timeout_xcept)
        {
          if (Timeout_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Timeout_xcept", TType.Struct, 2));
            Timeout_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 3));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.cancelled_xcept)
        {
          if (Cancelled_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Cancelled_xcept", TType.Struct, 4));
            Cancelled_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.duplicate_record_xcept)
        {
          if (Duplicate_record_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Duplicate_record_xcept", TType.Struct, 5));
            Duplicate_record_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.DB_full_xcept)
        {
          if (DB_full_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("DB_full_xcept", TType.Struct, 6));
            DB_full_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.unavailable_field_xcept)
        {
          if (Unavailable_field_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Unavailable_field_xcept", TType.Struct, 7));
            Unavailable_field_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.unsupported_format_xcept)
        {
          if (Unsupported_format_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Unsupported_format_xcept", TType.Struct, 8));
            Unsupported_format_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 9));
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

  }

  public partial class biofinger_authenticate_ref_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    private sbyte _threshold;

    public sbyte Threshold
    {
      get { return _threshold; }
      set { __isset.threshold = true; this._threshold = value; }
    }

    private List<User_templates> _ref_template_list;

    public List<User_templates> Ref_template_list
    {
      get { return _ref_template_list; }
      set { __isset.ref_template_list = true; this._ref_template_list = value; }
    }

    private bool _enable_intermediate_replies;

    public bool Enable_intermediate_replies
    {
      get { return _enable_intermediate_replies; }
      set { __isset.enable_intermediate_replies = true; this._enable_intermediate_replies = value; }
    }

    private Bio_control_optional_param _optional_param;

    public Bio_control_optional_param Optional_param
    {
      get { return _optional_param; }
      set { __isset.optional_param = true; this._optional_param = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
      public bool threshold;
      public bool ref_template_list;
      public bool enable_intermediate_replies;
      public bool optional_param;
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
                Timeout_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Byte)
              {
                Threshold = iprot.ReadByte();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.List)
              {
                Ref_template_list = new List<User_templates>();
                {
                  TList _list29 = iprot.ReadListBegin();
                  for (int _i30 = 0; _i30 < _list29.Count; ++_i30)
                  {
                    User_templates _elem31;
                    _elem31 = new User_templates();
                    _elem31.Read(iprot);
                    Ref_template_list.Add(_elem31);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Bool)
              {
                Enable_intermediate_replies = iprot.ReadBool();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 5:
              if (field.Type == TType.Struct)
              {
                Optional_param = new Bio_control_optional_param();
                Optional_param.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("biofinger_authenticate_ref_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (__isset.threshold)
        {
          oprot.WriteFieldBegin(new TField("Threshold", TType.Byte, 2));
          oprot.WriteByte(Threshold);
          oprot.WriteFieldEnd();
        }
        if (Ref_template_list != null && __isset.ref_template_list)
        {
          oprot.WriteFieldBegin(new TField("Ref_template_list", TType.List, 3));
          oprot.WriteListBegin(new TList(TType.Struct, Ref_template_list.Count));
          foreach (User_templates _iter32 in Ref_template_list)
          {
            _iter32.Write(oprot);
          }
          oprot.WriteListEnd();
          oprot.WriteFieldEnd();
        }
        if (__isset.enable_intermediate_replies)
        {
          oprot.WriteFieldBegin(new TField("Enable_intermediate_replies", TType.Bool, 4));
          oprot.WriteBool(Enable_intermediate_replies);
          oprot.WriteFieldEnd();
        }
        if (Optional_param != null && __isset.optional_param)
        {
          oprot.WriteFieldBegin(new TField("Optional_param", TType.Struct, 5));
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

  }

  public partial class biofinger_authenticate_ref_result : TBase
  {
    private Bio_control_operation_reply _success;

    public Bio_control_operation_reply Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Unsupported_format_error _unsupported_format_xcept;

    public Unsupported_format_error Unsupported_format_xcept
    {
      get { return _unsupported_format_xcept; }
      set { __isset.unsupported_format_xcept = true; this._unsupported_format_xcept = value; }
    }

    private Incompatible_ref_error _incomptible_ref_xcept;

    public Incompatible_ref_error Incomptible_ref_xcept
    {
      get { return _incomptible_ref_xcept; }
      set { __isset.incomptible_ref_xcept = true; this._incomptible_ref_xcept = value; }
    }

    private Timeout_error _timeout_xcept;

    public Timeout_error Timeout_xcept
    {
      get { return _timeout_xcept; }
      set { __isset.timeout_xcept = true; this._timeout_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Cancelled_error _cancelled_xcept;

    public Cancelled_error Cancelled_xcept
    {
      get { return _cancelled_xcept; }
      set { __isset.cancelled_xcept = true; this._cancelled_xcept = value; }
    }

    private Misplaced_finger_error _misplaced_finger_xcept;

    public Misplaced_finger_error Misplaced_finger_xcept
    {
      get { return _misplaced_finger_xcept; }
      set { __isset.misplaced_finger_xcept = true; this._misplaced_finger_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool unsupported_format_xcept;
      public bool incomptible_ref_xcept;
      public bool timeout_xcept;
      public bool invalid_argument_xcept;
      public bool cancelled_xcept;
      public bool misplaced_finger_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Bio_control_operation_reply();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Unsupported_format_xcept = new Unsupported_format_error();
                Unsupported_format_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Incomptible_ref_xcept = new Incompatible_ref_error();
                Incomptible_ref_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Timeout_xcept = new Timeout_error();
                Timeout_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 5:
              if (field.Type == TType.Struct)
              {
                Cancelled_xcept = new Cancelled_error();
                Cancelled_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 6:
              if (field.Type == TType.Struct)
              {
                Misplaced_finger_xcept = new Misplaced_finger_error();
                Misplaced_finger_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 7:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("biofinger_authenticate_ref_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.unsupported_format_xcept)
        {
          if (Unsupported_format_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Unsupported_format_xcept", TType.Struct, 1));
            Unsupported_format_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.incomptible_ref_xcept)
        {
          if (Incomptible_ref_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Incomptible_ref_xcept", TType.Struct, 2));
            Incomptible_ref_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.timeout_xcept)
        {
          if (Timeout_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Timeout_xcept", TType.Struct, 3));
            Timeout_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 4));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.cancelled_xcept)
        {
          if (Cancelled_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Cancelled_xcept", TType.Struct, 5));
            Cancelled_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.misplaced_finger_xcept)
        {
          if (Misplaced_finger_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Misplaced_finger_xcept", TType.Struct, 6));
            Misplaced_finger_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 7));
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

  }

  public partial class biofinger_enroll_result
  {
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool incompatbile_ref_xcept;
      public bool timeout_xcept;
      public bool invalid_argument_xcept;
      public bool cancelled_xcept;
      public bool duplicate_record_xcept;
      public bool DB_full_xcept;
      public bool unavailable_field_xcept;
      public bool duplicated_finger_xcept;
      public bool generic_xcept;
      public bool sd_card_not_found_xcept;
      public bool unsupported_format_xcept;
    }

  }

  public partial class biofinger_identify_args
  {
    private sbyte _database_id;

    public sbyte Database_id
    {
      get { return _database_id; }
      set { __isset.database_id = true; this._database_id = value; }
    }

    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    private sbyte _threshold;

    public sbyte Threshold
    {
      get { return _threshold; }
      set { __isset.threshold = true; this._threshold = value; }
    }

    private bool _enable_intermediate_replies;

    public bool Enable_intermediate_replies
    {
      get { return _enable_intermediate_replies; }
      set { __isset.enable_intermediate_replies = true; this._enable_intermediate_replies = value; }
    }

    private Bio_control_optional_param _optional_param;

    public Bio_control_optional_param Optional_param
    {
      get { return _optional_param; }
      set { __isset.optional_param = true; this._optional_param = value; }
    }

    public Isset __isset;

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
                Database_id = iprot.ReadByte();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.I32)
              {
                Timeout_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Byte)
              {
                Threshold = iprot.ReadByte();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Bool)
              {
                Enable_intermediate_replies = iprot.ReadBool();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 5:
              if (field.Type == TType.Struct)
              {
                Optional_param = new Bio_control_optional_param();
                Optional_param.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("biofinger_identify_args"));
        if (__isset.database_id)
        {
          oprot.WriteFieldBegin(new TField("Database_id", TType.Byte, 1));
          oprot.WriteByte(Database_id);
          oprot.WriteFieldEnd();
        }
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 2));
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (__isset.threshold)
        {
          oprot.WriteFieldBegin(new TField("Threshold", TType.Byte, 3));
          oprot.WriteByte(Threshold);
          oprot.WriteFieldEnd();
        }
        if (__isset.enable_intermediate_replies)
        {
          oprot.WriteFieldBegin(new TField("Enable_intermediate_replies", TType.Bool, 4));
          oprot.WriteBool(Enable_intermediate_replies);
          oprot.WriteFieldEnd();
        }
        if (Optional_param != null && __isset.optional_param)
        {
          oprot.WriteFieldBegin(new TField("Optional_param", TType.Struct, 5));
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

  }

  public partial class cancel_operation_args : TBase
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
        oprot.WriteStructBegin(new TStruct("cancel_operation_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class cancel_operation_result : TBase
  {
    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool generic_xcept;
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
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("cancel_operation_result"));
        if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class cls_authenticate_user_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    private cls_authent_user_params _authent_param;

    public cls_authent_user_params Authent_param
    {
      get { return _authent_param; }
      set { __isset.authent_param = true; this._authent_param = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
      public bool authent_param;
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
                Timeout_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Authent_param = new cls_authent_user_params();
                Authent_param.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("cls_authenticate_user_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (Authent_param != null && __isset.authent_param)
        {
          oprot.WriteFieldBegin(new TField("Authent_param", TType.Struct, 2));
          Authent_param.Write(oprot);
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

  public partial class cls_authenticate_user_result : TBase
  {
    private cls_authent_user_reply _success;

    public cls_authent_user_reply Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Timeout_error _timeout_xcept;

    public Timeout_error Timeout_xcept
    {
      get { return _timeout_xcept; }
      set { __isset.timeout_xcept = true; this._timeout_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Cancelled_error _cancelled_xcept;

    public Cancelled_error Cancelled_xcept
    {
      get { return _cancelled_xcept; }
      set { __isset.cancelled_xcept = true; this._cancelled_xcept = value; }
    }

    private Misplaced_finger_error _misplaced_finger_xcept;

    public Misplaced_finger_error Misplaced_finger_xcept
    {
      get { return _misplaced_finger_xcept; }
      set { __isset.misplaced_finger_xcept = true; this._misplaced_finger_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool timeout_xcept;
      public bool invalid_argument_xcept;
      public bool cancelled_xcept;
      public bool misplaced_finger_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new cls_authent_user_reply();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Timeout_xcept = new Timeout_error();
                Timeout_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Cancelled_xcept = new Cancelled_error();
                Cancelled_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Misplaced_finger_xcept = new Misplaced_finger_error();
                Misplaced_finger_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 5:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("cls_authenticate_user_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.timeout_xcept)
        {
          if (Timeout_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Timeout_xcept", TType.Struct, 1));
            Timeout_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 2));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.cancelled_xcept)
        {
          if (Cancelled_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Cancelled_xcept", TType.Struct, 3));
            Cancelled_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.misplaced_finger_xcept)
        {
          if (Misplaced_finger_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Misplaced_finger_xcept", TType.Struct, 4));
            Misplaced_finger_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 5));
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

  }

  public partial class cls_erase_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    private Cls_cards_definition _cards;

    public Cls_cards_definition Cards
    {
      get { return _cards; }
      set { __isset.cards = true; this._cards = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
      public bool cards;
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
                Timeout_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Cards = new Cls_cards_definition();
                Cards.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("cls_erase_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (Cards != null && __isset.cards)
        {
          oprot.WriteFieldBegin(new TField("Cards", TType.Struct, 2));
          Cards.Write(oprot);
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

  public partial class cls_erase_result : TBase
  {
    private Timeout_error _ex1;

    public Timeout_error Ex1
    {
      get { return _ex1; }
      set { __isset.ex1 = true; this._ex1 = value; }
    }

    private Invalid_argument_error _ex2;

    public Invalid_argument_error Ex2
    {
      get { return _ex2; }
      set { __isset.ex2 = true; this._ex2 = value; }
    }

    private Cancelled_error _ex3;

    public Cancelled_error Ex3
    {
      get { return _ex3; }
      set { __isset.ex3 = true; this._ex3 = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool ex1;
      public bool ex2;
      public bool ex3;
      public bool generic_xcept;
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
                Ex1 = new Timeout_error();
                Ex1.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Ex2 = new Invalid_argument_error();
                Ex2.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Ex3 = new Cancelled_error();
                Ex3.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("cls_erase_result"));
        if (__isset.ex1)
        {
          if (Ex1 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex1", TType.Struct, 1));
            Ex1.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.ex2)
        {
          if (Ex2 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex2", TType.Struct, 2));
            Ex2.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.ex3)
        {
          if (Ex3 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex3", TType.Struct, 3));
            Ex3.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 4));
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

  }

  public partial class cls_get_info_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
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
                Timeout_in_sec = iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("cls_get_info_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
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

  public partial class cls_get_info_result : TBase
  {
    private Cls_info _success;

    public Cls_info Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Timeout_error _ex1;

    public Timeout_error Ex1
    {
      get { return _ex1; }
      set { __isset.ex1 = true; this._ex1 = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool ex1;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Cls_info();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Ex1 = new Timeout_error();
                Ex1.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("cls_get_info_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.ex1)
        {
          if (Ex1 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex1", TType.Struct, 1));
            Ex1.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class cls_process_special_card_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    private Cls_special_card_type _card_type;

    public Cls_special_card_type Card_type
    {
      get { return _card_type; }
      set { __isset.card_type = true; this._card_type = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
      public bool card_type;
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
                Timeout_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.I32)
              {
                Card_type = (Cls_special_card_type)iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("cls_process_special_card_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (__isset.card_type)
        {
          oprot.WriteFieldBegin(new TField("Card_type", TType.I32, 2));
          oprot.WriteI32((int)Card_type);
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

  public partial class cls_process_special_card_result : TBase
  {
    private Timeout_error _timeout_exception;

    public Timeout_error Timeout_exception
    {
      get { return _timeout_exception; }
      set { __isset.timeout_exception = true; this._timeout_exception = value; }
    }

    private Invalid_argument_error _invalid_arg_exception;

    public Invalid_argument_error Invalid_arg_exception
    {
      get { return _invalid_arg_exception; }
      set { __isset.invalid_arg_exception = true; this._invalid_arg_exception = value; }
    }

    private Invalid_card_error _invalid_card_exception;

    public Invalid_card_error Invalid_card_exception
    {
      get { return _invalid_card_exception; }
      set { __isset.invalid_card_exception = true; this._invalid_card_exception = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    private Cancelled_error _cancelled_xcept;

    public Cancelled_error Cancelled_xcept
    {
      get { return _cancelled_xcept; }
      set { __isset.cancelled_xcept = true; this._cancelled_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_exception;
      public bool invalid_arg_exception;
      public bool invalid_card_exception;
      public bool generic_xcept;
      public bool cancelled_xcept;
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
                Timeout_exception = new Timeout_error();
                Timeout_exception.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Invalid_arg_exception = new Invalid_argument_error();
                Invalid_arg_exception.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Invalid_card_exception = new Invalid_card_error();
                Invalid_card_exception.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 5:
              if (field.Type == TType.Struct)
              {
                Cancelled_xcept = new Cancelled_error();
                Cancelled_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("cls_process_special_card_result"));
        if (__isset.timeout_exception)
        {
          if (Timeout_exception != null)
          {
            oprot.WriteFieldBegin(new TField("Timeout_exception", TType.Struct, 1));
            Timeout_exception.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_arg_exception)
        {
          if (Invalid_arg_exception != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_arg_exception", TType.Struct, 2));
            Invalid_arg_exception.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_card_exception)
        {
          if (Invalid_card_exception != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_card_exception", TType.Struct, 3));
            Invalid_card_exception.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 4));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.cancelled_xcept)
        {
          if (Cancelled_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Cancelled_xcept", TType.Struct, 5));
            Cancelled_xcept.Write(oprot);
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

  }

  public partial class cls_write_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    private Cls_cards_definition _cards;

    public Cls_cards_definition Cards
    {
      get { return _cards; }
      set { __isset.cards = true; this._cards = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
      public bool cards;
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
                Timeout_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Cards = new Cls_cards_definition();
                Cards.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("cls_write_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (Cards != null && __isset.cards)
        {
          oprot.WriteFieldBegin(new TField("Cards", TType.Struct, 2));
          Cards.Write(oprot);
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

  public partial class cls_write_result : TBase
  {
    private Timeout_error _ex1;

    public Timeout_error Ex1
    {
      get { return _ex1; }
      set { __isset.ex1 = true; this._ex1 = value; }
    }

    private Invalid_argument_error _ex2;

    public Invalid_argument_error Ex2
    {
      get { return _ex2; }
      set { __isset.ex2 = true; this._ex2 = value; }
    }

    private Cancelled_error _ex3;

    public Cancelled_error Ex3
    {
      get { return _ex3; }
      set { __isset.ex3 = true; this._ex3 = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool ex1;
      public bool ex2;
      public bool ex3;
      public bool generic_xcept;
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
                Ex1 = new Timeout_error();
                Ex1.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Ex2 = new Invalid_argument_error();
                Ex2.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Ex3 = new Cancelled_error();
                Ex3.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("cls_write_result"));
        if (__isset.ex1)
        {
          if (Ex1 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex1", TType.Struct, 1));
            Ex1.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.ex2)
        {
          if (Ex2 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex2", TType.Struct, 2));
            Ex2.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.ex3)
        {
          if (Ex3 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex3", TType.Struct, 3));
            Ex3.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 4));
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

  }

  public partial class cls_write_admin_card_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    private Cls_card_type _card_type;

    public Cls_card_type Card_type
    {
      get { return _card_type; }
      set { __isset.card_type = true; this._card_type = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
      public bool card_type;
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
                Timeout_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.I32)
              {
                Card_type = (Cls_card_type)iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("cls_write_admin_card_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (__isset.card_type)
        {
          oprot.WriteFieldBegin(new TField("Card_type", TType.I32, 2));
          oprot.WriteI32((int)Card_type);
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

  public partial class cls_write_admin_card_result : TBase
  {
    private Timeout_error _ex1;

    public Timeout_error Ex1
    {
      get { return _ex1; }
      set { __isset.ex1 = true; this._ex1 = value; }
    }

    private Invalid_argument_error _ex2;

    public Invalid_argument_error Ex2
    {
      get { return _ex2; }
      set { __isset.ex2 = true; this._ex2 = value; }
    }

    private Cancelled_error _ex3;

    public Cancelled_error Ex3
    {
      get { return _ex3; }
      set { __isset.ex3 = true; this._ex3 = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool ex1;
      public bool ex2;
      public bool ex3;
      public bool generic_xcept;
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
                Ex1 = new Timeout_error();
                Ex1.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Ex2 = new Invalid_argument_error();
                Ex2.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Ex3 = new Cancelled_error();
                Ex3.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("cls_write_admin_card_result"));
        if (__isset.ex1)
        {
          if (Ex1 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex1", TType.Struct, 1));
            Ex1.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.ex2)
        {
          if (Ex2 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex2", TType.Struct, 2));
            Ex2.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.ex3)
        {
          if (Ex3 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex3", TType.Struct, 3));
            Ex3.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 4));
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

  }

  public partial class cls_write_user_card_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    private Cls_user_card _card_data;

    public Cls_user_card Card_data
    {
      get { return _card_data; }
      set { __isset.card_data = true; this._card_data = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
      public bool card_data;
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
                Timeout_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Card_data = new Cls_user_card();
                Card_data.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("cls_write_user_card_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (Card_data != null && __isset.card_data)
        {
          oprot.WriteFieldBegin(new TField("Card_data", TType.Struct, 2));
          Card_data.Write(oprot);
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

  public partial class cls_write_user_card_result : TBase
  {
    private Timeout_error _ex1;

    public Timeout_error Ex1
    {
      get { return _ex1; }
      set { __isset.ex1 = true; this._ex1 = value; }
    }

    private Invalid_argument_error _ex2;

    public Invalid_argument_error Ex2
    {
      get { return _ex2; }
      set { __isset.ex2 = true; this._ex2 = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    private Unsupported_format_error _unsupported_format_xcept;

    public Unsupported_format_error Unsupported_format_xcept
    {
      get { return _unsupported_format_xcept; }
      set { __isset.unsupported_format_xcept = true; this._unsupported_format_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool ex1;
      public bool ex2;
      public bool generic_xcept;
      public bool unsupported_format_xcept;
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
                Ex1 = new Timeout_error();
                Ex1.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Ex2 = new Invalid_argument_error();
                Ex2.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Unsupported_format_xcept = new Unsupported_format_error();
                Unsupported_format_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("cls_write_user_card_result"));
        if (__isset.ex1)
        {
          if (Ex1 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex1", TType.Struct, 1));
            Ex1.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.ex2)
        {
          if (Ex2 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex2", TType.Struct, 2));
            Ex2.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.unsupported_format_xcept)
        {
          if (Unsupported_format_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Unsupported_format_xcept", TType.Struct, 4));
            Unsupported_format_xcept.Write(oprot);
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

  }

  public partial class config_get_all_params_name_args : TBase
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
        oprot.WriteStructBegin(new TStruct("config_get_all_params_name_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class config_get_all_params_name_result : TBase
  {
    private THashSet<string> _success;

    public THashSet<string> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Set)
              {
                Success = new THashSet<string>();
                {
                  TSet _set33 = iprot.ReadSetBegin();
                  for (int _i34 = 0; _i34 < _set33.Count; ++_i34)
                  {
                    string _elem35;
                    _elem35 = iprot.ReadString();
                    Success.Add(_elem35);
                  }
                  iprot.ReadSetEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("config_get_all_params_name_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Set, 0));
            oprot.WriteSetBegin(new TSet(TType.String, Success.Count));
            foreach (string _iter36 in Success)
            {
              oprot.WriteString(_iter36);
            }
            oprot.WriteSetEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class config_get_params_args : TBase
  {
    private List<string> _param_list_UTF8;

    public List<string> Param_list_UTF8
    {
      get { return _param_list_UTF8; }
      set { __isset.param_list_UTF8 = true; this._param_list_UTF8 = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool param_list_UTF8;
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
              if (field.Type == TType.List)
              {
                Param_list_UTF8 = new List<string>();
                {
                  TList _list37 = iprot.ReadListBegin();
                  for (int _i38 = 0; _i38 < _list37.Count; ++_i38)
                  {
                    string _elem39;
                    _elem39 = iprot.ReadString();
                    Param_list_UTF8.Add(_elem39);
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
        oprot.WriteStructBegin(new TStruct("config_get_params_args"));
        if (Param_list_UTF8 != null && __isset.param_list_UTF8)
        {
          oprot.WriteFieldBegin(new TField("Param_list_UTF8", TType.List, 1));
          oprot.WriteListBegin(new TList(TType.String, Param_list_UTF8.Count));
          foreach (string _iter40 in Param_list_UTF8)
          {
            oprot.WriteString(_iter40);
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

  public partial class config_get_params_result : TBase
  {
    private List<Variant> _success;

    public List<Variant> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Config_inexistent_parameter_error _inexistant_param_xcept;

    public Config_inexistent_parameter_error Inexistant_param_xcept
    {
      get { return _inexistant_param_xcept; }
      set { __isset.inexistant_param_xcept = true; this._inexistant_param_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool inexistant_param_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.List)
              {
                Success = new List<Variant>();
                {
                  TList _list41 = iprot.ReadListBegin();
                  for (int _i42 = 0; _i42 < _list41.Count; ++_i42)
                  {
                    Variant _elem43;
                    _elem43 = new Variant();
                    _elem43.Read(iprot);
                    Success.Add(_elem43);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Inexistant_param_xcept = new Config_inexistent_parameter_error();
                Inexistant_param_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("config_get_params_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.List, 0));
            oprot.WriteListBegin(new TList(TType.Struct, Success.Count));
            foreach (Variant _iter44 in Success)
            {
              _iter44.Write(oprot);
            }
            oprot.WriteListEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.inexistant_param_xcept)
        {
          if (Inexistant_param_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Inexistant_param_xcept", TType.Struct, 1));
            Inexistant_param_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class config_get_range_args : TBase
  {
    private List<string> _param_keys;

    public List<string> Param_keys
    {
      get { return _param_keys; }
      set { __isset.param_keys = true; this._param_keys = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool param_keys;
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
              if (field.Type == TType.List)
              {
                Param_keys = new List<string>();
                {
                  TList _list45 = iprot.ReadListBegin();
                  for (int _i46 = 0; _i46 < _list45.Count; ++_i46)
                  {
                    string _elem47;
                    _elem47 = iprot.ReadString();
                    Param_keys.Add(_elem47);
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
        oprot.WriteStructBegin(new TStruct("config_get_range_args"));
        if (Param_keys != null && __isset.param_keys)
        {
          oprot.WriteFieldBegin(new TField("Param_keys", TType.List, 1));
          oprot.WriteListBegin(new TList(TType.String, Param_keys.Count));
          foreach (string _iter48 in Param_keys)
          {
            oprot.WriteString(_iter48);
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

  public partial class config_get_range_result : TBase
  {
    private Dictionary<string, Parameter_range> _success;

    public Dictionary<string, Parameter_range> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Config_inexistent_parameter_error _inexistant_param_xcept;

    public Config_inexistent_parameter_error Inexistant_param_xcept
    {
      get { return _inexistant_param_xcept; }
      set { __isset.inexistant_param_xcept = true; this._inexistant_param_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool inexistant_param_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Map)
              {
                Success = new Dictionary<string, Parameter_range>();
                {
                  TMap _map49 = iprot.ReadMapBegin();
                  for (int _i50 = 0; _i50 < _map49.Count; ++_i50)
                  {
                    string _key51;
                    Parameter_range _val52;
                    _key51 = iprot.ReadString();
                    _val52 = new Parameter_range();
                    _val52.Read(iprot);
                    Success[_key51] = _val52;
                  }
                  iprot.ReadMapEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Inexistant_param_xcept = new Config_inexistent_parameter_error();
                Inexistant_param_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("config_get_range_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Map, 0));
            oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Success.Count));
            foreach (string _iter53 in Success.Keys)
            {
              oprot.WriteString(_iter53);
              Success[_iter53].Write(oprot);
            }
            oprot.WriteMapEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.inexistant_param_xcept)
        {
          if (Inexistant_param_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Inexistant_param_xcept", TType.Struct, 1));
            Inexistant_param_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class config_get_video_phone_params_args : TBase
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
        oprot.WriteStructBegin(new TStruct("config_get_video_phone_params_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class config_get_video_phone_params_result : TBase
  {
    private List<Video_phone_params> _success;

    public List<Video_phone_params> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.List)
              {
                Success = new List<Video_phone_params>();
                {
                  TList _list54 = iprot.ReadListBegin();
                  for (int _i55 = 0; _i55 < _list54.Count; ++_i55)
                  {
                    Video_phone_params _elem56;
                    _elem56 = new Video_phone_params();
                    _elem56.Read(iprot);
                    Success.Add(_elem56);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("config_get_video_phone_params_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.List, 0));
            oprot.WriteListBegin(new TList(TType.Struct, Success.Count));
            foreach (Video_phone_params _iter57 in Success)
            {
              _iter57.Write(oprot);
            }
            oprot.WriteListEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class config_set_params_args : TBase
  {
    private Dictionary<string, Variant> _param_map;

    public Dictionary<string, Variant> Param_map
    {
      get { return _param_map; }
      set { __isset.param_map = true; this._param_map = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool param_map;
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
              if (field.Type == TType.Map)
              {
                Param_map = new Dictionary<string, Variant>();
                {
                  TMap _map58 = iprot.ReadMapBegin();
                  for (int _i59 = 0; _i59 < _map58.Count; ++_i59)
                  {
                    string _key60;
                    Variant _val61;
                    _key60 = iprot.ReadString();
                    _val61 = new Variant();
                    _val61.Read(iprot);
                    Param_map[_key60] = _val61;
                  }
                  iprot.ReadMapEnd();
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
        oprot.WriteStructBegin(new TStruct("config_set_params_args"));
        if (Param_map != null && __isset.param_map)
        {
          oprot.WriteFieldBegin(new TField("Param_map", TType.Map, 1));
          oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Param_map.Count));
          foreach (string _iter62 in Param_map.Keys)
          {
            oprot.WriteString(_iter62);
            Param_map[_iter62].Write(oprot);
          }
          oprot.WriteMapEnd();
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

  public partial class config_set_params_result : TBase
  {
    private Config_inexistent_parameter_error _inexistant_param_xcept;

    public Config_inexistent_parameter_error Inexistant_param_xcept
    {
      get { return _inexistant_param_xcept; }
      set { __isset.inexistant_param_xcept = true; this._inexistant_param_xcept = value; }
    }

    private Config_invalid_value_error _invalid_value_xcept;

    public Config_invalid_value_error Invalid_value_xcept
    {
      get { return _invalid_value_xcept; }
      set { __isset.invalid_value_xcept = true; this._invalid_value_xcept = value; }
    }

    private License_not_found _license_not_xcept;

    public License_not_found License_not_xcept
    {
      get { return _license_not_xcept; }
      set { __isset.license_not_xcept = true; this._license_not_xcept = value; }
    }

    private SD_card_not_found _sd_card_not_found_xcept;

    public SD_card_not_found Sd_card_not_found_xcept
    {
      get { return _sd_card_not_found_xcept; }
      set { __isset.sd_card_not_found_xcept = true; this._sd_card_not_found_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool inexistant_param_xcept;
      public bool invalid_value_xcept;
      public bool license_not_xcept;
      public bool sd_card_not_found_xcept;
      public bool generic_xcept;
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
                Inexistant_param_xcept = new Config_inexistent_parameter_error();
                Inexistant_param_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Invalid_value_xcept = new Config_invalid_value_error();
                Invalid_value_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                License_not_xcept = new License_not_found();
                License_not_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Sd_card_not_found_xcept = new SD_card_not_found();
                Sd_card_not_found_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 5:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("config_set_params_result"));
        if (__isset.inexistant_param_xcept)
        {
          if (Inexistant_param_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Inexistant_param_xcept", TType.Struct, 1));
            Inexistant_param_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_value_xcept)
        {
          if (Invalid_value_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_value_xcept", TType.Struct, 2));
            Invalid_value_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.license_not_xcept)
        {
          if (License_not_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("License_not_xcept", TType.Struct, 3));
            License_not_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.sd_card_not_found_xcept)
        {
          if (Sd_card_not_found_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Sd_card_not_found_xcept", TType.Struct, 4));
            Sd_card_not_found_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 5));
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

  }

  public partial class config_set_video_phone_params_args : TBase
  {
    private List<Video_phone_params> _params_video_phone;

    public List<Video_phone_params> Params_video_phone
    {
      get { return _params_video_phone; }
      set { __isset.params_video_phone = true; this._params_video_phone = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool params_video_phone;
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
              if (field.Type == TType.List)
              {
                Params_video_phone = new List<Video_phone_params>();
                {
                  TList _list63 = iprot.ReadListBegin();
                  for (int _i64 = 0; _i64 < _list63.Count; ++_i64)
                  {
                    Video_phone_params _elem65;
                    _elem65 = new Video_phone_params();
                    _elem65.Read(iprot);
                    Params_video_phone.Add(_elem65);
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
        oprot.WriteStructBegin(new TStruct("config_set_video_phone_params_args"));
        if (Params_video_phone != null && __isset.params_video_phone)
        {
          oprot.WriteFieldBegin(new TField("Params_video_phone", TType.List, 1));
          oprot.WriteListBegin(new TList(TType.Struct, Params_video_phone.Count));
          foreach (Video_phone_params _iter66 in Params_video_phone)
          {
            _iter66.Write(oprot);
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

  public partial class config_set_video_phone_params_result : TBase
  {
    private Invalid_IP_error _xcept_invalid_IP;

    public Invalid_IP_error Xcept_invalid_IP
    {
      get { return _xcept_invalid_IP; }
      set { __isset.xcept_invalid_IP = true; this._xcept_invalid_IP = value; }
    }

    private Invalid_size_error _xcept_invalid_size;

    public Invalid_size_error Xcept_invalid_size
    {
      get { return _xcept_invalid_size; }
      set { __isset.xcept_invalid_size = true; this._xcept_invalid_size = value; }
    }

    private Config_invalid_value_error _xcept_invalid_value;

    public Config_invalid_value_error Xcept_invalid_value
    {
      get { return _xcept_invalid_value; }
      set { __isset.xcept_invalid_value = true; this._xcept_invalid_value = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool xcept_invalid_IP;
      public bool xcept_invalid_size;
      public bool xcept_invalid_value;
      public bool generic_xcept;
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
                Xcept_invalid_IP = new Invalid_IP_error();
                Xcept_invalid_IP.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Xcept_invalid_size = new Invalid_size_error();
                Xcept_invalid_size.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Xcept_invalid_value = new Config_invalid_value_error();
                Xcept_invalid_value.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("config_set_video_phone_params_result"));
        if (__isset.xcept_invalid_IP)
        {
          if (Xcept_invalid_IP != null)
          {
            oprot.WriteFieldBegin(new TField("Xcept_invalid_IP", TType.Struct, 1));
            Xcept_invalid_IP.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.xcept_invalid_size)
        {
          if (Xcept_invalid_size != null)
          {
            oprot.WriteFieldBegin(new TField("Xcept_invalid_size", TType.Struct, 2));
            Xcept_invalid_size.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.xcept_invalid_value)
        {
          if (Xcept_invalid_value != null)
          {
            oprot.WriteFieldBegin(new TField("Xcept_invalid_value", TType.Struct, 3));
            Xcept_invalid_value.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 4));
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

  }

  public partial class display_text_args : TBase
  {
    private string _message_text;

    public string Message_text
    {
      get { return _message_text; }
      set { __isset.message_text = true; this._message_text = value; }
    }

    private XY_coordinates _coordinates;

    public XY_coordinates Coordinates
    {
      get { return _coordinates; }
      set { __isset.coordinates = true; this._coordinates = value; }
    }

    private int _duration_in_sec;

    public int Duration_in_sec
    {
      get { return _duration_in_sec; }
      set { __isset.duration_in_sec = true; this._duration_in_sec = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool message_text;
      public bool coordinates;
      public bool duration_in_sec;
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
                Message_text = iprot.ReadString();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Coordinates = new XY_coordinates();
                Coordinates.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.I32)
              {
                Duration_in_sec = iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("display_text_args"));
        if (Message_text != null && __isset.message_text)
        {
          oprot.WriteFieldBegin(new TField("Message_text", TType.String, 1));
          oprot.WriteString(Message_text);
          oprot.WriteFieldEnd();
        }
        if (Coordinates != null && __isset.coordinates)
        {
          oprot.WriteFieldBegin(new TField("Coordinates", TType.Struct, 2));
          Coordinates.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (__isset.duration_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Duration_in_sec", TType.I32, 3));
          oprot.WriteI32(Duration_in_sec);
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

  public partial class display_text_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("display_text_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class display_text_advanced_args : TBase
  {
    private string _message_text;

    public string Message_text
    {
      get { return _message_text; }
      set { __isset.message_text = true; this._message_text = value; }
    }

    private XY_coordinates _coordinates;

    public XY_coordinates Coordinates
    {
      get { return _coordinates; }
      set { __isset.coordinates = true; this._coordinates = value; }
    }

    private int _duration_in_sec;

    public int Duration_in_sec
    {
      get { return _duration_in_sec; }
      set { __isset.duration_in_sec = true; this._duration_in_sec = value; }
    }

    private Display_text_optional_param _display_text_optional_param;

    public Display_text_optional_param Display_text_optional_param
    {
      get { return _display_text_optional_param; }
      set { __isset.display_text_optional_param = true; this._display_text_optional_param = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool message_text;
      public bool coordinates;
      public bool duration_in_sec;
      public bool display_text_optional_param;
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
                Message_text = iprot.ReadString();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Coordinates = new XY_coordinates();
                Coordinates.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.I32)
              {
                Duration_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Display_text_optional_param = new Display_text_optional_param();
                Display_text_optional_param.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("display_text_advanced_args"));
        if (Message_text != null && __isset.message_text)
        {
          oprot.WriteFieldBegin(new TField("Message_text", TType.String, 1));
          oprot.WriteString(Message_text);
          oprot.WriteFieldEnd();
        }
        if (Coordinates != null && __isset.coordinates)
        {
          oprot.WriteFieldBegin(new TField("Coordinates", TType.Struct, 2));
          Coordinates.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (__isset.duration_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Duration_in_sec", TType.I32, 3));
          oprot.WriteI32(Duration_in_sec);
          oprot.WriteFieldEnd();
        }
        if (Display_text_optional_param != null && __isset.display_text_optional_param)
        {
          oprot.WriteFieldBegin(new TField("Display_text_optional_param", TType.Struct, 4));
          Display_text_optional_param.Write(oprot);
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

  public partial class display_text_advanced_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("display_text_advanced_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class distant_session_get_state_args : TBase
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
        oprot.WriteStructBegin(new TStruct("distant_session_get_state_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class distant_session_get_state_result : TBase
  {
    private Distant_session_state _success;

    public Distant_session_state Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.I32)
              {
                Success = (Distant_session_state)iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("distant_session_get_state_result"));
        if (__isset.success)
        {
          oprot.WriteFieldBegin(new TField("Success", TType.I32, 0));
          oprot.WriteI32((int)Success);
          oprot.WriteFieldEnd();
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class distant_session_set_state_args : TBase
  {
    private Distant_session_state _state;

    public Distant_session_state State
    {
      get { return _state; }
      set { __isset.state = true; this._state = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool state;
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
                State = (Distant_session_state)iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("distant_session_set_state_args"));
        if (__isset.state)
        {
          oprot.WriteFieldBegin(new TField("State", TType.I32, 1));
          oprot.WriteI32((int)State);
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

  public partial class distant_session_set_state_result : TBase
  {
    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool generic_xcept;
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
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("distant_session_set_state_result"));
        if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class distant_session_set_state_advanced_args : TBase
  {
    private Distant_session_state _state;

    public Distant_session_state State
    {
      get { return _state; }
      set { __isset.state = true; this._state = value; }
    }

    private Distant_session_optional_param _optional_param;

    public Distant_session_optional_param Optional_param
    {
      get { return _optional_param; }
      set { __isset.optional_param = true; this._optional_param = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool state;
      public bool optional_param;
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
                State = (Distant_session_state)iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Optional_param = new Distant_session_optional_param();
                Optional_param.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("distant_session_set_state_advanced_args"));
        if (__isset.state)
        {
          oprot.WriteFieldBegin(new TField("State", TType.I32, 1));
          oprot.WriteI32((int)State);
          oprot.WriteFieldEnd();
        }
        if (Optional_param != null && __isset.optional_param)
        {
          oprot.WriteFieldBegin(new TField("Optional_param", TType.Struct, 2));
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

  }

  public partial class distant_session_set_state_advanced_result : TBase
  {
    private Get_distant_session_state _success;

    public Get_distant_session_state Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Get_distant_session_state();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("distant_session_set_state_advanced_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class dynamic_message_get_args : TBase
  {
    private Thrift.Collections.THashSet<string> _user_IDs_UTF8;

    public Thrift.Collections.THashSet<string> User_IDs_UTF8
    {
      get { return _user_IDs_UTF8; }
      set { __isset.user_IDs_UTF8 = true; this._user_IDs_UTF8 = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool user_IDs_UTF8;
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
              if (field.Type == TType.Set)
              {
                User_IDs_UTF8 = new THashSet<string>();
                {
                  TSet _set67 = iprot.ReadSetBegin();
                  for (int _i68 = 0; _i68 < _set67.Count; ++_i68)
                  {
                    string _elem69;
                    _elem69 = iprot.ReadString();
                    User_IDs_UTF8.Add(_elem69);
                  }
                  iprot.ReadSetEnd();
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
        oprot.WriteStructBegin(new TStruct("dynamic_message_get_args"));
        if (User_IDs_UTF8 != null && __isset.user_IDs_UTF8)
        {
          oprot.WriteFieldBegin(new TField("User_IDs_UTF8", TType.Set, 1));
          oprot.WriteSetBegin(new TSet(TType.String, User_IDs_UTF8.Count));
          foreach (string _iter70 in User_IDs_UTF8)
          {
            oprot.WriteString(_iter70);
          }
          oprot.WriteSetEnd();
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

  public partial class dynamic_message_get_result : TBase
  {
    private Dictionary<string, Dynamic_msg_DB_record> _success;

    public Dictionary<string, Dynamic_msg_DB_record> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private SD_card_not_found _sd_card_not_found_xcept;

    public SD_card_not_found Sd_card_not_found_xcept
    {
      get { return _sd_card_not_found_xcept; }
      set { __isset.sd_card_not_found_xcept = true; this._sd_card_not_found_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_argument_xcept;
      public bool sd_card_not_found_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Map)
              {
                Success = new Dictionary<string, Dynamic_msg_DB_record>();
                {
                  TMap _map71 = iprot.ReadMapBegin();
                  for (int _i72 = 0; _i72 < _map71.Count; ++_i72)
                  {
                    string _key73;
                    Dynamic_msg_DB_record _val74;
                    _key73 = iprot.ReadString();
                    _val74 = new Dynamic_msg_DB_record();
                    _val74.Read(iprot);
                    Success[_key73] = _val74;
                  }
                  iprot.ReadMapEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Sd_card_not_found_xcept = new SD_card_not_found();
                Sd_card_not_found_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("dynamic_message_get_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Map, 0));
            oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Success.Count));
            foreach (string _iter75 in Success.Keys)
            {
              oprot.WriteString(_iter75);
              Success[_iter75].Write(oprot);
            }
            oprot.WriteMapEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.sd_card_not_found_xcept)
        {
          if (Sd_card_not_found_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Sd_card_not_found_xcept", TType.Struct, 2));
            Sd_card_not_found_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class dynamic_message_get_user_IDs_args : TBase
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
        oprot.WriteStructBegin(new TStruct("dynamic_message_get_user_IDs_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class dynamic_message_get_user_IDs_result : TBase
  {
    private THashSet<string> _success;

    public THashSet<string> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private SD_card_not_found _sd_card_not_found_xcept;

    public SD_card_not_found Sd_card_not_found_xcept
    {
      get { return _sd_card_not_found_xcept; }
      set { __isset.sd_card_not_found_xcept = true; this._sd_card_not_found_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool sd_card_not_found_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Set)
              {
                Success = new THashSet<string>();
                {
                  TSet _set76 = iprot.ReadSetBegin();
                  for (int _i77 = 0; _i77 < _set76.Count; ++_i77)
                  {
                    string _elem78;
                    _elem78 = iprot.ReadString();
                    Success.Add(_elem78);
                  }
                  iprot.ReadSetEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Sd_card_not_found_xcept = new SD_card_not_found();
                Sd_card_not_found_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("dynamic_message_get_user_IDs_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Set, 0));
            oprot.WriteSetBegin(new TSet(TType.String, Success.Count));
            foreach (string _iter79 in Success)
            {
              oprot.WriteString(_iter79);
            }
            oprot.WriteSetEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.sd_card_not_found_xcept)
        {
          if (Sd_card_not_found_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Sd_card_not_found_xcept", TType.Struct, 1));
            Sd_card_not_found_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class dynamic_message_reset_args : TBase
  {
    private THashSet<string> _user_IDs_UTF8;

    public THashSet<string> User_IDs_UTF8
    {
      get { return _user_IDs_UTF8; }
      set { __isset.user_IDs_UTF8 = true; this._user_IDs_UTF8 = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool user_IDs_UTF8;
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
              if (field.Type == TType.Set)
              {
                User_IDs_UTF8 = new THashSet<string>();
                {
                  TSet _set80 = iprot.ReadSetBegin();
                  for (int _i81 = 0; _i81 < _set80.Count; ++_i81)
                  {
                    string _elem82;
                    _elem82 = iprot.ReadString();
                    User_IDs_UTF8.Add(_elem82);
                  }
                  iprot.ReadSetEnd();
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
        oprot.WriteStructBegin(new TStruct("dynamic_message_reset_args"));
        if (User_IDs_UTF8 != null && __isset.user_IDs_UTF8)
        {
          oprot.WriteFieldBegin(new TField("User_IDs_UTF8", TType.Set, 1));
          oprot.WriteSetBegin(new TSet(TType.String, User_IDs_UTF8.Count));
          foreach (string _iter83 in User_IDs_UTF8)
          {
            oprot.WriteString(_iter83);
          }
          oprot.WriteSetEnd();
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

  public partial class dynamic_message_reset_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private SD_card_not_found _sd_card_not_found_xcept;

    public SD_card_not_found Sd_card_not_found_xcept
    {
      get { return _sd_card_not_found_xcept; }
      set { __isset.sd_card_not_found_xcept = true; this._sd_card_not_found_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool sd_card_not_found_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Sd_card_not_found_xcept = new SD_card_not_found();
                Sd_card_not_found_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("dynamic_message_reset_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.sd_card_not_found_xcept)
        {
          if (Sd_card_not_found_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Sd_card_not_found_xcept", TType.Struct, 2));
            Sd_card_not_found_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class dynamic_message_set_args : TBase
  {
    private Dictionary<string,Dynamic_msg_DB_record> _dm_list;

    public Dictionary<string,Dynamic_msg_DB_record> Dm_list
    {
      get { return _dm_list; }
      set { __isset.dm_list = true; this._dm_list = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool dm_list;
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
              if (field.Type == TType.Map)
              {
                Dm_list = new Dictionary<string,Dynamic_msg_DB_record>();
                {
                  TMap _map84 = iprot.ReadMapBegin();
                  for (int _i85 = 0; _i85 < _map84.Count; ++_i85)
                  {
                    string _key86;
                    Dynamic_msg_DB_record _val87;
                    _key86 = iprot.ReadString();
                    _val87 = new Dynamic_msg_DB_record();
                    _val87.Read(iprot);
                    Dm_list[_key86] = _val87;
                  }
                  iprot.ReadMapEnd();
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
        oprot.WriteStructBegin(new TStruct("dynamic_message_set_args"));
        if (Dm_list != null && __isset.dm_list)
        {
          oprot.WriteFieldBegin(new TField("Dm_list", TType.Map, 1));
          oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Dm_list.Count));
          foreach (string _iter88 in Dm_list.Keys)
          {
            oprot.WriteString(_iter88);
            Dm_list[_iter88].Write(oprot);
          }
          oprot.WriteMapEnd();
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

  public partial class dynamic_message_set_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private SD_card_not_found _sd_card_not_found_xcept;

    public SD_card_not_found Sd_card_not_found_xcept
    {
      get { return _sd_card_not_found_xcept; }
      set { __isset.sd_card_not_found_xcept = true; this._sd_card_not_found_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool sd_card_not_found_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Sd_card_not_found_xcept = new SD_card_not_found();
                Sd_card_not_found_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("dynamic_message_set_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.sd_card_not_found_xcept)
        {
          if (Sd_card_not_found_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Sd_card_not_found_xcept", TType.Struct, 2));
            Sd_card_not_found_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class events_get_config_args : TBase
  {
    private THashSet<Transaction_log_action_code> _event_IDs;

    public THashSet<Transaction_log_action_code> Event_IDs
    {
      get { return _event_IDs; }
      set { __isset.event_IDs = true; this._event_IDs = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool event_IDs;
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
              if (field.Type == TType.Set)
              {
                Event_IDs = new THashSet<Transaction_log_action_code>();
                {
                  TSet _set89 = iprot.ReadSetBegin();
                  for (int _i90 = 0; _i90 < _set89.Count; ++_i90)
                  {
                    Transaction_log_action_code _elem91;
                    _elem91 = (Transaction_log_action_code)iprot.ReadI32();
                    Event_IDs.Add(_elem91);
                  }
                  iprot.ReadSetEnd();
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
        oprot.WriteStructBegin(new TStruct("events_get_config_args"));
        if (Event_IDs != null && __isset.event_IDs)
        {
          oprot.WriteFieldBegin(new TField("Event_IDs", TType.Set, 1));
          oprot.WriteSetBegin(new TSet(TType.I32, Event_IDs.Count));
          foreach (Transaction_log_action_code _iter92 in Event_IDs)
          {
            oprot.WriteI32((int)_iter92);
          }
          oprot.WriteSetEnd();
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

  public partial class events_get_config_result : TBase
  {
    private Dictionary<Transaction_log_action_code, Event_config> _success;

    public Dictionary<Transaction_log_action_code, Event_config> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Map)
              {
                Success = new Dictionary<Transaction_log_action_code, Event_config>();
                {
                  TMap _map93 = iprot.ReadMapBegin();
                  for (int _i94 = 0; _i94 < _map93.Count; ++_i94)
                  {
                    Transaction_log_action_code _key95;
                    Event_config _val96;
                    _key95 = (Transaction_log_action_code)iprot.ReadI32();
                    _val96 = new Event_config();
                    _val96.Read(iprot);
                    Success[_key95] = _val96;
                  }
                  iprot.ReadMapEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("events_get_config_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Map, 0));
            oprot.WriteMapBegin(new TMap(TType.I32, TType.Struct, Success.Count));
            foreach (Transaction_log_action_code _iter97 in Success.Keys)
            {
              oprot.WriteI32((int)_iter97);
              Success[_iter97].Write(oprot);
            }
            oprot.WriteMapEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class events_set_config_args : TBase
  {
    private Dictionary<Transaction_log_action_code, Event_config> _events;

    public Dictionary<Transaction_log_action_code, Event_config> Events
    {
      get { return _events; }
      set { __isset.events = true; this._events = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool events;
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
              if (field.Type == TType.Map)
              {
                Events = new Dictionary<Transaction_log_action_code, Event_config>();
                {
                  TMap _map98 = iprot.ReadMapBegin();
                  for (int _i99 = 0; _i99 < _map98.Count; ++_i99)
                  {
                    Transaction_log_action_code _key100;
                    Event_config _val101;
                    _key100 = (Transaction_log_action_code)iprot.ReadI32();
                    _val101 = new Event_config();
                    _val101.Read(iprot);
                    Events[_key100] = _val101;
                  }
                  iprot.ReadMapEnd();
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
        oprot.WriteStructBegin(new TStruct("events_set_config_args"));
        if (Events != null && __isset.events)
        {
          oprot.WriteFieldBegin(new TField("Events", TType.Map, 1));
          oprot.WriteMapBegin(new TMap(TType.I32, TType.Struct, Events.Count));
          foreach (Transaction_log_action_code _iter102 in Events.Keys)
          {
            oprot.WriteI32((int)_iter102);
            Events[_iter102].Write(oprot);
          }
          oprot.WriteMapEnd();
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

  public partial class events_set_config_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("events_set_config_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class external_db_clear_id_args : TBase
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
        oprot.WriteStructBegin(new TStruct("external_db_clear_id_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class external_db_clear_id_result : TBase
  {
    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool generic_xcept;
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
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("external_db_clear_id_result"));
        if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class external_db_get_id_args : TBase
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
        oprot.WriteStructBegin(new TStruct("external_db_get_id_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class external_db_get_id_result : TBase
  {
    private string _success;

    public string Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.String)
              {
                Success = iprot.ReadString();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("external_db_get_id_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.String, 0));
            oprot.WriteString(Success);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class external_db_verify_user_args : TBase
  {
    private string _user_id_UTF8;

    public string User_id_UTF8
    {
      get { return _user_id_UTF8; }
      set { __isset.user_id_UTF8 = true; this._user_id_UTF8 = value; }
    }

    private User_DB_record _user_data;

    public User_DB_record User_data
    {
      get { return _user_data; }
      set { __isset.user_data = true; this._user_data = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool user_id_UTF8;
      public bool user_data;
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
                User_id_UTF8 = iprot.ReadString();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                User_data = new User_DB_record();
                User_data.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("external_db_verify_user_args"));
        if (User_id_UTF8 != null && __isset.user_id_UTF8)
        {
          oprot.WriteFieldBegin(new TField("User_id_UTF8", TType.String, 1));
          oprot.WriteString(User_id_UTF8);
          oprot.WriteFieldEnd();
        }
        if (User_data != null && __isset.user_data)
        {
          oprot.WriteFieldBegin(new TField("User_data", TType.Struct, 2));
          User_data.Write(oprot);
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

  public partial class external_db_verify_user_result : TBase
  {
    private Verify_result_code _success;

    public Verify_result_code Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    private SD_card_not_found _sd_card_not_found_xcept;

    public SD_card_not_found Sd_card_not_found_xcept
    {
      get { return _sd_card_not_found_xcept; }
      set { __isset.sd_card_not_found_xcept = true; this._sd_card_not_found_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Unsupported_format_error _unsupported_format_xcept;

    public Unsupported_format_error Unsupported_format_xcept
    {
      get { return _unsupported_format_xcept; }
      set { __isset.unsupported_format_xcept = true; this._unsupported_format_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
      public bool sd_card_not_found_xcept;
      public bool invalid_argument_xcept;
      public bool unsupported_format_xcept;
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
            case 0:
              if (field.Type == TType.I32)
              {
                Success = (Verify_result_code)iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Sd_card_not_found_xcept = new SD_card_not_found();
                Sd_card_not_found_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Unsupported_format_xcept = new Unsupported_format_error();
                Unsupported_format_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("external_db_verify_user_result"));
        if (__isset.success)
        {
          oprot.WriteFieldBegin(new TField("Success", TType.I32, 0));
          oprot.WriteI32((int)Success);
          oprot.WriteFieldEnd();
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.sd_card_not_found_xcept)
        {
          if (Sd_card_not_found_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Sd_card_not_found_xcept", TType.Struct, 2));
            Sd_card_not_found_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 3));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.unsupported_format_xcept)
        {
          if (Unsupported_format_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Unsupported_format_xcept", TType.Struct, 4));
            Unsupported_format_xcept.Write(oprot);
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

  }

  public partial class file_cancel_args : TBase
  {
    private File_details _file_details;

    public File_details File_details
    {
      get { return _file_details; }
      set { __isset.file_details = true; this._file_details = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool file_details;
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
                File_details = new File_details();
                File_details.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("file_cancel_args"));
        if (File_details != null && __isset.file_details)
        {
          oprot.WriteFieldBegin(new TField("File_details", TType.Struct, 1));
          File_details.Write(oprot);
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

  public partial class file_cancel_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("file_cancel_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class file_commit_args : TBase
  {
    private File_details _file_details;

    public File_details File_details
    {
      get { return _file_details; }
      set { __isset.file_details = true; this._file_details = value; }
    }

    private bool _reboot_on_success;

    public bool Reboot_on_success
    {
      get { return _reboot_on_success; }
      set { __isset.reboot_on_success = true; this._reboot_on_success = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool file_details;
      public bool reboot_on_success;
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
                File_details = new File_details();
                File_details.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Bool)
              {
                Reboot_on_success = iprot.ReadBool();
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
        oprot.WriteStructBegin(new TStruct("file_commit_args"));
        if (File_details != null && __isset.file_details)
        {
          oprot.WriteFieldBegin(new TField("File_details", TType.Struct, 1));
          File_details.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (__isset.reboot_on_success)
        {
          oprot.WriteFieldBegin(new TField("Reboot_on_success", TType.Bool, 2));
          oprot.WriteBool(Reboot_on_success);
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

  public partial class file_commit_result : TBase
  {
    private Commit_operation_reply _success;

    public Commit_operation_reply Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private File_name_missing_error _file_name_missing_xcept;

    public File_name_missing_error File_name_missing_xcept
    {
      get { return _file_name_missing_xcept; }
      set { __isset.file_name_missing_xcept = true; this._file_name_missing_xcept = value; }
    }

    private File_inexistent_error _file_inexistent_xcept;

    public File_inexistent_error File_inexistent_xcept
    {
      get { return _file_inexistent_xcept; }
      set { __isset.file_inexistent_xcept = true; this._file_inexistent_xcept = value; }
    }

    private Invalid_file_name_error _invalid_file_name_xcept;

    public Invalid_file_name_error Invalid_file_name_xcept
    {
      get { return _invalid_file_name_xcept; }
      set { __isset.invalid_file_name_xcept = true; this._invalid_file_name_xcept = value; }
    }

    private File_commit_error _file_commit_xcept;

    public File_commit_error File_commit_xcept
    {
      get { return _file_commit_xcept; }
      set { __isset.file_commit_xcept = true; this._file_commit_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_argument_xcept;
      public bool file_name_missing_xcept;
      public bool file_inexistent_xcept;
      public bool invalid_file_name_xcept;
      public bool file_commit_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Commit_operation_reply();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                File_name_missing_xcept = new File_name_missing_error();
                File_name_missing_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                File_inexistent_xcept = new File_inexistent_error();
                File_inexistent_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Invalid_file_name_xcept = new Invalid_file_name_error();
                Invalid_file_name_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 5:
              if (field.Type == TType.Struct)
              {
                File_commit_xcept = new File_commit_error();
                File_commit_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 6:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("file_commit_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.file_name_missing_xcept)
        {
          if (File_name_missing_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("File_name_missing_xcept", TType.Struct, 2));
            File_name_missing_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.file_inexistent_xcept)
        {
          if (File_inexistent_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("File_inexistent_xcept", TType.Struct, 3));
            File_inexistent_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_file_name_xcept)
        {
          if (Invalid_file_name_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_file_name_xcept", TType.Struct, 4));
            Invalid_file_name_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.file_commit_xcept)
        {
          if (File_commit_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("File_commit_xcept", TType.Struct, 5));
            File_commit_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 6));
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

  }

  public partial class file_get_args : TBase
  {
    private File_details _file_details;

    public File_details File_details
    {
      get { return _file_details; }
      set { __isset.file_details = true; this._file_details = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool file_details;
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
                File_details = new File_details();
                File_details.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("file_get_args"));
        if (File_details != null && __isset.file_details)
        {
          oprot.WriteFieldBegin(new TField("File_details", TType.Struct, 1));
          File_details.Write(oprot);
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

  public partial class file_get_result : TBase
  {
    private File_chunk _success;

    public File_chunk Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private File_inexistent_error _file_inexistent_xcept;

    public File_inexistent_error File_inexistent_xcept
    {
      get { return _file_inexistent_xcept; }
      set { __isset.file_inexistent_xcept = true; this._file_inexistent_xcept = value; }
    }

    private SD_card_not_found _SD_card_not_found_xcept;

    public SD_card_not_found SD_card_not_found_xcept
    {
      get { return _SD_card_not_found_xcept; }
      set { __isset.SD_card_not_found_xcept = true; this._SD_card_not_found_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool file_inexistent_xcept;
      public bool SD_card_not_found_xcept;
      public bool generic_xcept;
      public bool invalid_argument_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new File_chunk();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                File_inexistent_xcept = new File_inexistent_error();
                File_inexistent_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                SD_card_not_found_xcept = new SD_card_not_found();
                SD_card_not_found_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("file_get_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.file_inexistent_xcept)
        {
          if (File_inexistent_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("File_inexistent_xcept", TType.Struct, 1));
            File_inexistent_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.SD_card_not_found_xcept)
        {
          if (SD_card_not_found_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("SD_card_not_found_xcept", TType.Struct, 2));
            SD_card_not_found_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 4));
            Invalid_argument_xcept.Write(oprot);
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

  }

  public partial class file_get_filenames_args : TBase
  {
    private File_type _file_type;

    public File_type File_type
    {
      get { return _file_type; }
      set { __isset.file_type = true; this._file_type = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool file_type;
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
                File_type = (File_type)iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("file_get_filenames_args"));
        if (__isset.file_type)
        {
          oprot.WriteFieldBegin(new TField("File_type", TType.I32, 1));
          oprot.WriteI32((int)File_type);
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

  public partial class file_get_filenames_result : TBase
  {
    private System.Collections.Generic.List<File_details> _success;

    public System.Collections.Generic.List<File_details> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private File_inexistent_error _file_inexistent_xcept;

    public File_inexistent_error File_inexistent_xcept
    {
      get { return _file_inexistent_xcept; }
      set { __isset.file_inexistent_xcept = true; this._file_inexistent_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool file_inexistent_xcept;
      public bool generic_xcept;
      public bool invalid_argument_xcept;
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
            case 0:
              if (field.Type == TType.List)
              {
                Success = new List<File_details>();
                {
                  TList _list103 = iprot.ReadListBegin();
                  for (int _i104 = 0; _i104 < _list103.Count; ++_i104)
                  {
                    File_details _elem105;
                    _elem105 = new File_details();
                    _elem105.Read(iprot);
                    Success.Add(_elem105);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                File_inexistent_xcept = new File_inexistent_error();
                File_inexistent_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("file_get_filenames_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.List, 0));
            oprot.WriteListBegin(new TList(TType.Struct, Success.Count));
            foreach (File_details _iter106 in Success)
            {
              _iter106.Write(oprot);
            }
            oprot.WriteListEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.file_inexistent_xcept)
        {
          if (File_inexistent_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("File_inexistent_xcept", TType.Struct, 1));
            File_inexistent_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 3));
            Invalid_argument_xcept.Write(oprot);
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

  }

  public partial class get_sdac_status_args : TBase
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
        oprot.WriteStructBegin(new TStruct("get_sdac_status_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class get_sdac_status_result : TBase
  {
    private Sdac_status _success;

    public Sdac_status Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Sdac_status();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("get_sdac_status_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class get_terminal_capabilities_args : TBase
  {
    private THashSet<Capability> _capability_list;

    public THashSet<Capability> Capability_list
    {
      get { return _capability_list; }
      set { __isset.capability_list = true; this._capability_list = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool capability_list;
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
              if (field.Type == TType.Set)
              {
                Capability_list = new THashSet<Capability>();
                {
                  TSet _set107 = iprot.ReadSetBegin();
                  for (int _i108 = 0; _i108 < _set107.Count; ++_i108)
                  {
                    Capability _elem109;
                    _elem109 = (Capability)iprot.ReadI32();
                    Capability_list.Add(_elem109);
                  }
                  iprot.ReadSetEnd();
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
        oprot.WriteStructBegin(new TStruct("get_terminal_capabilities_args"));
        if (Capability_list != null && __isset.capability_list)
        {
          oprot.WriteFieldBegin(new TField("Capability_list", TType.Set, 1));
          oprot.WriteSetBegin(new TSet(TType.I32, Capability_list.Count));
          foreach (Capability _iter110 in Capability_list)
          {
            oprot.WriteI32((int)_iter110);
          }
          oprot.WriteSetEnd();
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

  public partial class get_terminal_capabilities_result : TBase
  {
    private Dictionary<Capability, List<Variant>> _success;

    public Dictionary<Capability, List<Variant>> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
      public bool invalid_argument_xcept;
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
            case 0:
              if (field.Type == TType.Map)
              {
                Success = new Dictionary<Capability, List<Variant>>();
                {
                  TMap _map111 = iprot.ReadMapBegin();
                  for (int _i112 = 0; _i112 < _map111.Count; ++_i112)
                  {
                    Capability _key113;
                    List<Variant> _val114;
                    _key113 = (Capability)iprot.ReadI32();
                    _val114 = new List<Variant>();
                    {
                      TList _list115 = iprot.ReadListBegin();
                      for (int _i116 = 0; _i116 < _list115.Count; ++_i116)
                      {
                        Variant _elem117;
                        _elem117 = new Variant();
                        _elem117.Read(iprot);
                        _val114.Add(_elem117);
                      }
                      iprot.ReadListEnd();
                    }
                    Success[_key113] = _val114;
                  }
                  iprot.ReadMapEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("get_terminal_capabilities_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Map, 0));
            oprot.WriteMapBegin(new TMap(TType.I32, TType.List, Success.Count));
            foreach (Capability _iter118 in Success.Keys)
            {
              oprot.WriteI32((int)_iter118);
              oprot.WriteListBegin(new TList(TType.Struct, Success[_iter118].Count));
              foreach (Variant _iter119 in Success[_iter118])
              {
                _iter119.Write(oprot);
              }
              oprot.WriteListEnd();
            }
            oprot.WriteMapEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 2));
            Invalid_argument_xcept.Write(oprot);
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

  }

  public partial class job_code_load_lists_args : TBase
  {
    private List<Jobcode_list> _list_values;

    public List<Jobcode_list> List_values
    {
      get { return _list_values; }
      set { __isset.list_values = true; this._list_values = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool list_values;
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
              if (field.Type == TType.List)
              {
                List_values = new List<Jobcode_list>();
                {
                  TList _list120 = iprot.ReadListBegin();
                  for (int _i121 = 0; _i121 < _list120.Count; ++_i121)
                  {
                    Jobcode_list _elem122;
                    _elem122 = new Jobcode_list();
                    _elem122.Read(iprot);
                    List_values.Add(_elem122);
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
        oprot.WriteStructBegin(new TStruct("job_code_load_lists_args"));
        if (List_values != null && __isset.list_values)
        {
          oprot.WriteFieldBegin(new TField("List_values", TType.List, 1));
          oprot.WriteListBegin(new TList(TType.Struct, List_values.Count));
          foreach (Jobcode_list _iter123 in List_values)
          {
            _iter123.Write(oprot);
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

  public partial class job_code_load_lists_result : TBase
  {
    private Job_code_list_data_invalid _jc_invalid_list_ex;

    public Job_code_list_data_invalid Jc_invalid_list_ex
    {
      get { return _jc_invalid_list_ex; }
      set { __isset.jc_invalid_list_ex = true; this._jc_invalid_list_ex = value; }
    }

    private Job_code_list_array_full _jc_list_full_ex;

    public Job_code_list_array_full Jc_list_full_ex
    {
      get { return _jc_list_full_ex; }
      set { __isset.jc_list_full_ex = true; this._jc_list_full_ex = value; }
    }

    private Invalid_job_code_array_length _jc_invalid_array_length_ex;

    public Invalid_job_code_array_length Jc_invalid_array_length_ex
    {
      get { return _jc_invalid_array_length_ex; }
      set { __isset.jc_invalid_array_length_ex = true; this._jc_invalid_array_length_ex = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool jc_invalid_list_ex;
      public bool jc_list_full_ex;
      public bool jc_invalid_array_length_ex;
      public bool generic_xcept;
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
                Jc_invalid_list_ex = new Job_code_list_data_invalid();
                Jc_invalid_list_ex.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Jc_list_full_ex = new Job_code_list_array_full();
                Jc_list_full_ex.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Jc_invalid_array_length_ex = new Invalid_job_code_array_length();
                Jc_invalid_array_length_ex.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("job_code_load_lists_result"));
        if (__isset.jc_invalid_list_ex)
        {
          if (Jc_invalid_list_ex != null)
          {
            oprot.WriteFieldBegin(new TField("Jc_invalid_list_ex", TType.Struct, 1));
            Jc_invalid_list_ex.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.jc_list_full_ex)
        {
          if (Jc_list_full_ex != null)
          {
            oprot.WriteFieldBegin(new TField("Jc_list_full_ex", TType.Struct, 2));
            Jc_list_full_ex.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.jc_invalid_array_length_ex)
        {
          if (Jc_invalid_array_length_ex != null)
          {
            oprot.WriteFieldBegin(new TField("Jc_invalid_array_length_ex", TType.Struct, 3));
            Jc_invalid_array_length_ex.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 4));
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

  }

  public partial class job_code_retrieve_lists_args : TBase
  {
    private THashSet<short> _list_numbers;

    public THashSet<short> List_numbers
    {
      get { return _list_numbers; }
      set { __isset.list_numbers = true; this._list_numbers = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool list_numbers;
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
              if (field.Type == TType.Set)
              {
                List_numbers = new THashSet<short>();
                {
                  TSet _set124 = iprot.ReadSetBegin();
                  for (int _i125 = 0; _i125 < _set124.Count; ++_i125)
                  {
                    short _elem126;
                    _elem126 = iprot.ReadI16();
                    List_numbers.Add(_elem126);
                  }
                  iprot.ReadSetEnd();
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
        oprot.WriteStructBegin(new TStruct("job_code_retrieve_lists_args"));
        if (List_numbers != null && __isset.list_numbers)
        {
          oprot.WriteFieldBegin(new TField("List_numbers", TType.Set, 1));
          oprot.WriteSetBegin(new TSet(TType.I16, List_numbers.Count));
          foreach (short _iter127 in List_numbers)
          {
            oprot.WriteI16(_iter127);
          }
          oprot.WriteSetEnd();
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

  public partial class job_code_retrieve_lists_result
  {
    private List<Jobcode_list> _success;

    public List<Jobcode_list> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Job_code_list_data_invalid _jc_invalid_list_ex;

    public Job_code_list_data_invalid Jc_invalid_list_ex
    {
      get { return _jc_invalid_list_ex; }
      set { __isset.jc_invalid_list_ex = true; this._jc_invalid_list_ex = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;

  }

  public partial class key_load_args : TBase
  {
    private Crypto_keys _crypto_keys;

    public Crypto_keys Crypto_keys
    {
      get { return _crypto_keys; }
      set { __isset.crypto_keys = true; this._crypto_keys = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool crypto_keys;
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
                Crypto_keys = new Crypto_keys();
                Crypto_keys.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("key_load_args"));
        if (Crypto_keys != null && __isset.crypto_keys)
        {
          oprot.WriteFieldBegin(new TField("Crypto_keys", TType.Struct, 1));
          Crypto_keys.Write(oprot);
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

  public partial class key_load_result : TBase
  {
    private Timeout_error _ex1;

    public Timeout_error Ex1
    {
      get { return _ex1; }
      set { __isset.ex1 = true; this._ex1 = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    private Invalid_argument_error _ex2;

    public Invalid_argument_error Ex2
    {
      get { return _ex2; }
      set { __isset.ex2 = true; this._ex2 = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool ex1;
      public bool generic_xcept;
      public bool ex2;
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
                Ex1 = new Timeout_error();
                Ex1.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Ex2 = new Invalid_argument_error();
                Ex2.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("key_load_result"));
        if (__isset.ex1)
        {
          if (Ex1 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex1", TType.Struct, 1));
            Ex1.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.ex2)
        {
          if (Ex2 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex2", TType.Struct, 3));
            Ex2.Write(oprot);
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

  }

  public partial class key_reset_args : TBase
  {
    private List<Cls_card_type> _types;

    public List<Cls_card_type> Types
    {
      get { return _types; }
      set { __isset.types = true; this._types = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool types;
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
              if (field.Type == TType.List)
              {
                Types = new List<Cls_card_type>();
                {
                  TList _list128 = iprot.ReadListBegin();
                  for (int _i129 = 0; _i129 < _list128.Count; ++_i129)
                  {
                    Cls_card_type _elem130;
                    _elem130 = (Cls_card_type)iprot.ReadI32();
                    Types.Add(_elem130);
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
        oprot.WriteStructBegin(new TStruct("key_reset_args"));
        if (Types != null && __isset.types)
        {
          oprot.WriteFieldBegin(new TField("Types", TType.List, 1));
          oprot.WriteListBegin(new TList(TType.I32, Types.Count));
          foreach (Cls_card_type _iter131 in Types)
          {
            oprot.WriteI32((int)_iter131);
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

  public partial class key_reset_result : TBase
  {
    private Timeout_error _ex1;

    public Timeout_error Ex1
    {
      get { return _ex1; }
      set { __isset.ex1 = true; this._ex1 = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool ex1;
      public bool generic_xcept;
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
                Ex1 = new Timeout_error();
                Ex1.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("key_reset_result"));
        if (__isset.ex1)
        {
          if (Ex1 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex1", TType.Struct, 1));
            Ex1.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class licenses_add_args : TBase
  {
    private byte[] _license;

    public byte[] License
    {
      get { return _license; }
      set { __isset.license = true; this._license = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool license;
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
                License = iprot.ReadBinary();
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
        oprot.WriteStructBegin(new TStruct("licenses_add_args"));
        if (License != null && __isset.license)
        {
          oprot.WriteFieldBegin(new TField("License", TType.String, 1));
          oprot.WriteBinary(License);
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

  public partial class licenses_add_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private SD_card_not_found _sd_card_not_found_xcept;

    public SD_card_not_found Sd_card_not_found_xcept
    {
      get { return _sd_card_not_found_xcept; }
      set { __isset.sd_card_not_found_xcept = true; this._sd_card_not_found_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool sd_card_not_found_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Sd_card_not_found_xcept = new SD_card_not_found();
                Sd_card_not_found_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("licenses_add_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.sd_card_not_found_xcept)
        {
          if (Sd_card_not_found_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Sd_card_not_found_xcept", TType.Struct, 2));
            Sd_card_not_found_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class licenses_get_args : TBase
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
        oprot.WriteStructBegin(new TStruct("licenses_get_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class licenses_get_result : TBase
  {
    private List<string> _success;

    public List<string> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.List)
              {
                Success = new List<string>();
                {
                  TList _list132 = iprot.ReadListBegin();
                  for (int _i133 = 0; _i133 < _list132.Count; ++_i133)
                  {
                    string _elem134;
                    _elem134 = iprot.ReadString();
                    Success.Add(_elem134);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("licenses_get_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.List, 0));
            oprot.WriteListBegin(new TList(TType.String, Success.Count));
            foreach (string _iter135 in Success)
            {
              oprot.WriteString(_iter135);
            }
            oprot.WriteListEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class mc_write_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    private Mc_card_info _card;

    public Mc_card_info Card
    {
      get { return _card; }
      set { __isset.card = true; this._card = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
      public bool card;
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
                Timeout_in_sec = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Card = new Mc_card_info();
                Card.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("mc_write_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
          oprot.WriteFieldEnd();
        }
        if (Card != null && __isset.card)
        {
          oprot.WriteFieldBegin(new TField("Card", TType.Struct, 2));
          Card.Write(oprot);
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

  public partial class mc_write_result : TBase
  {
    private Timeout_error _ex1;

    public Timeout_error Ex1
    {
      get { return _ex1; }
      set { __isset.ex1 = true; this._ex1 = value; }
    }

    private Invalid_argument_error _ex2;

    public Invalid_argument_error Ex2
    {
      get { return _ex2; }
      set { __isset.ex2 = true; this._ex2 = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool ex1;
      public bool ex2;
      public bool generic_xcept;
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
                Ex1 = new Timeout_error();
                Ex1.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Ex2 = new Invalid_argument_error();
                Ex2.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("mc_write_result"));
        if (__isset.ex1)
        {
          if (Ex1 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex1", TType.Struct, 1));
            Ex1.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.ex2)
        {
          if (Ex2 != null)
          {
            oprot.WriteFieldBegin(new TField("Ex2", TType.Struct, 2));
            Ex2.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class passphrase_reset_args : TBase
  {
    private Passphrase_id _id;

    public Passphrase_id Id
    {
      get { return _id; }
      set { __isset.id = true; this._id = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool id;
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
                Id = (Passphrase_id)iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("passphrase_reset_args"));
        if (__isset.id)
        {
          oprot.WriteFieldBegin(new TField("Id", TType.I32, 1));
          oprot.WriteI32((int)Id);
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

  public partial class passphrase_reset_result : TBase
  {
    private bool _success;

    public bool Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Bool)
              {
                Success = iprot.ReadBool();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("passphrase_reset_result"));
        if (__isset.success)
        {
          oprot.WriteFieldBegin(new TField("Success", TType.Bool, 0));
          oprot.WriteBool(Success);
          oprot.WriteFieldEnd();
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class passphrase_set_args : TBase
  {
    private Passphrase_id _id;

    public Passphrase_id Id
    {
      get { return _id; }
      set { __isset.id = true; this._id = value; }
    }

    private string _passphrase;

    public string Passphrase
    {
      get { return _passphrase; }
      set { __isset.passphrase = true; this._passphrase = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool id;
      public bool passphrase;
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
                Id = (Passphrase_id)iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.String)
              {
                Passphrase = iprot.ReadString();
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
        oprot.WriteStructBegin(new TStruct("passphrase_set_args"));
        if (__isset.id)
        {
          oprot.WriteFieldBegin(new TField("Id", TType.I32, 1));
          oprot.WriteI32((int)Id);
          oprot.WriteFieldEnd();
        }
        if (Passphrase != null && __isset.passphrase)
        {
          oprot.WriteFieldBegin(new TField("Passphrase", TType.String, 2));
          oprot.WriteString(Passphrase);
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

  public partial class passphrase_set_result : TBase
  {
    private bool _success;

    public bool Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Bool)
              {
                Success = iprot.ReadBool();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("passphrase_set_result"));
        if (__isset.success)
        {
          oprot.WriteFieldBegin(new TField("Success", TType.Bool, 0));
          oprot.WriteBool(Success);
          oprot.WriteFieldEnd();
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class password_reset_args : TBase
  {
    private int _id;

    public int Id
    {
      get { return _id; }
      set { __isset.id = true; this._id = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool id;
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
                Id = iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("password_reset_args"));
        if (__isset.id)
        {
          oprot.WriteFieldBegin(new TField("Id", TType.I32, 1));
          oprot.WriteI32(Id);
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

  public partial class password_reset_result : TBase
  {
    private bool _success;

    public bool Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Bool)
              {
                Success = iprot.ReadBool();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("password_reset_result"));
        if (__isset.success)
        {
          oprot.WriteFieldBegin(new TField("Success", TType.Bool, 0));
          oprot.WriteBool(Success);
          oprot.WriteFieldEnd();
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class password_set_args : TBase
  {
    private int _id;

    public int Id
    {
      get { return _id; }
      set { __isset.id = true; this._id = value; }
    }

    private string _password_old;

    public string Password_old
    {
      get { return _password_old; }
      set { __isset.password_old = true; this._password_old = value; }
    }

    private string _password_new;

    public string Password_new
    {
      get { return _password_new; }
      set { __isset.password_new = true; this._password_new = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool id;
      public bool password_old;
      public bool password_new;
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
                Id = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.String)
              {
                Password_old = iprot.ReadString();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.String)
              {
                Password_new = iprot.ReadString();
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
        oprot.WriteStructBegin(new TStruct("password_set_args"));
        if (__isset.id)
        {
          oprot.WriteFieldBegin(new TField("Id", TType.I32, 1));
          oprot.WriteI32(Id);
          oprot.WriteFieldEnd();
        }
        if (Password_old != null && __isset.password_old)
        {
          oprot.WriteFieldBegin(new TField("Password_old", TType.String, 2));
          oprot.WriteString(Password_old);
          oprot.WriteFieldEnd();
        }
        if (Password_new != null && __isset.password_new)
        {
          oprot.WriteFieldBegin(new TField("Password_new", TType.String, 3));
          oprot.WriteString(Password_new);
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

  public partial class password_set_result : TBase
  {
    private bool _success;

    public bool Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Default_password_error _default_password_xcept;

    public Default_password_error Default_password_xcept
    {
      get { return _default_password_xcept; }
      set { __isset.default_password_xcept = true; this._default_password_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool default_password_xcept;
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Bool)
              {
                Success = iprot.ReadBool();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Default_password_xcept = new Default_password_error();
                Default_password_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("password_set_result"));
        if (__isset.success)
        {
          oprot.WriteFieldBegin(new TField("Success", TType.Bool, 0));
          oprot.WriteBool(Success);
          oprot.WriteFieldEnd();
        }
        else if (__isset.default_password_xcept)
        {
          if (Default_password_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Default_password_xcept", TType.Struct, 1));
            Default_password_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 2));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class password_verify_args : TBase
  {
    private int _id;

    public int Id
    {
      get { return _id; }
      set { __isset.id = true; this._id = value; }
    }

    private string _password;

    public string Password
    {
      get { return _password; }
      set { __isset.password = true; this._password = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool id;
      public bool password;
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
                Id = iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.String)
              {
                Password = iprot.ReadString();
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
        oprot.WriteStructBegin(new TStruct("password_verify_args"));
        if (__isset.id)
        {
          oprot.WriteFieldBegin(new TField("Id", TType.I32, 1));
          oprot.WriteI32(Id);
          oprot.WriteFieldEnd();
        }
        if (Password != null && __isset.password)
        {
          oprot.WriteFieldBegin(new TField("Password", TType.String, 2));
          oprot.WriteString(Password);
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

  public partial class password_verify_result : TBase
  {
    private bool _success;

    public bool Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Default_password_error _default_password_xcept;

    public Default_password_error Default_password_xcept
    {
      get { return _default_password_xcept; }
      set { __isset.default_password_xcept = true; this._default_password_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_argument_xcept;
      public bool default_password_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Bool)
              {
                Success = iprot.ReadBool();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Default_password_xcept = new Default_password_error();
                Default_password_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("password_verify_result"));
        if (__isset.success)
        {
          oprot.WriteFieldBegin(new TField("Success", TType.Bool, 0));
          oprot.WriteBool(Success);
          oprot.WriteFieldEnd();
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.default_password_xcept)
        {
          if (Default_password_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Default_password_xcept", TType.Struct, 2));
            Default_password_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class picture_code_2D_template_args : TBase
  {
    private File_details _file_details;

    public File_details File_details
    {
      get { return _file_details; }
      set { __isset.file_details = true; this._file_details = value; }
    }

    private File_chunk _chunk;

    public File_chunk Chunk
    {
      get { return _chunk; }
      set { __isset.chunk = true; this._chunk = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool file_details;
      public bool chunk;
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
                File_details = new File_details();
                File_details.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Chunk = new File_chunk();
                Chunk.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("picture_code_2D_template_args"));
        if (File_details != null && __isset.file_details)
        {
          oprot.WriteFieldBegin(new TField("File_details", TType.Struct, 1));
          File_details.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (Chunk != null && __isset.chunk)
        {
          oprot.WriteFieldBegin(new TField("Chunk", TType.Struct, 2));
          Chunk.Write(oprot);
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

  public partial class picture_code_2D_template_result : TBase
  {
    private User_templates _success;

    public User_templates Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private File_name_missing_error _file_name_missing_xcept;

    public File_name_missing_error File_name_missing_xcept
    {
      get { return _file_name_missing_xcept; }
      set { __isset.file_name_missing_xcept = true; this._file_name_missing_xcept = value; }
    }

    private Invalid_file_extension_error _invalid_file_ext_xcept;

    public Invalid_file_extension_error Invalid_file_ext_xcept
    {
      get { return _invalid_file_ext_xcept; }
      set { __isset.invalid_file_ext_xcept = true; this._invalid_file_ext_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool file_name_missing_xcept;
      public bool invalid_file_ext_xcept;
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new User_templates();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                File_name_missing_xcept = new File_name_missing_error();
                File_name_missing_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Invalid_file_ext_xcept = new Invalid_file_extension_error();
                Invalid_file_ext_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("picture_code_2D_template_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.file_name_missing_xcept)
        {
          if (File_name_missing_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("File_name_missing_xcept", TType.Struct, 1));
            File_name_missing_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_file_ext_xcept)
        {
          if (Invalid_file_ext_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_file_ext_xcept", TType.Struct, 2));
            Invalid_file_ext_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 3));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 4));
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

  }

  public partial class picture_code_2D_template_advanced_args
  {
    private File_details _file_details;

    public File_details File_details
    {
      get { return _file_details; }
      set { __isset.file_details = true; this._file_details = value; }
    }

    private File_chunk _chunk;

    public File_chunk Chunk
    {
      get { return _chunk; }
      set { __isset.chunk = true; this._chunk = value; }
    }

    private System.Collections.Generic.List<Bio_template> _template_type_format;

    public System.Collections.Generic.List<Bio_template> Template_type_format
    {
      get { return _template_type_format; }
      set { __isset.template_type_format = true; this._template_type_format = value; }
    }

    public Isset __isset;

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
                File_details = new File_details();
                File_details.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Chunk = new File_chunk();
                Chunk.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.List)
              {
                Template_type_format = new List<Bio_template>();
                {
                  TList _list136 = iprot.ReadListBegin();
                  for (int _i137 = 0; _i137 < _list136.Count; ++_i137)
                  {
                    Bio_template _elem138;
                    _elem138 = new Bio_template();
                    _elem138.Read(iprot);
                    Template_type_format.Add(_elem138);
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

  }

  public partial class reset_factory_settings_args : TBase
  {
    private List<Terminal_reset_settings_type> _list_of_settings;

    public List<Terminal_reset_settings_type> List_of_settings
    {
      get { return _list_of_settings; }
      set { __isset.list_of_settings = true; this._list_of_settings = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool list_of_settings;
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
              if (field.Type == TType.List)
              {
                List_of_settings = new List<Terminal_reset_settings_type>();
                {
                  TList _list139 = iprot.ReadListBegin();
                  for (int _i140 = 0; _i140 < _list139.Count; ++_i140)
                  {
                    Terminal_reset_settings_type _elem141;
                    _elem141 = (Terminal_reset_settings_type)iprot.ReadI32();
                    List_of_settings.Add(_elem141);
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
        oprot.WriteStructBegin(new TStruct("reset_factory_settings_args"));
        if (List_of_settings != null && __isset.list_of_settings)
        {
          oprot.WriteFieldBegin(new TField("List_of_settings", TType.List, 1));
          oprot.WriteListBegin(new TList(TType.I32, List_of_settings.Count));
          foreach (Terminal_reset_settings_type _iter142 in List_of_settings)
          {
            oprot.WriteI32((int)_iter142);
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

  public partial class reset_factory_settings_result : TBase
  {
    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool generic_xcept;
      public bool invalid_argument_xcept;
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
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("reset_factory_settings_result"));
        if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 2));
            Invalid_argument_xcept.Write(oprot);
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

  }

  public partial class retrieve_keypad_input_args : TBase
  {
    private int _timeout_in_sec;

    public int Timeout_in_sec
    {
      get { return _timeout_in_sec; }
      set { __isset.timeout_in_sec = true; this._timeout_in_sec = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool timeout_in_sec;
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
                Timeout_in_sec = iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("retrieve_keypad_input_args"));
        if (__isset.timeout_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Timeout_in_sec", TType.I32, 1));
          oprot.WriteI32(Timeout_in_sec);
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

  public partial class retrieve_keypad_input_result : TBase
  {
    private string _success;

    public string Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Cancelled_error _cancelled_xcept;

    public Cancelled_error Cancelled_xcept
    {
      get { return _cancelled_xcept; }
      set { __isset.cancelled_xcept = true; this._cancelled_xcept = value; }
    }

    private Timeout_error _timeout_xcept;

    public Timeout_error Timeout_xcept
    {
      get { return _timeout_xcept; }
      set { __isset.timeout_xcept = true; this._timeout_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool cancelled_xcept;
      public bool timeout_xcept;
      public bool generic_xcept;
      public bool invalid_argument_xcept;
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
            case 0:
              if (field.Type == TType.String)
              {
                Success = iprot.ReadString();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Cancelled_xcept = new Cancelled_error();
                Cancelled_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Timeout_xcept = new Timeout_error();
                Timeout_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("retrieve_keypad_input_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.String, 0));
            oprot.WriteString(Success);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.cancelled_xcept)
        {
          if (Cancelled_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Cancelled_xcept", TType.Struct, 1));
            Cancelled_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.timeout_xcept)
        {
          if (Timeout_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Timeout_xcept", TType.Struct, 2));
            Timeout_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 4));
            Invalid_argument_xcept.Write(oprot);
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

  }

  public partial class retrieve_keypad_input_advanced_args : TBase
  {
    private Keypad_optional_param _keypad_optional_param;

    public Keypad_optional_param Keypad_optional_param
    {
      get { return _keypad_optional_param; }
      set { __isset.keypad_optional_param = true; this._keypad_optional_param = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool keypad_optional_param;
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
                Keypad_optional_param = new Keypad_optional_param();
                Keypad_optional_param.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("retrieve_keypad_input_advanced_args"));
        if (Keypad_optional_param != null && __isset.keypad_optional_param)
        {
          oprot.WriteFieldBegin(new TField("Keypad_optional_param", TType.Struct, 1));
          Keypad_optional_param.Write(oprot);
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

  public partial class retrieve_keypad_input_advanced_result : TBase
  {
    private Keypad_input _success;

    public Keypad_input Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Cancelled_error _cancelled_xcept;

    public Cancelled_error Cancelled_xcept
    {
      get { return _cancelled_xcept; }
      set { __isset.cancelled_xcept = true; this._cancelled_xcept = value; }
    }

    private Timeout_error _timeout_xcept;

    public Timeout_error Timeout_xcept
    {
      get { return _timeout_xcept; }
      set { __isset.timeout_xcept = true; this._timeout_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool cancelled_xcept;
      public bool timeout_xcept;
      public bool generic_xcept;
      public bool invalid_argument_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Keypad_input();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Cancelled_xcept = new Cancelled_error();
                Cancelled_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Timeout_xcept = new Timeout_error();
                Timeout_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("retrieve_keypad_input_advanced_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.cancelled_xcept)
        {
          if (Cancelled_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Cancelled_xcept", TType.Struct, 1));
            Cancelled_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.timeout_xcept)
        {
          if (Timeout_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Timeout_xcept", TType.Struct, 2));
            Timeout_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 4));
            Invalid_argument_xcept.Write(oprot);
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

  }

  public partial class retrieve_language_file_list_args : TBase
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
        oprot.WriteStructBegin(new TStruct("retrieve_language_file_list_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class retrieve_language_file_list_result : TBase
  {
    private List<string> _success;

    public List<string> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.List)
              {
                Success = new List<string>();
                {
                  TList _list143 = iprot.ReadListBegin();
                  for (int _i144 = 0; _i144 < _list143.Count; ++_i144)
                  {
                    string _elem145;
                    _elem145 = iprot.ReadString();
                    Success.Add(_elem145);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("retrieve_language_file_list_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.List, 0));
            oprot.WriteListBegin(new TList(TType.String, Success.Count));
            foreach (string _iter146 in Success)
            {
              oprot.WriteString(_iter146);
            }
            oprot.WriteListEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class scan_WIFI_networks_result
  {
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool WIFI_module_connect_xcept;
      public bool license_not_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.List)
              {
                Success = new List<WIFI_network_info>();
                {
                  TList _list147 = iprot.ReadListBegin();
                  for (int _i148 = 0; _i148 < _list147.Count; ++_i148)
                  {
                    WIFI_network_info _elem149;
                    _elem149 = new WIFI_network_info();
                    _elem149.Read(iprot);
                    Success.Add(_elem149);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                WIFI_module_connect_xcept = new WIFI_module_not_connected();
                WIFI_module_connect_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                License_not_xcept = new License_not_found();
                License_not_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("scan_WIFI_networks_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.List, 0));
            oprot.WriteListBegin(new TList(TType.Struct, Success.Count));
            foreach (WIFI_network_info _iter150 in Success)
            {
              _iter150.Write(oprot);
            }
            oprot.WriteListEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.WIFI_module_connect_xcept)
        {
          if (WIFI_module_connect_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("WIFI_module_connect_xcept", TType.Struct, 1));
            WIFI_module_connect_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.license_not_xcept)
        {
          if (License_not_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("License_not_xcept", TType.Struct, 2));
            License_not_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class send_to_host_args : TBase
  {
    private Host_configuration _host_config;

    public Host_configuration Host_config
    {
      get { return _host_config; }
      set { __isset.host_config = true; this._host_config = value; }
    }

    private byte[] _data;

    public byte[] Data
    {
      get { return _data; }
      set { __isset.data = true; this._data = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool host_config;
      public bool data;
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
                Host_config = new Host_configuration();
                Host_config.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.String)
              {
                Data = iprot.ReadBinary();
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
        oprot.WriteStructBegin(new TStruct("send_to_host_args"));
        if (Host_config != null && __isset.host_config)
        {
          oprot.WriteFieldBegin(new TField("Host_config", TType.Struct, 1));
          Host_config.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (Data != null && __isset.data)
        {
          oprot.WriteFieldBegin(new TField("Data", TType.String, 2));
          oprot.WriteBinary(Data);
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

  public partial class send_to_host_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Host_not_found _host_not_found_xcept;

    public Host_not_found Host_not_found_xcept
    {
      get { return _host_not_found_xcept; }
      set { __isset.host_not_found_xcept = true; this._host_not_found_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool host_not_found_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Host_not_found_xcept = new Host_not_found();
                Host_not_found_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("send_to_host_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.host_not_found_xcept)
        {
          if (Host_not_found_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Host_not_found_xcept", TType.Struct, 2));
            Host_not_found_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class start_firmware_upgrade_args : TBase
  {
    private Upgrade_type _type;

    public Upgrade_type Type
    {
      get { return _type; }
      set { __isset.type = true; this._type = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool type;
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
                Type = (Upgrade_type)iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("start_firmware_upgrade_args"));
        if (__isset.type)
        {
          oprot.WriteFieldBegin(new TField("Type", TType.I32, 1));
          oprot.WriteI32((int)Type);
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

  public partial class start_firmware_upgrade_result : TBase
  {
    private Biometric_sensor_incompatible_version_error _incompatible_version_xcept;

    public Biometric_sensor_incompatible_version_error Incompatible_version_xcept
    {
      get { return _incompatible_version_xcept; }
      set { __isset.incompatible_version_xcept = true; this._incompatible_version_xcept = value; }
    }

    private File_inexistent_error _file_inexistent_xcept;

    public File_inexistent_error File_inexistent_xcept
    {
      get { return _file_inexistent_xcept; }
      set { __isset.file_inexistent_xcept = true; this._file_inexistent_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool incompatible_version_xcept;
      public bool file_inexistent_xcept;
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                Incompatible_version_xcept = new Biometric_sensor_incompatible_version_error();
                Incompatible_version_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                File_inexistent_xcept = new File_inexistent_error();
                File_inexistent_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("start_firmware_upgrade_result"));
        if (__isset.incompatible_version_xcept)
        {
          if (Incompatible_version_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Incompatible_version_xcept", TType.Struct, 1));
            Incompatible_version_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.file_inexistent_xcept)
        {
          if (File_inexistent_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("File_inexistent_xcept", TType.Struct, 2));
            File_inexistent_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 3));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 4));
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

  }

  public partial class terminal_get_FW_information_args : TBase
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
        oprot.WriteStructBegin(new TStruct("terminal_get_FW_information_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class terminal_get_FW_information_result : TBase
  {
    private Terminal_fw_info _success;

    public Terminal_fw_info Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Terminal_fw_info();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("terminal_get_FW_information_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class terminal_get_configuration_args : TBase
  {
    private Terminal_configuration_type _terminal_settings_type;

    public Terminal_configuration_type Terminal_settings_type
    {
      get { return _terminal_settings_type; }
      set { __isset.terminal_settings_type = true; this._terminal_settings_type = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool terminal_settings_type;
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
                Terminal_settings_type = new Terminal_configuration_type();
                Terminal_settings_type.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("terminal_get_configuration_args"));
        if (Terminal_settings_type != null && __isset.terminal_settings_type)
        {
          oprot.WriteFieldBegin(new TField("Terminal_settings_type", TType.Struct, 1));
          Terminal_settings_type.Write(oprot);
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

  public partial class terminal_get_configuration_result : TBase
  {
    private Terminal_configuration _success;

    public Terminal_configuration Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Ethernet_config_error _ethernet_config_xcept;

    public Ethernet_config_error Ethernet_config_xcept
    {
      get { return _ethernet_config_xcept; }
      set { __isset.ethernet_config_xcept = true; this._ethernet_config_xcept = value; }
    }

    private WIFI_module_not_connected _WIFI_mod_xcept;

    public WIFI_module_not_connected WIFI_mod_xcept
    {
      get { return _WIFI_mod_xcept; }
      set { __isset.WIFI_mod_xcept = true; this._WIFI_mod_xcept = value; }
    }

    private License_not_found _license_not_xcept;

    public License_not_found License_not_xcept
    {
      get { return _license_not_xcept; }
      set { __isset.license_not_xcept = true; this._license_not_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool ethernet_config_xcept;
      public bool WIFI_mod_xcept;
      public bool license_not_xcept;
      public bool generic_xcept;
      public bool invalid_argument_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Terminal_configuration();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Ethernet_config_xcept = new Ethernet_config_error();
                Ethernet_config_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                WIFI_mod_xcept = new WIFI_module_not_connected();
                WIFI_mod_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                License_not_xcept = new License_not_found();
                License_not_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 5:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("terminal_get_configuration_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.ethernet_config_xcept)
        {
          if (Ethernet_config_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Ethernet_config_xcept", TType.Struct, 1));
            Ethernet_config_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.WIFI_mod_xcept)
        {
          if (WIFI_mod_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("WIFI_mod_xcept", TType.Struct, 2));
            WIFI_mod_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.license_not_xcept)
        {
          if (License_not_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("License_not_xcept", TType.Struct, 3));
            License_not_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 4));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 5));
            Invalid_argument_xcept.Write(oprot);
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

  }

  public partial class terminal_get_security_state_args : TBase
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
        oprot.WriteStructBegin(new TStruct("terminal_get_security_state_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class terminal_get_security_state_result : TBase
  {
    private Terminal_security_state _success;

    public Terminal_security_state Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Terminal_security_state();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("terminal_get_security_state_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class terminal_hardreset_args : TBase
  {
    private bool _keep_ethernet;

    public bool Keep_ethernet
    {
      get { return _keep_ethernet; }
      set { __isset.keep_ethernet = true; this._keep_ethernet = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool keep_ethernet;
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
                Keep_ethernet = iprot.ReadBool();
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
        oprot.WriteStructBegin(new TStruct("terminal_hardreset_args"));
        if (__isset.keep_ethernet)
        {
          oprot.WriteFieldBegin(new TField("Keep_ethernet", TType.Bool, 1));
          oprot.WriteBool(Keep_ethernet);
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

  public partial class terminal_hardreset_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("terminal_hardreset_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class terminal_prove_authenticity_args : TBase
  {
    private Authenticity_params _challenge;

    public Authenticity_params Challenge
    {
      get { return _challenge; }
      set { __isset.challenge = true; this._challenge = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool challenge;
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
                Challenge = new Authenticity_params();
                Challenge.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("terminal_prove_authenticity_args"));
        if (Challenge != null && __isset.challenge)
        {
          oprot.WriteFieldBegin(new TField("Challenge", TType.Struct, 1));
          Challenge.Write(oprot);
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

  public partial class terminal_prove_authenticity_result : TBase
  {
    private Authenticity_params _success;

    public Authenticity_params Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Authenticity_params();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("terminal_prove_authenticity_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class terminal_set_security_state_args : TBase
  {
    private Terminal_security_state _terminal_set_security_state;

    public Terminal_security_state Terminal_set_security_state
    {
      get { return _terminal_set_security_state; }
      set { __isset.terminal_set_security_state = true; this._terminal_set_security_state = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool terminal_set_security_state;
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
                Terminal_set_security_state = new Terminal_security_state();
                Terminal_set_security_state.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("terminal_set_security_state_args"));
        if (Terminal_set_security_state != null && __isset.terminal_set_security_state)
        {
          oprot.WriteFieldBegin(new TField("Terminal_set_security_state", TType.Struct, 1));
          Terminal_set_security_state.Write(oprot);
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

  public partial class terminal_set_security_state_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("terminal_set_security_state_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class terminal_switch_protocol_args : TBase
  {
    private Terminal_protocol _protocol;

    public Terminal_protocol Protocol
    {
      get { return _protocol; }
      set { __isset.protocol = true; this._protocol = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool protocol;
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
                Protocol = (Terminal_protocol)iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("terminal_switch_protocol_args"));
        if (__isset.protocol)
        {
          oprot.WriteFieldBegin(new TField("Protocol", TType.I32, 1));
          oprot.WriteI32((int)Protocol);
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

  public partial class terminal_switch_protocol_result : TBase
  {
    private Terminal_protocol _success;

    public Terminal_protocol Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.I32)
              {
                Success = (Terminal_protocol)iprot.ReadI32();
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("terminal_switch_protocol_result"));
        if (__isset.success)
        {
          oprot.WriteFieldBegin(new TField("Success", TType.I32, 0));
          oprot.WriteI32((int)Success);
          oprot.WriteFieldEnd();
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class time_get_predefined_time_zone_list_args : TBase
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
        oprot.WriteStructBegin(new TStruct("time_get_predefined_time_zone_list_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class time_get_predefined_time_zone_list_result : TBase
  {
    private THashSet<string> _success;

    public THashSet<string> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Set)
              {
                Success = new THashSet<string>();
                {
                  TSet _set151 = iprot.ReadSetBegin();
                  for (int _i152 = 0; _i152 < _set151.Count; ++_i152)
                  {
                    string _elem153;
                    _elem153 = iprot.ReadString();
                    Success.Add(_elem153);
                  }
                  iprot.ReadSetEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("time_get_predefined_time_zone_list_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Set, 0));
            oprot.WriteSetBegin(new TSet(TType.String, Success.Count));
            foreach (string _iter154 in Success)
            {
              oprot.WriteString(_iter154);
            }
            oprot.WriteSetEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class transaction_log_delete_args : TBase
  {
    private Transaction_log_filter _filter;

    public Transaction_log_filter Filter
    {
      get { return _filter; }
      set { __isset.filter = true; this._filter = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool filter;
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
                Filter = new Transaction_log_filter();
                Filter.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("transaction_log_delete_args"));
        if (Filter != null && __isset.filter)
        {
          oprot.WriteFieldBegin(new TField("Filter", TType.Struct, 1));
          Filter.Write(oprot);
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

  public partial class transaction_log_delete_result : TBase
  {
    private Invalid_argument_error _invalid_arg_xcept;

    public Invalid_argument_error Invalid_arg_xcept
    {
      get { return _invalid_arg_xcept; }
      set { __isset.invalid_arg_xcept = true; this._invalid_arg_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_arg_xcept;
      public bool generic_xcept;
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
                Invalid_arg_xcept = new Invalid_argument_error();
                Invalid_arg_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("transaction_log_delete_result"));
        if (__isset.invalid_arg_xcept)
        {
          if (Invalid_arg_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_arg_xcept", TType.Struct, 1));
            Invalid_arg_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class transaction_log_delete_all_args : TBase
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
        oprot.WriteStructBegin(new TStruct("transaction_log_delete_all_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class transaction_log_delete_all_result : TBase
  {
    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool generic_xcept;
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
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("transaction_log_delete_all_result"));
        if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class transaction_log_get_fields_args : TBase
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
        oprot.WriteStructBegin(new TStruct("transaction_log_get_fields_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class transaction_log_get_fields_result : TBase
  {
    private THashSet<Transaction_log_DB_fields> _success;

    public THashSet<Transaction_log_DB_fields> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Set)
              {
                Success = new THashSet<Transaction_log_DB_fields>();
                {
                  TSet _set155 = iprot.ReadSetBegin();
                  for (int _i156 = 0; _i156 < _set155.Count; ++_i156)
                  {
                    Transaction_log_DB_fields _elem157;
                    _elem157 = (Transaction_log_DB_fields)iprot.ReadI32();
                    Success.Add(_elem157);
                  }
                  iprot.ReadSetEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("transaction_log_get_fields_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Set, 0));
            oprot.WriteSetBegin(new TSet(TType.I32, Success.Count));
            foreach (Transaction_log_DB_fields _iter158 in Success)
            {
              oprot.WriteI32((int)_iter158);
            }
            oprot.WriteSetEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class transaction_log_get_status_args
  {
    [Serializable]
    public struct Isset
    {
      public bool filter;
    }

    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        oprot.WriteStructBegin(new TStruct("transaction_log_get_status_args"));
        if (Filter != null && __isset.filter)
        {
          oprot.WriteFieldBegin(new TField("Filter", TType.Struct, 1));
          Filter.Write(oprot);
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

  public partial class transaction_log_get_status_result : TBase
  {
    private Transaction_log_status _success;

    public Transaction_log_status Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_argument_error _invalid_arg_xcept;

    public Invalid_argument_error Invalid_arg_xcept
    {
      get { return _invalid_arg_xcept; }
      set { __isset.invalid_arg_xcept = true; this._invalid_arg_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_arg_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Transaction_log_status();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_arg_xcept = new Invalid_argument_error();
                Invalid_arg_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("transaction_log_get_status_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_arg_xcept)
        {
          if (Invalid_arg_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_arg_xcept", TType.Struct, 1));
            Invalid_arg_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class transaction_log_retrieve_args : TBase
  {
    private Transaction_log_filter _filter;

    public Transaction_log_filter Filter
    {
      get { return _filter; }
      set { __isset.filter = true; this._filter = value; }
    }

    private THashSet<Transaction_log_DB_fields> _required_fields;

    public THashSet<Transaction_log_DB_fields> Required_fields
    {
      get { return _required_fields; }
      set { __isset.required_fields = true; this._required_fields = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool filter;
      public bool required_fields;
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
                Filter = new Transaction_log_filter();
                Filter.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Set)
              {
                Required_fields = new THashSet<Transaction_log_DB_fields>();
                {
                  TSet _set159 = iprot.ReadSetBegin();
                  for (int _i160 = 0; _i160 < _set159.Count; ++_i160)
                  {
                    Transaction_log_DB_fields _elem161;
                    _elem161 = (Transaction_log_DB_fields)iprot.ReadI32();
                    Required_fields.Add(_elem161);
                  }
                  iprot.ReadSetEnd();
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
        oprot.WriteStructBegin(new TStruct("transaction_log_retrieve_args"));
        if (Filter != null && __isset.filter)
        {
          oprot.WriteFieldBegin(new TField("Filter", TType.Struct, 1));
          Filter.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (Required_fields != null && __isset.required_fields)
        {
          oprot.WriteFieldBegin(new TField("Required_fields", TType.Set, 2));
          oprot.WriteSetBegin(new TSet(TType.I32, Required_fields.Count));
          foreach (Transaction_log_DB_fields _iter162 in Required_fields)
          {
            oprot.WriteI32((int)_iter162);
          }
          oprot.WriteSetEnd();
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

  public partial class transaction_log_retrieve_result : TBase
  {
    private List<Transaction_log_DB_record> _success;

    public List<Transaction_log_DB_record> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_argument_error _invalid_arg_xcept;

    public Invalid_argument_error Invalid_arg_xcept
    {
      get { return _invalid_arg_xcept; }
      set { __isset.invalid_arg_xcept = true; this._invalid_arg_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_arg_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.List)
              {
                Success = new List<Transaction_log_DB_record>();
                {
                  TList _list163 = iprot.ReadListBegin();
                  for (int _i164 = 0; _i164 < _list163.Count; ++_i164)
                  {
                    Transaction_log_DB_record _elem165;
                    _elem165 = new Transaction_log_DB_record();
                    _elem165.Read(iprot);
                    Success.Add(_elem165);
                  }
                  iprot.ReadListEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_arg_xcept = new Invalid_argument_error();
                Invalid_arg_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("transaction_log_retrieve_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.List, 0));
            oprot.WriteListBegin(new TList(TType.Struct, Success.Count));
            foreach (Transaction_log_DB_record _iter166 in Success)
            {
              _iter166.Write(oprot);
            }
            oprot.WriteListEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_arg_xcept)
        {
          if (Invalid_arg_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_arg_xcept", TType.Struct, 1));
            Invalid_arg_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class transaction_log_tag_read_args : TBase
  {
    private Transaction_log_filter _filter;

    public Transaction_log_filter Filter
    {
      get { return _filter; }
      set { __isset.filter = true; this._filter = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool filter;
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
                Filter = new Transaction_log_filter();
                Filter.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("transaction_log_tag_read_args"));
        if (Filter != null && __isset.filter)
        {
          oprot.WriteFieldBegin(new TField("Filter", TType.Struct, 1));
          Filter.Write(oprot);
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

  public partial class transaction_log_tag_read_result : TBase
  {
    private Invalid_argument_error _invalid_arg_xcept;

    public Invalid_argument_error Invalid_arg_xcept
    {
      get { return _invalid_arg_xcept; }
      set { __isset.invalid_arg_xcept = true; this._invalid_arg_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_arg_xcept;
      public bool generic_xcept;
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
                Invalid_arg_xcept = new Invalid_argument_error();
                Invalid_arg_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("transaction_log_tag_read_result"));
        if (__isset.invalid_arg_xcept)
        {
          if (Invalid_arg_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_arg_xcept", TType.Struct, 1));
            Invalid_arg_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class trigger_relay_args : TBase
  {
    private int _duration_in_sec;

    public int Duration_in_sec
    {
      get { return _duration_in_sec; }
      set { __isset.duration_in_sec = true; this._duration_in_sec = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool duration_in_sec;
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
                Duration_in_sec = iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("trigger_relay_args"));
        if (__isset.duration_in_sec)
        {
          oprot.WriteFieldBegin(new TField("Duration_in_sec", TType.I32, 1));
          oprot.WriteI32(Duration_in_sec);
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

  public partial class trigger_relay_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("trigger_relay_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class user_DB_delete_all_records_args : TBase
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
        oprot.WriteStructBegin(new TStruct("user_DB_delete_all_records_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class user_DB_delete_all_records_result : TBase
  {
    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool generic_xcept;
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
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("user_DB_delete_all_records_result"));
        if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class user_DB_delete_records_args : TBase
  {
    private Thrift.Collections.THashSet<string> _user_IDs_UTF8;

    public Thrift.Collections.THashSet<string> User_IDs_UTF8
    {
      get { return _user_IDs_UTF8; }
      set { __isset.user_IDs_UTF8 = true; this._user_IDs_UTF8 = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool user_IDs_UTF8;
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
              if (field.Type == TType.Set)
              {
                User_IDs_UTF8 = new THashSet<string>();
                {
                  TSet _set167 = iprot.ReadSetBegin();
                  for (int _i168 = 0; _i168 < _set167.Count; ++_i168)
                  {
                    string _elem169;
                    _elem169 = iprot.ReadString();
                    User_IDs_UTF8.Add(_elem169);
                  }
                  iprot.ReadSetEnd();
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
        oprot.WriteStructBegin(new TStruct("user_DB_delete_records_args"));
        if (User_IDs_UTF8 != null && __isset.user_IDs_UTF8)
        {
          oprot.WriteFieldBegin(new TField("User_IDs_UTF8", TType.Set, 1));
          oprot.WriteSetBegin(new TSet(TType.String, User_IDs_UTF8.Count));
          foreach (string _iter170 in User_IDs_UTF8)
          {
            oprot.WriteString(_iter170);
          }
          oprot.WriteSetEnd();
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

  public partial class user_DB_delete_records_result : TBase
  {
    private Dictionary<string,bool> _success;

    public Dictionary<string,bool> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Map)
              {
                Success = new Dictionary<string,bool>();
                {
                  TMap _map171 = iprot.ReadMapBegin();
                  for (int _i172 = 0; _i172 < _map171.Count; ++_i172)
                  {
                    string _key173;
                    bool _val174;
                    _key173 = iprot.ReadString();
                    _val174 = iprot.ReadBool();
                    Success[_key173] = _val174;
                  }
                  iprot.ReadMapEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("user_DB_delete_records_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Map, 0));
            oprot.WriteMapBegin(new TMap(TType.String, TType.Bool, Success.Count));
            foreach (string _iter175 in Success.Keys)
            {
              oprot.WriteString(_iter175);
              oprot.WriteBool(Success[_iter175]);
            }
            oprot.WriteMapEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class user_DB_get_fields_args : TBase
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
        oprot.WriteStructBegin(new TStruct("user_DB_get_fields_args"));
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class user_DB_get_fields_result : TBase
  {
    private Thrift.Collections.THashSet<User_DB_fields> _success;

    public Thrift.Collections.THashSet<User_DB_fields> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Set)
              {
                Success = new THashSet<User_DB_fields>();
                {
                  TSet _set176 = iprot.ReadSetBegin();
                  for (int _i177 = 0; _i177 < _set176.Count; ++_i177)
                  {
                    User_DB_fields _elem178;
                    _elem178 = (User_DB_fields)iprot.ReadI32();
                    Success.Add(_elem178);
                  }
                  iprot.ReadSetEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("user_DB_get_fields_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Set, 0));
            oprot.WriteSetBegin(new TSet(TType.I32, Success.Count));
            foreach (User_DB_fields _iter179 in Success)
            {
              oprot.WriteI32((int)_iter179);
            }
            oprot.WriteSetEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class user_DB_get_status_args : TBase
  {
    private User_type _type;

    public User_type Type
    {
      get { return _type; }
      set { __isset.type = true; this._type = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool type;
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
                Type = (User_type)iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("user_DB_get_status_args"));
        if (__isset.type)
        {
          oprot.WriteFieldBegin(new TField("Type", TType.I32, 1));
          oprot.WriteI32((int)Type);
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

  public partial class user_DB_get_status_result : TBase
  {
    private DB_status _success;

    public DB_status Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new DB_status();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("user_DB_get_status_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class user_DB_get_user_IDs_args : TBase
  {
    private User_type _type;

    public User_type Type
    {
      get { return _type; }
      set { __isset.type = true; this._type = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool type;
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
                Type = (User_type)iprot.ReadI32();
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
        oprot.WriteStructBegin(new TStruct("user_DB_get_user_IDs_args"));
        if (__isset.type)
        {
          oprot.WriteFieldBegin(new TField("Type", TType.I32, 1));
          oprot.WriteI32((int)Type);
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

  public partial class user_DB_get_user_IDs_result : TBase
  {
    private Thrift.Collections.THashSet<string> _success;

    public Thrift.Collections.THashSet<string> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Set)
              {
                Success = new THashSet<string>();
                {
                  TSet _set180 = iprot.ReadSetBegin();
                  for (int _i181 = 0; _i181 < _set180.Count; ++_i181)
                  {
                    string _elem182;
                    _elem182 = iprot.ReadString();
                    Success.Add(_elem182);
                  }
                  iprot.ReadSetEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("user_DB_get_user_IDs_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Set, 0));
            oprot.WriteSetBegin(new TSet(TType.String, Success.Count));
            foreach (string _iter183 in Success)
            {
              oprot.WriteString(_iter183);
            }
            oprot.WriteSetEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 1));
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

  }

  public partial class user_DB_get_users_args : TBase
  {
    private Thrift.Collections.THashSet<string> _user_IDs_UTF8;

    public Thrift.Collections.THashSet<string> User_IDs_UTF8
    {
      get { return _user_IDs_UTF8; }
      set { __isset.user_IDs_UTF8 = true; this._user_IDs_UTF8 = value; }
    }

    private Thrift.Collections.THashSet<User_DB_fields> _requested_fields;

    public Thrift.Collections.THashSet<User_DB_fields> Requested_fields
    {
      get { return _requested_fields; }
      set { __isset.requested_fields = true; this._requested_fields = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool user_IDs_UTF8;
      public bool requested_fields;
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
              if (field.Type == TType.Set)
              {
                User_IDs_UTF8 = new THashSet<string>();
                {
                  TSet _set184 = iprot.ReadSetBegin();
                  for (int _i185 = 0; _i185 < _set184.Count; ++_i185)
                  {
                    string _elem186;
                    _elem186 = iprot.ReadString();
                    User_IDs_UTF8.Add(_elem186);
                  }
                  iprot.ReadSetEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Set)
              {
                Requested_fields = new THashSet<User_DB_fields>();
                {
                  TSet _set187 = iprot.ReadSetBegin();
                  for (int _i188 = 0; _i188 < _set187.Count; ++_i188)
                  {
                    User_DB_fields _elem189;
                    _elem189 = (User_DB_fields)iprot.ReadI32();
                    Requested_fields.Add(_elem189);
                  }
                  iprot.ReadSetEnd();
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
        oprot.WriteStructBegin(new TStruct("user_DB_get_users_args"));
        if (User_IDs_UTF8 != null && __isset.user_IDs_UTF8)
        {
          oprot.WriteFieldBegin(new TField("User_IDs_UTF8", TType.Set, 1));
          oprot.WriteSetBegin(new TSet(TType.String, User_IDs_UTF8.Count));
          foreach (string _iter190 in User_IDs_UTF8)
          {
            oprot.WriteString(_iter190);
          }
          oprot.WriteSetEnd();
          oprot.WriteFieldEnd();
        }
        if (Requested_fields != null && __isset.requested_fields)
        {
          oprot.WriteFieldBegin(new TField("Requested_fields", TType.Set, 2));
          oprot.WriteSetBegin(new TSet(TType.I32, Requested_fields.Count));
          foreach (User_DB_fields _iter191 in Requested_fields)
          {
            oprot.WriteI32((int)_iter191);
          }
          oprot.WriteSetEnd();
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

  public partial class user_DB_get_users_result : TBase
  {
    private Dictionary<string,User_DB_record> _success;

    public Dictionary<string,User_DB_record> Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_argument_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Map)
              {
                Success = new Dictionary<string,User_DB_record>();
                {
                  TMap _map192 = iprot.ReadMapBegin();
                  for (int _i193 = 0; _i193 < _map192.Count; ++_i193)
                  {
                    string _key194;
                    User_DB_record _val195;
                    _key194 = iprot.ReadString();
                    _val195 = new User_DB_record();
                    _val195.Read(iprot);
                    Success[_key194] = _val195;
                  }
                  iprot.ReadMapEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("user_DB_get_users_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Map, 0));
            oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Success.Count));
            foreach (string _iter196 in Success.Keys)
            {
              oprot.WriteString(_iter196);
              Success[_iter196].Write(oprot);
            }
            oprot.WriteMapEnd();
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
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

  }

  public partial class user_DB_set_users_args : TBase
  {
    private Dictionary<string,User_DB_record> _users;

    public Dictionary<string,User_DB_record> Users
    {
      get { return _users; }
      set { __isset.users = true; this._users = value; }
    }

    private bool _enable_similar_finger_check;

    public bool Enable_similar_finger_check
    {
      get { return _enable_similar_finger_check; }
      set { __isset.enable_similar_finger_check = true; this._enable_similar_finger_check = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool users;
      public bool enable_similar_finger_check;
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
              if (field.Type == TType.Map)
              {
                Users = new Dictionary<string,User_DB_record>();
                {
                  TMap _map197 = iprot.ReadMapBegin();
                  for (int _i198 = 0; _i198 < _map197.Count; ++_i198)
                  {
                    string _key199;
                    User_DB_record _val200;
                    _key199 = iprot.ReadString();
                    _val200 = new User_DB_record();
                    _val200.Read(iprot);
                    Users[_key199] = _val200;
                  }
                  iprot.ReadMapEnd();
                }
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Bool)
              {
                Enable_similar_finger_check = iprot.ReadBool();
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
        oprot.WriteStructBegin(new TStruct("user_DB_set_users_args"));
        if (Users != null && __isset.users)
        {
          oprot.WriteFieldBegin(new TField("Users", TType.Map, 1));
          oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Users.Count));
          foreach (string _iter201 in Users.Keys)
          {
            oprot.WriteString(_iter201);
            Users[_iter201].Write(oprot);
          }
          oprot.WriteMapEnd();
          oprot.WriteFieldEnd();
        }
        if (__isset.enable_similar_finger_check)
        {
          oprot.WriteFieldBegin(new TField("Enable_similar_finger_check", TType.Bool, 2));
          oprot.WriteBool(Enable_similar_finger_check);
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

  public partial class user_DB_set_users_result : TBase
  {
    private DB_full_error _DB_full_xcept;

    public DB_full_error DB_full_xcept
    {
      get { return _DB_full_xcept; }
      set { __isset.DB_full_xcept = true; this._DB_full_xcept = value; }
    }

    private User_DB_unavailable_field _unavailable_field_xcept;

    public User_DB_unavailable_field Unavailable_field_xcept
    {
      get { return _unavailable_field_xcept; }
      set { __isset.unavailable_field_xcept = true; this._unavailable_field_xcept = value; }
    }

    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Duplicated_finger_error _duplicate_finger_xcept;

    public Duplicated_finger_error Duplicate_finger_xcept
    {
      get { return _duplicate_finger_xcept; }
      set { __isset.duplicate_finger_xcept = true; this._duplicate_finger_xcept = value; }
    }

    private DB_duplicate_record_error _duplicate_user_xcept;

    public DB_duplicate_record_error Duplicate_user_xcept
    {
      get { return _duplicate_user_xcept; }
      set { __isset.duplicate_user_xcept = true; this._duplicate_user_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    private SD_card_not_found _sd_card_not_found_xcept;

    public SD_card_not_found Sd_card_not_found_xcept
    {
      get { return _sd_card_not_found_xcept; }
      set { __isset.sd_card_not_found_xcept = true; this._sd_card_not_found_xcept = value; }
    }

    private Unsupported_format_error _unsupported_format_xcept;

    public Unsupported_format_error Unsupported_format_xcept
    {
      get { return _unsupported_format_xcept; }
      set { __isset.unsupported_format_xcept = true; this._unsupported_format_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool DB_full_xcept;
      public bool unavailable_field_xcept;
      public bool invalid_argument_xcept;
      public bool duplicate_finger_xcept;
      public bool duplicate_user_xcept;
      public bool generic_xcept;
      public bool sd_card_not_found_xcept;
      public bool unsupported_format_xcept;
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
                DB_full_xcept = new DB_full_error();
                DB_full_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Unavailable_field_xcept = new User_DB_unavailable_field();
                Unavailable_field_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Duplicate_finger_xcept = new Duplicated_finger_error();
                Duplicate_finger_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 5:
              if (field.Type == TType.Struct)
              {
                Duplicate_user_xcept = new DB_duplicate_record_error();
                Duplicate_user_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 6:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 7:
              if (field.Type == TType.Struct)
              {
                Sd_card_not_found_xcept = new SD_card_not_found();
                Sd_card_not_found_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 8:
              if (field.Type == TType.Struct)
              {
                Unsupported_format_xcept = new Unsupported_format_error();
                Unsupported_format_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("user_DB_set_users_result"));
        if (__isset.DB_full_xcept)
        {
          if (DB_full_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("DB_full_xcept", TType.Struct, 1));
            DB_full_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.unavailable_field_xcept)
        {
          if (Unavailable_field_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Unavailable_field_xcept", TType.Struct, 2));
            Unavailable_field_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 3));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.duplicate_finger_xcept)
        {
          if (Duplicate_finger_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Duplicate_finger_xcept", TType.Struct, 4));
            Duplicate_finger_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.duplicate_user_xcept)
        {
          if (Duplicate_user_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Duplicate_user_xcept", TType.Struct, 5));
            Duplicate_user_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 6));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.sd_card_not_found_xcept)
        {
          if (Sd_card_not_found_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Sd_card_not_found_xcept", TType.Struct, 7));
            Sd_card_not_found_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.unsupported_format_xcept)
        {
          if (Unsupported_format_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Unsupported_format_xcept", TType.Struct, 8));
            Unsupported_format_xcept.Write(oprot);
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

  }

  public partial class wiegand_clock_data_send_and_read_status_args : TBase
  {
    private Send_ctrl_params _send_ctrl_params;

    public Send_ctrl_params Send_ctrl_params
    {
      get { return _send_ctrl_params; }
      set { __isset.send_ctrl_params = true; this._send_ctrl_params = value; }
    }

    private Read_ctrl_params _read_ctrl_params;

    public Read_ctrl_params Read_ctrl_params
    {
      get { return _read_ctrl_params; }
      set { __isset.read_ctrl_params = true; this._read_ctrl_params = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool send_ctrl_params;
      public bool read_ctrl_params;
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
                Send_ctrl_params = new Send_ctrl_params();
                Send_ctrl_params.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Read_ctrl_params = new Read_ctrl_params();
                Read_ctrl_params.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("wiegand_clock_data_send_and_read_status_args"));
        if (Send_ctrl_params != null && __isset.send_ctrl_params)
        {
          oprot.WriteFieldBegin(new TField("Send_ctrl_params", TType.Struct, 1));
          Send_ctrl_params.Write(oprot);
          oprot.WriteFieldEnd();
        }
        if (Read_ctrl_params != null && __isset.read_ctrl_params)
        {
          oprot.WriteFieldBegin(new TField("Read_ctrl_params", TType.Struct, 2));
          Read_ctrl_params.Write(oprot);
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

  public partial class wiegand_clock_data_send_and_read_status_result : TBase
  {
    private Controller_response _success;

    public Controller_response Success
    {
      get { return _success; }
      set { __isset.success = true; this._success = value; }
    }

    private Invalid_wiegand_string_error _invalid_wiegand_string_exception;

    public Invalid_wiegand_string_error Invalid_wiegand_string_exception
    {
      get { return _invalid_wiegand_string_exception; }
      set { __isset.invalid_wiegand_string_exception = true; this._invalid_wiegand_string_exception = value; }
    }

    private Wiegand_out_disabled_error _wiegand_out_disable_exception;

    public Wiegand_out_disabled_error Wiegand_out_disable_exception
    {
      get { return _wiegand_out_disable_exception; }
      set { __isset.wiegand_out_disable_exception = true; this._wiegand_out_disable_exception = value; }
    }

    private Timeout_error _timeout_xcept;

    public Timeout_error Timeout_xcept
    {
      get { return _timeout_xcept; }
      set { __isset.timeout_xcept = true; this._timeout_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool success;
      public bool invalid_wiegand_string_exception;
      public bool wiegand_out_disable_exception;
      public bool timeout_xcept;
      public bool generic_xcept;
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
            case 0:
              if (field.Type == TType.Struct)
              {
                Success = new Controller_response();
                Success.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_wiegand_string_exception = new Invalid_wiegand_string_error();
                Invalid_wiegand_string_exception.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Wiegand_out_disable_exception = new Wiegand_out_disabled_error();
                Wiegand_out_disable_exception.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Timeout_xcept = new Timeout_error();
                Timeout_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 4:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("wiegand_clock_data_send_and_read_status_result"));
        if (__isset.success)
        {
          if (Success != null)
          {
            oprot.WriteFieldBegin(new TField("Success", TType.Struct, 0));
            Success.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.invalid_wiegand_string_exception)
        {
          if (Invalid_wiegand_string_exception != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_wiegand_string_exception", TType.Struct, 1));
            Invalid_wiegand_string_exception.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.wiegand_out_disable_exception)
        {
          if (Wiegand_out_disable_exception != null)
          {
            oprot.WriteFieldBegin(new TField("Wiegand_out_disable_exception", TType.Struct, 2));
            Wiegand_out_disable_exception.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.timeout_xcept)
        {
          if (Timeout_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Timeout_xcept", TType.Struct, 3));
            Timeout_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 4));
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

  }

  public partial class wiegand_clock_data_send_string_args : TBase
  {
    private byte[] _data_to_send;

    public byte[] Data_to_send
    {
      get { return _data_to_send; }
      set { __isset.data_to_send = true; this._data_to_send = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool data_to_send;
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
                Data_to_send = iprot.ReadBinary();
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
        oprot.WriteStructBegin(new TStruct("wiegand_clock_data_send_string_args"));
        if (Data_to_send != null && __isset.data_to_send)
        {
          oprot.WriteFieldBegin(new TField("Data_to_send", TType.String, 1));
          oprot.WriteBinary(Data_to_send);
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

  public partial class wiegand_clock_data_send_string_result : TBase
  {
    private Invalid_wiegand_string_error _invalid_wiegand_string_exception;

    public Invalid_wiegand_string_error Invalid_wiegand_string_exception
    {
      get { return _invalid_wiegand_string_exception; }
      set { __isset.invalid_wiegand_string_exception = true; this._invalid_wiegand_string_exception = value; }
    }

    private Wiegand_out_disabled_error _wiegand_out_disable_exception;

    public Wiegand_out_disabled_error Wiegand_out_disable_exception
    {
      get { return _wiegand_out_disable_exception; }
      set { __isset.wiegand_out_disable_exception = true; this._wiegand_out_disable_exception = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_wiegand_string_exception;
      public bool wiegand_out_disable_exception;
      public bool generic_xcept;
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
                Invalid_wiegand_string_exception = new Invalid_wiegand_string_error();
                Invalid_wiegand_string_exception.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Wiegand_out_disable_exception = new Wiegand_out_disabled_error();
                Wiegand_out_disable_exception.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 3:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
        oprot.WriteStructBegin(new TStruct("wiegand_clock_data_send_string_result"));
        if (__isset.invalid_wiegand_string_exception)
        {
          if (Invalid_wiegand_string_exception != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_wiegand_string_exception", TType.Struct, 1));
            Invalid_wiegand_string_exception.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.wiegand_out_disable_exception)
        {
          if (Wiegand_out_disable_exception != null)
          {
            oprot.WriteFieldBegin(new TField("Wiegand_out_disable_exception", TType.Struct, 2));
            Wiegand_out_disable_exception.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 3));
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

  }

  public partial class Processor
  {
    public void bioface_authenticate_db_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      bioface_authenticate_db_args args = new bioface_authenticate_db_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      bioface_authenticate_db_result result = new bioface_authenticate_db_result();
      try
      {
        try
        {
          result.Success = iface_.bioface_authenticate_db(args.Timeout_in_sec, args.Threshold, args.User_id_UTF8, args.Optional_param);
        }
        catch (Inexistent_user_id_error inexistant_user_xcept)
        {
          result.Inexistant_user_xcept = inexistant_user_xcept;
        }
        catch (DB_empty_error DB_empty_xcept)
        {
          result.DB_empty_xcept = DB_empty_xcept;
        }
        catch (Timeout_error timeout_xcept)
        {
          result.Timeout_xcept = timeout_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Cancelled_error cancelled_xcept)
        {
          result.Cancelled_xcept = cancelled_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("bioface_authenticate_db", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("bioface_authenticate_db", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void biofinger_authenticate_ref_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      biofinger_authenticate_ref_args args = new biofinger_authenticate_ref_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      biofinger_authenticate_ref_result result = new biofinger_authenticate_ref_result();
      try
      {
        try
        {
          result.Success = iface_.biofinger_authenticate_ref(args.Timeout_in_sec, args.Threshold, args.Ref_template_list, args.Enable_intermediate_replies, args.Optional_param);
        }
        catch (Unsupported_format_error unsupported_format_xcept)
        {
          result.Unsupported_format_xcept = unsupported_format_xcept;
        }
        catch (Incompatible_ref_error incomptible_ref_xcept)
        {
          result.Incomptible_ref_xcept = incomptible_ref_xcept;
        }
        catch (Timeout_error timeout_xcept)
        {
          result.Timeout_xcept = timeout_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Cancelled_error cancelled_xcept)
        {
          result.Cancelled_xcept = cancelled_xcept;
        }
        catch (Misplaced_finger_error misplaced_finger_xcept)
        {
          result.Misplaced_finger_xcept = misplaced_finger_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("biofinger_authenticate_ref", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("biofinger_authenticate_ref", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void bioface_authenticate_ref_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      bioface_authenticate_ref_args args = new bioface_authenticate_ref_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      bioface_authenticate_ref_result result = new bioface_authenticate_ref_result();
      try
      {
        try
        {
          result.Success = iface_.bioface_authenticate_ref(args.Timeout_in_sec, args.Threshold, args.Ref_template_list, args.Optional_param);
        }
        catch (Unsupported_format_error unsupported_format_xcept)
        {
          result.Unsupported_format_xcept = unsupported_format_xcept;
        }
        catch (Incompatible_ref_error incomptible_ref_xcept)
        {
          result.Incomptible_ref_xcept = incomptible_ref_xcept;
        }
        catch (Timeout_error timeout_xcept)
        {
          result.Timeout_xcept = timeout_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Cancelled_error cancelled_xcept)
        {
          result.Cancelled_xcept = cancelled_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("bioface_authenticate_ref", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("bioface_authenticate_ref", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void biofinger_enroll_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      biofinger_enroll_args args = new biofinger_enroll_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      biofinger_enroll_result result = new biofinger_enroll_result();
      try
      {
        try
        {
          result.Success = iface_.biofinger_enroll(args.Database_id, args.Timeout_in_sec, args.Enrollment_type, args.Nb_of_finger, args.User_id_UTF8, args.User_fields, args.Enable_intermediate_replies, args.Optional_param);
        }
        catch (Incompatible_ref_error incompatbile_ref_xcept)
        {
          result.Incompatbile_ref_xcept = incompatbile_ref_xcept;
        }
        catch (Timeout_error timeout_xcept)
        {
          result.Timeout_xcept = timeout_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Cancelled_error cancelled_xcept)
        {
          result.Cancelled_xcept = cancelled_xcept;
        }
        catch (DB_duplicate_record_error duplicate_record_xcept)
        {
          result.Duplicate_record_xcept = duplicate_record_xcept;
        }
        catch (DB_full_error DB_full_xcept)
        {
          result.DB_full_xcept = DB_full_xcept;
        }
        catch (User_DB_unavailable_field unavailable_field_xcept)
        {
          result.Unavailable_field_xcept = unavailable_field_xcept;
        }
        catch (Duplicated_finger_error duplicated_finger_xcept)
        {
          result.Duplicated_finger_xcept = duplicated_finger_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        catch (SD_card_not_found sd_card_not_found_xcept)
        {
          result.Sd_card_not_found_xcept = sd_card_not_found_xcept;
        }
        catch (Unsupported_format_error unsupported_format_xcept)
        {
          result.Unsupported_format_xcept = unsupported_format_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("biofinger_enroll", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("biofinger_enroll", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void bioface_enroll_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      bioface_enroll_args args = new bioface_enroll_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      bioface_enroll_result result = new bioface_enroll_result();
      try
      {
        try
        {
          result.Success = iface_.bioface_enroll(args.Timeout_in_sec, args.Enrollment_type, args.User_id_UTF8, args.User_fields, args.Optional_param);
        }
        catch (Incompatible_ref_error incompatbile_ref_xcept)
        {
          result.Incompatbile_ref_xcept = incompatbile_ref_xcept;
        }
        catch (Timeout_error timeout_xcept)
        {
          result.Timeout_xcept = timeout_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Cancelled_error cancelled_xcept)
        {
          result.Cancelled_xcept = cancelled_xcept;
        }
        catch (DB_duplicate_record_error duplicate_record_xcept)
        {
          result.Duplicate_record_xcept = duplicate_record_xcept;
        }
        catch (DB_full_error DB_full_xcept)
        {
          result.DB_full_xcept = DB_full_xcept;
        }
        catch (User_DB_unavailable_field unavailable_field_xcept)
        {
          result.Unavailable_field_xcept = unavailable_field_xcept;
        }
        catch (Unsupported_format_error unsupported_format_xcept)
        {
          result.Unsupported_format_xcept = unsupported_format_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("bioface_enroll", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("bioface_enroll", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void PIN_authenticate_db_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      PIN_authenticate_db_args args = new PIN_authenticate_db_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      PIN_authenticate_db_result result = new PIN_authenticate_db_result();
      try
      {
        try
        {
          result.Success = iface_.PIN_authenticate_db(args.Timeout_in_sec, args.User_id_UTF8);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("PIN_authenticate_db", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("PIN_authenticate_db", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void reset_factory_settings_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      reset_factory_settings_args args = new reset_factory_settings_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      reset_factory_settings_result result = new reset_factory_settings_result();
      try
      {
        try
        {
          iface_.reset_factory_settings(args.List_of_settings);
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("reset_factory_settings", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("reset_factory_settings", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void user_DB_get_status_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      user_DB_get_status_args args = new user_DB_get_status_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      user_DB_get_status_result result = new user_DB_get_status_result();
      try
      {
        try
        {
          result.Success = iface_.user_DB_get_status(args.Type);
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("user_DB_get_status", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("user_DB_get_status", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void user_DB_get_fields_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      user_DB_get_fields_args args = new user_DB_get_fields_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      user_DB_get_fields_result result = new user_DB_get_fields_result();
      try
      {
        try
        {
          result.Success = iface_.user_DB_get_fields();
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("user_DB_get_fields", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("user_DB_get_fields", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void user_DB_set_users_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      user_DB_set_users_args args = new user_DB_set_users_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      user_DB_set_users_result result = new user_DB_set_users_result();
      try
      {
        try
        {
          iface_.user_DB_set_users(args.Users, args.Enable_similar_finger_check);
        }
        catch (DB_full_error DB_full_xcept)
        {
          result.DB_full_xcept = DB_full_xcept;
        }
        catch (User_DB_unavailable_field unavailable_field_xcept)
        {
          result.Unavailable_field_xcept = unavailable_field_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Duplicated_finger_error duplicate_finger_xcept)
        {
          result.Duplicate_finger_xcept = duplicate_finger_xcept;
        }
        catch (DB_duplicate_record_error duplicate_user_xcept)
        {
          result.Duplicate_user_xcept = duplicate_user_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        catch (SD_card_not_found sd_card_not_found_xcept)
        {
          result.Sd_card_not_found_xcept = sd_card_not_found_xcept;
        }
        catch (Unsupported_format_error unsupported_format_xcept)
        {
          result.Unsupported_format_xcept = unsupported_format_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("user_DB_set_users", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("user_DB_set_users", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void user_DB_delete_records_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      user_DB_delete_records_args args = new user_DB_delete_records_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      user_DB_delete_records_result result = new user_DB_delete_records_result();
      try
      {
        try
        {
          result.Success = iface_.user_DB_delete_records(args.User_IDs_UTF8);
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("user_DB_delete_records", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("user_DB_delete_records", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void user_DB_delete_all_records_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      user_DB_delete_all_records_args args = new user_DB_delete_all_records_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      user_DB_delete_all_records_result result = new user_DB_delete_all_records_result();
      try
      {
        try
        {
          iface_.user_DB_delete_all_records();
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("user_DB_delete_all_records", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("user_DB_delete_all_records", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void user_DB_get_users_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      user_DB_get_users_args args = new user_DB_get_users_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      user_DB_get_users_result result = new user_DB_get_users_result();
      try
      {
        try
        {
          result.Success = iface_.user_DB_get_users(args.User_IDs_UTF8, args.Requested_fields);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("user_DB_get_users", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("user_DB_get_users", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void user_DB_get_user_IDs_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      user_DB_get_user_IDs_args args = new user_DB_get_user_IDs_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      user_DB_get_user_IDs_result result = new user_DB_get_user_IDs_result();
      try
      {
        try
        {
          result.Success = iface_.user_DB_get_user_IDs(args.Type);
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("user_DB_get_user_IDs", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("user_DB_get_user_IDs", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void dynamic_message_set_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      dynamic_message_set_args args = new dynamic_message_set_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      dynamic_message_set_result result = new dynamic_message_set_result();
      try
      {
        try
        {
          iface_.dynamic_message_set(args.Dm_list);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (SD_card_not_found sd_card_not_found_xcept)
        {
          result.Sd_card_not_found_xcept = sd_card_not_found_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("dynamic_message_set", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("dynamic_message_set", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void dynamic_message_get_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      dynamic_message_get_args args = new dynamic_message_get_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      dynamic_message_get_result result = new dynamic_message_get_result();
      try
      {
        try
        {
          result.Success = iface_.dynamic_message_get(args.User_IDs_UTF8);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (SD_card_not_found sd_card_not_found_xcept)
        {
          result.Sd_card_not_found_xcept = sd_card_not_found_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("dynamic_message_get", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("dynamic_message_get", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void dynamic_message_reset_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      dynamic_message_reset_args args = new dynamic_message_reset_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      dynamic_message_reset_result result = new dynamic_message_reset_result();
      try
      {
        try
        {
          iface_.dynamic_message_reset(args.User_IDs_UTF8);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (SD_card_not_found sd_card_not_found_xcept)
        {
          result.Sd_card_not_found_xcept = sd_card_not_found_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("dynamic_message_reset", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("dynamic_message_reset", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void dynamic_message_get_user_IDs_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      dynamic_message_get_user_IDs_args args = new dynamic_message_get_user_IDs_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      dynamic_message_get_user_IDs_result result = new dynamic_message_get_user_IDs_result();
      try
      {
        try
        {
          result.Success = iface_.dynamic_message_get_user_IDs();
        }
        catch (SD_card_not_found sd_card_not_found_xcept)
        {
          result.Sd_card_not_found_xcept = sd_card_not_found_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("dynamic_message_get_user_IDs", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("dynamic_message_get_user_IDs", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void external_db_get_id_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      external_db_get_id_args args = new external_db_get_id_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      external_db_get_id_result result = new external_db_get_id_result();
      try
      {
        try
        {
          result.Success = iface_.external_db_get_id();
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("external_db_get_id", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("external_db_get_id", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void external_db_verify_user_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      external_db_verify_user_args args = new external_db_verify_user_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      external_db_verify_user_result result = new external_db_verify_user_result();
      try
      {
        try
        {
          result.Success = iface_.external_db_verify_user(args.User_id_UTF8, args.User_data);
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        catch (SD_card_not_found sd_card_not_found_xcept)
        {
          result.Sd_card_not_found_xcept = sd_card_not_found_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Unsupported_format_error unsupported_format_xcept)
        {
          result.Unsupported_format_xcept = unsupported_format_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("external_db_verify_user", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("external_db_verify_user", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void external_db_clear_id_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      external_db_clear_id_args args = new external_db_clear_id_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      external_db_clear_id_result result = new external_db_clear_id_result();
      try
      {
        try
        {
          iface_.external_db_clear_id();
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("external_db_clear_id", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("external_db_clear_id", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void mc_write_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      mc_write_args args = new mc_write_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      mc_write_result result = new mc_write_result();
      try
      {
        try
        {
          iface_.mc_write(args.Timeout_in_sec, args.Card);
        }
        catch (Timeout_error ex1)
        {
          result.Ex1 = ex1;
        }
        catch (Invalid_argument_error ex2)
        {
          result.Ex2 = ex2;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("mc_write", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("mc_write", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void cls_get_info_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      cls_get_info_args args = new cls_get_info_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      cls_get_info_result result = new cls_get_info_result();
      try
      {
        try
        {
          result.Success = iface_.cls_get_info(args.Timeout_in_sec);
        }
        catch (Timeout_error ex1)
        {
          result.Ex1 = ex1;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("cls_get_info", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("cls_get_info", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void cls_write_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      cls_write_args args = new cls_write_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      cls_write_result result = new cls_write_result();
      try
      {
        try
        {
          iface_.cls_write(args.Timeout_in_sec, args.Cards);
        }
        catch (Timeout_error ex1)
        {
          result.Ex1 = ex1;
        }
        catch (Invalid_argument_error ex2)
        {
          result.Ex2 = ex2;
        }
        catch (Cancelled_error ex3)
        {
          result.Ex3 = ex3;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("cls_write", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("cls_write", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void cls_write_user_card_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      cls_write_user_card_args args = new cls_write_user_card_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      cls_write_user_card_result result = new cls_write_user_card_result();
      try
      {
        try
        {
          iface_.cls_write_user_card(args.Timeout_in_sec, args.Card_data);
        }
        catch (Timeout_error ex1)
        {
          result.Ex1 = ex1;
        }
        catch (Invalid_argument_error ex2)
        {
          result.Ex2 = ex2;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        catch (Unsupported_format_error unsupported_format_xcept)
        {
          result.Unsupported_format_xcept = unsupported_format_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("cls_write_user_card", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("cls_write_user_card", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void cls_write_admin_card_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      cls_write_admin_card_args args = new cls_write_admin_card_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      cls_write_admin_card_result result = new cls_write_admin_card_result();
      try
      {
        try
        {
          iface_.cls_write_admin_card(args.Timeout_in_sec, args.Card_type);
        }
        catch (Timeout_error ex1)
        {
          result.Ex1 = ex1;
        }
        catch (Invalid_argument_error ex2)
        {
          result.Ex2 = ex2;
        }
        catch (Cancelled_error ex3)
        {
          result.Ex3 = ex3;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("cls_write_admin_card", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("cls_write_admin_card", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void cls_erase_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      cls_erase_args args = new cls_erase_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      cls_erase_result result = new cls_erase_result();
      try
      {
        try
        {
          iface_.cls_erase(args.Timeout_in_sec, args.Cards);
        }
        catch (Timeout_error ex1)
        {
          result.Ex1 = ex1;
        }
        catch (Invalid_argument_error ex2)
        {
          result.Ex2 = ex2;
        }
        catch (Cancelled_error ex3)
        {
          result.Ex3 = ex3;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("cls_erase", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("cls_erase", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void key_load_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      key_load_args args = new key_load_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      key_load_result result = new key_load_result();
      try
      {
        try
        {
          iface_.key_load(args.Crypto_keys);
        }
        catch (Timeout_error ex1)
        {
          result.Ex1 = ex1;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        catch (Invalid_argument_error ex2)
        {
          result.Ex2 = ex2;
        }
        oprot.WriteMessageBegin(new TMessage("key_load", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("key_load", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void key_reset_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      key_reset_args args = new key_reset_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      key_reset_result result = new key_reset_result();
      try
      {
        try
        {
          iface_.key_reset(args.Types);
        }
        catch (Timeout_error ex1)
        {
          result.Ex1 = ex1;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("key_reset", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("key_reset", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void cls_process_special_card_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      cls_process_special_card_args args = new cls_process_special_card_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      cls_process_special_card_result result = new cls_process_special_card_result();
      try
      {
        try
        {
          iface_.cls_process_special_card(args.Timeout_in_sec, args.Card_type);
        }
        catch (Timeout_error timeout_exception)
        {
          result.Timeout_exception = timeout_exception;
        }
        catch (Invalid_argument_error invalid_arg_exception)
        {
          result.Invalid_arg_exception = invalid_arg_exception;
        }
        catch (Invalid_card_error invalid_card_exception)
        {
          result.Invalid_card_exception = invalid_card_exception;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        catch (Cancelled_error cancelled_xcept)
        {
          result.Cancelled_xcept = cancelled_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("cls_process_special_card", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("cls_process_special_card", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void terminal_get_configuration_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      terminal_get_configuration_args args = new terminal_get_configuration_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      terminal_get_configuration_result result = new terminal_get_configuration_result();
      try
      {
        try
        {
          result.Success = iface_.terminal_get_configuration(args.Terminal_settings_type);
        }
        catch (Ethernet_config_error ethernet_config_xcept)
        {
          result.Ethernet_config_xcept = ethernet_config_xcept;
        }
        catch (WIFI_module_not_connected WIFI_mod_xcept)
        {
          result.WIFI_mod_xcept = WIFI_mod_xcept;
        }
        catch (License_not_found license_not_xcept)
        {
          result.License_not_xcept = license_not_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("terminal_get_configuration", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("terminal_get_configuration", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void time_get_predefined_time_zone_list_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      time_get_predefined_time_zone_list_args args = new time_get_predefined_time_zone_list_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      time_get_predefined_time_zone_list_result result = new time_get_predefined_time_zone_list_result();
      try
      {
        try
        {
          result.Success = iface_.time_get_predefined_time_zone_list();
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("time_get_predefined_time_zone_list", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("time_get_predefined_time_zone_list", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void distant_session_set_state_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      distant_session_set_state_args args = new distant_session_set_state_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      distant_session_set_state_result result = new distant_session_set_state_result();
      try
      {
        try
        {
          iface_.distant_session_set_state(args.State);
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("distant_session_set_state", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("distant_session_set_state", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void distant_session_set_state_advanced_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      distant_session_set_state_advanced_args args = new distant_session_set_state_advanced_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      distant_session_set_state_advanced_result result = new distant_session_set_state_advanced_result();
      try
      {
        try
        {
          result.Success = iface_.distant_session_set_state_advanced(args.State, args.Optional_param);
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("distant_session_set_state_advanced", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("distant_session_set_state_advanced", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void distant_session_get_state_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      distant_session_get_state_args args = new distant_session_get_state_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      distant_session_get_state_result result = new distant_session_get_state_result();
      try
      {
        try
        {
          result.Success = iface_.distant_session_get_state();
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("distant_session_get_state", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("distant_session_get_state", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void cancel_operation_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      cancel_operation_args args = new cancel_operation_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      cancel_operation_result result = new cancel_operation_result();
      try
      {
        try
        {
          iface_.cancel_operation();
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("cancel_operation", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("cancel_operation", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void terminal_switch_protocol_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      terminal_switch_protocol_args args = new terminal_switch_protocol_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      terminal_switch_protocol_result result = new terminal_switch_protocol_result();
      try
      {
        try
        {
          result.Success = iface_.terminal_switch_protocol(args.Protocol);
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("terminal_switch_protocol", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("terminal_switch_protocol", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_terminal_capabilities_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      get_terminal_capabilities_args args = new get_terminal_capabilities_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_terminal_capabilities_result result = new get_terminal_capabilities_result();
      try
      {
        try
        {
          result.Success = iface_.get_terminal_capabilities(args.Capability_list);
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("get_terminal_capabilities", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("get_terminal_capabilities", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void wiegand_clock_data_send_string_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      wiegand_clock_data_send_string_args args = new wiegand_clock_data_send_string_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      wiegand_clock_data_send_string_result result = new wiegand_clock_data_send_string_result();
      try
      {
        try
        {
          iface_.wiegand_clock_data_send_string(args.Data_to_send);
        }
        catch (Invalid_wiegand_string_error invalid_wiegand_string_exception)
        {
          result.Invalid_wiegand_string_exception = invalid_wiegand_string_exception;
        }
        catch (Wiegand_out_disabled_error wiegand_out_disable_exception)
        {
          result.Wiegand_out_disable_exception = wiegand_out_disable_exception;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("wiegand_clock_data_send_string", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("wiegand_clock_data_send_string", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void wiegand_clock_data_send_and_read_status_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      wiegand_clock_data_send_and_read_status_args args = new wiegand_clock_data_send_and_read_status_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      wiegand_clock_data_send_and_read_status_result result = new wiegand_clock_data_send_and_read_status_result();
      try
      {
        try
        {
          result.Success = iface_.wiegand_clock_data_send_and_read_status(args.Send_ctrl_params, args.Read_ctrl_params);
        }
        catch (Invalid_wiegand_string_error invalid_wiegand_string_exception)
        {
          result.Invalid_wiegand_string_exception = invalid_wiegand_string_exception;
        }
        catch (Wiegand_out_disabled_error wiegand_out_disable_exception)
        {
          result.Wiegand_out_disable_exception = wiegand_out_disable_exception;
        }
        catch (Timeout_error timeout_xcept)
        {
          result.Timeout_xcept = timeout_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("wiegand_clock_data_send_and_read_status", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("wiegand_clock_data_send_and_read_status", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void display_text_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      display_text_args args = new display_text_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      display_text_result result = new display_text_result();
      try
      {
        try
        {
          iface_.display_text(args.Message_text, args.Coordinates, args.Duration_in_sec);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("display_text", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("display_text", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void display_text_advanced_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      display_text_advanced_args args = new display_text_advanced_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      display_text_advanced_result result = new display_text_advanced_result();
      try
      {
        try
        {
          iface_.display_text_advanced(args.Message_text, args.Coordinates, args.Duration_in_sec, args.Display_text_optional_param);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("display_text_advanced", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("display_text_advanced", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void file_get_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      file_get_args args = new file_get_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      file_get_result result = new file_get_result();
      try
      {
        try
        {
          result.Success = iface_.file_get(args.File_details);
        }
        catch (File_inexistent_error file_inexistent_xcept)
        {
          result.File_inexistent_xcept = file_inexistent_xcept;
        }
        catch (SD_card_not_found SD_card_not_found_xcept)
        {
          result.SD_card_not_found_xcept = SD_card_not_found_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("file_get", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("file_get", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void file_get_filenames_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      file_get_filenames_args args = new file_get_filenames_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      file_get_filenames_result result = new file_get_filenames_result();
      try
      {
        try
        {
          result.Success = iface_.file_get_filenames(args.File_type);
        }
        catch (File_inexistent_error file_inexistent_xcept)
        {
          result.File_inexistent_xcept = file_inexistent_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("file_get_filenames", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("file_get_filenames", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_sdac_status_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      get_sdac_status_args args = new get_sdac_status_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_sdac_status_result result = new get_sdac_status_result();
      try
      {
        try
        {
          result.Success = iface_.get_sdac_status();
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("get_sdac_status", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("get_sdac_status", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void trigger_relay_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      trigger_relay_args args = new trigger_relay_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      trigger_relay_result result = new trigger_relay_result();
      try
      {
        try
        {
          iface_.trigger_relay(args.Duration_in_sec);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("trigger_relay", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("trigger_relay", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void authorized_IP_get_list_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      authorized_IP_get_list_args args = new authorized_IP_get_list_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      authorized_IP_get_list_result result = new authorized_IP_get_list_result();
      try
      {
        try
        {
          result.Success = iface_.authorized_IP_get_list(args.Ip_protocol_type);
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("authorized_IP_get_list", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("authorized_IP_get_list", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void authorized_IP_add_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      authorized_IP_add_args args = new authorized_IP_add_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      authorized_IP_add_result result = new authorized_IP_add_result();
      try
      {
        try
        {
          iface_.authorized_IP_add(args.Str_ip);
        }
        catch (DB_full_error DB_full_xcept)
        {
          result.DB_full_xcept = DB_full_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("authorized_IP_add", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("authorized_IP_add", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void authorized_IP_delete_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      authorized_IP_delete_args args = new authorized_IP_delete_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      authorized_IP_delete_result result = new authorized_IP_delete_result();
      try
      {
        try
        {
          iface_.authorized_IP_delete(args.Str_ip);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("authorized_IP_delete", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("authorized_IP_delete", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void authorized_IP_get_range_list_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      authorized_IP_get_range_list_args args = new authorized_IP_get_range_list_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      authorized_IP_get_range_list_result result = new authorized_IP_get_range_list_result();
      try
      {
        try
        {
          result.Success = iface_.authorized_IP_get_range_list(args.Ip_protocol_type);
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("authorized_IP_get_range_list", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("authorized_IP_get_range_list", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void authorized_IP_add_range_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      authorized_IP_add_range_args args = new authorized_IP_add_range_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      authorized_IP_add_range_result result = new authorized_IP_add_range_result();
      try
      {
        try
        {
          iface_.authorized_IP_add_range(args.Str_start_ip, args.Str_end_ip);
        }
        catch (DB_full_error DB_full_xcept)
        {
          result.DB_full_xcept = DB_full_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("authorized_IP_add_range", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("authorized_IP_add_range", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void authorized_IP_delete_range_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      authorized_IP_delete_range_args args = new authorized_IP_delete_range_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      authorized_IP_delete_range_result result = new authorized_IP_delete_range_result();
      try
      {
        try
        {
          iface_.authorized_IP_delete_range(args.Str_start_ip, args.Str_end_ip);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("authorized_IP_delete_range", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("authorized_IP_delete_range", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void password_set_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      password_set_args args = new password_set_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      password_set_result result = new password_set_result();
      try
      {
        try
        {
          result.Success = iface_.password_set(args.Id, args.Password_old, args.Password_new);
        }
        catch (Default_password_error default_password_xcept)
        {
          result.Default_password_xcept = default_password_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("password_set", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("password_set", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void password_verify_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      password_verify_args args = new password_verify_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      password_verify_result result = new password_verify_result();
      try
      {
        try
        {
          result.Success = iface_.password_verify(args.Id, args.Password);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Default_password_error default_password_xcept)
        {
          result.Default_password_xcept = default_password_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("password_verify", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("password_verify", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void password_reset_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      password_reset_args args = new password_reset_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      password_reset_result result = new password_reset_result();
      try
      {
        try
        {
          result.Success = iface_.password_reset(args.Id);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("password_reset", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("password_reset", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void passphrase_set_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      passphrase_set_args args = new passphrase_set_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      passphrase_set_result result = new passphrase_set_result();
      try
      {
        try
        {
          result.Success = iface_.passphrase_set(args.Id, args.Passphrase);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("passphrase_set", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("passphrase_set", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void passphrase_reset_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      passphrase_reset_args args = new passphrase_reset_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      passphrase_reset_result result = new passphrase_reset_result();
      try
      {
        try
        {
          result.Success = iface_.passphrase_reset(args.Id);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("passphrase_reset", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("passphrase_reset", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void retrieve_keypad_input_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      retrieve_keypad_input_args args = new retrieve_keypad_input_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      retrieve_keypad_input_result result = new retrieve_keypad_input_result();
      try
      {
        try
        {
          result.Success = iface_.retrieve_keypad_input(args.Timeout_in_sec);
        }
        catch (Cancelled_error cancelled_xcept)
        {
          result.Cancelled_xcept = cancelled_xcept;
        }
        catch (Timeout_error timeout_xcept)
        {
          result.Timeout_xcept = timeout_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("retrieve_keypad_input", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("retrieve_keypad_input", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void MMI_play_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      MMI_play_args args = new MMI_play_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      MMI_play_result result = new MMI_play_result();
      try
      {
        try
        {
          iface_.MMI_play(args.Mmi_config);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("MMI_play", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("MMI_play", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void MMI_play_advanced_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      MMI_play_advanced_args args = new MMI_play_advanced_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      MMI_play_advanced_result result = new MMI_play_advanced_result();
      try
      {
        try
        {
          iface_.MMI_play_advanced(args.Mmi_play_params);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("MMI_play_advanced", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("MMI_play_advanced", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void picture_code_2D_template_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      picture_code_2D_template_args args = new picture_code_2D_template_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      picture_code_2D_template_result result = new picture_code_2D_template_result();
      try
      {
        try
        {
          result.Success = iface_.picture_code_2D_template(args.File_details, args.Chunk);
        }
        catch (File_name_missing_error file_name_missing_xcept)
        {
          result.File_name_missing_xcept = file_name_missing_xcept;
        }
        catch (Invalid_file_extension_error invalid_file_ext_xcept)
        {
          result.Invalid_file_ext_xcept = invalid_file_ext_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("picture_code_2D_template", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("picture_code_2D_template", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void file_commit_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      file_commit_args args = new file_commit_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      file_commit_result result = new file_commit_result();
      try
      {
        try
        {
          result.Success = iface_.file_commit(args.File_details, args.Reboot_on_success);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (File_name_missing_error file_name_missing_xcept)
        {
          result.File_name_missing_xcept = file_name_missing_xcept;
        }
        catch (File_inexistent_error file_inexistent_xcept)
        {
          result.File_inexistent_xcept = file_inexistent_xcept;
        }
        catch (Invalid_file_name_error invalid_file_name_xcept)
        {
          result.Invalid_file_name_xcept = invalid_file_name_xcept;
        }
        catch (File_commit_error file_commit_xcept)
        {
          result.File_commit_xcept = file_commit_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("file_commit", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("file_commit", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void terminal_get_FW_information_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      terminal_get_FW_information_args args = new terminal_get_FW_information_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      terminal_get_FW_information_result result = new terminal_get_FW_information_result();
      try
      {
        try
        {
          result.Success = iface_.terminal_get_FW_information();
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("terminal_get_FW_information", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("terminal_get_FW_information", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void file_cancel_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      file_cancel_args args = new file_cancel_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      file_cancel_result result = new file_cancel_result();
      try
      {
        try
        {
          iface_.file_cancel(args.File_details);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("file_cancel", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("file_cancel", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void terminal_set_security_state_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      terminal_set_security_state_args args = new terminal_set_security_state_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      terminal_set_security_state_result result = new terminal_set_security_state_result();
      try
      {
        try
        {
          iface_.terminal_set_security_state(args.Terminal_set_security_state);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("terminal_set_security_state", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("terminal_set_security_state", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void terminal_get_security_state_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      terminal_get_security_state_args args = new terminal_get_security_state_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      terminal_get_security_state_result result = new terminal_get_security_state_result();
      try
      {
        try
        {
          result.Success = iface_.terminal_get_security_state();
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("terminal_get_security_state", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("terminal_get_security_state", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void terminal_hardreset_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      terminal_hardreset_args args = new terminal_hardreset_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      terminal_hardreset_result result = new terminal_hardreset_result();
      try
      {
        try
        {
          iface_.terminal_hardreset(args.Keep_ethernet);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("terminal_hardreset", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("terminal_hardreset", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void terminal_prove_authenticity_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      terminal_prove_authenticity_args args = new terminal_prove_authenticity_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      terminal_prove_authenticity_result result = new terminal_prove_authenticity_result();
      try
      {
        try
        {
          result.Success = iface_.terminal_prove_authenticity(args.Challenge);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("terminal_prove_authenticity", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("terminal_prove_authenticity", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void picture_code_2D_template_advanced_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      picture_code_2D_template_advanced_args args = new picture_code_2D_template_advanced_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      picture_code_2D_template_advanced_result result = new picture_code_2D_template_advanced_result();
      try
      {
        try
        {
          result.Success = iface_.picture_code_2D_template_advanced(args.File_details, args.Chunk, args.Template_type_format);
        }
        catch (File_name_missing_error file_name_missing_xcept)
        {
          result.File_name_missing_xcept = file_name_missing_xcept;
        }
        catch (Invalid_file_extension_error invalid_file_ext_xcept)
        {
          result.Invalid_file_ext_xcept = invalid_file_ext_xcept;
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Conversion_image_error conversion_image_xcept)
        {
          result.Conversion_image_xcept = conversion_image_xcept;
        }
        catch (Invalid_size_error xcept_invalid_size)
        {
          result.Xcept_invalid_size = xcept_invalid_size;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("picture_code_2D_template_advanced", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("picture_code_2D_template_advanced", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

  }

  public interface Iface : ISync
  {
  }
}
