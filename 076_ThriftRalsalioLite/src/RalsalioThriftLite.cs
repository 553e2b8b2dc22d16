#if !SILVERLIGHT
[System.Serializable]
#endif
public class Serial_host_config : Thrift.Protocol.TBase
{

  public Baud_rate Baud { get; set; }

  public Communication_system_type Communication_system { get; set; }

  public Data_bits Char_size { get; set; }

  public Parity_bits Parity { get; set; }

  public Stop_bits Stopbits { get; set; }

  public Serial_host_config() {
  }

  public Serial_host_config(Baud_rate baud, Communication_system_type communication_system, Data_bits char_size, Parity_bits parity, Stop_bits stopbits) : this() {
    this.Baud = baud;
    this.Communication_system = communication_system;
    this.Char_size = char_size;
    this.Parity = parity;
    this.Stopbits = stopbits;
  }

  public void Read (Thrift.Protocol.TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      bool isset_baud = false;
      bool isset_communication_system = false;
      bool isset_char_size = false;
      bool isset_parity = false;
      bool isset_stopbits = false;
      Thrift.Protocol.TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == Thrift.Protocol.TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Baud = (Baud_rate)iprot.ReadI32();
              isset_baud = true;
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Communication_system = (Communication_system_type)iprot.ReadI32();
              isset_communication_system = true;
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Char_size = (Data_bits)iprot.ReadI32();
              isset_char_size = true;
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Parity = (Parity_bits)iprot.ReadI32();
              isset_parity = true;
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Stopbits = (Stop_bits)iprot.ReadI32();
              isset_stopbits = true;
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      if (!isset_baud)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Baud not set");
      if (!isset_communication_system)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Communication_system not set");
      if (!isset_char_size)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Char_size not set");
      if (!isset_parity)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Parity not set");
      if (!isset_stopbits)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Stopbits not set");
    }
    finally
    {
      iprot.DecrementRecursionDepth();
    }
  }

  public void Write(Thrift.Protocol.TProtocol oprot) {
    oprot.IncrementRecursionDepth();
    try
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Serial_host_config");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "baud";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Baud);
      oprot.WriteFieldEnd();
      field.Name = "communication_system";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Communication_system);
      oprot.WriteFieldEnd();
      field.Name = "char_size";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Char_size);
      oprot.WriteFieldEnd();
      field.Name = "parity";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Parity);
      oprot.WriteFieldEnd();
      field.Name = "stopbits";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Stopbits);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

  public override string ToString() {
    System.Text.StringBuilder __sb = new System.Text.StringBuilder("Serial_host_config(");
    __sb.Append(", Baud: ");
    __sb.Append(Baud);
    __sb.Append(", Communication_system: ");
    __sb.Append(Communication_system);
    __sb.Append(", Char_size: ");
    __sb.Append(Char_size);
    __sb.Append(", Parity: ");
    __sb.Append(Parity);
    __sb.Append(", Stopbits: ");
    __sb.Append(Stopbits);
    __sb.Append(")");
    return __sb.ToString();
  }

}

#if !SILVERLIGHT
[System.Serializable]
#endif
public class Serial_params_settings : Thrift.Protocol.TBase
{
  private Baud_rate _baud;
  private Data_bits _char_size;
  private Parity_bits _parity;
  private Stop_bits _stop_bit;
  private Communication_system_type _communication_system;
  private short _net_id;

  public Baud_rate Baud
  {
    get
    {
      return _baud;
    }
    set
    {
      __isset.baud = true;
      this._baud = value;
    }
  }

  public Data_bits Char_size
  {
    get
    {
      return _char_size;
    }
    set
    {
      __isset.char_size = true;
      this._char_size = value;
    }
  }

  public Parity_bits Parity
  {
    get
    {
      return _parity;
    }
    set
    {
      __isset.parity = true;
      this._parity = value;
    }
  }

  public Stop_bits Stop_bit
  {
    get
    {
      return _stop_bit;
    }
    set
    {
      __isset.stop_bit = true;
      this._stop_bit = value;
    }
  }

  public Communication_system_type Communication_system
  {
    get
    {
      return _communication_system;
    }
    set
    {
      __isset.communication_system = true;
      this._communication_system = value;
    }
  }

  public short Net_id
  {
    get
    {
      return _net_id;
    }
    set
    {
      __isset.net_id = true;
      this._net_id = value;
    }
  }


  public Isset __isset;
  #if !SILVERLIGHT
  [System.Serializable]
  #endif
  public struct Isset {
    public bool baud;
    public bool char_size;
    public bool parity;
    public bool stop_bit;
    public bool communication_system;
    public bool net_id;
  }

