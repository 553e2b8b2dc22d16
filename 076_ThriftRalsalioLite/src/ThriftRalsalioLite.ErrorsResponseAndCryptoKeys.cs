/*
 * Defines Thrift-serializable message types: three error types that derive from Thrift.TException
 * so they can be thrown as well as encoded, a response carrying one status value, and a container
 * of eight optional lists of key structs. Each type reads itself from a TProtocol by looping over
 * field headers until a Stop field, matching each header on field ID and wire type and skipping
 * anything else. It writes itself back with the same IDs and wire types. Required fields are
 * tracked with local flags during Read and checked only after the struct end. Optional fields are
 * tracked in a public __isset struct that their setters update and that Write and ToString
 * consult. Crypto_keys hands each list element to that element type's own Read and Write, so
 * nesting goes through the same protocol and its recursion counter.
 */
using System.Collections.Generic;

/// <summary>
/// Error with two required fields: an error code as i32 in field 1 and a parameter name string in
/// field 2. Read throws a TProtocolException with INVALID_DATA if either field is missing, and
/// Write throws the same if the name is null.
/// </summary>
[System.Serializable]
public class Config_inexistent_parameter_error : Thrift.TException, Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    /// <summary>
    /// Encoded as its i32 value. Being an enum it is never null, so Write emits it without a check,
    /// and a default-constructed instance writes the enum's zero value.
    /// </summary>
    public Generic_error_code Err_code {
        get;
        set;
    }

    /// <summary>
    /// Required on the wire. Read fills it from field 2, and Write throws when it is null.
    /// </summary>
    public string Parameter_name_UTF8 {
        get;
        set;
    }

    /// <summary>
    /// Leaves the code at the enum's zero value and the name null. Call Read or set
    /// Parameter_name_UTF8 before Write, or Write will throw.
    /// </summary>
    public Config_inexistent_parameter_error() {
    }

    /// <summary>
    /// Chains to the empty constructor and then assigns both properties. Nothing is validated here;
    /// a null name is rejected only when Write runs.
    /// </summary>
    public Config_inexistent_parameter_error(Generic_error_code err_code, string parameter_name_UTF8) : this() {
        this.Err_code = err_code;
        this.Parameter_name_UTF8 = parameter_name_UTF8;
    }

    /// <summary>
    /// Fills this instance from iprot. The recursion depth is raised before parsing and lowered in
    /// the finally block, so the counter stays balanced even when a field fails to parse or a
    /// required field is missing.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot) {
        iprot.IncrementRecursionDepth();
        try
        {
            // Local flags, not stored state, record which required fields arrived. They are
            // checked only after the whole struct has been consumed.
            bool isset_err_code = false;
            bool isset_parameter_name_UTF8 = false;
            Thrift.Protocol.TField field;
            iprot.ReadStructBegin();
            while (true)
            {
                field = iprot.ReadFieldBegin();
                // A Stop header marks the end of the struct's fields. Every other header is
                // dispatched by its ID.
                if (field.Type == Thrift.Protocol.TType.Stop) { 
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        // A field with the right ID but a different wire type is skipped rather
                        // than rejected. Its flag stays false, so the required check below then
                        // fails.
                        if (field.Type == Thrift.Protocol.TType.I32) {
                            // Casting an int to an enum does not validate it, so a code the enum
                            // does not define is stored as it is.
                            Err_code = (Generic_error_code)iprot.ReadI32();
                            isset_err_code = true;
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 2:
                        if (field.Type == Thrift.Protocol.TType.String) {
                            Parameter_name_UTF8 = iprot.ReadString();
                            isset_parameter_name_UTF8 = true;
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    // Unknown IDs are skipped so that input carrying extra fields can still be
                    // read.
                    default: 
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
            // Checked after ReadStructEnd, so the stream is fully consumed even when this throws,
            // and properties already read stay assigned. Example: input holding only field 2 sets
            // Parameter_name_UTF8 and then throws for Err_code.
            if (!isset_err_code)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Err_code not set");
            if (!isset_parameter_name_UTF8)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Parameter_name_UTF8 not set");
        }
        finally
        {
            iprot.DecrementRecursionDepth();
        }
    }

    /// <summary>
    /// Emits the struct header, field 1 as i32, field 2 as string, then Stop and the struct end.
    /// The writes are bracketed by the same recursion counter as Read.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
        oprot.IncrementRecursionDepth();
        try
        {
            Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Config_inexistent_parameter_error");
            oprot.WriteStructBegin(struc);
            // One TField is reused for every header; its Name, Type and ID are overwritten before
            // each WriteFieldBegin.
            Thrift.Protocol.TField field = new Thrift.Protocol.TField();
            field.Name = "err_code";
            field.Type = Thrift.Protocol.TType.I32;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32((int)Err_code);
            oprot.WriteFieldEnd();
            // This check runs after field 1 has already been written to oprot, so a throw here
            // happens in the middle of the struct's output.
            if (Parameter_name_UTF8 == null) {
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Parameter_name_UTF8 not set");
            }
            field.Name = "parameter_name_UTF8";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(Parameter_name_UTF8);
            oprot.WriteFieldEnd();
            // The Stop marker is what a reader's loop breaks on; without it a reader would keep
            // taking following bytes as fields.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
        finally
        {
            oprot.DecrementRecursionDepth();
        }
    }

    /// <summary>
    /// Builds a readable text form from the class name and both fields. Err_code prints through the
    /// enum's ToString, and a null name appends nothing.
    /// </summary>
    public override string ToString() {
        System.Text.StringBuilder __sb = new System.Text.StringBuilder("Config_inexistent_parameter_error(");
        __sb.Append(", Err_code: ");
        __sb.Append(Err_code);
        __sb.Append(", Parameter_name_UTF8: ");
        __sb.Append(Parameter_name_UTF8);
        __sb.Append(")");
        return __sb.ToString();
    }

}

/// <summary>
/// Same shape and wire layout as Config_inexistent_parameter_error: a required i32 code in field 1
/// and a required string name in field 2, with the same read and write checks. Only the struct name
/// passed to TStruct and the text in ToString differ.
/// </summary>
[System.Serializable]
public class Config_invalid_value_error : Thrift.TException, Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    public Generic_error_code Err_code {
        get;
        set;
    }

    public string Parameter_name_UTF8 {
        get;
        set;
    }

    /// <summary>
    /// Leaves the name null, so Write throws until a name is set or read.
    /// </summary>
    public Config_invalid_value_error() {
    }

    public Config_invalid_value_error(Generic_error_code err_code, string parameter_name_UTF8) : this() {
        this.Err_code = err_code;
        this.Parameter_name_UTF8 = parameter_name_UTF8;
    }

    /// <summary>
    /// Uses the same steps as the other error type's Read: per-field flags, a loop that ends at
    /// Stop, skipping of mismatched or unknown fields, and required checks after ReadStructEnd.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot) {
        iprot.IncrementRecursionDepth();
        try
        {
            bool isset_err_code = false;
            bool isset_parameter_name_UTF8 = false;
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
                            // An undefined integer is kept as an out-of-range Generic_error_code
                            // value, because the cast does not check it.
                            Err_code = (Generic_error_code)iprot.ReadI32();
                            isset_err_code = true;
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 2:
                        if (field.Type == Thrift.Protocol.TType.String) {
                            Parameter_name_UTF8 = iprot.ReadString();
                            isset_parameter_name_UTF8 = true;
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
            // Example: an empty struct (Stop only) fails here on Err_code before the name is even
            // checked.
            if (!isset_err_code)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Err_code not set");
            if (!isset_parameter_name_UTF8)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Parameter_name_UTF8 not set");
        }
        finally
        {
            iprot.DecrementRecursionDepth();
        }
    }

    /// <summary>
    /// Writes field 1 and then field 2. A null name throws after field 1 has gone out.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
        oprot.IncrementRecursionDepth();
        try
        {
            Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Config_invalid_value_error");
            oprot.WriteStructBegin(struc);
            Thrift.Protocol.TField field = new Thrift.Protocol.TField();
            field.Name = "err_code";
            field.Type = Thrift.Protocol.TType.I32;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32((int)Err_code);
            oprot.WriteFieldEnd();
            if (Parameter_name_UTF8 == null) {
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Parameter_name_UTF8 not set");
            }
            field.Name = "parameter_name_UTF8";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteString(Parameter_name_UTF8);
            oprot.WriteFieldEnd();
            // Terminates the field list so that Read on the other side leaves its loop.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
        finally
        {
            oprot.DecrementRecursionDepth();
        }
    }

    /// <summary>
    /// The enum is appended by name where it is defined, otherwise by its number; a null name
    /// appends nothing.
    /// </summary>
    public override string ToString() {
        System.Text.StringBuilder __sb = new System.Text.StringBuilder("Config_invalid_value_error(");
        __sb.Append(", Err_code: ");
        __sb.Append(Err_code);
        __sb.Append(", Parameter_name_UTF8: ");
        __sb.Append(Parameter_name_UTF8);
        __sb.Append(")");
        return __sb.ToString();
    }

}

/// <summary>
/// Response with one required status value, written as i32 in field 1. Unlike the error types it
/// does not derive from TException; it is only a serializable struct.
/// </summary>
[System.Serializable]
public class Controller_response : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    public Response_status Status {
        get;
        set;
    }

    public Controller_response() {
    }

    /// <summary>
    /// Assigns the status only; nothing else needs to be set before Write.
    /// </summary>
    public Controller_response(Response_status status) : this() {
        this.Status = status;
    }

    /// <summary>
    /// Uses the same loop as the error types. The struct is accepted only if field 1 arrived with
    /// type I32; otherwise INVALID_DATA is thrown after the struct end.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot) {
        iprot.IncrementRecursionDepth();
        try
        {
            bool isset_status = false;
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
                            // An out-of-range int is kept as an undefined Response_status value,
                            // because the cast does not check it.
                            Status = (Response_status)iprot.ReadI32();
                            isset_status = true;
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
            if (!isset_status)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Status not set");
        }
        finally
        {
            iprot.DecrementRecursionDepth();
        }
    }

    /// <summary>
    /// Status is a value type, so Write has no null check and always emits field 1. A new instance
    /// with no status set writes the enum's zero value.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
        oprot.IncrementRecursionDepth();
        try
        {
            Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Controller_response");
            oprot.WriteStructBegin(struc);
            Thrift.Protocol.TField field = new Thrift.Protocol.TField();
            field.Name = "status";
            field.Type = Thrift.Protocol.TType.I32;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32((int)Status);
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
    /// Prints the class name and the status enum.
    /// </summary>
    public override string ToString() {
        System.Text.StringBuilder __sb = new System.Text.StringBuilder("Controller_response(");
        __sb.Append(", Status: ");
        __sb.Append(Status);
        __sb.Append(")");
        return __sb.ToString();
    }

}

