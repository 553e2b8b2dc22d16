/// <summary>
/// Four Thrift structs that read and write user rule checks and biometric templates through a
/// `TProtocol`. Each class pairs required fields, which are plain auto-properties, with optional
/// fields whose setters raise a flag in a nested `Isset` struct. `Read` walks fields until the Stop
/// marker, dispatches on field ID and type, and throws `TProtocolException` after the struct ends
/// if a required field never arrived. `Write` emits every required field and only those optional
/// fields whose flag is raised, then a Stop marker. `ToString` follows the same flag rules, so its
/// text matches what `Write` would send.
/// </summary>
[System.Serializable]
public class User_rule_control_check : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    private bool _PIN_control;
    private User_access_face_auth_rule _user_face_auth_rule_control;
    private bool _job_code_control;
    private bool _tna_control;
    /// <summary>
    /// Optional-field flags, raised by the property setters and by `Read` through them. `Write` and
    /// `ToString` consult these flags rather than the values. Assigning false still raises a flag,
    /// so `Tna_control = false` makes `Write` emit field 5 with false. Being a public struct field,
    /// a flag can also be cleared directly, which drops the field from output without touching its
    /// value.
    /// </summary>
    public User_rule_control_check.Isset __isset;
    public bool PIN_control {
        get {
            return _PIN_control;
        }
        set {
            __isset.PIN_control = true;
            _PIN_control = value;
        }
    }
    /// <summary>
    /// Required field 2 has no flag: `Write` always emits it, and `Read` throws if the stream lacks
    /// it.
    /// </summary>
    public bool Finger_bio_control { get; set; }
    public User_access_face_auth_rule User_face_auth_rule_control {
        get {
            return _user_face_auth_rule_control;
        }
        set {
            __isset.user_face_auth_rule_control = true;
            _user_face_auth_rule_control = value;
        }
    }
    public bool Job_code_control {
        get {
            return _job_code_control;
        }
        set {
            __isset.job_code_control = true;
            _job_code_control = value;
        }
    }
    public bool Tna_control {
        get {
            return _tna_control;
        }
        set {
            __isset.tna_control = true;
            _tna_control = value;
        }
    }
    /// <summary>
    /// Leaves every field at its default with no flag raised, so `Write` on a fresh instance emits
    /// only field 2, as false.
    /// </summary>
    public User_rule_control_check() {
    }
    /// <summary>
    /// Takes only the required field; optional fields stay unflagged until assigned.
    /// </summary>
    public User_rule_control_check(bool finger_bio_control) : this() {
        this.Finger_bio_control = finger_bio_control;
    }
    /// <summary>
    /// Populates this instance in place from `iprot`. Fields may arrive in any order, and only
    /// fields present in the stream are assigned, so values set earlier on the instance survive if
    /// the stream omits them.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot) {
        iprot.IncrementRecursionDepth();
        try {
            // Tracks the required field locally, because it has no `Isset` flag to consult after
            // the loop.
            bool isset_finger_bio_control = false;
            Thrift.Protocol.TField field;
            iprot.ReadStructBegin();
            while (true)
            {
                field = iprot.ReadFieldBegin();
                // The Stop marker ends the field list. Without it the loop keeps calling
                // `ReadFieldBegin` until the protocol fails.
                if (field.Type == Thrift.Protocol.TType.Stop) { 
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        // A known ID whose wire type differs is skipped rather than misread,
                        // leaving that property and its flag unchanged; for example, ID 1 sent as
                        // I32 leaves `PIN_control` unset.
                        if (field.Type == Thrift.Protocol.TType.Bool) {
                            PIN_control = iprot.ReadBool();
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 2:
                        if (field.Type == Thrift.Protocol.TType.Bool) {
                            Finger_bio_control = iprot.ReadBool();
                            isset_finger_bio_control = true;
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 3:
                        if (field.Type == Thrift.Protocol.TType.I32) {
                            // The enum travels as I32. The cast accepts any int, including values
                            // with no named member, and stores them as is.
                            User_face_auth_rule_control = (User_access_face_auth_rule)iprot.ReadI32();
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 4:
                        if (field.Type == Thrift.Protocol.TType.Bool) {
                            Job_code_control = iprot.ReadBool();
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 5:
                        if (field.Type == Thrift.Protocol.TType.Bool) {
                            Tna_control = iprot.ReadBool();
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    // Unknown IDs are skipped, so data with extra fields still reads.
                    default: 
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                // Called for every field, including skipped ones, so the protocol stays aligned
                // for the next `ReadFieldBegin`.
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
            // Checked only after the whole struct is consumed, so a missing required field still
            // leaves the stream positioned after this struct when the exception is thrown.
            if (!isset_finger_bio_control)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Finger_bio_control not set");
        }
        finally
        {
            // Runs on success and on throw, keeping the protocol's depth count balanced with the
            // increment above.
            iprot.DecrementRecursionDepth();
        }
    }
    /// <summary>
    /// Emits fields in ascending ID order. Optional fields appear only when flagged; the required
    /// field is always written, whatever its value.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
        oprot.IncrementRecursionDepth();
        try
        {
            Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("User_rule_control_check");
            oprot.WriteStructBegin(struc);
            // One `TField` is reused; `Name`, `Type` and `ID` are all overwritten before each
            // `WriteFieldBegin`, so every block must set all three.
            Thrift.Protocol.TField field = new Thrift.Protocol.TField();
            if (__isset.PIN_control) {
                field.Name = "PIN_control";
                field.Type = Thrift.Protocol.TType.Bool;
                field.ID = 1;
                oprot.WriteFieldBegin(field);
                oprot.WriteBool(PIN_control);
                oprot.WriteFieldEnd();
            }
            // Required, so written without a flag check; a default instance sends false here.
            field.Name = "finger_bio_control";
            field.Type = Thrift.Protocol.TType.Bool;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteBool(Finger_bio_control);
            oprot.WriteFieldEnd();
            if (__isset.user_face_auth_rule_control) {
                field.Name = "user_face_auth_rule_control";
                field.Type = Thrift.Protocol.TType.I32;
                field.ID = 3;
                oprot.WriteFieldBegin(field);
                oprot.WriteI32((int)User_face_auth_rule_control);
                oprot.WriteFieldEnd();
            }
            if (__isset.job_code_control) {
                field.Name = "job_code_control";
                field.Type = Thrift.Protocol.TType.Bool;
                field.ID = 4;
                oprot.WriteFieldBegin(field);
                oprot.WriteBool(Job_code_control);
                oprot.WriteFieldEnd();
            }
            if (__isset.tna_control) {
                field.Name = "tna_control";
                field.Type = Thrift.Protocol.TType.Bool;
                field.ID = 5;
                oprot.WriteFieldBegin(field);
                oprot.WriteBool(Tna_control);
                oprot.WriteFieldEnd();
            }
            // Terminates the field list; `Read` relies on this marker to exit its loop.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
        finally
        {
            oprot.DecrementRecursionDepth();
        }
    }
    /// <summary>
    /// Lists the required field and each flagged optional field. Unflagged fields are omitted even
    /// when they hold a value.
    /// </summary>
    public override string ToString() {
        System.Text.StringBuilder __sb = new System.Text.StringBuilder("User_rule_control_check(");
        // `__first` governs the separator before the required field: when `PIN_control` is
        // unflagged, the output reads "User_rule_control_check(Finger_bio_control: False".
        bool __first = true;
        if (__isset.PIN_control) {
            if(!__first) { __sb.Append(", "); }
            __first = false;
            __sb.Append("PIN_control: ");
            __sb.Append(PIN_control);
        }
        if(!__first) { __sb.Append(", "); }
        __sb.Append("Finger_bio_control: ");
        __sb.Append(Finger_bio_control);
        // From here on, a separator is always prepended, since the required field has already been
        // appended.
        if (__isset.user_face_auth_rule_control) {
            __sb.Append(", User_face_auth_rule_control: ");
            __sb.Append(User_face_auth_rule_control);
        }
        if (__isset.job_code_control) {
            __sb.Append(", Job_code_control: ");
            __sb.Append(Job_code_control);
        }
        if (__isset.tna_control) {
            __sb.Append(", Tna_control: ");
            __sb.Append(Tna_control);
        }
        __sb.Append(")");
        return __sb.ToString();
    }
    /// <summary>
    /// One flag per optional field; `Finger_bio_control` has none because it is required.
    /// </summary>
    [System.Serializable]
    public struct Isset {
        public bool PIN_control;
        public bool user_face_auth_rule_control;
        public bool job_code_control;
        public bool tna_control;
    }
}

/// <summary>
/// Both fields are required. With no `Isset` struct, `Write` always emits both, and `Read` throws
/// unless both arrive with Bool type.
/// </summary>
[System.Serializable]
public class User_rule_reference_check : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    public bool Terminal { get; set; }
    public bool Smart_card { get; set; }
    /// <summary>
    /// Leaves both fields false; `Write` on this instance still emits both as false.
    /// </summary>
    public User_rule_reference_check() {
    }
    public User_rule_reference_check(bool terminal, bool smart_card) : this() {
        this.Terminal = terminal;
        this.Smart_card = smart_card;
    }
    /// <summary>
    /// Same field loop as the other structs, with one local flag per required field. A field sent
    /// with the wrong wire type is skipped and counts as missing, so it triggers the exception
    /// below.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot) {
        iprot.IncrementRecursionDepth();
        try {
            bool isset_terminal = false;
            bool isset_smart_card = false;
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
                        if (field.Type == Thrift.Protocol.TType.Bool) {
                            Terminal = iprot.ReadBool();
                            isset_terminal = true;
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 2:
                        if (field.Type == Thrift.Protocol.TType.Bool) {
                            Smart_card = iprot.ReadBool();
                            isset_smart_card = true;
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
            // `Terminal` is checked first, so when both fields are missing the message names
            // `Terminal`.
            if (!isset_terminal)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Terminal not set");
            if (!isset_smart_card)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Smart_card not set");
        }
        finally
        {
            iprot.DecrementRecursionDepth();
        }
    }
    /// <summary>
    /// No conditions: both fields are written unconditionally, in ID order 1 then 2, followed by
    /// the Stop marker.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
        oprot.IncrementRecursionDepth();
        try
        {
            Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("User_rule_reference_check");
            oprot.WriteStructBegin(struc);
            Thrift.Protocol.TField field = new Thrift.Protocol.TField();
            field.Name = "terminal";
            field.Type = Thrift.Protocol.TType.Bool;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteBool(Terminal);
            oprot.WriteFieldEnd();
            field.Name = "smart_card";
            field.Type = Thrift.Protocol.TType.Bool;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteBool(Smart_card);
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
    /// Every field segment begins with ", ", including the first one appended right after the
    /// opening parenthesis.
    /// </summary>
    public override string ToString() {
        System.Text.StringBuilder __sb = new System.Text.StringBuilder("User_rule_reference_check(");
        __sb.Append(", Terminal: ");
        __sb.Append(Terminal);
        __sb.Append(", Smart_card: ");
        __sb.Append(Smart_card);
        __sb.Append(")");
        return __sb.ToString();
    }
}

/// <summary>
/// Mixes required and optional fields across IDs 1 to 5: `Finger_bio` (1) and `External_port` (4)
/// are required, while `Contactless`, `Keyboard` and `QR_code` carry flags.
/// </summary>
[System.Serializable]
public class User_rule_trigger_check : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    private bool _contactless;
    private bool _keyboard;
    private bool _QR_code;
    public User_rule_trigger_check.Isset __isset;
    /// <summary>
    /// Required field 1; no flag, always written.
    /// </summary>
    public bool Finger_bio { get; set; }
    public bool Contactless {
        get {
            return _contactless;
        }
        set {
            __isset.contactless = true;
            _contactless = value;
        }
    }
    public bool Keyboard {
        get {
            return _keyboard;
        }
        set {
            __isset.keyboard = true;
            _keyboard = value;
        }
    }
    /// <summary>
    /// Required field 4; it sits between optional fields in ID order but is written
    /// unconditionally.
    /// </summary>
    public bool External_port { get; set; }
    public bool QR_code {
        get {
            return _QR_code;
        }
        set {
            __isset.QR_code = true;
            _QR_code = value;
        }
    }
    public User_rule_trigger_check() {
    }
    /// <summary>
    /// Takes the two required fields; the three optional ones stay unflagged.
    /// </summary>
    public User_rule_trigger_check(bool finger_bio, bool external_port) : this() {
        this.Finger_bio = finger_bio;
        this.External_port = external_port;
    }
    /// <summary>
    /// Assigns through the properties, so reading an optional field raises its flag. Required
    /// fields are tracked in locals and checked after the struct ends.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot) {
        iprot.IncrementRecursionDepth();
        try {
            bool isset_finger_bio = false;
            bool isset_external_port = false;
            Thrift.Protocol.TField field;
            iprot.ReadStructBegin();
            while (true)
            {
                field = iprot.ReadFieldBegin();
                if (field.Type == Thrift.Protocol.TType.Stop) { 
                    break;
                }
                // Dispatch is by ID, not position; for example, `QR_code` (5) arriving before
                // `Finger_bio` (1) is still read correctly.
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == Thrift.Protocol.TType.Bool) {
                            Finger_bio = iprot.ReadBool();
                            isset_finger_bio = true;
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 2:
                        if (field.Type == Thrift.Protocol.TType.Bool) {
                            Contactless = iprot.ReadBool();
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 3:
                        if (field.Type == Thrift.Protocol.TType.Bool) {
                            Keyboard = iprot.ReadBool();
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 4:
                        if (field.Type == Thrift.Protocol.TType.Bool) {
                            External_port = iprot.ReadBool();
                            isset_external_port = true;
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 5:
                        if (field.Type == Thrift.Protocol.TType.Bool) {
                            QR_code = iprot.ReadBool();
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
            // `Finger_bio` is checked before `External_port`; the first missing one determines the
            // exception message.
            if (!isset_finger_bio)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Finger_bio not set");
            if (!isset_external_port)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field External_port not set");
        }
        finally
        {
            iprot.DecrementRecursionDepth();
        }
    }
    /// <summary>
    /// Writes IDs 1 to 5 in order, interleaving unconditional required fields with flag-guarded
    /// optional ones. Setting only `Keyboard = true` yields fields 1, 3 and 4.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
        oprot.IncrementRecursionDepth();
        try
        {
            Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("User_rule_trigger_check");
            oprot.WriteStructBegin(struc);
            Thrift.Protocol.TField field = new Thrift.Protocol.TField();
            field.Name = "finger_bio";
            field.Type = Thrift.Protocol.TType.Bool;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteBool(Finger_bio);
            oprot.WriteFieldEnd();
            if (__isset.contactless) {
                field.Name = "contactless";
                field.Type = Thrift.Protocol.TType.Bool;
                field.ID = 2;
                oprot.WriteFieldBegin(field);
                oprot.WriteBool(Contactless);
                oprot.WriteFieldEnd();
            }
            if (__isset.keyboard) {
                field.Name = "keyboard";
                field.Type = Thrift.Protocol.TType.Bool;
                field.ID = 3;
                oprot.WriteFieldBegin(field);
                oprot.WriteBool(Keyboard);
                oprot.WriteFieldEnd();
            }
            field.Name = "external_port";
            field.Type = Thrift.Protocol.TType.Bool;
            field.ID = 4;
            oprot.WriteFieldBegin(field);
            oprot.WriteBool(External_port);
            oprot.WriteFieldEnd();
            if (__isset.QR_code) {
                field.Name = "QR_code";
                field.Type = Thrift.Protocol.TType.Bool;
                field.ID = 5;
                oprot.WriteFieldBegin(field);
                oprot.WriteBool(QR_code);
                oprot.WriteFieldEnd();
            }
            // Stop marker ends the list for readers.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
        finally
        {
            oprot.DecrementRecursionDepth();
        }
    }
    /// <summary>
    /// The required fields always appear; optional ones appear only when flagged, in the same order
    /// as `Write`.
    /// </summary>
    public override string ToString() {
        System.Text.StringBuilder __sb = new System.Text.StringBuilder("User_rule_trigger_check(");
        __sb.Append(", Finger_bio: ");
        __sb.Append(Finger_bio);
        if (__isset.contactless) {
            __sb.Append(", Contactless: ");
            __sb.Append(Contactless);
        }
        if (__isset.keyboard) {
            __sb.Append(", Keyboard: ");
            __sb.Append(Keyboard);
        }
        __sb.Append(", External_port: ");
        __sb.Append(External_port);
        if (__isset.QR_code) {
            __sb.Append(", QR_code: ");
            __sb.Append(QR_code);
        }
        __sb.Append(")");
        return __sb.ToString();
    }
    /// <summary>
    /// Flags for the three optional fields only; `Finger_bio` and `External_port` have none.
    /// </summary>
    [System.Serializable]
    public struct Isset {
        public bool contactless;
        public bool keyboard;
        public bool QR_code;
    }
}

/// <summary>
/// A biometric template record. `Template_type` and `Template_data` are required; number, quality
/// and status are optional and flagged.
/// </summary>
[System.Serializable]
public class User_templates : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
    /// <summary>
    /// A signed 8-bit value travelling as a Thrift Byte, so its range is -128 to 127.
    /// </summary>
    private sbyte _template_number;
    /// <summary>
    /// A signed 16-bit value travelling as I16, range -32768 to 32767.
    /// </summary>
    private short _template_quality;
    private Bio_status _bio_status;
    public User_templates.Isset __isset;
    /// <summary>
    /// Required field 1, sent as I32. Because it is a value type with no flag, an unassigned
    /// instance sends the enum's zero value.
    /// </summary>
    public Bio_template_type Template_type { get; set; }
    /// <summary>
    /// Required field 2, held as raw bytes. `Write` rejects null, while an empty array is written
    /// as a zero-length value.
    /// </summary>
    public byte[] Template_data { get; set; }
    public sbyte Template_number {
        get {
            return _template_number;
        }
        set {
            __isset.template_number = true;
            _template_number = value;
        }
    }
    public short Template_quality {
        get {
            return _template_quality;
        }
        set {
            __isset.template_quality = true;
            _template_quality = value;
        }
    }
    public Bio_status Bio_status {
        get {
            return _bio_status;
        }
        set {
            __isset.bio_status = true;
            _bio_status = value;
        }
    }
    public User_templates() {
    }
    /// <summary>
    /// Sets both required fields; passing null for `template_data` makes the later `Write` throw.
    /// </summary>
    public User_templates(Bio_template_type template_type, byte[] template_data) : this() {
        this.Template_type = template_type;
        this.Template_data = template_data;
    }
    /// <summary>
    /// Reads fields into the properties, raising optional flags as it goes. It throws after the
    /// struct ends if field 1 or field 2 never arrived with the expected wire type.
    /// </summary>
    public void Read(Thrift.Protocol.TProtocol iprot) {
        iprot.IncrementRecursionDepth();
        try {
            bool isset_template_type = false;
            bool isset_template_data = false;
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
                            Template_type = (Bio_template_type)iprot.ReadI32();
                            isset_template_type = true;
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 2:
                        // Binary travels under the String wire type in Thrift, so the String type
                        // check is what `ReadBinary` expects.
                        if (field.Type == Thrift.Protocol.TType.String) {
                            Template_data = iprot.ReadBinary();
                            isset_template_data = true;
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 3:
                        // The byte read here is signed, matching the `sbyte` property.
                        if (field.Type == Thrift.Protocol.TType.Byte) {
                            Template_number = iprot.ReadByte();
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 4:
                        // The I16 value is stored into the `short` property without conversion.
                        if (field.Type == Thrift.Protocol.TType.I16) {
                            Template_quality = iprot.ReadI16();
                        } else { 
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 5:
                        if (field.Type == Thrift.Protocol.TType.I32) {
                            // As with `Template_type`, the cast keeps any int from the stream,
                            // named enum member or not.
                            Bio_status = (Bio_status)iprot.ReadI32();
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
            // `Template_type` is checked first; when both are missing the message names it.
            if (!isset_template_type)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Template_type not set");
            if (!isset_template_data)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Template_data not set");
        }
        finally
        {
            iprot.DecrementRecursionDepth();
        }
    }
    /// <summary>
    /// Writes field 1, then enforces that `Template_data` is non-null before writing field 2, then
    /// the flagged optional fields in ID order 3 to 5.
    /// </summary>
    public void Write(Thrift.Protocol.TProtocol oprot) {
        oprot.IncrementRecursionDepth();
        try
        {
            Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("User_templates");
            oprot.WriteStructBegin(struc);
            Thrift.Protocol.TField field = new Thrift.Protocol.TField();
            field.Name = "template_type";
            field.Type = Thrift.Protocol.TType.I32;
            field.ID = 1;
            oprot.WriteFieldBegin(field);
            oprot.WriteI32((int)Template_type);
            oprot.WriteFieldEnd();
            // The check runs after field 1 has already been sent to `oprot`, so a throw here
            // leaves a partly written struct on the protocol. The finally still restores the depth
            // count.
            if (Template_data == null)
                throw new Thrift.Protocol.TProtocolException(Thrift.Protocol.TProtocolException.INVALID_DATA, "required field Template_data not set");
            field.Name = "template_data";
            field.Type = Thrift.Protocol.TType.String;
            field.ID = 2;
            oprot.WriteFieldBegin(field);
            oprot.WriteBinary(Template_data);
            oprot.WriteFieldEnd();
            // Written only when flagged; a flagged value of 0 is still sent.
            if (__isset.template_number) {
                field.Name = "template_number";
                field.Type = Thrift.Protocol.TType.Byte;
                field.ID = 3;
                oprot.WriteFieldBegin(field);
                oprot.WriteByte(Template_number);
                oprot.WriteFieldEnd();
            }
            if (__isset.template_quality) {
                field.Name = "template_quality";
                field.Type = Thrift.Protocol.TType.I16;
                field.ID = 4;
                oprot.WriteFieldBegin(field);
                oprot.WriteI16(Template_quality);
                oprot.WriteFieldEnd();
            }
            if (__isset.bio_status) {
                field.Name = "bio_status";
                field.Type = Thrift.Protocol.TType.I32;
                field.ID = 5;
                oprot.WriteFieldBegin(field);
                oprot.WriteI32((int)Bio_status);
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
    /// Appends the required fields unconditionally and the optional ones only when flagged, each
    /// segment prefixed with ", ".
    /// </summary>
    public override string ToString() {
        System.Text.StringBuilder __sb = new System.Text.StringBuilder("User_templates(");
        __sb.Append(", Template_type: ");
        __sb.Append(Template_type);
        __sb.Append(", Template_data: ");
        __sb.Append(Template_data);
        if (__isset.template_number) {
            __sb.Append(", Template_number: ");
            __sb.Append(Template_number);
        }
        if (__isset.template_quality) {
            __sb.Append(", Template_quality: ");
            __sb.Append(Template_quality);
        }
        if (__isset.bio_status) {
            __sb.Append(", Bio_status: ");
            __sb.Append(Bio_status);
        }
        __sb.Append(")");
        return __sb.ToString();
    }
    /// <summary>
    /// Flags for the three optional template fields; the two required fields have none.
    /// </summary>
    [System.Serializable]
    public struct Isset {
        public bool template_number;
        public bool template_quality;
        public bool bio_status;
    }
}
