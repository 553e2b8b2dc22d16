public partial class MA5G_generic_commands {
    public partial class job_code_retrieve_lists_result : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        public void Read(Thrift.Protocol.TProtocol iprot) {
            // Raises the protocol's nesting-depth counter before decoding. The finally block
            // lowers it again, so the count stays balanced even when a nested element's Read
            // throws partway through.
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                // Loops over the incoming fields until the Stop marker. Any combination of the
                // three fields may arrive, and the loop doesn't require exactly one. Fields absent
                // from the stream are not cleared, so values assigned before Read survive it.
                while (true) {
                    Thrift.Protocol.TField field = iprot.ReadFieldBegin();
                    // The Stop marker has no ID and no body, so it must be tested before the
                    // switch and before ReadFieldEnd, or the loop would try to dispatch it.
                    if (field.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }
                    // Dispatch goes by numeric ID and then by wire type. The field name on the
                    // wire is never consulted, so only ID and type have to match between writer
                    // and reader.
                    switch (field.ID) {
                    case 0:
                        if (field.Type == Thrift.Protocol.TType.List) {
                            // A fresh list is made each time field 0 appears. If the stream
                            // repeats field 0, the later list replaces the earlier one rather than
                            // being appended to it.
                            Success = new System.Collections.Generic.List<Jobcode_list>();
                            Thrift.Protocol.TList list = iprot.ReadListBegin();
                            // Reads exactly the element count announced in the list header. A
                            // count of 0 leaves Success as an empty list, not null, and Write
                            // still treats that as a present field.
                            for (int i = 0; i < list.Count; i++) {
                                Jobcode_list elem = new Jobcode_list();
                                // Each element decodes itself from the same protocol, consuming
                                // its own struct begin, fields and end. This leaves the stream
                                // positioned at the next element.
                                elem.Read(iprot);
                                Success.Add(elem);
                            }
                            iprot.ReadListEnd();
                        } else {
                            // A known ID arriving with an unexpected wire type is skipped whole.
                            // The property keeps whatever value it had.
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 1:
                        if (field.Type == Thrift.Protocol.TType.Struct) {
                            Jc_invalid_list_ex = new Job_code_list_data_invalid();
                            Jc_invalid_list_ex.Read(iprot);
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
                        // Unknown IDs are skipped by type, so fields from a sender with a wider
                        // definition don't break decoding.
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        break;
                    }
                    // Runs for every non-Stop field, whether read or skipped, keeping
                    // ReadFieldBegin and ReadFieldEnd paired.
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }
        /// <summary>
        /// Writes at most one field. The branches form an else-if chain checked in the order
        /// success, list-invalid exception, generic exception, so when several flags are set only
        /// the first wins. If the success flag is set but Success is null, the chain stops there
        /// and only the Stop marker is written, even if an exception field is also set.
        /// </summary>
        public void Write(Thrift.Protocol.TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("job_code_retrieve_lists_result");
                oprot.WriteStructBegin(struc);
                Thrift.Protocol.TField field;
                // One TField value is reused across the branches. Each branch fills in name, type
                // and ID before passing it to WriteFieldBegin.
                field = default(Thrift.Protocol.TField);
                if (__isset.success) {
                    if (Success != null) {
                        field.Name = "Success";
                        field.Type = Thrift.Protocol.TType.List;
                        field.ID = 0;
                        oprot.WriteFieldBegin(field);
                        // The header records Struct as the element type and the list's current
                        // count, which must equal the number of elements written below. An empty
                        // list gives a header with count 0 and no elements.
                        oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Success.Count));
                        foreach (Jobcode_list elem in Success) {
                            elem.Write(oprot);
                        }
                        oprot.WriteListEnd();
                        oprot.WriteFieldEnd();
                    }
                } else if (__isset.jc_invalid_list_ex) {
                    // This inner null test sits inside the flag branch, so a flagged but null
                    // exception ends the chain without trying the generic error.
                    if (Jc_invalid_list_ex != null) {
                        field.Name = "Jc_invalid_list_ex";
                        field.Type = Thrift.Protocol.TType.Struct;
                        field.ID = 1;
                        oprot.WriteFieldBegin(field);
                        Jc_invalid_list_ex.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (__isset.generic_xcept && Generic_xcept != null) {
                    // This branch folds the null test into its condition. A flagged but null value
                    // therefore also ends with nothing written.
                    field.Name = "Generic_xcept";
                    field.Type = Thrift.Protocol.TType.Struct;
                    field.ID = 2;
                    oprot.WriteFieldBegin(field);
                    Generic_xcept.Write(oprot);
                    oprot.WriteFieldEnd();
                }
                // The Stop marker is written in every case, so a result with no fields is still a
                // complete empty struct that Read can consume.
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }
        /// <summary>
        /// Builds a debugging string with only the fields whose value is non-null and whose flag is
        /// set, in ID order. For example, with only Generic_xcept present the output is
        /// job_code_retrieve_lists_result(Generic_xcept: …).
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("job_code_retrieve_lists_result(");
            // first suppresses the separator before the first listed field. Every later field is
            // preceded by a comma and a space, so no separator ever trails or leads.
            bool first = true;
            if (Success != null && __isset.success) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("Success: ");
                // The list is appended as an object, so its text comes from the collection's own
                // ToString rather than from each element in turn.
                sb.Append(Success);
            }
            if (Jc_invalid_list_ex != null && __isset.jc_invalid_list_ex) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("Jc_invalid_list_ex: ");
                sb.Append(Jc_invalid_list_ex == null ? "<null>" : Jc_invalid_list_ex.ToString());
            }
            if (Generic_xcept != null && __isset.generic_xcept) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("Generic_xcept: ");
                sb.Append(Generic_xcept == null ? "<null>" : Generic_xcept.ToString());
            }
            sb.Append(")");
            return sb.ToString();
        }
        /// <summary>
        /// Presence flags, one per field, checked by Write and ToString. As a struct held by value
        /// in the owning object, all flags start false in a new instance.
        /// </summary>
        [System.Serializable]
        public struct Isset {
            public bool success;
            public bool jc_invalid_list_ex;
            public bool generic_xcept;
        }
    }
    /// <summary>
    /// Argument struct with no fields. Write emits an empty struct, and Read accepts any
    /// well-formed struct while keeping nothing from it.
    /// </summary>
    [System.Serializable]
    public class job_code_retrieve_list_indices_args : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        public job_code_retrieve_list_indices_args() {
        }
        /// <summary>
        /// Every incoming field is skipped by type until Stop, whatever its ID. Skip consumes
        /// nested values too, so the stream stays aligned for the next message.
        /// </summary>
        public void Read(Thrift.Protocol.TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField field = iprot.ReadFieldBegin();
                    if (field.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }
                    Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }
        public void Write(Thrift.Protocol.TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("job_code_retrieve_list_indices_args");
                oprot.WriteStructBegin(struc);
                // Only the Stop marker goes between struct begin and end. That is the whole
                // encoded form of an instance.
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }
        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("job_code_retrieve_list_indices_args(");
            sb.Append(")");
            return sb.ToString();
        }
    }
    /// <summary>
    /// Result holder for a call that yields a list of Jobcode_list (field 0) or a Generic_error
    /// (field 1).
    /// </summary>
    [System.Serializable]
    public class job_code_retrieve_list_indices_result : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        /// <summary>
        /// Backing field for Success. Assign through the property so the presence flag is raised
        /// with it.
        /// </summary>
        private System.Collections.Generic.List<Jobcode_list> _success;
        private Generic_error _generic_xcept;
        public MA5G_generic_commands.job_code_retrieve_list_indices_result.Isset __isset;
        public System.Collections.Generic.List<Jobcode_list> Success {
            get {
                return _success;
            }
            set {
                // The flag is set regardless of the value, so assigning null still marks the field
                // present. Write then enters the success branch, finds null, and writes nothing,
                // so the error branch is not reached.
                __isset.success = true;
                _success = value;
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
        public job_code_retrieve_list_indices_result() {
        }
        /// <summary>
        /// Same decoding pattern as the retrieve-lists result, but with the generic error at ID 1.
        /// Because each field is assigned through its property setter, every decoded field is
        /// flagged present.
        /// </summary>
        public void Read(Thrift.Protocol.TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField field = iprot.ReadFieldBegin();
                    if (field.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }
                    switch (field.ID) {
                    case 0:
                        if (field.Type == Thrift.Protocol.TType.List) {
                            // Replaces any list from an earlier field 0 in the same stream, and
                            // also any list assigned before Read was called.
                            Success = new System.Collections.Generic.List<Jobcode_list>();
                            Thrift.Protocol.TList list = iprot.ReadListBegin();
                            // The loop runs the header's element count. Each Jobcode_list consumes
                            // its own nested struct before the next one starts.
                            for (int i = 0; i < list.Count; i++) {
                                Jobcode_list elem = new Jobcode_list();
                                elem.Read(iprot);
                                Success.Add(elem);
                            }
                            iprot.ReadListEnd();
                        } else {
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 1:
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
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }
        /// <summary>
        /// Emits at most one field, with success taking precedence over the error when both flags
        /// are set.
        /// </summary>
        public void Write(Thrift.Protocol.TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("job_code_retrieve_list_indices_result");
                oprot.WriteStructBegin(struc);
                Thrift.Protocol.TField field;
                field = default(Thrift.Protocol.TField);
                if (__isset.success) {
                    if (Success != null) {
                        field.Name = "Success";
                        field.Type = Thrift.Protocol.TType.List;
                        field.ID = 0;
                        oprot.WriteFieldBegin(field);
                        // Count is captured in the header before the elements are enumerated.
                        // Changing the list during the foreach below makes List enumeration throw,
                        // and the count must match the elements written.
                        oprot.WriteListBegin(new Thrift.Protocol.TList(Thrift.Protocol.TType.Struct, Success.Count));
                        foreach (Jobcode_list elem in Success) {
                            elem.Write(oprot);
                        }
                        oprot.WriteListEnd();
                        oprot.WriteFieldEnd();
                    }
                } else if (__isset.generic_xcept && Generic_xcept != null) {
                    field.Name = "Generic_xcept";
                    field.Type = Thrift.Protocol.TType.Struct;
                    field.ID = 1;
                    oprot.WriteFieldBegin(field);
                    Generic_xcept.Write(oprot);
                    oprot.WriteFieldEnd();
                }
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }
        /// <summary>
        /// Lists the present, non-null fields in ID order, separated by a comma and a space, inside
        /// the class-name prefix and a closing parenthesis.
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("job_code_retrieve_list_indices_result(");
            bool first = true;
            if (Success != null && __isset.success) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("Success: ");
                sb.Append(Success);
            }
            if (Generic_xcept != null && __isset.generic_xcept) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("Generic_xcept: ");
                sb.Append(Generic_xcept == null ? "<null>" : Generic_xcept.ToString());
            }
            sb.Append(")");
            return sb.ToString();
        }
        [System.Serializable]
        public struct Isset {
            public bool success;
            public bool generic_xcept;
        }
    }
    /// <summary>
    /// Arguments pairing a string user ID (field 1) with an integer job code value (field 2).
    /// Unlike the result structs, Write emits each of these fields independently.
    /// </summary>
    [System.Serializable]
    public class job_code_check_value_against_user_args : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        private string _user_id;
        /// <summary>
        /// An int can't be null, so the presence flag alone tells an explicit 0 apart from a value
        /// that was never assigned.
        /// </summary>
        private int _jobcode_value;
        public MA5G_generic_commands.job_code_check_value_against_user_args.Isset __isset;
        public string User_id {
            get {
                return _user_id;
            }
            set {
                // Marks user_id present even when null is assigned. Write and ToString still leave
                // a null string out because they also test for null.
                __isset.user_id = true;
                _user_id = value;
            }
        }
        public int Jobcode_value {
            get {
                return _jobcode_value;
            }
            set {
                __isset.jobcode_value = true;
                _jobcode_value = value;
            }
        }
        public job_code_check_value_against_user_args() {
        }
        /// <summary>
        /// Field 1 must arrive as String and field 2 as I32. Otherwise the field is skipped and its
        /// property and flag are left as they were.
        /// </summary>
        public void Read(Thrift.Protocol.TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField field = iprot.ReadFieldBegin();
                    if (field.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }
                    switch (field.ID) {
                    case 1:
                        if (field.Type == Thrift.Protocol.TType.String) {
                            // Assigning through the property sets the flag. A repeated field 1
                            // overwrites the earlier string.
                            User_id = iprot.ReadString();
                        } else {
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 2:
                        if (field.Type == Thrift.Protocol.TType.I32) {
                            // Stores the 32-bit value as read, with no range check. Negative
                            // values and 0 are kept and flagged like any other.
                            Jobcode_value = iprot.ReadI32();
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
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }
        public void Write(Thrift.Protocol.TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("job_code_check_value_against_user_args");
                oprot.WriteStructBegin(struc);
                Thrift.Protocol.TField field;
                field = default(Thrift.Protocol.TField);
                // User_id is written only if it is both non-null and flagged. Otherwise field 1 is
                // left out of the stream entirely.
                if (User_id != null && __isset.user_id) {
                    field.Name = "user_id";
                    field.Type = Thrift.Protocol.TType.String;
                    field.ID = 1;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteString(User_id);
                    oprot.WriteFieldEnd();
                }
                // Jobcode_value is written whenever its flag is set, including for 0. After
                // Jobcode_value = 0 the stream carries field 2 with value 0, while a fresh
                // instance writes no field 2.
                if (__isset.jobcode_value) {
                    field.Name = "jobcode_value";
                    field.Type = Thrift.Protocol.TType.I32;
                    field.ID = 2;
                    oprot.WriteFieldBegin(field);
                    oprot.WriteI32(Jobcode_value);
                    oprot.WriteFieldEnd();
                }
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }
        /// <summary>
        /// Produces, for example, job_code_check_value_against_user_args(User_id: u1,
        /// Jobcode_value: 7). A never-assigned Jobcode_value is omitted rather than shown as 0.
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("job_code_check_value_against_user_args(");
            bool first = true;
            if (User_id != null && __isset.user_id) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("User_id: ");
                sb.Append(User_id);
            }
            if (__isset.jobcode_value) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("Jobcode_value: ");
                sb.Append(Jobcode_value);
            }
            sb.Append(")");
            return sb.ToString();
        }
        [System.Serializable]
        public struct Isset {
            public bool user_id;
            public bool jobcode_value;
        }
    }
    /// <summary>
    /// Result of a call with no return value: there is no field 0, only two exception fields with
    /// IDs 1 and 2. A struct holding just the Stop marker carries neither exception.
    /// </summary>
    [System.Serializable]
    public class job_code_check_value_against_user_result : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        private Job_code_validation_failed _jc_validation_failed_ex;
        private Generic_error _generic_xcept;
        public MA5G_generic_commands.job_code_check_value_against_user_result.Isset __isset;
        public Job_code_validation_failed Jc_validation_failed_ex {
            get {
                return _jc_validation_failed_ex;
            }
            set {
                __isset.jc_validation_failed_ex = true;
                _jc_validation_failed_ex = value;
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
        public job_code_check_value_against_user_result() {
        }
        /// <summary>
        /// Decodes whichever exception fields arrive. Both may be read and flagged, even though
        /// Write emits no more than one.
        /// </summary>
        public void Read(Thrift.Protocol.TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField field = iprot.ReadFieldBegin();
                    if (field.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }
                    switch (field.ID) {
                    case 1:
                        if (field.Type == Thrift.Protocol.TType.Struct) {
                            // A new exception object replaces any earlier one, and its own Read
                            // consumes the nested struct body.
                            Jc_validation_failed_ex = new Job_code_validation_failed();
                            Jc_validation_failed_ex.Read(iprot);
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
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }
        public void Write(Thrift.Protocol.TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("job_code_check_value_against_user_result");
                oprot.WriteStructBegin(struc);
                Thrift.Protocol.TField field;
                field = default(Thrift.Protocol.TField);
                // The validation-failure exception takes precedence. When its flag is set, the
                // generic error is never written, even if that exception object is null.
                if (__isset.jc_validation_failed_ex) {
                    if (Jc_validation_failed_ex != null) {
                        field.Name = "Jc_validation_failed_ex";
                        field.Type = Thrift.Protocol.TType.Struct;
                        field.ID = 1;
                        oprot.WriteFieldBegin(field);
                        Jc_validation_failed_ex.Write(oprot);
                        oprot.WriteFieldEnd();
                    }
                } else if (__isset.generic_xcept && Generic_xcept != null) {
                    field.Name = "Generic_xcept";
                    field.Type = Thrift.Protocol.TType.Struct;
                    field.ID = 2;
                    oprot.WriteFieldBegin(field);
                    Generic_xcept.Write(oprot);
                    oprot.WriteFieldEnd();
                }
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }
        /// <summary>
        /// Lists each present, non-null exception in ID order inside the class-name prefix, with a
        /// comma and a space between them.
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("job_code_check_value_against_user_result(");
            bool first = true;
            if (Jc_validation_failed_ex != null && __isset.jc_validation_failed_ex) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("Jc_validation_failed_ex: ");
                sb.Append(Jc_validation_failed_ex == null ? "<null>" : Jc_validation_failed_ex.ToString());
            }
            if (Generic_xcept != null && __isset.generic_xcept) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("Generic_xcept: ");
                sb.Append(Generic_xcept == null ? "<null>" : Generic_xcept.ToString());
            }
            sb.Append(")");
            return sb.ToString();
        }
        [System.Serializable]
        public struct Isset {
            public bool jc_validation_failed_ex;
            public bool generic_xcept;
        }
    }
    /// <summary>
    /// Arguments carrying a set of 16-bit list numbers as field 1.
    /// </summary>
    [System.Serializable]
    public class job_code_empty_lists_args : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        /// <summary>
        /// Held as a set, so each list number appears at most once in the outgoing message.
        /// </summary>
        private Thrift.Collections.THashSet<short> _list_numbers;
        public MA5G_generic_commands.job_code_empty_lists_args.Isset __isset;
        public Thrift.Collections.THashSet<short> List_numbers {
            get {
                return _list_numbers;
            }
            set {
                __isset.list_numbers = true;
                _list_numbers = value;
            }
        }
        public job_code_empty_lists_args() {
        }
        public void Read(Thrift.Protocol.TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField field = iprot.ReadFieldBegin();
                    if (field.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }
                    // With only one known field, a single ID test stands in for a switch. Every
                    // other ID is skipped by type.
                    if (field.ID == 1) {
                        if (field.Type == Thrift.Protocol.TType.Set) {
                            // A new set is made each time field 1 arrives, replacing any earlier
                            // one.
                            List_numbers = new Thrift.Collections.THashSet<short>();
                            Thrift.Protocol.TSet set = iprot.ReadSetBegin();
                            // Runs the count given in the set header. A number repeated on the
                            // wire is absorbed by the hash set, so List_numbers.Count can end up
                            // smaller than set.Count.
                            for (int i = 0; i < set.Count; i++) {
                                short elem = iprot.ReadI16();
                                List_numbers.Add(elem);
                            }
                            iprot.ReadSetEnd();
                        } else {
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                    } else {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }
        public void Write(Thrift.Protocol.TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("job_code_empty_lists_args");
                oprot.WriteStructBegin(struc);
                Thrift.Protocol.TField field;
                field = default(Thrift.Protocol.TField);
                // Omitted unless the set is non-null and flagged. An empty but flagged set is
                // written as a header with count 0.
                if (List_numbers != null && __isset.list_numbers) {
                    field.Name = "list_numbers";
                    field.Type = Thrift.Protocol.TType.Set;
                    field.ID = 1;
                    oprot.WriteFieldBegin(field);
                    // Header declares I16 elements and the set's current count. Elements follow
                    // the hash set's enumeration order, which is not sorted.
                    oprot.WriteSetBegin(new Thrift.Protocol.TSet(Thrift.Protocol.TType.I16, List_numbers.Count));
                    foreach (short elem in List_numbers) {
                        oprot.WriteI16(elem);
                    }
                    oprot.WriteSetEnd();
                    oprot.WriteFieldEnd();
                }
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }
        /// <summary>
        /// Appends the set object as a whole, so its text comes from the collection's own ToString,
        /// not from each element.
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("job_code_empty_lists_args(");
            bool first = true;
            if (List_numbers != null && __isset.list_numbers) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("List_numbers: ");
                sb.Append(List_numbers);
            }
            sb.Append(")");
            return sb.ToString();
        }
        [System.Serializable]
        public struct Isset {
            public bool list_numbers;
        }
    }
    /// <summary>
    /// Result holder for a call that returns a map from 16-bit list number to a boolean (field 0),
    /// or a Generic_error (field 1).
    /// </summary>
    [System.Serializable]
    public class job_code_empty_lists_result : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        /// <summary>
        /// Backing map for Success. Keys are unique, so each list number maps to one boolean.
        /// </summary>
        private System.Collections.Generic.Dictionary<short, bool> _success;
        private Generic_error _generic_xcept;
        public MA5G_generic_commands.job_code_empty_lists_result.Isset __isset;
        public System.Collections.Generic.Dictionary<short, bool> Success {
            get {
                return _success;
            }
            set {
                __isset.success = true;
                _success = value;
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
        public job_code_empty_lists_result() {
        }
        public void Read(Thrift.Protocol.TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField field = iprot.ReadFieldBegin();
                    if (field.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }
                    switch (field.ID) {
                    case 0:
                        if (field.Type == Thrift.Protocol.TType.Map) {
                            // A fresh dictionary is built per field 0, replacing any earlier map.
                            Success = new System.Collections.Generic.Dictionary<short, bool>();
                            Thrift.Protocol.TMap map = iprot.ReadMapBegin();
                            for (int i = 0; i < map.Count; i++) {
                                short mapKey = iprot.ReadI16();
                                bool mapValue = iprot.ReadBool();
                                // Uses the indexer rather than Add, so a key repeated in the
                                // stream overwrites the earlier value instead of throwing. For
                                // example, entries (3, true) then (3, false) leave one entry, 3 →
                                // false.
                                Success[mapKey] = mapValue;
                            }
                            iprot.ReadMapEnd();
                        } else {
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 1:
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
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }
        public void Write(Thrift.Protocol.TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("job_code_empty_lists_result");
                oprot.WriteStructBegin(struc);
                Thrift.Protocol.TField field;
                field = default(Thrift.Protocol.TField);
                // Success takes precedence. A flagged but null map ends the chain with nothing
                // written, and the error is not tried.
                if (__isset.success) {
                    if (Success != null) {
                        field.Name = "Success";
                        field.Type = Thrift.Protocol.TType.Map;
                        field.ID = 0;
                        oprot.WriteFieldBegin(field);
                        // Header gives key type I16, value type Bool and the entry count. The
                        // count must match the pairs written below.
                        oprot.WriteMapBegin(new Thrift.Protocol.TMap(Thrift.Protocol.TType.I16, Thrift.Protocol.TType.Bool, Success.Count));
                        // Walks the keys and looks each value up again. Each key yields one I16
                        // followed by one Bool, the pair order Read expects.
                        foreach (short mapKey in Success.Keys) {
                            oprot.WriteI16(mapKey);
                            oprot.WriteBool(Success[mapKey]);
                        }
                        oprot.WriteMapEnd();
                        oprot.WriteFieldEnd();
                    }
                } else if (__isset.generic_xcept && Generic_xcept != null) {
                    field.Name = "Generic_xcept";
                    field.Type = Thrift.Protocol.TType.Struct;
                    field.ID = 1;
                    oprot.WriteFieldBegin(field);
                    Generic_xcept.Write(oprot);
                    oprot.WriteFieldEnd();
                }
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }
        /// <summary>
        /// Lists the present, non-null fields in ID order. The map is appended as an object rather
        /// than entry by entry.
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("job_code_empty_lists_result(");
            bool first = true;
            if (Success != null && __isset.success) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("Success: ");
                sb.Append(Success);
            }
            if (Generic_xcept != null && __isset.generic_xcept) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("Generic_xcept: ");
                sb.Append(Generic_xcept == null ? "<null>" : Generic_xcept.ToString());
            }
            sb.Append(")");
            return sb.ToString();
        }
        [System.Serializable]
        public struct Isset {
            public bool success;
            public bool generic_xcept;
        }
    }
    /// <summary>
    /// Argument struct with no fields. Write sends an empty struct, and Read skips every incoming
    /// field.
    /// </summary>
    [System.Serializable]
    public class job_code_remove_all_lists_args : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        public job_code_remove_all_lists_args() {
        }
        public void Read(Thrift.Protocol.TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField field = iprot.ReadFieldBegin();
                    if (field.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }
                    // Skips whatever field arrived, whatever its ID or type, so nothing is kept.
                    Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }
        public void Write(Thrift.Protocol.TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("job_code_remove_all_lists_args");
                oprot.WriteStructBegin(struc);
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }
        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("job_code_remove_all_lists_args(");
            sb.Append(")");
            return sb.ToString();
        }
    }
    /// <summary>
    /// Result of a call with no return value whose only field is a Generic_error at ID 1. An empty
    /// struct carries no error.
    /// </summary>
    [System.Serializable]
    public class job_code_remove_all_lists_result : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        private Generic_error _generic_xcept;
        public MA5G_generic_commands.job_code_remove_all_lists_result.Isset __isset;
        public Generic_error Generic_xcept {
            get {
                return _generic_xcept;
            }
            set {
                __isset.generic_xcept = true;
                _generic_xcept = value;
            }
        }
        public job_code_remove_all_lists_result() {
        }
        public void Read(Thrift.Protocol.TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField field = iprot.ReadFieldBegin();
                    if (field.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }
                    // Only ID 1 with a Struct type is decoded. Anything else is skipped.
                    if (field.ID == 1) {
                        if (field.Type == Thrift.Protocol.TType.Struct) {
                            Generic_xcept = new Generic_error();
                            Generic_xcept.Read(iprot);
                        } else {
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                    } else {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }
        public void Write(Thrift.Protocol.TProtocol oprot) {
            oprot.IncrementRecursionDepth();
            try {
                Thrift.Protocol.TStruct struc = new Thrift.Protocol.TStruct("job_code_remove_all_lists_result");
                oprot.WriteStructBegin(struc);
                Thrift.Protocol.TField field;
                field = default(Thrift.Protocol.TField);
                // Written only when flagged and non-null. Otherwise the encoded result is just the
                // Stop marker.
                if (__isset.generic_xcept && Generic_xcept != null) {
                    field.Name = "Generic_xcept";
                    field.Type = Thrift.Protocol.TType.Struct;
                    field.ID = 1;
                    oprot.WriteFieldBegin(field);
                    Generic_xcept.Write(oprot);
                    oprot.WriteFieldEnd();
                }
                oprot.WriteFieldStop();
                oprot.WriteStructEnd();
            } finally {
                oprot.DecrementRecursionDepth();
            }
        }
        /// <summary>
        /// Shows the error when present and non-null. Otherwise it shows only the class-name prefix
        /// and a closing parenthesis.
        /// </summary>
        public override string ToString() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder("job_code_remove_all_lists_result(");
            bool first = true;
            if (Generic_xcept != null && __isset.generic_xcept) {
                if (!first) {
                    sb.Append(", ");
                }
                first = false;
                sb.Append("Generic_xcept: ");
                sb.Append(Generic_xcept == null ? "<null>" : Generic_xcept.ToString());
            }
            sb.Append(")");
            return sb.ToString();
        }
        [System.Serializable]
        public struct Isset {
            public bool generic_xcept;
        }
    }
    [System.Serializable]
    public partial class transaction_log_get_status_args : Thrift.Protocol.TBase, Thrift.Protocol.TAbstractBase {
        /// <summary>
        /// Backing field for the single argument, ID 1. Assign through Filter so its presence flag
        /// is raised.
        /// </summary>
        private Transaction_log_filter _filter;
        public MA5G_generic_commands.transaction_log_get_status_args.Isset __isset;
        public Transaction_log_filter Filter {
            get {
                return _filter;
            }
            set {
                __isset.filter = true;
                _filter = value;
            }
        }
        public transaction_log_get_status_args() {
        }
        /// <summary>
        /// Decodes the one Filter field. The nested Transaction_log_filter.Read raises the depth
        /// counter again, so depth grows by one per nested struct.
        /// </summary>
        public void Read(Thrift.Protocol.TProtocol iprot) {
            iprot.IncrementRecursionDepth();
            try {
                iprot.ReadStructBegin();
                while (true) {
                    Thrift.Protocol.TField field = iprot.ReadFieldBegin();
                    if (field.Type == Thrift.Protocol.TType.Stop) {
                        break;
                    }
                    if (field.ID == 1) {
                        if (field.Type == Thrift.Protocol.TType.Struct) {
                            // A new filter object replaces any earlier one, including one assigned
                            // before Read. Assigning through the property flags it present.
                            Filter = new Transaction_log_filter();
                            Filter.Read(iprot);
                        } else {
                            Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                        }
                    } else {
                        // Any other field ID is skipped by type, leaving Filter untouched.
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    iprot.ReadFieldEnd();
                }
                iprot.ReadStructEnd();
            } finally {
                iprot.DecrementRecursionDepth();
            }
        }
    }
}
