/*
 * Declares the Thrift wire structs, nested in MA5G_generic_commands, for retrieving, storing and
 * deleting door open schedules, for retrieving holiday schedules, and for the result of deleting
 * an access schedule. Argument structs carry a call's inputs, and result structs carry either a
 * returned list or one error struct. Each type reads itself from a TProtocol by looping over field
 * headers until a Stop marker, keeping fields whose ID and wire type match and skipping the rest.
 * It writes itself back under the same IDs. Property setters raise a matching flag in the public
 * __isset struct, and Write and ToString use those flags to decide which fields exist.
 */
#pragma warning disable 0202, 0219



using System;
using System.Text;
using System.Collections.Generic;
/// <summary>
///This is the MA5G generic Commands interface.
///This interface provides types to allow management of the RalsalioAccess 5G reader.
///</summary>
public partial class MA5G_generic_commands {


  public partial class access_schedule_delete_result : Thrift.Protocol.TBase
  {

    /// <summary>
    /// One flag per error field, matching wire IDs 1 to 4 in declaration order. Being a struct,
    /// every flag starts false, and Write tests the flags in this same order.
    /// </summary>
    [Serializable]
    public struct Isset {
      public bool invalid_schedule_index_ex;
      public bool inexistant_param_xcept;
      public bool invalid_value_xcept;
      public bool generic_xcept;
    }

