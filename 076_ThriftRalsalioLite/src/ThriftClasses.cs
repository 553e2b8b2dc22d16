  /*
   * Defines Thrift wire structures: three exception classes that each carry one required error
   * code, a record of fifteen optional strings, and a wrapper that holds one nested parameter
   * struct. Each of the five classes reads and writes itself through a TProtocol. Read walks the
   * incoming fields until the stop marker and skips any ID or type it does not recognise. Write
   * emits the fields in ascending ID order and ends with a stop marker, so both sides must agree
   * on the IDs and types. Optional fields depend on per-object Isset flags, which the property
   * setters raise and Write checks.
   */
  using System;
  using Thrift;

  /// <summary>
  /// Error sent across the wire with one required I32 field, ID 1, holding the error code. Because
  /// it derives from TException, a caller can throw it after Read has filled it in.
  /// </summary>
  [Serializable]
  public class Printer_not_plugged : TException, Thrift.Protocol.TBase
  {
    /// <summary>
    /// Has no isset flag, so Write always sends it; an object built with the parameterless
    /// constructor sends the enum's zero value.
    /// </summary>
    public Generic_error_code Err_code { get; set; }

    /// <summary>
    /// Leaves Err_code at its default so Read can fill it later; Read is the usual way this
    /// constructor's objects get their value.
    /// </summary>
    public Printer_not_plugged() {
    }

    /// <summary>
    /// Chains to the parameterless constructor, then stores the code that Write will send as field
    /// 1.
    /// </summary>
    public Printer_not_plugged(Generic_error_code err_code) : this() {
      this.Err_code = err_code;
    }

    /// <summary>
    /// Fills this object from the protocol's current struct and throws if field 1 never arrived
    /// with type I32. Calling it on an object that already holds a value overwrites Err_code only
    /// when a valid field 1 is read.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      // Raises the protocol's nesting count so deep structures can be limited; the finally block
      // lowers it again even when reading throws.
      iprot.IncrementRecursionDepth();
      try
      {
        // Records whether a usable field 1 was seen, because the enum property itself cannot show
        // "absent".
        bool isset_err_code = false;

        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        // One pass per field header; only the stop header ends the loop, so a stream without one
        // keeps reading until the protocol fails.
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // The stop header has no body, so the loop breaks before ReadFieldEnd.
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          // Dispatch is by numeric ID alone; the field name on the wire is not used when reading.
          switch (field.ID)
          {
            case 1:
              // A field 1 of any type other than I32 is not treated as the code: it is skipped and
              // the flag stays false, which leads to the required-field exception below.
              if (field.Type == Thrift.Protocol.TType.I32) {
                // The int is cast to the enum without range checking, so a number the enum does
                // not name is kept as is; for example, 99 becomes a Generic_error_code holding 99.
                Err_code = (Generic_error_code)iprot.ReadI32();
                isset_err_code = true;
              } else { 
                // Consumes the mistyped value so the stream stays aligned on the next field
                // header.
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              // Unknown IDs are consumed and dropped, which lets a newer peer add fields without
              // breaking this reader.
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        // The struct end is read before the required check, so the stream is past the whole struct
        // when the exception is thrown.
        iprot.ReadStructEnd();
        // For example, a struct with only a stop marker, or with field 1 sent as a string, reaches
        // here with the flag false and raises INVALID_DATA.
        if (!isset_err_code) {
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Err_code not set");
        }
      }
      finally
      {
        // Balances the increment made at the top of Read on every exit path.
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Writes a struct named Printer_not_plugged with field 1 as I32, then a stop marker that the
    /// reader's loop relies on to finish.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Printer_not_plugged");
        oprot.WriteStructBegin(struc);
        // A single field descriptor is enough because this class has only one field.
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        field.Name = "err_code";
        field.Type = Thrift.Protocol.TType.I32;
        // Must stay 1 to match the case in Read and the peer's definition; any other ID would be
        // skipped by the reader and then fail the required check.
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        // Sends the enum's underlying int, the inverse of the cast in Read.
        oprot.WriteI32((int)Err_code);
        oprot.WriteFieldEnd();
        // Without the stop marker a reader would treat the next bytes as another field header.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Builds a debug string with the enum's name, or its number when the value is not a named
    /// member.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("Printer_not_plugged(");
      __sb.Append(", Err_code: ");
      __sb.Append(this.Err_code);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

  /// <summary>
  /// Same wire shape as Printer_not_plugged, one required I32 error code with ID 1, but with its
  /// own struct name and exception type, so a caller can catch it separately.
  /// </summary>
  [Serializable]
  public class Printer_paper_out : TException, Thrift.Protocol.TBase
  {
    /// <summary>
    /// Always written, even when never assigned, in which case the enum's zero value is sent.
    /// </summary>
    public Generic_error_code Err_code { get; set; }

    public Printer_paper_out() {
    }

    public Printer_paper_out(Generic_error_code err_code) : this() {
      this.Err_code = err_code;
    }

    /// <summary>
    /// Reads field 1 as the required code and skips everything else. If the field is missing or is
    /// not an I32, it throws a TProtocolException with INVALID_DATA after the struct end has been
    /// read.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        // Stays false unless field 1 arrives with type I32; a mistyped field 1 is skipped and
        // counts as absent.
        bool isset_err_code = false;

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
                // Any int is accepted and cast to the enum without checking that it names a
                // member.
                Err_code = (Generic_error_code)iprot.ReadI32();
                isset_err_code = true;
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
        // The check runs after ReadStructEnd, so a failure still leaves the stream positioned
        // after this struct.
        if (!isset_err_code) {
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Err_code not set");
        }
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Writes the struct name, field 1 as I32 and a stop marker; the ID must match the case in
    /// Read.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Printer_paper_out");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        field.Name = "err_code";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        // The enum is sent as its underlying int value.
        oprot.WriteI32((int)Err_code);
        oprot.WriteFieldEnd();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Formats the code into a debug string; the enum prints as its name when defined and as its
    /// number otherwise.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("Printer_paper_out(");
      __sb.Append(", Err_code: ");
      __sb.Append(this.Err_code);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

  /// <summary>
  /// A third error with the same single required I32 code at ID 1, distinguished from the other two
  /// only by its type and struct name.
  /// </summary>
  [Serializable]
  public class Printer_temperature_too_hot : TException, Thrift.Protocol.TBase
  {
    public Generic_error_code Err_code { get; set; }

    public Printer_temperature_too_hot() {
    }

    public Printer_temperature_too_hot(Generic_error_code err_code) : this() {
      this.Err_code = err_code;
    }

    /// <summary>
    /// Same read rules as the other errors: field 1 must arrive as I32, unknown or mistyped fields
    /// are skipped, and a missing code throws INVALID_DATA once the struct has been fully read.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_err_code = false;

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
                Err_code = (Generic_error_code)iprot.ReadI32();
                isset_err_code = true;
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
        // For example, a struct whose only field has ID 2 reaches here with the flag false, so the
        // exception is raised after ID 2 has been skipped.
        if (!isset_err_code) {
          throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Err_code not set");
        }
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Always writes field 1, so the peer's required check passes for any object this class writes.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Printer_temperature_too_hot");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        field.Name = "err_code";
        field.Type = Thrift.Protocol.TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Err_code);
        oprot.WriteFieldEnd();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Produces a debug string of the struct name and the code, printed as the enum name or its
    /// number.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("Printer_temperature_too_hot(");
      __sb.Append(", Err_code: ");
      __sb.Append(this.Err_code);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

  /// <summary>
  /// Record of fifteen optional string fields with IDs 1 to 15, all of TType.String. Fields that
  /// are absent on the wire keep their previous values, and fields that are null or never set are
  /// left out when writing.
  /// </summary>
  [Serializable]
  public class Product_info : Thrift.Protocol.TBase
  {
    /// <summary>
    /// Backing fields are reached through the properties so that each assignment also raises the
    /// matching Isset flag.
    /// </summary>
    private string _terminal_packaged_part_number_UTF8;
    private string _terminal_packaged_serial_number_UTF8;
    private string _terminal_packaged_comm_name_UTF8;
    private string _sensor_packaged_part_number_UTF8;
    private string _sensor_packaged_serial_number_UTF8;
    private string _specific_part_number_UTF8;
    private string _license_identifier_UTF8;
    private string _license_name_UTF8;
    private string _mac_address_ethernet_UTF8;
    private string _mac_address_wifi_UTF8;
    private string _mac_address_3g_modem_UTF8;
    private string _RFID_Board_type_UTF8;
    private string _terminal_cie_part_number_UTF8;
    private string _travel_totem_serial_number_UTF8;
    private string _travel_totem_product_number_UTF8;

    /// <summary>
    /// Each setter in this class raises its Isset flag even when given null; Write and ToString
    /// still skip a null value.
    /// </summary>
    public string Terminal_packaged_part_number_UTF8
    {
      get
      {
        return _terminal_packaged_part_number_UTF8;
      }
      set
      {
        // The flag is set before the value; Read assigns through this setter, so every string read
        // from the wire is marked present.
        __isset.terminal_packaged_part_number_UTF8 = true;
        this._terminal_packaged_part_number_UTF8 = value;
      }
    }

    public string Terminal_packaged_serial_number_UTF8
    {
      get
      {
        return _terminal_packaged_serial_number_UTF8;
      }
      set
      {
        __isset.terminal_packaged_serial_number_UTF8 = true;
        this._terminal_packaged_serial_number_UTF8 = value;
      }
    }

    public string Terminal_packaged_comm_name_UTF8
    {
      get
      {
        return _terminal_packaged_comm_name_UTF8;
      }
      set
      {
        __isset.terminal_packaged_comm_name_UTF8 = true;
        this._terminal_packaged_comm_name_UTF8 = value;
      }
    }

    public string Sensor_packaged_part_number_UTF8
    {
      get
      {
        return _sensor_packaged_part_number_UTF8;
      }
      set
      {
        __isset.sensor_packaged_part_number_UTF8 = true;
        this._sensor_packaged_part_number_UTF8 = value;
      }
    }

    public string Sensor_packaged_serial_number_UTF8
    {
      get
      {
        return _sensor_packaged_serial_number_UTF8;
      }
      set
      {
        __isset.sensor_packaged_serial_number_UTF8 = true;
        this._sensor_packaged_serial_number_UTF8 = value;
      }
    }

    public string Specific_part_number_UTF8
    {
      get
      {
        return _specific_part_number_UTF8;
      }
      set
      {
        __isset.specific_part_number_UTF8 = true;
        this._specific_part_number_UTF8 = value;
      }
    }

    public string License_identifier_UTF8
    {
      get
      {
        return _license_identifier_UTF8;
      }
      set
      {
        __isset.license_identifier_UTF8 = true;
        this._license_identifier_UTF8 = value;
      }
    }

    public string License_name_UTF8
    {
      get
      {
        return _license_name_UTF8;
      }
      set
      {
        __isset.license_name_UTF8 = true;
        this._license_name_UTF8 = value;
      }
    }

    public string Mac_address_ethernet_UTF8
    {
      get
      {
        return _mac_address_ethernet_UTF8;
      }
      set
      {
        __isset.mac_address_ethernet_UTF8 = true;
        this._mac_address_ethernet_UTF8 = value;
      }
    }

    public string Mac_address_wifi_UTF8
    {
      get
      {
        return _mac_address_wifi_UTF8;
      }
      set
      {
        __isset.mac_address_wifi_UTF8 = true;
        this._mac_address_wifi_UTF8 = value;
      }
    }

    public string Mac_address_3g_modem_UTF8
    {
      get
      {
        return _mac_address_3g_modem_UTF8;
      }
      set
      {
        __isset.mac_address_3g_modem_UTF8 = true;
        this._mac_address_3g_modem_UTF8 = value;
      }
    }

    public string RFID_Board_type_UTF8
    {
      get
      {
        return _RFID_Board_type_UTF8;
      }
      set
      {
        __isset.RFID_Board_type_UTF8 = true;
        this._RFID_Board_type_UTF8 = value;
      }
    }

    public string Terminal_cie_part_number_UTF8
    {
      get
      {
        return _terminal_cie_part_number_UTF8;
      }
      set
      {
        __isset.terminal_cie_part_number_UTF8 = true;
        this._terminal_cie_part_number_UTF8 = value;
      }
    }

    public string Travel_totem_serial_number_UTF8
    {
      get
      {
        return _travel_totem_serial_number_UTF8;
      }
      set
      {
        __isset.travel_totem_serial_number_UTF8 = true;
        this._travel_totem_serial_number_UTF8 = value;
      }
    }

    public string Travel_totem_product_number_UTF8
    {
      get
      {
        return _travel_totem_product_number_UTF8;
      }
      set
      {
        __isset.travel_totem_product_number_UTF8 = true;
        this._travel_totem_product_number_UTF8 = value;
      }
    }


    /// <summary>
    /// Presence flags, one per optional field. Being a struct, a new object starts with every flag
    /// false.
    /// </summary>
    [Serializable]
    public struct Isset {
      public bool terminal_packaged_part_number_UTF8;
      public bool terminal_packaged_serial_number_UTF8;
      public bool terminal_packaged_comm_name_UTF8;
      public bool sensor_packaged_part_number_UTF8;
      public bool sensor_packaged_serial_number_UTF8;
      public bool specific_part_number_UTF8;
      public bool license_identifier_UTF8;
      public bool license_name_UTF8;
      public bool mac_address_ethernet_UTF8;
      public bool mac_address_wifi_UTF8;
      public bool mac_address_3g_modem_UTF8;
      public bool RFID_Board_type_UTF8;
      public bool terminal_cie_part_number_UTF8;
      public bool travel_totem_serial_number_UTF8;
      public bool travel_totem_product_number_UTF8;
    }
    /// <summary>
    /// Public and mutable, so a caller can clear a flag to leave a non-null value out of Write and
    /// ToString without discarding it.
    /// </summary>
    public Isset __isset;

    /// <summary>
    /// All fields start null with their flags false, so writing a fresh object produces an empty
    /// struct holding only the stop marker.
    /// </summary>
    public Product_info() {
    }

    /// <summary>
    /// Fills the fields by ID from the protocol's current struct. Nothing is required, so an empty
    /// struct reads without error. Values already in the object survive when their ID does not
    /// appear.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        // Runs until the stop header; each iteration handles exactly one field and closes it with
        // ReadFieldEnd.
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          // IDs 1 to 15 map in order to the fifteen properties; the same mapping is used by Write
          // and must stay in step with the peer.
          switch (field.ID)
          {
            case 1:
              // A field whose ID matches but whose type is not String is skipped, leaving the
              // property and its flag unchanged.
              if (field.Type == Thrift.Protocol.TType.String) {
                // Assigning through the property, not the backing field, is what sets __isset for
                // Write and ToString.
                Terminal_packaged_part_number_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.String) {
                Terminal_packaged_serial_number_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.String) {
                Terminal_packaged_comm_name_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.String) {
                Sensor_packaged_part_number_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 5:
              if (field.Type == Thrift.Protocol.TType.String) {
                Sensor_packaged_serial_number_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 6:
              if (field.Type == Thrift.Protocol.TType.String) {
                Specific_part_number_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 7:
              if (field.Type == Thrift.Protocol.TType.String) {
                License_identifier_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 8:
              if (field.Type == Thrift.Protocol.TType.String) {
                License_name_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 9:
              if (field.Type == Thrift.Protocol.TType.String) {
                Mac_address_ethernet_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 10:
              if (field.Type == Thrift.Protocol.TType.String) {
                Mac_address_wifi_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 11:
              if (field.Type == Thrift.Protocol.TType.String) {
                Mac_address_3g_modem_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 12:
              if (field.Type == Thrift.Protocol.TType.String) {
                RFID_Board_type_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 13:
              if (field.Type == Thrift.Protocol.TType.String) {
                Terminal_cie_part_number_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 14:
              if (field.Type == Thrift.Protocol.TType.String) {
                Travel_totem_serial_number_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 15:
              if (field.Type == Thrift.Protocol.TType.String) {
                Travel_totem_product_number_UTF8 = iprot.ReadString();
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // IDs outside 1 to 15 are consumed and dropped so the reader stays aligned with a peer
            // that sends more fields.
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        // No required-field check follows, unlike the error classes, because every field here is
        // optional.
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Emits only fields that are both non-null and flagged, in ID order 1 to 15, then the stop
    /// marker. For example, with only the Ethernet and Wi-Fi MAC properties set, the struct holds
    /// IDs 9 and 10.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Product_info");
        oprot.WriteStructBegin(struc);
        // One descriptor is reused; each block overwrites its Name, Type and ID before
        // WriteFieldBegin, so no stale values from an earlier field are sent.
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // Both conditions are needed: the flag alone would let a null set through the setter reach
        // WriteString, and the null test alone would send values whose flag a caller has cleared.
        if (Terminal_packaged_part_number_UTF8 != null && __isset.terminal_packaged_part_number_UTF8) {
          field.Name = "terminal_packaged_part_number_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Terminal_packaged_part_number_UTF8);
          oprot.WriteFieldEnd();
        }
        if (Terminal_packaged_serial_number_UTF8 != null && __isset.terminal_packaged_serial_number_UTF8) {
          field.Name = "terminal_packaged_serial_number_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 2;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Terminal_packaged_serial_number_UTF8);
          oprot.WriteFieldEnd();
        }
        if (Terminal_packaged_comm_name_UTF8 != null && __isset.terminal_packaged_comm_name_UTF8) {
          field.Name = "terminal_packaged_comm_name_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 3;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Terminal_packaged_comm_name_UTF8);
          oprot.WriteFieldEnd();
        }
        if (Sensor_packaged_part_number_UTF8 != null && __isset.sensor_packaged_part_number_UTF8) {
          field.Name = "sensor_packaged_part_number_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 4;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Sensor_packaged_part_number_UTF8);
          oprot.WriteFieldEnd();
        }
        if (Sensor_packaged_serial_number_UTF8 != null && __isset.sensor_packaged_serial_number_UTF8) {
          field.Name = "sensor_packaged_serial_number_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 5;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Sensor_packaged_serial_number_UTF8);
          oprot.WriteFieldEnd();
        }
        if (Specific_part_number_UTF8 != null && __isset.specific_part_number_UTF8) {
          field.Name = "specific_part_number_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 6;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Specific_part_number_UTF8);
          oprot.WriteFieldEnd();
        }
        if (License_identifier_UTF8 != null && __isset.license_identifier_UTF8) {
          field.Name = "license_identifier_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 7;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(License_identifier_UTF8);
          oprot.WriteFieldEnd();
        }
        if (License_name_UTF8 != null && __isset.license_name_UTF8) {
          field.Name = "license_name_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 8;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(License_name_UTF8);
          oprot.WriteFieldEnd();
        }
        if (Mac_address_ethernet_UTF8 != null && __isset.mac_address_ethernet_UTF8) {
          field.Name = "mac_address_ethernet_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 9;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Mac_address_ethernet_UTF8);
          oprot.WriteFieldEnd();
        }
        if (Mac_address_wifi_UTF8 != null && __isset.mac_address_wifi_UTF8) {
          field.Name = "mac_address_wifi_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 10;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Mac_address_wifi_UTF8);
          oprot.WriteFieldEnd();
        }
        if (Mac_address_3g_modem_UTF8 != null && __isset.mac_address_3g_modem_UTF8) {
          field.Name = "mac_address_3g_modem_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 11;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Mac_address_3g_modem_UTF8);
          oprot.WriteFieldEnd();
        }
        if (RFID_Board_type_UTF8 != null && __isset.RFID_Board_type_UTF8) {
          field.Name = "RFID_Board_type_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 12;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(RFID_Board_type_UTF8);
          oprot.WriteFieldEnd();
        }
        if (Terminal_cie_part_number_UTF8 != null && __isset.terminal_cie_part_number_UTF8) {
          field.Name = "terminal_cie_part_number_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 13;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Terminal_cie_part_number_UTF8);
          oprot.WriteFieldEnd();
        }
        if (Travel_totem_serial_number_UTF8 != null && __isset.travel_totem_serial_number_UTF8) {
          field.Name = "travel_totem_serial_number_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 14;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Travel_totem_serial_number_UTF8);
          oprot.WriteFieldEnd();
        }
        if (Travel_totem_product_number_UTF8 != null && __isset.travel_totem_product_number_UTF8) {
          field.Name = "travel_totem_product_number_UTF8";
          field.Type = Thrift.Protocol.TType.String;
          field.ID = 15;
          oprot.WriteFieldBegin(field);
          oprot.WriteString(Travel_totem_product_number_UTF8);
          oprot.WriteFieldEnd();
        }
        // Ends the struct; the reader's loop only stops on this marker.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Lists only the fields Write would send, using the same non-null-and-flagged test, each as
    /// "Name: value" in ID order.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("Product_info(");
      // Puts the ", " separator only between entries, so an object with nothing set prints as
      // "Product_info()".
      bool __first = true;
      if (Terminal_packaged_part_number_UTF8 != null && __isset.terminal_packaged_part_number_UTF8) {
        // For example, with fields 2 and 9 set, the first entry is added with no separator and the
        // second is preceded by ", ".
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Terminal_packaged_part_number_UTF8: ");
        __sb.Append(Terminal_packaged_part_number_UTF8);
      }
      if (Terminal_packaged_serial_number_UTF8 != null && __isset.terminal_packaged_serial_number_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Terminal_packaged_serial_number_UTF8: ");
        __sb.Append(Terminal_packaged_serial_number_UTF8);
      }
      if (Terminal_packaged_comm_name_UTF8 != null && __isset.terminal_packaged_comm_name_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Terminal_packaged_comm_name_UTF8: ");
        __sb.Append(Terminal_packaged_comm_name_UTF8);
      }
      if (Sensor_packaged_part_number_UTF8 != null && __isset.sensor_packaged_part_number_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Sensor_packaged_part_number_UTF8: ");
        __sb.Append(Sensor_packaged_part_number_UTF8);
      }
      if (Sensor_packaged_serial_number_UTF8 != null && __isset.sensor_packaged_serial_number_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Sensor_packaged_serial_number_UTF8: ");
        __sb.Append(Sensor_packaged_serial_number_UTF8);
      }
      if (Specific_part_number_UTF8 != null && __isset.specific_part_number_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Specific_part_number_UTF8: ");
        __sb.Append(Specific_part_number_UTF8);
      }
      if (License_identifier_UTF8 != null && __isset.license_identifier_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("License_identifier_UTF8: ");
        __sb.Append(License_identifier_UTF8);
      }
      if (License_name_UTF8 != null && __isset.license_name_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("License_name_UTF8: ");
        __sb.Append(License_name_UTF8);
      }
      if (Mac_address_ethernet_UTF8 != null && __isset.mac_address_ethernet_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Mac_address_ethernet_UTF8: ");
        __sb.Append(Mac_address_ethernet_UTF8);
      }
      if (Mac_address_wifi_UTF8 != null && __isset.mac_address_wifi_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Mac_address_wifi_UTF8: ");
        __sb.Append(Mac_address_wifi_UTF8);
      }
      if (Mac_address_3g_modem_UTF8 != null && __isset.mac_address_3g_modem_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Mac_address_3g_modem_UTF8: ");
        __sb.Append(Mac_address_3g_modem_UTF8);
      }
      if (RFID_Board_type_UTF8 != null && __isset.RFID_Board_type_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("RFID_Board_type_UTF8: ");
        __sb.Append(RFID_Board_type_UTF8);
      }
      if (Terminal_cie_part_number_UTF8 != null && __isset.terminal_cie_part_number_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Terminal_cie_part_number_UTF8: ");
        __sb.Append(Terminal_cie_part_number_UTF8);
      }
      if (Travel_totem_serial_number_UTF8 != null && __isset.travel_totem_serial_number_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Travel_totem_serial_number_UTF8: ");
        __sb.Append(Travel_totem_serial_number_UTF8);
      }
      if (Travel_totem_product_number_UTF8 != null && __isset.travel_totem_product_number_UTF8) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Travel_totem_product_number_UTF8: ");
        __sb.Append(Travel_totem_product_number_UTF8);
      }
      // Closes the parenthesis opened in the StringBuilder constructor.
      __sb.Append(")");
      return __sb.ToString();
    }

  }

  /// <summary>
  /// Wrapper whose single optional field, ID 1, holds a nested Read_level_params struct. Reading
  /// and writing it nest that struct's own Read and Write inside this struct's frame.
  /// </summary>
  [Serializable]
  public class Read_ctrl_params : Thrift.Protocol.TBase
  {
    /// <summary>
    /// Holds a reference to the nested struct; this object does not copy it, so changes made
    /// through another reference show up when this object is written.
    /// </summary>
    private Read_level_params _read_level_params;

    /// <summary>
    /// The setter raises the flag even for null, so Write's null check is what keeps a null value
    /// off the wire.
    /// </summary>
    public Read_level_params Read_level_params
    {
      get
      {
        return _read_level_params;
      }
      set
      {
        // Set before storing the value, the same pattern as the string properties above.
        __isset.read_level_params = true;
        this._read_level_params = value;
      }
    }


    /// <summary>
    /// A single presence flag for the nested struct; it starts false in a new object.
    /// </summary>
    [Serializable]
    public struct Isset {
      public bool read_level_params;
    }
    /// <summary>
    /// Public, so a caller can clear the flag to omit the nested struct without setting it to null.
    /// </summary>
    public Isset __isset;

    public Read_ctrl_params() {
    }

    /// <summary>
    /// Reads field 1 as a nested struct and skips all other fields. The nesting count raised here
    /// stays raised while the nested Read runs, so the depth adds up across levels.
    /// </summary>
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
              // A field 1 of any other type is skipped, leaving the current nested object and its
              // flag as they were.
              if (field.Type == Thrift.Protocol.TType.Struct) {
                // A new nested object replaces any earlier one, so values from a previous read are
                // not merged in.
                Read_level_params = new Read_level_params();
                // The nested struct consumes its own fields up to its own stop marker; the outer
                // loop then continues with ReadFieldEnd for field 1.
                Read_level_params.Read(iprot);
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

    /// <summary>
    /// Writes field 1 only when the nested object is non-null and flagged, then the stop marker;
    /// otherwise the struct is empty.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Read_ctrl_params");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // Both tests must pass; a null value with the flag raised is left out, because the nested
        // Write would otherwise be called on null.
        if (Read_level_params != null && __isset.read_level_params) {
          field.Name = "read_level_params";
          field.Type = Thrift.Protocol.TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          // The nested struct writes its own struct begin, fields and stop marker between this
          // field's begin and end.
          Read_level_params.Write(oprot);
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
    /// Prints the nested struct's own ToString when present and flagged; otherwise the result is
    /// just "Read_ctrl_params()".
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("Read_ctrl_params(");
      bool __first = true;
      if (Read_level_params != null && __isset.read_level_params) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Read_level_params: ");
        // The nested object's own ToString supplies the text, so its format is whatever that class
        // produces.
        __sb.Append(Read_level_params== null ? "<null>" : Read_level_params.ToString());
      }
      __sb.Append(")");
      return __sb.ToString();
    }

  }