  public Serial_params_settings() {
  }

  public void Read (Thrift.Protocol.TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      Thrift.Protocol.TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == Thrift.Protocol.TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Baud = (Baud_rate)iprot.ReadI32();
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Char_size = (Data_bits)iprot.ReadI32();
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Parity = (Parity_bits)iprot.ReadI32();
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Stop_bit = (Stop_bits)iprot.ReadI32();
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Communication_system = (Communication_system_type)iprot.ReadI32();
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == Thrift.Protocol.TType.I16) {
              Net_id = iprot.ReadI16();
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }
    finally
    {
      iprot.DecrementRecursionDepth();
    }
  }

  public void Write(Thrift.Protocol.TProtocol oprot) {
    oprot.IncrementRecursionDepth();
    try
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Serial_params_settings");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      if (__isset.baud) {
        field.Name = "baud";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Baud);
        oprot.WriteFieldEnd();
      }
      if (__isset.char_size) {
        field.Name = "char_size";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Char_size);
        oprot.WriteFieldEnd();
      }
      if (__isset.parity) {
        field.Name = "parity";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Parity);
        oprot.WriteFieldEnd();
      }
      if (__isset.stop_bit) {
        field.Name = "stop_bit";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Stop_bit);
        oprot.WriteFieldEnd();
      }
      if (__isset.communication_system) {
        field.Name = "communication_system";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Communication_system);
        oprot.WriteFieldEnd();
      }
      if (__isset.net_id) {
        field.Name = "net_id";
        field.Type = Thrift.Protocol.TType.I16;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteI16(Net_id);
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
    System.Text.StringBuilder __sb = new System.Text.StringBuilder("Serial_params_settings(");
    bool __first = true;
    if (__isset.baud) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Baud: ");
      __sb.Append(Baud);
    }
    if (__isset.char_size) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Char_size: ");
      __sb.Append(Char_size);
    }
    if (__isset.parity) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Parity: ");
      __sb.Append(Parity);
    }
    if (__isset.stop_bit) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Stop_bit: ");
      __sb.Append(Stop_bit);
    }
    if (__isset.communication_system) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Communication_system: ");
      __sb.Append(Communication_system);
    }
    if (__isset.net_id) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Net_id: ");
      __sb.Append(Net_id);
    }
    __sb.Append(")");
    return __sb.ToString();
  }

}

#if !SILVERLIGHT
[System.Serializable]
#endif
public class Sound_config : Thrift.Protocol.TBase
{
  private Sound_activation_state _sound_activation_state;
  private int _sound_activation_duration;

  public Sound_activation_state Sound_activation_state
  {
    get
    {
      return _sound_activation_state;
    }
    set
    {
      __isset.sound_activation_state = true;
      this._sound_activation_state = value;
    }
  }

  public int Sound_activation_duration
  {
    get
    {
      return _sound_activation_duration;
    }
    set
    {
      __isset.sound_activation_duration = true;
      this._sound_activation_duration = value;
    }
  }


  public Isset __isset;
  #if !SILVERLIGHT
  [System.Serializable]
  #endif
  public struct Isset {
    public bool sound_activation_state;
    public bool sound_activation_duration;
  }

  public Sound_config() {
  }

  public void Read (Thrift.Protocol.TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      Thrift.Protocol.TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == Thrift.Protocol.TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Sound_activation_state = (Sound_activation_state)iprot.ReadI32();
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Sound_activation_duration = iprot.ReadI32();
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }
    finally
    {
      iprot.DecrementRecursionDepth();
    }
  }

  public void Write(Thrift.Protocol.TProtocol oprot) {
    oprot.IncrementRecursionDepth();
    try
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Sound_config");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      if (__isset.sound_activation_state) {
        field.Name = "sound_activation_state";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Sound_activation_state);
        oprot.WriteFieldEnd();
      }
      if (__isset.sound_activation_duration) {
        field.Name = "sound_activation_duration";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Sound_activation_duration);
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
    System.Text.StringBuilder __sb = new System.Text.StringBuilder("Sound_config(");
    bool __first = true;
    if (__isset.sound_activation_state) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Sound_activation_state: ");
      __sb.Append(Sound_activation_state);
    }
    if (__isset.sound_activation_duration) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Sound_activation_duration: ");
      __sb.Append(Sound_activation_duration);
    }
    __sb.Append(")");
    return __sb.ToString();
  }

}

