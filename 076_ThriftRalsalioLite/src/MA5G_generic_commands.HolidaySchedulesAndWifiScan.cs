/*
 * Defines the Thrift wire structs for three holiday-schedule calls (retrieve, store, delete) and a
 * Wi-Fi network scan call, all nested in the partial MA5G_generic_commands class. Each *_args
 * class carries a call's parameters, and each *_result class carries either a success value or one
 * of several error structs. Read consumes field headers from a TProtocol until a Stop field, keeps
 * a field only when both its ID and its wire type match, and skips everything else. Write emits a
 * field only when its Isset flag is set and its value is non-null, then ends with a Stop. Property
 * setters are what raise the Isset flags, so a field must be assigned through its property before
 * Write will consider it.
 */
using ThriftRalsalioLite;
public partial class MA5G_generic_commands {
  /// <summary>
  /// Result of the retrieve call: a Success list of Holiday_schedule under field ID 0, plus three
  /// error structs under IDs 1 to 3.
  /// </summary>
  [System.Serializable]
  public class holiday_schedule_retrieve_result : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    /// <summary>
    /// Backing store for Success, written as field 0 with list type; it stays null until a setter
    /// or Read assigns it.
    /// </summary>
    private System.Collections.Generic.List<Holiday_schedule> _success;
    private Invalid_schedule_index _invalid_schedule_index_ex;
    private Config_inexistent_parameter_error _inexistant_param_xcept;
    private Generic_error _generic_xcept;
    /// <summary>
    /// One flag per property, raised by the setters. Write and ToString check these flags, so a
    /// field that was only set on its private backing field would never be serialized. Being a
    /// struct, it starts with every flag false.
    /// </summary>
    public MA5G_generic_commands.holiday_schedule_retrieve_result.Isset __isset;

    public System.Collections.Generic.List<Holiday_schedule> Success {
      get {
        return _success;
      }
      set {
        // The flag is raised before the value is stored, and it is raised even when the assigned
        // value is null; Write then treats that field as chosen but writes nothing for it.
        __isset.success = true;
        _success = value;
      }
    }

    public Invalid_schedule_index Invalid_schedule_index_ex {
      get {
        return _invalid_schedule_index_ex;
      }
      set {
        __isset.invalid_schedule_index_ex = true;
        _invalid_schedule_index_ex = value;
      }
    }

    public Config_inexistent_parameter_error Inexistant_param_xcept {
      get {
        return _inexistant_param_xcept;
      }
      set {
        __isset.inexistant_param_xcept = true;
        _inexistant_param_xcept = value;
      }
    }

    public Generic_error Generic_xcept {
      get {
        return _generic_xcept;
      }
      set {
        __isset.generic_xcept = true;
        _generic_xcept = value;
      }
    }


    /// <summary>
    /// Leaves every field null and every Isset flag false. A fresh instance therefore writes as an
    /// empty struct containing only a Stop.
    /// </summary>
    public holiday_schedule_retrieve_result() {
    }