/// <summary>
/// Error with a required code in field 1 and an optional message string in field 2. The message's
/// presence is tracked in __isset rather than by a local flag.
/// </summary>
[System.Serializable]
public class Conversion_image_error : Thrift.TException, Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    public Generic_error_code Err_code {
        get;
        set;
    }

    /// <summary>
    /// The setter marks the field present on every assignment, including null. Write and ToString
    /// require both the flag and a non-null value, so assigning null still leaves the field out.
    /// </summary>
    public string Conversion_error_UTF8 {
        get {
            return _Conversion_error_UTF8;
        }
        set {
            __isset.conversion_error_UTF8 = true;
            this._Conversion_error_UTF8 = value;
        }
    }
    private string _Conversion_error_UTF8;


    /// <summary>
    /// Public, so callers can clear the flag directly to drop the message from Write and ToString
    /// without nulling it.
    /// </summary>
    public Conversion_image_error.Isset __isset;
    [System.Serializable]
    public struct Isset {
        public bool conversion_error_UTF8;
    }

    public Conversion_image_error() {
    }

    /// <summary>
    /// Does not touch the message, so __isset.conversion_error_UTF8 stays false until
    /// Conversion_error_UTF8 is assigned.
    /// </summary>
    public Conversion_image_error(Generic_error_code err_code) : this() {
        this.Err_code = err_code;
    }

    public void Read(Thrift.Protocol.TProtocol iprot) {
        iprot.IncrementRecursionDepth();
        try
        {
            // Only the code is required. No local flag is kept for field 2 because the property
            // setter records its presence.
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
                    case 2:
                        if (field.Type == Thrift.Protocol.TType.String) {
                            // Assigning through the property rather than the backing field is what
                            // sets __isset.conversion_error_UTF8.
                            Conversion_error_UTF8 = iprot.ReadString();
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
            // A message alone is not enough: without field 1 the read fails after the struct has
            // been consumed.
            if (!isset_err_code)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Err_code not set");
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
            Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Conversion_image_error");
            oprot.WriteStructBegin(struc);
            Thrift.Protocol.TField field = new Thrift.Protocol.TField();
            field.Name = "err_code";
            field.Type = Thrift.Protocol.TType.I32;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32((int)Err_code);
            oprot.WriteFieldEnd();
            // Example: after new Conversion_image_error(code) only field 1 and Stop are written;
            // after the message is also set to "x", field 2 follows field 1.
            if (Conversion_error_UTF8 != null && __isset.conversion_error_UTF8) {
                field.Name = "conversion_error_UTF8";
                field.Type = Thrift.Protocol.TType.String;
                field.ID = 2;
                oprot.WriteFieldBegin(field);
                oprot.WriteString(Conversion_error_UTF8);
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
    /// Includes the message only under the same presence condition that Write uses.
    /// </summary>
    public override string ToString() {
        System.Text.StringBuilder __sb = new System.Text.StringBuilder("Conversion_image_error(");
        __sb.Append(", Err_code: ");
        __sb.Append(Err_code);
        if (Conversion_error_UTF8 != null && __isset.conversion_error_UTF8) {
            __sb.Append(", Conversion_error_UTF8: ");
            __sb.Append(Conversion_error_UTF8);
        }
        __sb.Append(")");
        return __sb.ToString();
    }

}

/// <summary>
/// Container of eight optional lists of key structs with field IDs 1 to 8 in declaration order.
/// Each element is encoded as a nested struct. No field is required, so an empty struct reads
/// successfully and leaves every list null.
/// </summary>
[System.Serializable]
public class Crypto_keys : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    /// <summary>
    /// Backing fields. Only the properties below update __isset, so Read and callers assign through
    /// the properties.
    /// </summary>
    private List<Cls_key_mifare> _mifare_keys;
    private List<Cls_key_desfire> _desfire_keys;
    private List<Cls_key_iclass> _iclass_keys;
    private List<Cls_key_l1> _l1_keys;
    private List<Cls_key_rsa> _rsa_keys;
    private List<USB_script_key> _usb_script_keys;
    private List<AES128_key> _aes128_keys;
    private List<Cls_key_seos> _seos_keys;
    /// <summary>
    /// One presence flag per list. Each flag is set by the matching setter and is never cleared
    /// anywhere in this class.
    /// </summary>
    public Crypto_keys.Isset __isset;
    [System.Serializable]
    public struct Isset {
        public bool mifare_keys;
        public bool desfire_keys;
        public bool iclass_keys;
        public bool l1_keys;
        public bool rsa_keys;
        public bool usb_script_keys;
        public bool aes128_keys;
        public bool seos_keys;
    }

    /// <summary>
    /// Assigning marks the list present even when the value is null. Write skips a list unless it
    /// is both flagged and non-null; the other seven properties follow the same rule.
    /// </summary>
    public List<Cls_key_mifare> Mifare_keys {
        get {
            return _mifare_keys;
        }
        set {
            __isset.mifare_keys = true;
            this._mifare_keys = value;
        }
    }

    public List<Cls_key_desfire> Desfire_keys {
        get {
            return _desfire_keys;
        }
        set {
            __isset.desfire_keys = true;
            this._desfire_keys = value;
        }
    }

    public List<Cls_key_iclass> Iclass_keys {
        get {
            return _iclass_keys;
        }
        set {
            __isset.iclass_keys = true;
            this._iclass_keys = value;
        }
    }

    public List<Cls_key_l1> L1_keys {
        get {
            return _l1_keys;
        }
        set {
            __isset.l1_keys = true;
            this._l1_keys = value;
        }
    }

    public List<Cls_key_rsa> Rsa_keys {
        get {
            return _rsa_keys;
        }
        set {
            __isset.rsa_keys = true;
            this._rsa_keys = value;
        }
    }

    public List<USB_script_key> Usb_script_keys {
        get {
            return _usb_script_keys;
        }
        set {
            __isset.usb_script_keys = true;
            this._usb_script_keys = value;
        }
    }

    public List<AES128_key> Aes128_keys {
        get {
            return _aes128_keys;
        }
        set {
            __isset.aes128_keys = true;
            this._aes128_keys = value;
        }
    }

    public List<Cls_key_seos> Seos_keys {
        get {
            return _seos_keys;
        }
        set {
            __isset.seos_keys = true;
            this._seos_keys = value;
        }
    }


    /// <summary>
    /// All lists start null and unflagged, so writing a fresh instance emits only Stop.
    /// </summary>
    public Crypto_keys() {
    }

    /// <summary>
    /// For each list field, a new List is assigned through its property. ReadListBegin then gives
    /// the element count, and each element is built with its parameterless constructor and filled
    /// by its own Read.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot) {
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
                                // The list is assigned before its elements are read, so if an
                                // element throws, the property holds the elements read so far. A
                                // repeated field 1 in the same stream replaces the earlier list
                                // rather than appending to it.
                                Mifare_keys = new List<Cls_key_mifare>();
                                Thrift.Protocol.TList _list0 = iprot.ReadListBegin();
                                // The count comes from the list header. A count of zero yields an
                                // empty, flagged list rather than null.
                                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                                {
                                    Cls_key_mifare _elem2;
_elem2 = new Cls_key_mifare();
                                        // The element reads from the same iprot, so its recursion
                                        // increment nests inside this struct's increment.
                                        _elem2.Read(iprot);
                                    Mifare_keys.Add(_elem2);
                                }
                                iprot.ReadListEnd();
                            }
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 2:
                        if (field.Type == Thrift.Protocol.TType.List) {
                            {
                                Desfire_keys = new List<Cls_key_desfire>();
                                Thrift.Protocol.TList _list3 = iprot.ReadListBegin();
                                for( int _i4 = 0; _i4 < _list3.Count; ++_i4)
                                {
                                    Cls_key_desfire _elem5;
_elem5 = new Cls_key_desfire();
                                        _elem5.Read(iprot);
                                    Desfire_keys.Add(_elem5);
                                }
                                iprot.ReadListEnd();
                            }
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 3:
                        if (field.Type == Thrift.Protocol.TType.List) {
                            {
                                Iclass_keys = new List<Cls_key_iclass>();
                                Thrift.Protocol.TList _list6 = iprot.ReadListBegin();
                                for( int _i7 = 0; _i7 < _list6.Count; ++_i7)
                                {
                                    Cls_key_iclass _elem8;
_elem8 = new Cls_key_iclass();
                                        _elem8.Read(iprot);
                                    Iclass_keys.Add(_elem8);
                                }
                                iprot.ReadListEnd();
                            }
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 4:
                        if (field.Type == Thrift.Protocol.TType.List) {
                            {
                                L1_keys = new List<Cls_key_l1>();
                                Thrift.Protocol.TList _list9 = iprot.ReadListBegin();
                                for( int _i10 = 0; _i10 < _list9.Count; ++_i10)
                                {
                                    Cls_key_l1 _elem11;
_elem11 = new Cls_key_l1();
                                        _elem11.Read(iprot);
                                    L1_keys.Add(_elem11);
                                }
                                iprot.ReadListEnd();
                            }
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 5:
                        if (field.Type == Thrift.Protocol.TType.List) {
                            {
                                // Same steps as field 1, but for the RSA key list in field 5.
                                Rsa_keys = new List<Cls_key_rsa>();
                                Thrift.Protocol.TList _list12 = iprot.ReadListBegin();
                                for( int _i13 = 0; _i13 < _list12.Count; ++_i13)
                                {
                                    Cls_key_rsa _elem14;
_elem14 = new Cls_key_rsa();
                                        _elem14.Read(iprot);
                                    Rsa_keys.Add(_elem14);
                                }
                                iprot.ReadListEnd();
                            }
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 6:
                        if (field.Type == Thrift.Protocol.TType.List) {
                            {
                                Usb_script_keys = new List<USB_script_key>();
                                Thrift.Protocol.TList _list15 = iprot.ReadListBegin();
                                for( int _i16 = 0; _i16 < _list15.Count; ++_i16)
                                {
                                    USB_script_key _elem17;
_elem17 = new USB_script_key();
                                        _elem17.Read(iprot);
                                    Usb_script_keys.Add(_elem17);
                                }
                                iprot.ReadListEnd();
                            }
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 7:
                        if (field.Type == Thrift.Protocol.TType.List) {
                            {
                                Aes128_keys = new List<AES128_key>();
                                Thrift.Protocol.TList _list18 = iprot.ReadListBegin();
                                for( int _i19 = 0; _i19 < _list18.Count; ++_i19)
                                {
                                    AES128_key _elem20;
_elem20 = new AES128_key();
                                        _elem20.Read(iprot);
                                    Aes128_keys.Add(_elem20);
                                }
                                iprot.ReadListEnd();
                            }
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 8:
                        if (field.Type == Thrift.Protocol.TType.List) {
                            {
                                Seos_keys = new List<Cls_key_seos>();
                                Thrift.Protocol.TList _list21 = iprot.ReadListBegin();
                                for( int _i22 = 0; _i22 < _list21.Count; ++_i22)
                                {
                                    Cls_key_seos _elem23;
_elem23 = new Cls_key_seos();
                                        _elem23.Read(iprot);
                                    Seos_keys.Add(_elem23);
                                }
                                iprot.ReadListEnd();
                            }
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    // Unknown IDs, and known IDs whose wire type is not List, are skipped, leaving
                    // the existing property untouched.
                    default: 
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            // No required-field checks follow: any subset of the eight lists, including none, is
            // accepted.
            iprot.ReadStructEnd();
        }
        finally
        {
            iprot.DecrementRecursionDepth();
        }
    }

    /// <summary>
    /// Emits each flagged non-null list in ID order 1 to 8. Each one is written as a list header
    /// with element type Struct and the list's Count, followed by each element's own Write.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
        oprot.IncrementRecursionDepth();
        try
        {
            Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("Crypto_keys");
            oprot.WriteStructBegin(struc);
            Thrift.Protocol.TField field = new Thrift.Protocol.TField();
            if (Mifare_keys != null && __isset.mifare_keys) {
                field.Name = "mifare_keys";
                field.Type = Thrift.Protocol.TType.List;
                field.ID = 1;
                oprot.WriteFieldBegin(field);
                {
                    // Count is taken once for the header, and the foreach then writes each
                    // element. Modifying the List during the foreach throws
                    // InvalidOperationException. Example: two Mifare keys produce a header of
                    // (Struct, 2) and two nested structs.
                    oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Mifare_keys.Count));
                    foreach (Cls_key_mifare _iter24 in Mifare_keys)
                    {
                        _iter24.Write(oprot);
                    }
                    oprot.WriteListEnd();
                }
                oprot.WriteFieldEnd();
            }
            if (Desfire_keys != null && __isset.desfire_keys) {
                field.Name = "desfire_keys";
                field.Type = Thrift.Protocol.TType.List;
                field.ID = 2;
                oprot.WriteFieldBegin(field);
                {
                    // An empty but flagged list is still written, as a header with count 0 and no
                    // elements.
                    oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Desfire_keys.Count));
                    foreach (Cls_key_desfire _iter25 in Desfire_keys)
                    {
                        _iter25.Write(oprot);
                    }
                    oprot.WriteListEnd();
                }
                oprot.WriteFieldEnd();
            }
            if (Iclass_keys != null && __isset.iclass_keys) {
                field.Name = "iclass_keys";
                field.Type = Thrift.Protocol.TType.List;
                field.ID = 3;
                oprot.WriteFieldBegin(field);
                {
                    oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Iclass_keys.Count));
                    foreach (Cls_key_iclass _iter26 in Iclass_keys)
                    {
                        _iter26.Write(oprot);
                    }
                    oprot.WriteListEnd();
                }
                oprot.WriteFieldEnd();
            }
            if (L1_keys != null && __isset.l1_keys) {
                field.Name = "l1_keys";
                field.Type = Thrift.Protocol.TType.List;
                field.ID = 4;
                oprot.WriteFieldBegin(field);
                {
                    oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, L1_keys.Count));
                    foreach (Cls_key_l1 _iter27 in L1_keys)
                    {
                        _iter27.Write(oprot);
                    }
                    oprot.WriteListEnd();
                }
                oprot.WriteFieldEnd();
            }
            if (Rsa_keys != null && __isset.rsa_keys) {
                field.Name = "rsa_keys";
                field.Type = Thrift.Protocol.TType.List;
                field.ID = 5;
                oprot.WriteFieldBegin(field);
                {
                    oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Rsa_keys.Count));
                    foreach (Cls_key_rsa _iter28 in Rsa_keys)
                    {
                        _iter28.Write(oprot);
                    }
                    oprot.WriteListEnd();
                }
                oprot.WriteFieldEnd();
            }
            if (Usb_script_keys != null && __isset.usb_script_keys) {
                field.Name = "usb_script_keys";
                field.Type = Thrift.Protocol.TType.List;
                field.ID = 6;
                oprot.WriteFieldBegin(field);
                {
                    oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Usb_script_keys.Count));
                    foreach (USB_script_key _iter29 in Usb_script_keys)
                    {
                        _iter29.Write(oprot);
                    }
                    oprot.WriteListEnd();
                }
                oprot.WriteFieldEnd();
            }
            // The AES128 list goes out as field 7, under the same presence rule as the others.
            if (Aes128_keys != null && __isset.aes128_keys) {
                field.Name = "aes128_keys";
                field.Type = Thrift.Protocol.TType.List;
                field.ID = 7;
                oprot.WriteFieldBegin(field);
                {
                    oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Aes128_keys.Count));
                    foreach (AES128_key _iter30 in Aes128_keys)
                    {
                        _iter30.Write(oprot);
                    }
                    oprot.WriteListEnd();
                }
                oprot.WriteFieldEnd();
            }
            if (Seos_keys != null && __isset.seos_keys) {
                field.Name = "seos_keys";
                field.Type = Thrift.Protocol.TType.List;
                field.ID = 8;
                oprot.WriteFieldBegin(field);
                {
                    oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Seos_keys.Count));
                    foreach (Cls_key_seos _iter31 in Seos_keys)
                    {
                        _iter31.Write(oprot);
                    }
                    oprot.WriteListEnd();
                }
                oprot.WriteFieldEnd();
            }
            // Stop is written even when no list was emitted, so an empty container stays readable.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
        finally
        {
            oprot.DecrementRecursionDepth();
        }
    }

    /// <summary>
    /// Lists only the flagged non-null fields, using __first to place commas between them. Each
    /// list is appended through List's own ToString, which gives its type name rather than its
    /// elements.
    /// </summary>
    public override string ToString() {
        System.Text.StringBuilder __sb = new System.Text.StringBuilder("Crypto_keys(");
        bool __first = true;
        if (Mifare_keys != null && __isset.mifare_keys) {
            if(!__first) { __sb.Append(", "); }
            __first = false;
            __sb.Append("Mifare_keys: ");
            __sb.Append(Mifare_keys);
        }
        if (Desfire_keys != null && __isset.desfire_keys) {
            if(!__first) { __sb.Append(", "); }
            __first = false;
            __sb.Append("Desfire_keys: ");
            __sb.Append(Desfire_keys);
        }
        if (Iclass_keys != null && __isset.iclass_keys) {
            if(!__first) { __sb.Append(", "); }
            __first = false;
            __sb.Append("Iclass_keys: ");
            __sb.Append(Iclass_keys);
        }
        if (L1_keys != null && __isset.l1_keys) {
            if(!__first) { __sb.Append(", "); }
            __first = false;
            __sb.Append("L1_keys: ");
            __sb.Append(L1_keys);
        }
        if (Rsa_keys != null && __isset.rsa_keys) {
            if(!__first) { __sb.Append(", "); }
            __first = false;
            __sb.Append("Rsa_keys: ");
            __sb.Append(Rsa_keys);
        }
        if (Usb_script_keys != null && __isset.usb_script_keys) {
            if(!__first) { __sb.Append(", "); }
            __first = false;
            __sb.Append("Usb_script_keys: ");
            __sb.Append(Usb_script_keys);
        }
        if (Aes128_keys != null && __isset.aes128_keys) {
            if(!__first) { __sb.Append(", "); }
            __first = false;
            __sb.Append("Aes128_keys: ");
            __sb.Append(Aes128_keys);
        }
        if (Seos_keys != null && __isset.seos_keys) {
            if(!__first) { __sb.Append(", "); }
            __first = false;
            __sb.Append("Seos_keys: ");
            __sb.Append(Seos_keys);
        }
        // If no list is present, the result is just the class name followed by the parentheses.
        __sb.Append(")");
        return __sb.ToString();
    }

}