#if !SILVERLIGHT
[System.Serializable]
#endif
public class Terminal_configuration : Thrift.Protocol.TBase
{
  private Time_local_date_time_settings _date_time_settings;
  private IP_settings _ip_settings;
  private WIFI_settings _wifi_settings;
  private Serial_params_settings _serial_params;
  private Mobile_network_settings _mobile_nw_settings;

  public Time_local_date_time_settings Date_time_settings
  {
    get
    {
      return _date_time_settings;
    }
    set
    {
      __isset.date_time_settings = true;
      this._date_time_settings = value;
    }
  }

  public IP_settings Ip_settings
  {
    get
    {
      return _ip_settings;
    }
    set
    {
      __isset.ip_settings = true;
      this._ip_settings = value;
    }
  }

  public WIFI_settings Wifi_settings
  {
    get
    {
      return _wifi_settings;
    }
    set
    {
      __isset.wifi_settings = true;
      this._wifi_settings = value;
    }
  }

  public Serial_params_settings Serial_params
  {
    get
    {
      return _serial_params;
    }
    set
    {
      __isset.serial_params = true;
      this._serial_params = value;
    }
  }

  public Mobile_network_settings Mobile_nw_settings
  {
    get
    {
      return _mobile_nw_settings;
    }
    set
    {
      __isset.mobile_nw_settings = true;
      this._mobile_nw_settings = value;
    }
  }


  public Isset __isset;
  #if !SILVERLIGHT
  [System.Serializable]
  #endif
  public struct Isset {
    public bool date_time_settings;
    public bool ip_settings;
    public bool wifi_settings;
    public bool serial_params;
    public bool mobile_nw_settings;
  }

  public Terminal_configuration() {
  }

  public void Read (Thrift.Protocol.TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      Thrift.Protocol.TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == Thrift.Protocol.TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == Thrift.Protocol.TType.Struct) {
              Date_time_settings = new Time_local_date_time_settings();
              Date_time_settings.Read(iprot);
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.Struct) {
              Ip_settings = new IP_settings();
              Ip_settings.Read(iprot);
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.Struct) {
              Wifi_settings = new WIFI_settings();
              Wifi_settings.Read(iprot);
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == Thrift.Protocol.TType.Struct) {
              Serial_params = new Serial_params_settings();
              Serial_params.Read(iprot);
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == Thrift.Protocol.TType.Struct) {
              Mobile_nw_settings = new Mobile_network_settings();
              Mobile_nw_settings.Read(iprot);
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }
    finally
    {
      iprot.DecrementRecursionDepth();
    }
  }

  public void Write(Thrift.Protocol.TProtocol oprot) {
    oprot.IncrementRecursionDepth();
    try
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Terminal_configuration");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      if (Date_time_settings != null && __isset.date_time_settings) {
        field.Name = "date_time_settings";
        field.Type = Thrift.Protocol.TType.Struct;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        Date_time_settings.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Ip_settings != null && __isset.ip_settings) {
        field.Name = "ip_settings";
        field.Type = Thrift.Protocol.TType.Struct;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        Ip_settings.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Wifi_settings != null && __isset.wifi_settings) {
        field.Name = "wifi_settings";
        field.Type = Thrift.Protocol.TType.Struct;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        Wifi_settings.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Serial_params != null && __isset.serial_params) {
        field.Name = "serial_params";
        field.Type = Thrift.Protocol.TType.Struct;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        Serial_params.Write(oprot);
        oprot.WriteFieldEnd();
      }
      if (Mobile_nw_settings != null && __isset.mobile_nw_settings) {
        field.Name = "mobile_nw_settings";
        field.Type = Thrift.Protocol.TType.Struct;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        Mobile_nw_settings.Write(oprot);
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
    System.Text.StringBuilder __sb = new System.Text.StringBuilder("Terminal_configuration(");
    bool __first = true;
    if (Date_time_settings != null && __isset.date_time_settings) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Date_time_settings: ");
      __sb.Append(Date_time_settings== null ? "<null>" : Date_time_settings.ToString());
    }
    if (Ip_settings != null && __isset.ip_settings) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Ip_settings: ");
      __sb.Append(Ip_settings== null ? "<null>" : Ip_settings.ToString());
    }
    if (Wifi_settings != null && __isset.wifi_settings) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Wifi_settings: ");
      __sb.Append(Wifi_settings== null ? "<null>" : Wifi_settings.ToString());
    }
    if (Serial_params != null && __isset.serial_params) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Serial_params: ");
      __sb.Append(Serial_params== null ? "<null>" : Serial_params.ToString());
    }
    if (Mobile_nw_settings != null && __isset.mobile_nw_settings) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Mobile_nw_settings: ");
      __sb.Append(Mobile_nw_settings== null ? "<null>" : Mobile_nw_settings.ToString());
    }
    __sb.Append(")");
    return __sb.ToString();
  }

}