    /// <summary>
    /// Reads field headers in a loop until a Stop header arrives, dispatching on field ID. A known
    /// ID is kept only when its wire type matches, and fields absent from the stream keep whatever
    /// value the instance already held.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      // Depth is raised before any nested struct is read and lowered in the finally block, so the
      // protocol's depth count stays balanced even when a nested Read throws.
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        while (true)
        {
          Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          // The Stop header has no value and no field end, so the loop exits before ReadFieldEnd
          // is called.
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 0:
              if (field.Type == Thrift.Protocol.TType.List) {
                {
                  // A new list replaces any previous one through the property, which raises the
                  // success flag. Elements are appended in wire order; for example, a list header
                  // with count 3 causes three Holiday_schedule reads, and a count of 0 leaves an
                  // empty but flagged list.
                  Success = new System.Collections.Generic.List<Holiday_schedule>();
                  Thrift.Protocol.TList _list0 = iprot.ReadListBegin();
                  for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                  {
                    Holiday_schedule _elem2;
                    _elem2 = new Holiday_schedule();
                    _elem2.Read(iprot);
                    Success.Add(_elem2);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                // On a wire-type mismatch the value is skipped, which keeps the stream positioned
                // at the next field header instead of misreading the bytes.
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 1:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                // The error struct is assigned through its property before its contents are read,
                // so its flag is already set if the nested Read fails part way through.
                Invalid_schedule_index_ex = new Invalid_schedule_index();
                Invalid_schedule_index_ex.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                Inexistant_param_xcept = new Config_inexistent_parameter_error();
                Inexistant_param_xcept.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // Unknown field IDs are skipped rather than rejected, so a peer that sends extra
            // fields can still be read.
            default: 
              Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          // Called for every handled or skipped field so that field framing stays balanced with
          // ReadFieldBegin.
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
    /// Writes at most one field. The else-if chain tests the flags in ID order (0, 1, 2, 3), and
    /// the first raised flag wins even if its value is null. For example, with success flagged but
    /// Success null and generic_xcept also set, nothing but the Stop is written.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("holiday_schedule_retrieve_result");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();

        if (this.__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = Thrift.Protocol.TType.List;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The list header declares element type Struct and the current Count, and then each
              // element serializes itself. An empty list still writes a header with count 0.
              oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Success.Count));
              foreach (Holiday_schedule _iter3 in Success)
              {
                _iter3.Write(oprot);
              }
              oprot.WriteListEnd();
            }
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.invalid_schedule_index_ex) {
          if (Invalid_schedule_index_ex != null) {
            field.Name = "Invalid_schedule_index_ex";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            Invalid_schedule_index_ex.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.inexistant_param_xcept) {
          if (Inexistant_param_xcept != null) {
            field.Name = "Inexistant_param_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            Inexistant_param_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.generic_xcept) {
          if (Generic_xcept != null) {
            field.Name = "Generic_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        // The Stop is written on every path, including when no field qualified, so a reader's loop
        // always terminates.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Builds "holiday_schedule_retrieve_result(...)" listing only fields that are both flagged and
    /// non-null. Success is passed to StringBuilder.Append(object), so it shows the list's own
    /// ToString output, which is the type name and not the elements.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("holiday_schedule_retrieve_result(");
      bool __first = true;
      if (Success != null && __isset.success) {
        // The __first flag inserts ", " only between entries. For example, Success plus
        // Generic_xcept produces "(Success: ..., Generic_xcept: ...)".
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Success: ");
        __sb.Append(Success);
      }
      if (Invalid_schedule_index_ex != null && __isset.invalid_schedule_index_ex) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Invalid_schedule_index_ex: ");
        __sb.Append(Invalid_schedule_index_ex== null ? "<null>" : Invalid_schedule_index_ex.ToString());
      }
      if (Inexistant_param_xcept != null && __isset.inexistant_param_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Inexistant_param_xcept: ");
        __sb.Append(Inexistant_param_xcept== null ? "<null>" : Inexistant_param_xcept.ToString());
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

    /// <summary>
    /// Holds the presence flags, one per property of the enclosing result, and is serializable
    /// along with it.
    /// </summary>
    [System.Serializable]
    public struct Isset {
      public bool success;
      public bool invalid_schedule_index_ex;
      public bool inexistant_param_xcept;
      public bool generic_xcept;
    }
  }


  /// <summary>
  /// Parameters of the store call: a single list of Holiday_schedule under field ID 1.
  /// </summary>
  [System.Serializable]
  public class holiday_schedule_store_args : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    /// <summary>
    /// Backing store for Schedule_data; it is null until it is assigned.
    /// </summary>
    private System.Collections.Generic.List<Holiday_schedule> _schedule_data;
    public MA5G_generic_commands.holiday_schedule_store_args.Isset __isset;

    public System.Collections.Generic.List<Holiday_schedule> Schedule_data {
      get {
        return _schedule_data;
      }
      set {
        // Assigning through the property is required for Write to send the list, because Write
        // also checks this flag.
        __isset.schedule_data = true;
        _schedule_data = value;
      }
    }


    public holiday_schedule_store_args() {
    }

    /// <summary>
    /// Recognizes only field 1 with list type; any other ID or type is skipped, and reading stops
    /// at the first Stop header.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        while (true)
        {
          Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.List) {
                {
                  // A fresh list is created each time field 1 is met, so if the field appears
                  // twice the later occurrence replaces the earlier one instead of adding to it.
                  Schedule_data = new System.Collections.Generic.List<Holiday_schedule>();
                  Thrift.Protocol.TList _list4 = iprot.ReadListBegin();
                  for( int _i5 = 0; _i5 < _list4.Count; ++_i5)
                  {
                    Holiday_schedule _elem6;
                    _elem6 = new Holiday_schedule();
                    _elem6.Read(iprot);
                    Schedule_data.Add(_elem6);
                  }
                  iprot.ReadListEnd();
                }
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
    /// Writes field 1 only when the list is non-null and its flag is set, then always writes a
    /// Stop. A null or unflagged list yields an args struct with no fields.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("holiday_schedule_store_args");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (Schedule_data != null && __isset.schedule_data) {
          field.Name = "schedule_data";
          field.Type = Thrift.Protocol.TType.List;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          {
            // Element type is declared as Struct with the list's Count, and each Holiday_schedule
            // then writes itself in list order.
            oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Schedule_data.Count));
            foreach (Holiday_schedule _iter7 in Schedule_data)
            {
              _iter7.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        // Closes the struct even when no field was written.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Produces "holiday_schedule_store_args(Schedule_data: ...)" when the list is set, and
    /// "holiday_schedule_store_args()" otherwise.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("holiday_schedule_store_args(");
      bool __first = true;
      if (Schedule_data != null && __isset.schedule_data) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Schedule_data: ");
        __sb.Append(Schedule_data);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

    /// <summary>
    /// Holds the single presence flag for Schedule_data.
    /// </summary>
    [System.Serializable]
    public struct Isset {
      public bool schedule_data;
    }
  }


  /// <summary>
  /// Result of the store call. It has no success field, only four error structs under IDs 1 to 4;
  /// an instance with no flags set writes just a Stop.
  /// </summary>
  [System.Serializable]
  public class holiday_schedule_store_result : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    private Invalid_schedule_index _invalid_schedule_index_ex;
    private Config_inexistent_parameter_error _inexistant_param_xcept;
    /// <summary>
    /// Carries the invalid-value error, which occupies ID 3 here, so Generic_xcept moves to ID 4
    /// compared with the retrieve result.
    /// </summary>
    private Config_invalid_value_error _invalid_value_xcept;
    private Generic_error _generic_xcept;
    /// <summary>
    /// Presence flags for the four error properties, raised by their setters.
    /// </summary>
    public MA5G_generic_commands.holiday_schedule_store_result.Isset __isset;

    public Invalid_schedule_index Invalid_schedule_index_ex {
      get {
        return _invalid_schedule_index_ex;
      }
      set {
        __isset.invalid_schedule_index_ex = true;
        _invalid_schedule_index_ex = value;
      }
    }

    public Config_inexistent_parameter_error Inexistant_param_xcept {
      get {
        return _inexistant_param_xcept;
      }
      set {
        __isset.inexistant_param_xcept = true;
        _inexistant_param_xcept = value;
      }
    }

    public Config_invalid_value_error Invalid_value_xcept {
      get {
        return _invalid_value_xcept;
      }
      set {
        __isset.invalid_value_xcept = true;
        _invalid_value_xcept = value;
      }
    }

    public Generic_error Generic_xcept {
      get {
        return _generic_xcept;
      }
      set {
        __isset.generic_xcept = true;
        _generic_xcept = value;
      }
    }


    public holiday_schedule_store_result() {
    }

    /// <summary>
    /// Same loop as the other Read methods, accepting Struct-typed fields 1 to 4 and skipping the
    /// rest.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        while (true)
        {
          Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                Invalid_schedule_index_ex = new Invalid_schedule_index();
                Invalid_schedule_index_ex.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                Inexistant_param_xcept = new Config_inexistent_parameter_error();
                Inexistant_param_xcept.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                // Field 3 maps to Config_invalid_value_error here; in the retrieve result, ID 3 is
                // Generic_error instead, so the IDs cannot be shared between these two result
                // types.
                Invalid_value_xcept = new Config_invalid_value_error();
                Invalid_value_xcept.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 4:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                // Generic_error is accepted only under ID 4 in this result.
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
    /// Emits at most one error field, taking the first flagged one in the order 1, 2, 3, 4. A
    /// flagged but null error suppresses every later one.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("holiday_schedule_store_result");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();

        // Both the flag and a non-null value are required before a field header is written.
        if (this.__isset.invalid_schedule_index_ex) {
          if (Invalid_schedule_index_ex != null) {
            field.Name = "Invalid_schedule_index_ex";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            Invalid_schedule_index_ex.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.inexistant_param_xcept) {
          if (Inexistant_param_xcept != null) {
            field.Name = "Inexistant_param_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            Inexistant_param_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.invalid_value_xcept) {
          if (Invalid_value_xcept != null) {
            field.Name = "Invalid_value_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            Invalid_value_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.generic_xcept) {
          if (Generic_xcept != null) {
            field.Name = "Generic_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 4;
            oprot.WriteFieldBegin(field);
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        // Always terminates the struct, even when no error is flagged.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Lists each error that is both flagged and non-null, separated by ", ", inside
    /// "holiday_schedule_store_result(...)".
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("holiday_schedule_store_result(");
      bool __first = true;
      if (Invalid_schedule_index_ex != null && __isset.invalid_schedule_index_ex) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Invalid_schedule_index_ex: ");
        __sb.Append(Invalid_schedule_index_ex== null ? "<null>" : Invalid_schedule_index_ex.ToString());
      }
      if (Inexistant_param_xcept != null && __isset.inexistant_param_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Inexistant_param_xcept: ");
        __sb.Append(Inexistant_param_xcept== null ? "<null>" : Inexistant_param_xcept.ToString());
      }
      if (Invalid_value_xcept != null && __isset.invalid_value_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Invalid_value_xcept: ");
        __sb.Append(Invalid_value_xcept== null ? "<null>" : Invalid_value_xcept.ToString());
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

    /// <summary>
    /// Presence flags for the four error properties of the store result.
    /// </summary>
    [System.Serializable]
    public struct Isset {
      public bool invalid_schedule_index_ex;
      public bool inexistant_param_xcept;
      public bool invalid_value_xcept;
      public bool generic_xcept;
    }
  }


  /// <summary>
  /// Parameters of the delete call: a list of signed bytes under field ID 1.
  /// </summary>
  [System.Serializable]
  public class holiday_schedule_delete_args : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    /// <summary>
    /// Each element is a sbyte, so any value outside -128 to 127 cannot be held in this list.
    /// </summary>
    private System.Collections.Generic.List<sbyte> _schedule_index;
    public MA5G_generic_commands.holiday_schedule_delete_args.Isset __isset;

    public System.Collections.Generic.List<sbyte> Schedule_index {
      get {
        return _schedule_index;
      }
      set {
        // Raises the flag that Write needs, together with a non-null list, before it will send
        // field 1.
        __isset.schedule_index = true;
        _schedule_index = value;
      }
    }


    public holiday_schedule_delete_args() {
    }

    /// <summary>
    /// Recognizes only field 1 when it is a list; any other field or type is skipped until the Stop
    /// header.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        while (true)
        {
          Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.List) {
                {
                  // The list is rebuilt from scratch, and each element is read as a single byte
                  // through ReadByte without a nested struct.
                  Schedule_index = new System.Collections.Generic.List<sbyte>();
                  Thrift.Protocol.TList _list8 = iprot.ReadListBegin();
                  // The loop runs exactly the count given by the list header, so an empty list on
                  // the wire leaves an empty but flagged list.
                  for( int _i9 = 0; _i9 < _list8.Count; ++_i9)
                  {
                    sbyte _elem10;
                    _elem10 = iprot.ReadByte();
                    Schedule_index.Add(_elem10);
                  }
                  iprot.ReadListEnd();
                }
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
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("holiday_schedule_delete_args");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        // Field 1 is written only when the list is non-null and its flag is set.
        if (Schedule_index != null && __isset.schedule_index) {
          field.Name = "schedule_index";
          field.Type = Thrift.Protocol.TType.List;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          {
            // The header declares element type Byte. For example, the list {1, 5} is written as
            // header (Byte, 2) followed by the bytes 1 and 5.
            oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Byte, Schedule_index.Count));
            foreach (sbyte _iter11 in Schedule_index)
            {
              oprot.WriteByte(_iter11);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        // A Stop is always written, so an unset index list produces an empty args struct.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// The list is appended as an object, so the text shows the list's type name and not its byte
    /// values.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("holiday_schedule_delete_args(");
      bool __first = true;
      if (Schedule_index != null && __isset.schedule_index) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Schedule_index: ");
        __sb.Append(Schedule_index);
      }
      __sb.Append(")");
      return __sb.ToString();
    }

    /// <summary>
    /// Holds the single presence flag for Schedule_index.
    /// </summary>
    [System.Serializable]
    public struct Isset {
      public bool schedule_index;
    }
  }


  /// <summary>
  /// Result of the delete call, with the same four error fields and the same ID layout (1 to 4) as
  /// the store result and no success value.
  /// </summary>
  [System.Serializable]
  public class holiday_schedule_delete_result : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    private Invalid_schedule_index _invalid_schedule_index_ex;
    private Config_inexistent_parameter_error _inexistant_param_xcept;
    private Config_invalid_value_error _invalid_value_xcept;
    private Generic_error _generic_xcept;
    /// <summary>
    /// Presence flags for the four error properties, raised by their setters.
    /// </summary>
    public MA5G_generic_commands.holiday_schedule_delete_result.Isset __isset;

    public Invalid_schedule_index Invalid_schedule_index_ex {
      get {
        return _invalid_schedule_index_ex;
      }
      set {
        __isset.invalid_schedule_index_ex = true;
        _invalid_schedule_index_ex = value;
      }
    }

    public Config_inexistent_parameter_error Inexistant_param_xcept {
      get {
        return _inexistant_param_xcept;
      }
      set {
        __isset.inexistant_param_xcept = true;
        _inexistant_param_xcept = value;
      }
    }

    public Config_invalid_value_error Invalid_value_xcept {
      get {
        return _invalid_value_xcept;
      }
      set {
        __isset.invalid_value_xcept = true;
        _invalid_value_xcept = value;
      }
    }

    public Generic_error Generic_xcept {
      get {
        return _generic_xcept;
      }
      set {
        __isset.generic_xcept = true;
        _generic_xcept = value;
      }
    }


    public holiday_schedule_delete_result() {
    }

    /// <summary>
    /// Reads fields until the Stop header, keeping Struct-typed IDs 1 to 4 and skipping everything
    /// else.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        while (true)
        {
          Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              // Each accepted error is created and flagged through its property before its own
              // Read runs.
              if (field.Type == Thrift.Protocol.TType.Struct) {
                Invalid_schedule_index_ex = new Invalid_schedule_index();
                Invalid_schedule_index_ex.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                Inexistant_param_xcept = new Config_inexistent_parameter_error();
                Inexistant_param_xcept.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                Invalid_value_xcept = new Config_invalid_value_error();
                Invalid_value_xcept.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            // ID 4 carries Generic_error, matching the store result's layout.
            case 4:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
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
    /// Writes at most the first flagged error in ID order, and only when its value is non-null,
    /// followed by a Stop.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("holiday_schedule_delete_result");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();

        // A raised flag ends the chain even when its value is null, so later flagged errors are
        // not written in that case.
        if (this.__isset.invalid_schedule_index_ex) {
          if (Invalid_schedule_index_ex != null) {
            field.Name = "Invalid_schedule_index_ex";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            Invalid_schedule_index_ex.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.inexistant_param_xcept) {
          if (Inexistant_param_xcept != null) {
            field.Name = "Inexistant_param_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            Inexistant_param_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.invalid_value_xcept) {
          if (Invalid_value_xcept != null) {
            field.Name = "Invalid_value_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            Invalid_value_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (this.__isset.generic_xcept) {
          if (Generic_xcept != null) {
            field.Name = "Generic_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 4;
            oprot.WriteFieldBegin(field);
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        // Closes the struct on every path, including when nothing was written.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Lists each error that is both flagged and non-null inside
    /// "holiday_schedule_delete_result(...)", separated by ", ".
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("holiday_schedule_delete_result(");
      bool __first = true;
      if (Invalid_schedule_index_ex != null && __isset.invalid_schedule_index_ex) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Invalid_schedule_index_ex: ");
        __sb.Append(Invalid_schedule_index_ex== null ? "<null>" : Invalid_schedule_index_ex.ToString());
      }
      if (Inexistant_param_xcept != null && __isset.inexistant_param_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Inexistant_param_xcept: ");
        __sb.Append(Inexistant_param_xcept== null ? "<null>" : Inexistant_param_xcept.ToString());
      }
      if (Invalid_value_xcept != null && __isset.invalid_value_xcept) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Invalid_value_xcept: ");
        __sb.Append(Invalid_value_xcept== null ? "<null>" : Invalid_value_xcept.ToString());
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

    /// <summary>
    /// Presence flags for the four error properties of the delete result.
    /// </summary>
    [System.Serializable]
    public struct Isset {
      public bool invalid_schedule_index_ex;
      public bool inexistant_param_xcept;
      public bool invalid_value_xcept;
      public bool generic_xcept;
    }
  }


  /// <summary>
  /// Parameters of the Wi-Fi scan call; it declares no fields, so it always serializes as an empty
  /// struct.
  /// </summary>
  [System.Serializable]
  public class scan_WIFI_networks_args : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {

    public scan_WIFI_networks_args() {
    }

    /// <summary>
    /// Even with no known fields, Read still consumes and skips whatever fields arrive until the
    /// Stop header, keeping the stream aligned for whatever is read next.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        iprot.ReadStructBegin();
        while (true)
        {
          Thrift.Protocol.TField field = iprot.ReadFieldBegin();
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            // Every field ID lands here and is skipped by its wire type.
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
    /// Writes only the struct framing and a Stop, with depth raised and lowered around it.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("scan_WIFI_networks_args");
        oprot.WriteStructBegin(struc);
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Always returns "scan_WIFI_networks_args()", because there is nothing to list.
    /// </summary>
    public override string ToString() {
      System.Text.StringBuilder __sb = new System.Text.StringBuilder("scan_WIFI_networks_args(");
      __sb.Append(")");
      return __sb.ToString();
    }

  }


  [System.Serializable]
  public partial class scan_WIFI_networks_result : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    /// <summary>
    /// Backing store for the scan's Success list of WIFI_network_info, which is null until
    /// assigned.
    /// </summary>
    private System.Collections.Generic.List<WIFI_network_info> _success;
    /// <summary>
    /// The three error fields below sit beside Success; each setter raises its own presence flag.
    /// </summary>
    private WIFI_module_not_connected _WIFI_module_connect_xcept;
    private License_not_found _license_not_xcept;
    private Generic_error _generic_xcept;
    /// <summary>
    /// Presence flags for this result; each setter below raises its matching flag before storing
    /// the value.
    /// </summary>
    public MA5G_generic_commands.scan_WIFI_networks_result.Isset __isset;

    public System.Collections.Generic.List<WIFI_network_info> Success {
      get {
        return _success;
      }
      set {
        // The flag is raised even for a null list, which mirrors the setters of the other result
        // types.
        __isset.success = true;
        _success = value;
      }
    }

    public WIFI_module_not_connected WIFI_module_connect_xcept {
      get {
        return _WIFI_module_connect_xcept;
      }
      set {
        // Note the casing: this flag keeps the uppercase WIFI prefix, unlike the other flag names.
        __isset.WIFI_module_connect_xcept = true;
        _WIFI_module_connect_xcept = value;
      }
    }

    public License_not_found License_not_xcept {
      get {
        return _license_not_xcept;
      }
      set {
        // Raises the flag for the license error before storing it.
        __isset.license_not_xcept = true;
        _license_not_xcept = value;
      }
    }

    public Generic_error Generic_xcept {
      get {
        return _generic_xcept;
      }
      set {
        // Raises the flag for the generic error before storing it.
        __isset.generic_xcept = true;
        _generic_xcept = value;
      }
    }


    /// <summary>
    /// Leaves all four fields null and every presence flag false.
    /// </summary>
    public scan_WIFI_networks_result() {
    }
  }
}
