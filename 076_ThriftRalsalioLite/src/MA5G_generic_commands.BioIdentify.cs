/*
 * Defines the Thrift argument and result structures for the biofinger_identify, bioface_identify
 * and biofinger_authenticate_db calls. Each structure records which fields are present in a nested
 * Isset struct. Property setters raise the matching flag, and Read also raises flags because it
 * fills values through those setters. Write and ToString then use the flags, together with null
 * checks, to decide what to emit. Read and Write wrap their work in the protocol's recursion-depth
 * counter and restore it in a finally block. Each result structure holds one success reply and six
 * error slots, and its Write emits at most one of them.
 */
using Thrift.Protocol;
public partial class MA5G_generic_commands {
    public partial class biofinger_identify_args : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        /// <summary>
        /// Builds a one-line text form that lists only the flagged fields, in field order. __first
        /// decides whether a ", " goes before each entry. For example, with only Database_id 3 and
        /// Threshold 70 set it returns "biofinger_identify_args(Database_id: 3, Threshold: 70)".
        /// With nothing set it returns just "biofinger_identify_args()".
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("biofinger_identify_args(");
            bool __first = true;
            // Value-type fields have no null state, so the isset flag alone decides whether they
            // are included. A field holding 0 is still printed when its flag is raised, and a
            // field with a nonzero value is hidden when its flag is down.
            if (this.__isset.database_id) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Database_id: ");
                stringBuilder.Append(this.Database_id);
            }

            if (this.__isset.timeout_in_sec) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Timeout_in_sec: ");
                stringBuilder.Append(this.Timeout_in_sec);
            }

            if (this.__isset.threshold) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Threshold: ");
                stringBuilder.Append(this.Threshold);
            }

            // The bool is appended through StringBuilder.Append(bool), so it appears as True or
            // False rather than as 1 or 0.
            if (this.__isset.enable_intermediate_replies) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Enable_intermediate_replies: ");
                stringBuilder.Append(this.Enable_intermediate_replies);
            }

            // Optional_param must be both non-null and flagged to appear. Assigning null through
            // its setter raises the flag, but the field is still left out of the text.
            if ((this.Optional_param != null) && (this.__isset.optional_param)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Optional_param: ");
                stringBuilder.Append(this.Optional_param == null ? "<null>" : this.Optional_param.ToString());
            }

            stringBuilder.Append(")");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Holds one presence flag per field. As a struct its members default to false, so a fresh
        /// instance reports nothing set until a setter or Read raises a flag. Setters only ever set
        /// true, so clearing a flag means writing false to the public __isset field directly.
        /// </summary>
        [System.Serializable]
        public struct Isset {
            public bool database_id;

            public bool timeout_in_sec;

            public bool threshold;

            public bool enable_intermediate_replies;

            public bool optional_param;
        }
    }

    /// <summary>
    /// Reply envelope for biofinger_identify. Field ID 0 carries the Bio_control_operation_reply,
    /// and IDs 1 to 6 carry the error structs in the order the private fields are declared.
    /// </summary>
    [System.Serializable]
    public class biofinger_identify_result : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        private Bio_control_operation_reply _success;

        private DB_empty_error _DB_empty_xcept;

        private Timeout_error _timeout_xcept;

        private Invalid_argument_error _invalid_argument_xcept;

        private Cancelled_error _cancelled_xcept;

        private Misplaced_finger_error _misplaced_finger_xcept;

        private Generic_error _generic_xcept;

        /// <summary>
        /// Public and mutable, so callers can raise or clear flags without touching the stored
        /// values. Write relies on these flags first and on null checks second.
        /// </summary>
        public MA5G_generic_commands.biofinger_identify_result.Isset __isset;

        public Bio_control_operation_reply Success {
            get {
                return this._success;
            }
            // Marks success present even when value is null. In that case Write emits no field at
            // all for this result: the success branch is taken first and its null check fails, so
            // no other slot is considered.
            set {
                this.__isset.success = true;
                this._success = value;
            }
        }

        public DB_empty_error DB_empty_xcept {
            get {
                return this._DB_empty_xcept;
            }
            set {
                // Every error setter follows this pattern. Nothing stops a caller from flagging
                // several slots, but Write sends only the earliest flagged one, in the order
                // success, DB_empty, timeout, invalid_argument, cancelled, misplaced_finger,
                // generic.
                this.__isset.DB_empty_xcept = true;
                this._DB_empty_xcept = value;
            }
        }

        public Timeout_error Timeout_xcept {
            get {
                return this._timeout_xcept;
            }
            set {
                this.__isset.timeout_xcept = true;
                this._timeout_xcept = value;
            }
        }

        public Invalid_argument_error Invalid_argument_xcept {
            get {
                return this._invalid_argument_xcept;
            }
            set {
                this.__isset.invalid_argument_xcept = true;
                this._invalid_argument_xcept = value;
            }
        }

        public Cancelled_error Cancelled_xcept {
            get {
                return this._cancelled_xcept;
            }
            set {
                this.__isset.cancelled_xcept = true;
                this._cancelled_xcept = value;
            }
        }

        public Misplaced_finger_error Misplaced_finger_xcept {
            get {
                return this._misplaced_finger_xcept;
            }
            set {
                this.__isset.misplaced_finger_xcept = true;
                this._misplaced_finger_xcept = value;
            }
        }

        public Generic_error Generic_xcept {
            get {
                return this._generic_xcept;
            }
            set {
                this.__isset.generic_xcept = true;
                this._generic_xcept = value;
            }
        }

        /// <summary>
        /// Leaves every slot null and every flag false; slots are filled by Read or by callers
        /// through the properties.
        /// </summary>
        public biofinger_identify_result() {
        }

        /// <summary>
        /// Reads fields until the Stop marker and dispatches each one on its field ID. A known ID
        /// is accepted only when its wire type is Struct. A known ID with another type, or an
        /// unknown ID, is passed to TProtocolUtil.Skip so the stream stays aligned for the next
        /// field. Flags already raised on this instance are never cleared, so reusing an object can
        /// leave slots from an earlier read flagged.
        /// </summary>
        public void Read(Thrift.Protocol.TProtocol iprot) {
            // The matching decrement sits in the finally block, so the protocol's depth count is
            // restored even when a nested Read throws.
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField tfield = iprot.ReadFieldBegin();
                    // Stop ends the field list. ReadFieldEnd is called only for real fields, never
                    // for the Stop marker.
                    if (tfield.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }

                    // The nested if chain is a dispatch on ID: 0 selects Success, and 1 to 6
                    // select DB_empty, timeout, invalid_argument, cancelled, misplaced_finger and
                    // generic, in that order.
                    short id = tfield.ID;
                    if (id != 0) {
                        if (id != 1) {
                            if (id != 2) {
                                if (id != 3) {
                                    if (id != 4) {
                                        if (id != 5) {
                                            if (id != 6) {
                                                // Unknown IDs, such as a field 7, are skipped rather
                                                // than rejected, so extra fields from the peer do
                                                // not abort the read.
                                                Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                            } else if (tfield.Type ==
                                                       Thrift.Protocol.TType.Struct) {
                                                // A fresh error object is created for each
                                                // occurrence, so if ID 6 arrives twice the second
                                                // value replaces the first.
                                                this.Generic_xcept = new Generic_error();
                                                this.Generic_xcept.Read(iprot);
                                            } else {
                                                Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                            }
                                        } else if (tfield.Type ==
                                                   Thrift.Protocol.TType.Struct) {
                                            this.Misplaced_finger_xcept = new Misplaced_finger_error();
                                            this.Misplaced_finger_xcept.Read(iprot);
                                        } else {
                                            Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                        }
                                    } else if (tfield.Type ==
                                               Thrift.Protocol.TType.Struct) {
                                        this.Cancelled_xcept = new Cancelled_error();
                                        this.Cancelled_xcept.Read(iprot);
                                    } else {
                                        Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                    }
                                } else if (tfield.Type == Thrift.Protocol.TType.Struct) {
                                    this.Invalid_argument_xcept = new Invalid_argument_error();
                                    this.Invalid_argument_xcept.Read(iprot);
                                } else {
                                    Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                }
                            } else if (tfield.Type == Thrift.Protocol.TType.Struct) {
                                this.Timeout_xcept = new Timeout_error();
                                this.Timeout_xcept.Read(iprot);
                            } else {
                                Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                            }
                        } else if (tfield.Type == Thrift.Protocol.TType.Struct) {
                            this.DB_empty_xcept = new DB_empty_error();
                            this.DB_empty_xcept.Read(iprot);
                        } else {
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                        }
                    } else if (tfield.Type == Thrift.Protocol.TType.Struct) {
                        // Assigning through the property raises __isset.success before the nested
                        // Read runs, so the flag stays set even if reading the reply body throws
                        // partway.
                        this.Success = new Bio_control_operation_reply();
                        this.Success.Read(iprot);
                    } else {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                    }

                    // Called once for each non-Stop field, whether its value was read or skipped.
                    iprot.ReadFieldEnd();
                }

                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Writes the struct header, then at most one field chosen by the else-if chain in slot
        /// order, then the Stop marker and struct end. With both Success and Timeout_xcept flagged,
        /// only Success is written. With Success flagged but null, nothing is written, because
        /// later flags are not checked once an earlier branch is taken.
        /// </summary>
        public void Write(Thrift.Protocol.TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("biofinger_identify_result");
                oprot.WriteStructBegin(struc);
                // One TField is reused for the whole write; every branch sets Name, Type and ID
                // before calling WriteFieldBegin.
                Thrift.Protocol.TField field = new Thrift.Protocol.TField();
                if (this.__isset.success) {
                    if (this.Success != null) {
                        field.Name = "Success";
                        field.Type = Thrift.Protocol.TType.Struct;
                        // ID 0 must match the slot Read maps to Success. Read and Write have to
                        // agree on every ID and type, or a written result would be read back into
                        // the wrong slot or skipped.
                        field.ID = 0;
                        oprot.WriteFieldBegin(field);
                        this.Success.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (this.__isset.DB_empty_xcept) {
                    if (this.DB_empty_xcept != null) {
                        field.Name = "DB_empty_xcept";
                        field.Type = Thrift.Protocol.TType.Struct;
                        field.ID = 1;
                        oprot.WriteFieldBegin(field);
                        this.DB_empty_xcept.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (this.__isset.timeout_xcept) {
                    if (this.Timeout_xcept != null) {
                        field.Name = "Timeout_xcept";
                        field.Type = Thrift.Protocol.TType.Struct;
                        field.ID = 2;
                        oprot.WriteFieldBegin(field);
                        this.Timeout_xcept.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (this.__isset.invalid_argument_xcept) {
                    if (this.Invalid_argument_xcept != null) {
                        field.Name = "Invalid_argument_xcept";
                        field.Type = Thrift.Protocol.TType.Struct;
                        field.ID = 3;
                        oprot.WriteFieldBegin(field);
                        this.Invalid_argument_xcept.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (this.__isset.cancelled_xcept) {
                    if (this.Cancelled_xcept != null) {
                        field.Name = "Cancelled_xcept";
                        field.Type = Thrift.Protocol.TType.Struct;
                        field.ID = 4;
                        oprot.WriteFieldBegin(field);
                        this.Cancelled_xcept.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (this.__isset.misplaced_finger_xcept) {
                    if (this.Misplaced_finger_xcept != null) {
                        field.Name = "Misplaced_finger_xcept";
                        field.Type = Thrift.Protocol.TType.Struct;
                        field.ID = 5;
                        oprot.WriteFieldBegin(field);
                        this.Misplaced_finger_xcept.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (this.__isset.generic_xcept) {
                    if (this.Generic_xcept != null) {
                        field.Name = "Generic_xcept";
                        field.Type = Thrift.Protocol.TType.Struct;
                        field.ID = 6;
                        oprot.WriteFieldBegin(field);
                        this.Generic_xcept.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                }

                // The Stop marker is written even when no field was, which produces an empty
                // struct. Reading that into a fresh instance leaves every slot null.
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Unlike Write, this lists every flagged non-null slot. A result with both Success and
        /// Timeout_xcept set therefore shows both entries, separated by ", ". Nested values use
        /// their own ToString output.
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("biofinger_identify_result(");
            bool __first = true;
            if ((this.Success != null) && (this.__isset.success)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Success: ");
                stringBuilder.Append(this.Success == null ? "<null>" : this.Success.ToString());
            }

            if ((this.DB_empty_xcept != null) && (this.__isset.DB_empty_xcept)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("DB_empty_xcept: ");
                stringBuilder.Append(this.DB_empty_xcept == null ? "<null>" : this.DB_empty_xcept.ToString());
            }

            if ((this.Timeout_xcept != null) && (this.__isset.timeout_xcept)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Timeout_xcept: ");
                stringBuilder.Append(this.Timeout_xcept == null ? "<null>" : this.Timeout_xcept.ToString());
            }

            if ((this.Invalid_argument_xcept != null) && (this.__isset.invalid_argument_xcept)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Invalid_argument_xcept: ");
                stringBuilder.Append(this.Invalid_argument_xcept == null
                    ? "<null>"
                    : this.Invalid_argument_xcept.ToString());
            }

            if ((this.Cancelled_xcept != null) && (this.__isset.cancelled_xcept)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Cancelled_xcept: ");
                stringBuilder.Append(this.Cancelled_xcept == null ? "<null>" : this.Cancelled_xcept.ToString());
            }

            if ((this.Misplaced_finger_xcept != null) && (this.__isset.misplaced_finger_xcept)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Misplaced_finger_xcept: ");
                stringBuilder.Append(this.Misplaced_finger_xcept == null
                    ? "<null>"
                    : this.Misplaced_finger_xcept.ToString());
            }

            if ((this.Generic_xcept != null) && (this.__isset.generic_xcept)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Generic_xcept: ");
                stringBuilder.Append(this.Generic_xcept == null ? "<null>" : this.Generic_xcept.ToString());
            }

            stringBuilder.Append(")");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// One flag per slot. Write's priority comes from its else-if order, not from the order of
        /// these members.
        /// </summary>
        [System.Serializable]
        public struct Isset {
            public bool success;

            public bool DB_empty_xcept;

            public bool timeout_xcept;

            public bool invalid_argument_xcept;

            public bool cancelled_xcept;

            public bool misplaced_finger_xcept;

            public bool generic_xcept;
        }
    }

    /// <summary>
    /// Request arguments for bioface_identify: a 32-bit timeout at ID 1, a signed byte threshold at
    /// ID 2 and an optional parameter struct at ID 3. Unlike biofinger_identify_args, it has no
    /// database id and no intermediate-replies field.
    /// </summary>
    [System.Serializable]
    public class bioface_identify_args : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        private int _timeout_in_sec;

        /// <summary>
        /// Stored as sbyte because a Thrift byte is signed, so the range is -128 to 127 and a
        /// threshold above 127 cannot be held.
        /// </summary>
        private sbyte _threshold;

        private Bio_control_optional_param _optional_param;

        /// <summary>
        /// Read and the setters raise these flags; Write and ToString decide field by field from
        /// them.
        /// </summary>
        public MA5G_generic_commands.bioface_identify_args.Isset __isset;

        public int Timeout_in_sec {
            get {
                return this._timeout_in_sec;
            }
            set {
                this.__isset.timeout_in_sec = true;
                this._timeout_in_sec = value;
            }
        }

        public sbyte Threshold {
            get {
                return this._threshold;
            }
            set {
                this.__isset.threshold = true;
                this._threshold = value;
            }
        }

        public Bio_control_optional_param Optional_param {
            get {
                return this._optional_param;
            }
            set {
                this.__isset.optional_param = true;
                this._optional_param = value;
            }
        }

        public bioface_identify_args() {
        }

        /// <summary>
        /// Field IDs start at 1 because argument structs have no return slot. Each ID is accepted
        /// only with its declared wire type (I32, Byte or Struct); anything else is skipped. Fields
        /// missing from the input keep their previous values and flags.
        /// </summary>
        public void Read(Thrift.Protocol.TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField tfield = iprot.ReadFieldBegin();
                    if (tfield.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }

                    short id = tfield.ID;
                    if (id != 1) {
                        if (id != 2) {
                            if (id != 3) {
                                Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                            } else if (tfield.Type ==
                                       Thrift.Protocol.TType.Struct) {
                                this.Optional_param = new Bio_control_optional_param();
                                this.Optional_param.Read(iprot);
                            } else {
                                Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                            }
                        } else if (tfield.Type == Thrift.Protocol.TType.Byte) {
                            // ReadByte yields an sbyte, stored unchanged; a wire byte with all
                            // bits set reads as -1.
                            this.Threshold = iprot.ReadByte();
                        } else {
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                        }
                    } else if (tfield.Type == Thrift.Protocol.TType.I32) {
                        this.Timeout_in_sec = iprot.ReadI32();
                    } else {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                    }

                    iprot.ReadFieldEnd();
                }

                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Unlike the result Write, each flagged field is written on its own in ID order, so any
        /// subset from none to all three can appear. Value fields are written whenever flagged,
        /// even if they hold 0.
        /// </summary>
        public void Write(Thrift.Protocol.TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("bioface_identify_args");
                oprot.WriteStructBegin(struc);
                // default(TField) gives an empty field descriptor that each block fills before
                // use. Thrift matches fields by ID on read, so the lower-case names here do not
                // affect decoding by Read.
                TField field = default(TField);
                if (this.__isset.timeout_in_sec) {
                    field.Name = "timeout_in_sec";
                    field.Type = TType.I32;
                    field.ID = 1;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32(this.Timeout_in_sec);
                    oprot.WriteFieldEnd();
                }

                if (this.__isset.threshold) {
                    field.Name = "threshold";
                    field.Type = TType.Byte;
                    field.ID = 2;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteByte(this.Threshold);
                    oprot.WriteFieldEnd();
                }

                // A flagged but null Optional_param is dropped, rather than written as a field
                // header with no body.
                if ((this.Optional_param != null) && (this.__isset.optional_param)) {
                    field.Name = "optional_param";
                    field.Type = TType.Struct;
                    field.ID = 3;
                    oprot.WriteFieldBegin(field);
                    this.Optional_param.Write(oprot);
                    oprot.WriteFieldEnd();
                }

                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Example: with Timeout_in_sec 10 and Threshold 5 set and no optional parameter, this
        /// returns "bioface_identify_args(Timeout_in_sec: 10, Threshold: 5)".
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("bioface_identify_args(");
            bool __first = true;
            if (this.__isset.timeout_in_sec) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Timeout_in_sec: ");
                stringBuilder.Append(this.Timeout_in_sec);
            }

            if (this.__isset.threshold) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Threshold: ");
                stringBuilder.Append(this.Threshold);
            }

            // The same flag-and-non-null rule that Write applies, so the text shows what Write
            // would send for this field.
            if ((this.Optional_param != null) && (this.__isset.optional_param)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Optional_param: ");
                stringBuilder.Append(this.Optional_param == null ? "<null>" : this.Optional_param.ToString());
            }

            stringBuilder.Append(")");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Defaults to all false; only the three setters, Read, or direct writes to __isset change
        /// these flags.
        /// </summary>
        [System.Serializable]
        public struct Isset {
            public bool timeout_in_sec;

            public bool threshold;

            public bool optional_param;
        }
    }

    /// <summary>
    /// Uses the same envelope layout, IDs and error slots as biofinger_identify_result. The two
    /// types are independent, so changing an ID in one does not change the other.
    /// </summary>
    [System.Serializable]
    public class bioface_identify_result : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        private Bio_control_operation_reply _success;

        private DB_empty_error _DB_empty_xcept;

        private Timeout_error _timeout_xcept;

        private Invalid_argument_error _invalid_argument_xcept;

        private Cancelled_error _cancelled_xcept;

        private Misplaced_finger_error _misplaced_finger_xcept;

        private Generic_error _generic_xcept;

        /// <summary>
        /// Public flags; Write checks them in slot order, and the first one raised decides which
        /// single field is sent.
        /// </summary>
        public MA5G_generic_commands.bioface_identify_result.Isset __isset;

        public Bio_control_operation_reply Success {
            get {
                return this._success;
            }
            set {
                this.__isset.success = true;
                this._success = value;
            }
        }

        public DB_empty_error DB_empty_xcept {
            get {
                return this._DB_empty_xcept;
            }
            set {
                this.__isset.DB_empty_xcept = true;
                this._DB_empty_xcept = value;
            }
        }

        public Timeout_error Timeout_xcept {
            get {
                return this._timeout_xcept;
            }
            set {
                this.__isset.timeout_xcept = true;
                this._timeout_xcept = value;
            }
        }

        public Invalid_argument_error Invalid_argument_xcept {
            get {
                return this._invalid_argument_xcept;
            }
            set {
                this.__isset.invalid_argument_xcept = true;
                this._invalid_argument_xcept = value;
            }
        }

        public Cancelled_error Cancelled_xcept {
            get {
                return this._cancelled_xcept;
            }
            set {
                this.__isset.cancelled_xcept = true;
                this._cancelled_xcept = value;
            }
        }

        public Misplaced_finger_error Misplaced_finger_xcept {
            get {
                return this._misplaced_finger_xcept;
            }
            set {
                this.__isset.misplaced_finger_xcept = true;
                this._misplaced_finger_xcept = value;
            }
        }

        public Generic_error Generic_xcept {
            get {
                return this._generic_xcept;
            }
            set {
                this.__isset.generic_xcept = true;
                this._generic_xcept = value;
            }
        }

        public bioface_identify_result() {
        }

        /// <summary>
        /// Reads the same way as the biofinger result. IDs 0 to 6 are accepted only as Struct, and
        /// every other ID or type is skipped. Slots read earlier into a reused instance stay
        /// flagged.
        /// </summary>
        public void Read(Thrift.Protocol.TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField tfield = iprot.ReadFieldBegin();
                    if (tfield.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }

                    short id = tfield.ID;
                    if (id != 0) {
                        if (id != 1) {
                            if (id != 2) {
                                if (id != 3) {
                                    if (id != 4) {
                                        if (id != 5) {
                                            if (id != 6) {
                                                // Skipping keeps the protocol positioned at the next
                                                // field header; without it, the unread body would be
                                                // taken as the next field.
                                                Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                            } else if (tfield.Type ==
                                                       Thrift.Protocol.TType.Struct) {
                                                this.Generic_xcept = new Generic_error();
                                                this.Generic_xcept.Read(iprot);
                                            } else {
                                                Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                            }
                                        } else if (tfield.Type ==
                                                   Thrift.Protocol.TType.Struct) {
                                            this.Misplaced_finger_xcept = new Misplaced_finger_error();
                                            this.Misplaced_finger_xcept.Read(iprot);
                                        } else {
                                            Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                        }
                                    } else if (tfield.Type ==
                                               Thrift.Protocol.TType.Struct) {
                                        this.Cancelled_xcept = new Cancelled_error();
                                        this.Cancelled_xcept.Read(iprot);
                                    } else {
                                        Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                    }
                                } else if (tfield.Type == Thrift.Protocol.TType.Struct) {
                                    this.Invalid_argument_xcept = new Invalid_argument_error();
                                    this.Invalid_argument_xcept.Read(iprot);
                                } else {
                                    Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                }
                            } else if (tfield.Type == Thrift.Protocol.TType.Struct) {
                                this.Timeout_xcept = new Timeout_error();
                                this.Timeout_xcept.Read(iprot);
                            } else {
                                Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                            }
                        } else if (tfield.Type == Thrift.Protocol.TType.Struct) {
                            this.DB_empty_xcept = new DB_empty_error();
                            this.DB_empty_xcept.Read(iprot);
                        } else {
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                        }
                    } else if (tfield.Type == Thrift.Protocol.TType.Struct) {
                        // The reply object is created before it reads itself, and the setter
                        // raises the flag at that moment.
                        this.Success = new Bio_control_operation_reply();
                        this.Success.Read(iprot);
                    } else {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                    }

                    iprot.ReadFieldEnd();
                }

                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Emits at most one slot. The first flagged slot in ID order wins even when later slots
        /// are also set, and if that first slot is null the struct goes out empty.
        /// </summary>
        public void Write(Thrift.Protocol.TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("bioface_identify_result");
                oprot.WriteStructBegin(struc);
                // The same TField value is reassigned by whichever branch runs; only one branch
                // runs per call.
                TField field = default(TField);
                if (this.__isset.success) {
                    if (this.Success != null) {
                        field.Name = "Success";
                        field.Type = TType.Struct;
                        field.ID = 0;
                        oprot.WriteFieldBegin(field);
                        this.Success.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (this.__isset.DB_empty_xcept) {
                    if (this.DB_empty_xcept != null) {
                        field.Name = "DB_empty_xcept";
                        field.Type = TType.Struct;
                        field.ID = 1;
                        oprot.WriteFieldBegin(field);
                        this.DB_empty_xcept.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (this.__isset.timeout_xcept) {
                    if (this.Timeout_xcept != null) {
                        field.Name = "Timeout_xcept";
                        field.Type = TType.Struct;
                        field.ID = 2;
                        oprot.WriteFieldBegin(field);
                        this.Timeout_xcept.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (this.__isset.invalid_argument_xcept) {
                    if (this.Invalid_argument_xcept != null) {
                        field.Name = "Invalid_argument_xcept";
                        field.Type = TType.Struct;
                        field.ID = 3;
                        oprot.WriteFieldBegin(field);
                        this.Invalid_argument_xcept.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (this.__isset.cancelled_xcept) {
                    if (this.Cancelled_xcept != null) {
                        field.Name = "Cancelled_xcept";
                        field.Type = TType.Struct;
                        field.ID = 4;
                        oprot.WriteFieldBegin(field);
                        this.Cancelled_xcept.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (this.__isset.misplaced_finger_xcept) {
                    if (this.Misplaced_finger_xcept != null) {
                        field.Name = "Misplaced_finger_xcept";
                        field.Type = TType.Struct;
                        field.ID = 5;
                        oprot.WriteFieldBegin(field);
                        this.Misplaced_finger_xcept.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (this.__isset.generic_xcept) {
                    if (this.Generic_xcept != null) {
                        field.Name = "Generic_xcept";
                        field.Type = TType.Struct;
                        field.ID = 6;
                        oprot.WriteFieldBegin(field);
                        this.Generic_xcept.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                }

                // Always written, so an output with no slot is still a valid, empty struct.
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }

        /// <summary>
        /// Shows all flagged non-null slots. This can list more entries than Write actually sends
        /// when several slots are set.
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("bioface_identify_result(");
            bool __first = true;
            if ((this.Success != null) && (this.__isset.success)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Success: ");
                stringBuilder.Append(this.Success == null ? "<null>" : this.Success.ToString());
            }

            if ((this.DB_empty_xcept != null) && (this.__isset.DB_empty_xcept)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("DB_empty_xcept: ");
                stringBuilder.Append(this.DB_empty_xcept == null ? "<null>" : this.DB_empty_xcept.ToString());
            }

            if ((this.Timeout_xcept != null) && (this.__isset.timeout_xcept)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Timeout_xcept: ");
                stringBuilder.Append(this.Timeout_xcept == null ? "<null>" : this.Timeout_xcept.ToString());
            }

            if ((this.Invalid_argument_xcept != null) && (this.__isset.invalid_argument_xcept)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Invalid_argument_xcept: ");
                stringBuilder.Append(this.Invalid_argument_xcept == null
                    ? "<null>"
                    : this.Invalid_argument_xcept.ToString());
            }

            if ((this.Cancelled_xcept != null) && (this.__isset.cancelled_xcept)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Cancelled_xcept: ");
                stringBuilder.Append(this.Cancelled_xcept == null ? "<null>" : this.Cancelled_xcept.ToString());
            }

            if ((this.Misplaced_finger_xcept != null) && (this.__isset.misplaced_finger_xcept)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Misplaced_finger_xcept: ");
                stringBuilder.Append(this.Misplaced_finger_xcept == null
                    ? "<null>"
                    : this.Misplaced_finger_xcept.ToString());
            }

            if ((this.Generic_xcept != null) && (this.__isset.generic_xcept)) {
                if (!__first) {
                    stringBuilder.Append(", ");
                }

                __first = false;
                stringBuilder.Append("Generic_xcept: ");
                stringBuilder.Append(this.Generic_xcept == null ? "<null>" : this.Generic_xcept.ToString());
            }

            stringBuilder.Append(")");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Flags are independent booleans; nothing here enforces that only one slot is set.
        /// </summary>
        [System.Serializable]
        public struct Isset {
            public bool success;

            public bool DB_empty_xcept;

            public bool timeout_xcept;

            public bool invalid_argument_xcept;

            public bool cancelled_xcept;

            public bool misplaced_finger_xcept;

            public bool generic_xcept;
        }
    }

    [System.Serializable]
    public partial class biofinger_authenticate_db_args : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        /// <summary>
        /// Read maps IDs 1 to 6 in the order these fields are declared: database id, timeout,
        /// threshold, user id, intermediate-replies flag and optional parameter.
        /// </summary>
        private sbyte _database_id;

        private int _timeout_in_sec;

        private sbyte _threshold;

        /// <summary>
        /// Holds a .NET string; Thrift strings are UTF-8 on the wire, and ReadString decodes them
        /// into this field.
        /// </summary>
        private string _user_id_UTF8;

        private bool _enable_intermediate_replies;

        private Bio_control_optional_param _optional_param;

        /// <summary>
        /// Raised by each setter and by Read through those setters; nothing in the shown code
        /// lowers a flag.
        /// </summary>
        public MA5G_generic_commands.biofinger_authenticate_db_args.Isset __isset;

        /// <summary>
        /// A signed byte, so database ids range from -128 to 127 when taken from the wire by
        /// ReadByte.
        /// </summary>
        public sbyte Database_id {
            get {
                return this._database_id;
            }
            set {
                this.__isset.database_id = true;
                this._database_id = value;
            }
        }

        public int Timeout_in_sec {
            get {
                return this._timeout_in_sec;
            }
            set {
                this.__isset.timeout_in_sec = true;
                this._timeout_in_sec = value;
            }
        }

        public sbyte Threshold {
            get {
                return this._threshold;
            }
            set {
                this.__isset.threshold = true;
                this._threshold = value;
            }
        }

        public string User_id_UTF8 {
            get {
                return this._user_id_UTF8;
            }
            // Assigning null still raises the flag, so a flagged field can hold no string.
            set {
                this.__isset.user_id_UTF8 = true;
                this._user_id_UTF8 = value;
            }
        }

        /// <summary>
        /// A bool cannot tell false from unset by its value, so only __isset shows whether the
        /// caller actually specified it.
        /// </summary>
        public bool Enable_intermediate_replies {
            get {
                return this._enable_intermediate_replies;
            }
            set {
                this.__isset.enable_intermediate_replies = true;
                this._enable_intermediate_replies = value;
            }
        }

        public Bio_control_optional_param Optional_param {
            get {
                return this._optional_param;
            }
            set {
                this.__isset.optional_param = true;
                this._optional_param = value;
            }
        }

        /// <summary>
        /// Leaves value fields at 0 or false, references null and all flags down.
        /// </summary>
        public biofinger_authenticate_db_args() {
        }

        /// <summary>
        /// Uses the same loop as the other Read methods, with six IDs. ID 4 expects a String and ID
        /// 5 a Bool. A field sent with the wrong type is skipped without raising its flag, and
        /// fields absent from the input keep their prior values.
        /// </summary>
        public void Read(Thrift.Protocol.TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField tfield = iprot.ReadFieldBegin();
                    if (tfield.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }

                    short id = tfield.ID;
                    if (id != 1) {
                        if (id != 2) {
                            if (id != 3) {
                                if (id != 4) {
                                    if (id != 5) {
                                        if (id != 6) {
                                            Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                        } else if (tfield.Type ==
                                                   Thrift.Protocol.TType.Struct) {
                                            this.Optional_param = new Bio_control_optional_param();
                                            this.Optional_param.Read(iprot);
                                        } else {
                                            Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                        }
                                    } else if (tfield.Type == Thrift.Protocol.TType.Bool) {
                                        // ReadBool fills the value and raises the flag through the
                                        // setter, so a false read from the wire still counts as
                                        // specified.
                                        this.Enable_intermediate_replies = iprot.ReadBool();
                                    } else {
                                        Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                    }
                                } else if (tfield.Type == Thrift.Protocol.TType.String) {
                                    // Called only when the wire type is String; a String value
                                    // under any other ID falls through to Skip.
                                    this.User_id_UTF8 = iprot.ReadString();
                                } else {
                                    Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                                }
                            } else if (tfield.Type == Thrift.Protocol.TType.Byte) {
                                this.Threshold = iprot.ReadByte();
                            } else {
                                Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                            }
                        } else if (tfield.Type == Thrift.Protocol.TType.I32) {
                            this.Timeout_in_sec = iprot.ReadI32();
                        } else {
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                        }
                    } else if (tfield.Type == Thrift.Protocol.TType.Byte) {
                        // ID 1 is the database id. A wire value of a different width, such as I32,
                        // is skipped rather than narrowed.
                        this.Database_id = iprot.ReadByte();
                    } else {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, tfield.Type);
                    }

                    iprot.ReadFieldEnd();
                }

                // Reached only after the Stop marker. If a nested read throws, ReadStructEnd is
                // not called, but the finally block still restores the depth count.
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }
    }
}