#if !SILVERLIGHT
[System.Serializable]
#endif
public class Terminal_configuration_type : Thrift.Protocol.TBase
{
  private Ip_version_type _ip_version;
  private IP_channel _ip_channel;

  public Terminal_settings_type Settings_type { get; set; }

  public Ip_version_type Ip_version
  {
    get
    {
      return _ip_version;
    }
    set
    {
      __isset.ip_version = true;
      this._ip_version = value;
    }
  }

  public IP_channel Ip_channel
  {
    get
    {
      return _ip_channel;
    }
    set
    {
      __isset.ip_channel = true;
      this._ip_channel = value;
    }
  }


  public Isset __isset;
  #if !SILVERLIGHT
  [System.Serializable]
  #endif
  public struct Isset {
    public bool ip_version;
    public bool ip_channel;
  }

  public Terminal_configuration_type() {
  }

  public Terminal_configuration_type(Terminal_settings_type settings_type) : this() {
    this.Settings_type = settings_type;
  }

  public void Read (Thrift.Protocol.TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      bool isset_settings_type = false;
      Thrift.Protocol.TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == Thrift.Protocol.TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Settings_type = (Terminal_settings_type)iprot.ReadI32();
              isset_settings_type = true;
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Ip_version = (Ip_version_type)iprot.ReadI32();
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == Thrift.Protocol.TType.I32) {
              Ip_channel = (IP_channel)iprot.ReadI32();
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      if (!isset_settings_type)
        throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Settings_type not set");
    }
    finally
    {
      iprot.DecrementRecursionDepth();
    }
  }

  public void Write(Thrift.Protocol.TProtocol oprot) {
    oprot.IncrementRecursionDepth();
    try
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Terminal_configuration_type");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      field.Name = "settings_type";
      field.Type = Thrift.Protocol.TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Settings_type);
      oprot.WriteFieldEnd();
      if (__isset.ip_version) {
        field.Name = "ip_version";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Ip_version);
        oprot.WriteFieldEnd();
      }
      if (__isset.ip_channel) {
        field.Name = "ip_channel";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Ip_channel);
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
    System.Text.StringBuilder __sb = new System.Text.StringBuilder("Terminal_configuration_type(");
    __sb.Append(", Settings_type: ");
    __sb.Append(Settings_type);
    if (__isset.ip_version) {
      __sb.Append(", Ip_version: ");
      __sb.Append(Ip_version);
    }
    if (__isset.ip_channel) {
      __sb.Append(", Ip_channel: ");
      __sb.Append(Ip_channel);
    }
    __sb.Append(")");
    return __sb.ToString();
  }

}

#if !SILVERLIGHT
[System.Serializable]
#endif
public class Terminal_fw_info : Thrift.Protocol.TBase
{
  private short _user_id_max_size;

  public short User_id_max_size
  {
    get
    {
      return _user_id_max_size;
    }
    set
    {
      __isset.user_id_max_size = true;
      this._user_id_max_size = value;
    }
  }


  public Isset __isset;
  #if !SILVERLIGHT
  [System.Serializable]
  #endif
  public struct Isset {
    public bool user_id_max_size;
  }

  public Terminal_fw_info() {
  }

  public void Read (Thrift.Protocol.TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      Thrift.Protocol.TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == Thrift.Protocol.TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == Thrift.Protocol.TType.I16) {
              User_id_max_size = iprot.ReadI16();
            } else { 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }
    finally
    {
      iprot.DecrementRecursionDepth();
    }
  }

  public void Write(Thrift.Protocol.TProtocol oprot) {
    oprot.IncrementRecursionDepth();
    try
    {
      Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Terminal_fw_info");
      oprot.WriteStructBegin(struc);
      Thrift.Protocol.TField field = new Thrift.Protocol.TField();
      if (__isset.user_id_max_size) {
        field.Name = "user_id_max_size";
        field.Type = Thrift.Protocol.TType.I16;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI16(User_id_max_size);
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
    System.Text.StringBuilder __sb = new System.Text.StringBuilder("Terminal_fw_info(");
    bool __first = true;
    if (__isset.user_id_max_size) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("User_id_max_size: ");
      __sb.Append(User_id_max_size);
    }
    __sb.Append(")");
    return __sb.ToString();
  }

}