    /// <summary>
    /// Reads the struct header, then one field header at a time until Stop. IDs 1 to 4 are kept
    /// only when their wire type is Struct. Anything else, including unknown IDs, is skipped, so
    /// unexpected fields are consumed and ignored rather than leaving the stream misaligned.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol  iprot)
    {
      // Paired with the decrement in the finally block, so an exception thrown part way through
      // still restores the protocol's depth counter. Nested struct reads raise it again for their
      // own level.
      iprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          // The Stop header marks the end of the field list and carries no usable ID, so it is
          // tested before the switch on field.ID.
          if (field.Type == Thrift.Protocol.TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                // The new object is stored through the property before its own Read runs. The flag
                // is therefore already raised if that nested Read throws, leaving a partly filled
                // error object.
                Invalid_schedule_index_ex = new Invalid_schedule_index();
                Invalid_schedule_index_ex.Read(iprot);
              } else { 
                // Skip consumes a whole value of the declared wire type, so the next
                // ReadFieldBegin starts exactly at the following header.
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
          // Called after every field, kept or skipped, to balance the ReadFieldBegin above it.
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
    /// Writes at most one field. The flags are tested in the order ID 1, 2, 3, 4 through an else-if
    /// chain. If both inexistant_param_xcept and generic_xcept are flagged, only
    /// Inexistant_param_xcept (ID 2) is emitted. If the first flagged property holds null, no field
    /// is written at all, because the later branches are never tried.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("access_schedule_delete_result");
        oprot.WriteStructBegin(struc);
        // A single TField is reused. Name, Type and ID are all overwritten in whichever branch
        // runs, before WriteFieldBegin.
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (__isset.invalid_schedule_index_ex) {
          if (Invalid_schedule_index_ex != null) {
            field.Name = "Invalid_schedule_index_ex";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            Invalid_schedule_index_ex.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (__isset.inexistant_param_xcept) {
          if (Inexistant_param_xcept != null) {
            field.Name = "Inexistant_param_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            Inexistant_param_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (__isset.invalid_value_xcept) {
          if (Invalid_value_xcept != null) {
            field.Name = "Invalid_value_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 3;
            oprot.WriteFieldBegin(field);
            Invalid_value_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (__isset.generic_xcept) {
          if (Generic_xcept != null) {
            field.Name = "Generic_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 4;
            oprot.WriteFieldBegin(field);
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        // The Stop marker must close the field list, because Read loops until it sees one. Without
        // it, a reader would go on decoding whatever bytes follow as further fields.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    /// <summary>
    /// Lists only fields that are both flagged and non-null. __first suppresses the separator
    /// before the first entry. For example, with only Generic_xcept set, the text is
    /// "access_schedule_delete_result(Generic_xcept: " followed by that object's text and ")".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("access_schedule_delete_result(");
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

  }
  /// <summary>
  /// Argument struct for retrieving door open schedules. It has no fields, so its wire form is an
  /// empty struct.
  /// </summary>
  [Serializable]
  public class door_open_schedule_retrieve_args : Thrift.Protocol.TBase
  {

    /// <summary>
    /// Nothing to initialise, because the type has no fields.
    /// </summary>
    public door_open_schedule_retrieve_args() {
    }

    /// <summary>
    /// With no known IDs, every incoming field falls to the default branch and is skipped until
    /// Stop. Any content the peer sends is read and discarded.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol  iprot)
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
    /// Emits only the struct framing and the Stop marker. The wire form is the same on every call.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("door_open_schedule_retrieve_args");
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
    /// Returns "door_open_schedule_retrieve_args()" on every call.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("door_open_schedule_retrieve_args(");
      __sb.Append(")");
      return __sb.ToString();
    }

  }
  /// <summary>
  /// Reply to a door open schedule retrieval. It holds the returned list at ID 0, or one of two
  /// errors at IDs 1 and 2.
  /// </summary>
  [Serializable]
  public class door_open_schedule_retrieve_result : Thrift.Protocol.TBase
  {
    /// <summary>
    /// Backing fields. They are assigned only through the properties below, which keeps each one in
    /// step with its __isset flag.
    /// </summary>
    private System.Collections.Generic.List<Door_open_schedule> _success;
    private Config_inexistent_parameter_error _inexistant_param_xcept;
    private Generic_error _generic_xcept;

    /// <summary>
    /// This structure allows to define which variables are set in the structure.
    /// Some primitive types like: integral, float or string are defined as nullable.
    /// This attribute defines if the variable is set or not.
    /// It is just for the known used parameter.
    /// Each group of parameters is public.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      /// <summary>
      /// Flags follow field order: success (ID 0), inexistant_param_xcept (ID 1), generic_xcept (ID
      /// 2).
      /// </summary>
      public bool success;
      public bool inexistant_param_xcept;
      public bool generic_xcept;
    }

    /// <summary>
    /// Doors open schedules
    /// </summary>
    public System.Collections.Generic.List<Door_open_schedule> Success
    {
      get
      {
        return _success;
      }
      set
      {
        // The flag is raised on every assignment, even when value is null. Assigning null
        // afterwards does not clear it.
        __isset.success = true;
        this._success = value;
      }
    }


    /// <summary>
    /// Inexistant parameter
    /// </summary>
    public Config_inexistent_parameter_error Inexistant_param_xcept
    {
      get
      {
        return _inexistant_param_xcept;
      }
      set
      {
        __isset.inexistant_param_xcept = true;
        this._inexistant_param_xcept = value;
      }
    }


    /// <summary>
    /// Generic error
    /// </summary>
    public Generic_error Generic_xcept
    {
      get
      {
        return _generic_xcept;
      }
      set
      {
        __isset.generic_xcept = true;
        this._generic_xcept = value;
      }
    }

    /// <summary>
    /// All three flags start false, so a fresh instance writes as an empty struct.
    /// </summary>
    public door_open_schedule_retrieve_result() {
    }

    /// <summary>
    /// ID 0 must arrive as a List and IDs 1 and 2 as Struct. A field with the right ID but a
    /// different wire type is skipped, leaving the property and its flag untouched.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol  iprot)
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
            case 0:
              if (field.Type == Thrift.Protocol.TType.List) {
                {
                  // A new list replaces any earlier one, so a repeated ID 0 field keeps only the
                  // last list read. The property assignment raises the flag even when the incoming
                  // list has zero elements.
                  Success = new System.Collections.Generic.List<Door_open_schedule>();
                  // Only the list header's Count is used. Each element is then decoded as a
                  // Door_open_schedule struct, and elements are appended in wire order.
                  Thrift.Protocol.TList _list0 = iprot.ReadListBegin();
                  for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                  {
                    Door_open_schedule _elem2;
                    _elem2 = new Door_open_schedule();
                    _elem2.Read(iprot);
                    Success.Add(_elem2);
                  }
                  // Closes the list before the enclosing ReadFieldEnd, mirroring WriteListEnd in
                  // Write.
                  iprot.ReadListEnd();
                }
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 1:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                Inexistant_param_xcept = new Config_inexistent_parameter_error();
                Inexistant_param_xcept.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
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
    /// Success takes priority over the two errors, and the errors are tried in ID order. Only the
    /// first flagged member is considered, and nothing is written for it if it is null.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("door_open_schedule_retrieve_result");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();

        if (__isset.success) {
          if (Success != null) {
            field.Name = "Success";
            field.Type = Thrift.Protocol.TType.List;
            field.ID = 0;
            oprot.WriteFieldBegin(field);
            {
              // The header declares Struct elements and the list's Count, which must equal the
              // number of element writes that follow. With three schedules, the output is a header
              // of (Struct, 3) followed by three struct bodies.
              oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Success.Count));
              foreach (Door_open_schedule _iter3 in Success)
              {
                _iter3.Write(oprot);
              }
              oprot.WriteListEnd();
            }
            oprot.WriteFieldEnd();
          }
        } else if (__isset.inexistant_param_xcept) {
          if (Inexistant_param_xcept != null) {
            field.Name = "Inexistant_param_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            Inexistant_param_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (__isset.generic_xcept) {
          if (Generic_xcept != null) {
            field.Name = "Generic_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 2;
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
    /// Success is passed to Append(object), so the entry shows the list object's own ToString text
    /// rather than each schedule. Error entries use the nested objects' ToString.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("door_open_schedule_retrieve_result(");
      bool __first = true;
      if (Success != null && __isset.success) {
        if(!__first) { __sb.Append(", "); }
        __first = false;
        __sb.Append("Success: ");
        __sb.Append(Success);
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

  }
  /// <summary>
  /// Argument struct for storing door open schedules. It carries one list of schedules at field ID
  /// 1.
  /// </summary>
  [Serializable]
  public class door_open_schedule_store_args : Thrift.Protocol.TBase
  {
    /// <summary>
    /// Backing field for Schedule_data. It is assigned only through the property, so the flag
    /// tracks it.
    /// </summary>
    private System.Collections.Generic.List<Door_open_schedule> _schedule_data;

    /// <summary>
    /// This structure allows to define which variables are set in the structure.
    /// Some primitive types like: integral, float or string are defined as nullable.
    /// This attribute defines if the variable is set or not.
    /// It is just for the known used parameter.
    /// Each group of parameters is public.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      /// <summary>
      /// Starts false. It becomes true once Schedule_data is assigned, directly or by Read.
      /// </summary>
      public bool schedule_data;
    }

    /// <summary>
    /// List of Door_open_schedule data
    /// </summary>
    public System.Collections.Generic.List<Door_open_schedule> Schedule_data
    {
      get
      {
        return _schedule_data;
      }
      set
      {
        // Raised on any assignment, including null. Write still omits the field while the value is
        // null.
        __isset.schedule_data = true;
        this._schedule_data = value;
      }
    }

    public door_open_schedule_store_args() {
    }

    /// <summary>
    /// Only ID 1 with List type is decoded. A zero-count list still yields an empty, flagged
    /// Schedule_data.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol  iprot)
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
              if (field.Type == Thrift.Protocol.TType.List) {
                {
                  // Each decode starts from a fresh list, so elements from an earlier field or an
                  // earlier Read are not kept.
                  Schedule_data = new System.Collections.Generic.List<Door_open_schedule>();
                  Thrift.Protocol.TList _list4 = iprot.ReadListBegin();
                  for( int _i5 = 0; _i5 < _list4.Count; ++_i5)
                  {
                    Door_open_schedule _elem6;
                    _elem6 = new Door_open_schedule();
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
    /// There is only one field, so no else-if chain is needed. The field is written only when it is
    /// both non-null and flagged, otherwise the struct is empty.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("door_open_schedule_store_args");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (Schedule_data != null && __isset.schedule_data) {
          field.Name = "schedule_data";
          field.Type = Thrift.Protocol.TType.List;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          {
            // Element type Struct and the current Count form the header. Each schedule then writes
            // its own struct body in list order.
            oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Schedule_data.Count));
            foreach (Door_open_schedule _iter7 in Schedule_data)
            {
              _iter7.Write(oprot);
            }
            oprot.WriteListEnd();
          }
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
    /// Shows "Schedule_data: " followed by the list object's ToString when the field is present,
    /// and "door_open_schedule_store_args()" otherwise.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("door_open_schedule_store_args(");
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

  }
  /// <summary>
  /// Reply to a door open schedule store. It has no success field, only three errors at IDs 1 to 3,
  /// so a successful reply writes an empty struct.
  /// </summary>
  [Serializable]
  public class door_open_schedule_store_result : Thrift.Protocol.TBase
  {
    /// <summary>
    /// Backing fields for the three error properties. Their flags live in __isset.
    /// </summary>
    private Config_inexistent_parameter_error _inexistant_param_xcept;
    private Config_invalid_value_error _invalid_value_xcept;
    private Generic_error _generic_xcept;

    /// <summary>
    /// This structure allows to define which variables are set in the structure.
    /// Some primitive types like: integral, float or string are defined as nullable.
    /// This attribute defines if the variable is set or not.
    /// It is just for the known used parameter.
    /// Each group of parameters is public.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      /// <summary>
      /// One flag per error, in the same order as the wire IDs 1, 2, 3.
      /// </summary>
      public bool inexistant_param_xcept;
      public bool invalid_value_xcept;
      public bool generic_xcept;
    }

    /// <summary>
    /// Inexistant parameter
    /// </summary>
    public Config_inexistent_parameter_error Inexistant_param_xcept
    {
      get
      {
        return _inexistant_param_xcept;
      }
      set
      {
        // As with the other properties, any assignment marks the field present.
        __isset.inexistant_param_xcept = true;
        this._inexistant_param_xcept = value;
      }
    }


    /// <summary>
    /// Invalid value in schedule
    /// </summary>
    public Config_invalid_value_error Invalid_value_xcept
    {
      get
      {
        return _invalid_value_xcept;
      }
      set
      {
        __isset.invalid_value_xcept = true;
        this._invalid_value_xcept = value;
      }
    }


    /// <summary>
    /// Generic error
    /// </summary>
    public Generic_error Generic_xcept
    {
      get
      {
        return _generic_xcept;
      }
      set
      {
        __isset.generic_xcept = true;
        this._generic_xcept = value;
      }
    }

    public door_open_schedule_store_result() {
    }

    /// <summary>
    /// Each of IDs 1 to 3 is accepted only as Struct. The object is created and stored before its
    /// Read, which raises the flag at the same time.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol  iprot)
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
                Inexistant_param_xcept = new Config_inexistent_parameter_error();
                Inexistant_param_xcept.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                Invalid_value_xcept = new Config_invalid_value_error();
                Invalid_value_xcept.Read(iprot);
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
    /// Emits the first flagged error in the order ID 1, 2, 3, or only the Stop marker when none is
    /// flagged or the first flagged value is null.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("door_open_schedule_store_result");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (__isset.inexistant_param_xcept) {
          if (Inexistant_param_xcept != null) {
            field.Name = "Inexistant_param_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            Inexistant_param_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (__isset.invalid_value_xcept) {
          if (Invalid_value_xcept != null) {
            field.Name = "Invalid_value_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            Invalid_value_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (__isset.generic_xcept) {
          if (Generic_xcept != null) {
            field.Name = "Generic_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 3;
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
    /// Only flagged, non-null errors appear, separated by ", ". With nothing set, the text is
    /// "door_open_schedule_store_result()".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("door_open_schedule_store_result(");
      bool __first = true;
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

  }
  /// <summary>
  /// Argument struct for deleting door open schedules. Like the retrieve arguments, it has no
  /// fields.
  /// </summary>
  [Serializable]
  public class door_open_schedule_delete_args : Thrift.Protocol.TBase
  {

    public door_open_schedule_delete_args() {
    }

    /// <summary>
    /// Every field is skipped, because none is known. The struct is consumed up to its Stop marker.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol  iprot)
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
    /// Writes an empty struct: begin, Stop, end.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("door_open_schedule_delete_args");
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
    /// Returns "door_open_schedule_delete_args()" on every call.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("door_open_schedule_delete_args(");
      __sb.Append(")");
      return __sb.ToString();
    }

  }
  /// <summary>
  /// Reply to a door open schedule delete. It has the same three error fields and IDs as
  /// door_open_schedule_store_result, and no success field.
  /// </summary>
  [Serializable]
  public class door_open_schedule_delete_result : Thrift.Protocol.TBase
  {
    /// <summary>
    /// Backing fields. They are assigned only through the properties, so the flags stay accurate.
    /// </summary>
    private Config_inexistent_parameter_error _inexistant_param_xcept;
    private Config_invalid_value_error _invalid_value_xcept;
    private Generic_error _generic_xcept;

    /// <summary>
    /// This structure allows to define which variables are set in the structure.
    /// Some primitive types like: integral, float or string are defined as nullable.
    /// This attribute defines if the variable is set or not.
    /// It is just for the known used parameter.
    /// Each group of parameters is public.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      /// <summary>
      /// Each flag is tested in this order by Write.
      /// </summary>
      public bool inexistant_param_xcept;
      public bool invalid_value_xcept;
      public bool generic_xcept;
    }

    /// <summary>
    /// Inexistant parameter
    /// </summary>
    public Config_inexistent_parameter_error Inexistant_param_xcept
    {
      get
      {
        return _inexistant_param_xcept;
      }
      set
      {
        // Marks the field present on every assignment, even a null one.
        __isset.inexistant_param_xcept = true;
        this._inexistant_param_xcept = value;
      }
    }


    /// <summary>
    /// Invalid value in schedule
    /// </summary>
    public Config_invalid_value_error Invalid_value_xcept
    {
      get
      {
        return _invalid_value_xcept;
      }
      set
      {
        __isset.invalid_value_xcept = true;
        this._invalid_value_xcept = value;
      }
    }


    /// <summary>
    /// Generic error
    /// </summary>
    public Generic_error Generic_xcept
    {
      get
      {
        return _generic_xcept;
      }
      set
      {
        __isset.generic_xcept = true;
        this._generic_xcept = value;
      }
    }

    public door_open_schedule_delete_result() {
    }

    /// <summary>
    /// IDs 1 to 3 expect Struct, and a wrong type or unknown ID is skipped. Assigning through the
    /// properties sets the flags that Write and ToString later check.
    /// </summary>
    public void Read (Thrift.Protocol.TProtocol  iprot)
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
                Inexistant_param_xcept = new Config_inexistent_parameter_error();
                Inexistant_param_xcept.Read(iprot);
              } else { 
                Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == Thrift.Protocol.TType.Struct) {
                Invalid_value_xcept = new Config_invalid_value_error();
                Invalid_value_xcept.Read(iprot);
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
    /// At most one error is written, chosen in the order ID 1, 2, 3. A null value in the chosen
    /// branch leaves the struct with no fields.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
      oprot.IncrementRecursionDepth();
      try
      {
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("door_open_schedule_delete_result");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (__isset.inexistant_param_xcept) {
          if (Inexistant_param_xcept != null) {
            field.Name = "Inexistant_param_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            Inexistant_param_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (__isset.invalid_value_xcept) {
          if (Invalid_value_xcept != null) {
            field.Name = "Invalid_value_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            Invalid_value_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        } else if (__isset.generic_xcept) {
          if (Generic_xcept != null) {
            field.Name = "Generic_xcept";
            field.Type = Thrift.Protocol.TType.Struct;
            field.ID = 3;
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
    /// Builds "door_open_schedule_delete_result(" plus each flagged, non-null error, joined by ",
    /// ", then ")".
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("door_open_schedule_delete_result(");
      bool __first = true;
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

  }
  /// <summary>
  /// Argument struct for retrieving holiday schedules. Field ID 1 carries a list of signed byte
  /// schedule indexes.
  /// </summary>
  [Serializable]
  public class holiday_schedule_retrieve_args : Thrift.Protocol.TBase
  {
    /// <summary>
    /// Each index is an sbyte, so a value must lie between -128 and 127.
    /// </summary>
    private System.Collections.Generic.List<sbyte> _schedule_index;

    /// <summary>
    /// This structure allows to define which variables are set in the structure.
    /// Some primitive types like: integral, float or string are defined as nullable.
    /// This attribute defines if the variable is set or not.
    /// It is just for the known used parameter.
    /// Each group of parameters is public.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      /// <summary>
      /// Starts false. It is raised by the Schedule_index setter.
      /// </summary>
      public bool schedule_index;
    }

    /// <summary>
    /// Holiday schedule index
    /// </summary>
    public System.Collections.Generic.List<sbyte> Schedule_index
    {
      get
      {
        return _schedule_index;
      }
      set
      {
        // The flag stays raised even if the list is later set to null. Write then skips the field
        // because of its null check.
        __isset.schedule_index = true;
        this._schedule_index = value;
      }
    }

    public holiday_schedule_retrieve_args() {
    }

    public void Read (Thrift.Protocol.TProtocol  iprot)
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
              if (field.Type == Thrift.Protocol.TType.List) {
                {
                  // A fresh list is built on each decode. A zero-count header yields an empty but
                  // flagged list.
                  Schedule_index = new System.Collections.Generic.List<sbyte>();
                  Thrift.Protocol.TList _list8 = iprot.ReadListBegin();
                  for( int _i9 = 0; _i9 < _list8.Count; ++_i9)
                  {
                    sbyte _elem10;
                    // Each element is read as one byte with ReadByte, matching the Byte element
                    // type used in Write.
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
        Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("holiday_schedule_retrieve_args");
        oprot.WriteStructBegin(struc);
        Thrift.Protocol.TField field = new Thrift.Protocol.TField();
        if (Schedule_index != null && __isset.schedule_index) {
          field.Name = "schedule_index";
          field.Type = Thrift.Protocol.TType.List;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          {
            // The header declares Byte elements and the current Count. The list {1, 3} is written
            // as a header of (Byte, 2) followed by the bytes 1 and 3.
            oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Byte, Schedule_index.Count));
            foreach (sbyte _iter11 in Schedule_index)
            {
              oprot.WriteByte(_iter11);
            }
            oprot.WriteListEnd();
          }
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
    /// Prints "Schedule_index: " and the list object's ToString when the field is present, and
    /// "holiday_schedule_retrieve_args()" otherwise.
    /// </summary>
    public override string ToString() {
      StringBuilder __sb = new StringBuilder("holiday_schedule_retrieve_args(");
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

  }

}
