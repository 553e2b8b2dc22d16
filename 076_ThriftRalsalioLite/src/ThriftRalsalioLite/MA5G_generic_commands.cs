/*
 * Client-side stubs for a remote biometric terminal service, using the Thrift library to make
 * blocking request/reply calls over a shared protocol pair. Each public operation calls a send_
 * method and then a recv_ method. The send_ method writes a Call message named after the
 * operation, stamped with the client's seqid_, holding an args struct, and then flushes the output
 * transport. The recv_ method reads the next message from iprot_, turns a protocol-level exception
 * into a thrown TApplicationException, and otherwise reads a result struct. It then returns the
 * success value or throws the first declared exception whose isset flag is on. Because a recv_
 * method reads whatever message comes next, each send_ must be followed by its own recv_ before
 * another call starts on the same client.
 */
#pragma warning disable 1591

using System.Collections.Generic;

  public partial class MA5G_generic_commands {
    public partial class Client : Common_generic_commands.Client, MA5G_generic_commands.Iface, MA5G_generic_commands.ISync, Common_generic_commands.ISync {
      /// <summary>
      /// Reads the reply to a finger authentication against the user database. It either returns
      /// the reply object or raises the failure the server reported, so callers see remote errors
      /// as ordinary C# exceptions.
      /// </summary>
      public Bio_control_operation_reply recv_biofinger_authenticate_db()
      {
        // Consumes the message header. The name and sequence id in the header are not compared
        // with the pending call, so this only works if the next message on the stream is the reply
        // to send_biofinger_authenticate_db.
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        // An Exception-type message means the server failed outside the operation's declared
        // exceptions, for example with an unknown method or an internal error. Its body is a
        // TApplicationException instead of the result struct, so the result struct must not be
        // read.
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          // The message end is consumed before throwing, so the input stream is left at the start
          // of the next message and the client can still be used after the exception.
          iprot_.ReadMessageEnd();
          throw x;
        }
        // The result struct holds one optional field per possible outcome: success plus each
        // declared exception. Read sets the matching __isset flag for every field present on the
        // wire.
        biofinger_authenticate_db_result result = new biofinger_authenticate_db_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // Success is checked first. If the success flag is set, the reply is returned even if some
        // exception flag were also set.
        if (result.__isset.success) {
          return result.Success;
        }
        // Exceptions are checked in a fixed order and only the first set one is thrown. For
        // example, if both timeout_xcept and generic_xcept were set, the timeout exception would
        // be raised and the generic one dropped.
        if (result.__isset.inexistant_user_xcept) {
          throw result.Inexistant_user_xcept;
        }
        if (result.__isset.DB_empty_xcept) {
          throw result.DB_empty_xcept;
        }
        if (result.__isset.timeout_xcept) {
          throw result.Timeout_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.cancelled_xcept) {
          throw result.Cancelled_xcept;
        }
        // Only the finger variants check misplaced_finger_xcept. The face variant below has no
        // such field to test.
        if (result.__isset.misplaced_finger_xcept) {
          throw result.Misplaced_finger_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        // Reached when the reply carries neither success nor any declared exception, for example
        // an empty result struct. The call is then reported as a MissingResult application error
        // instead of returning null.
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "biofinger_authenticate_db failed: unknown result");
      }

      /// <summary>
      /// This function allows the caller to authenticate a face against one user ID of the user database.
      /// </summary>
      public Bio_control_operation_reply bioface_authenticate_db(int timeout_in_sec, sbyte threshold, string user_id_UTF8, Bio_control_optional_param optional_param)
      {
        // Blocks until the reply has been read. A thrown exception may come from the transport,
        // from a server-side TApplicationException, or from one of the declared failures rethrown
        // by recv_bioface_authenticate_db.
        send_bioface_authenticate_db(timeout_in_sec, threshold, user_id_UTF8, optional_param);
        return recv_bioface_authenticate_db();
      }

      /// <summary>
      /// Writes the face authentication request without waiting for the reply. A caller using this
      /// directly must call recv_bioface_authenticate_db next on the same client before any other
      /// call.
      /// </summary>
      public void send_bioface_authenticate_db(int timeout_in_sec, sbyte threshold, string user_id_UTF8, Bio_control_optional_param optional_param)
      {
        // The method name string must match the server's operation name exactly, since it is what
        // the server dispatches on. seqid_ is read here but not changed by this method.
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("bioface_authenticate_db", Thrift.Protocol.TMessageType.Call, seqid_));
        bioface_authenticate_db_args args = new bioface_authenticate_db_args();
        args.Timeout_in_sec = timeout_in_sec;
        args.Threshold = threshold;
        args.User_id_UTF8 = user_id_UTF8;
        args.Optional_param = optional_param;
        // The arguments travel as one struct, so the order in which the properties are assigned
        // above does not affect the wire format; the struct's Write decides field order.
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        // Without the flush, a buffered transport could keep the request locally while recv_
        // blocks waiting for a reply the server never got.
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Same read sequence as the finger variant, but with six declared exceptions and no
      /// misplaced-finger case.
      /// </summary>
      public Bio_control_operation_reply recv_bioface_authenticate_db()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        bioface_authenticate_db_result result = new bioface_authenticate_db_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.inexistant_user_xcept) {
          throw result.Inexistant_user_xcept;
        }
        if (result.__isset.DB_empty_xcept) {
          throw result.DB_empty_xcept;
        }
        if (result.__isset.timeout_xcept) {
          throw result.Timeout_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.cancelled_xcept) {
          throw result.Cancelled_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        // Raised when no outcome field was set in the reply.
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "bioface_authenticate_db failed: unknown result");
      }

      /// <summary>
      /// This function allows the caller to authenticate a fingerprint against one reference
      /// </summary>
      public Bio_control_operation_reply biofinger_authenticate_ref(int timeout_in_sec, sbyte threshold, List<User_templates> ref_template_list, bool enable_intermediate_replies, Bio_control_optional_param optional_param)
      {
        // enable_intermediate_replies is only forwarded to the server. This wrapper still reads
        // exactly one reply message through recv_biofinger_authenticate_ref, whatever the flag's
        // value.
        send_biofinger_authenticate_ref(timeout_in_sec, threshold, ref_template_list, enable_intermediate_replies, optional_param);
        return recv_biofinger_authenticate_ref();
      }

      /// <summary>
      /// Sends the reference templates with the request, so matching is against these templates and
      /// not against a stored user. This is why the reply handling below has no inexistant-user or
      /// empty-database cases.
      /// </summary>
      public void send_biofinger_authenticate_ref(int timeout_in_sec, sbyte threshold, List<User_templates> ref_template_list, bool enable_intermediate_replies, Bio_control_optional_param optional_param)
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("biofinger_authenticate_ref", Thrift.Protocol.TMessageType.Call, seqid_));
        biofinger_authenticate_ref_args args = new biofinger_authenticate_ref_args();
        args.Timeout_in_sec = timeout_in_sec;
        args.Threshold = threshold;
        args.Ref_template_list = ref_template_list;
        args.Enable_intermediate_replies = enable_intermediate_replies;
        args.Optional_param = optional_param;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads the reply to a finger authentication against supplied references. The format
      /// exception is tested before the incompatible-reference exception, so a reply flagging both
      /// surfaces as a format error.
      /// </summary>
      public Bio_control_operation_reply recv_biofinger_authenticate_ref()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        biofinger_authenticate_ref_result result = new biofinger_authenticate_ref_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        // Format and reference-compatibility failures come first here, ahead of timeout and
        // invalid argument. This differs from the database variant's order.
        if (result.__isset.unsupported_format_xcept) {
          throw result.Unsupported_format_xcept;
        }
        if (result.__isset.incomptible_ref_xcept) {
          throw result.Incomptible_ref_xcept;
        }
        if (result.__isset.timeout_xcept) {
          throw result.Timeout_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.cancelled_xcept) {
          throw result.Cancelled_xcept;
        }
        if (result.__isset.misplaced_finger_xcept) {
          throw result.Misplaced_finger_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "biofinger_authenticate_ref failed: unknown result");
      }

      /// <summary>
      /// This function allows the caller to authenticate a picture of face against one reference
      /// </summary>
      public Bio_control_operation_reply bioface_authenticate_ref(int timeout_in_sec, sbyte threshold, List<User_templates> ref_template_list, Bio_control_optional_param optional_param)
      {
        // Face counterpart of the reference authentication call. It takes no intermediate-replies
        // flag, and its send_ method writes four fields instead of five.
        send_bioface_authenticate_ref(timeout_in_sec, threshold, ref_template_list, optional_param);
        return recv_bioface_authenticate_ref();
      }

      public void send_bioface_authenticate_ref(int timeout_in_sec, sbyte threshold, List<User_templates> ref_template_list, Bio_control_optional_param optional_param)
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("bioface_authenticate_ref", Thrift.Protocol.TMessageType.Call, seqid_));
        bioface_authenticate_ref_args args = new bioface_authenticate_ref_args();
        args.Timeout_in_sec = timeout_in_sec;
        args.Threshold = threshold;
        args.Ref_template_list = ref_template_list;
        args.Optional_param = optional_param;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads the face reference reply. It tests the same exceptions as the finger reference reply
      /// except misplaced_finger_xcept.
      /// </summary>
      public Bio_control_operation_reply recv_bioface_authenticate_ref()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        bioface_authenticate_ref_result result = new bioface_authenticate_ref_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.unsupported_format_xcept) {
          throw result.Unsupported_format_xcept;
        }
        if (result.__isset.incomptible_ref_xcept) {
          throw result.Incomptible_ref_xcept;
        }
        if (result.__isset.timeout_xcept) {
          throw result.Timeout_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.cancelled_xcept) {
          throw result.Cancelled_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "bioface_authenticate_ref failed: unknown result");
      }

      /// <summary>
      /// Perform a Fingerprint enrollment
      /// </summary>
      public Bio_enroll_operation_reply biofinger_enroll(sbyte database_id, int timeout_in_sec, Enrollment_type enrollment_type, sbyte nb_of_finger, string user_id_UTF8, User_DB_record user_fields, bool enable_intermediate_replies, Bio_enroll_optional_param optional_param)
      {
        // database_id and nb_of_finger are sbyte, so only values from -128 to 127 can be passed.
        // Any limit narrower than that is enforced by the server, not here.
        send_biofinger_enroll(database_id, timeout_in_sec, enrollment_type, nb_of_finger, user_id_UTF8, user_fields, enable_intermediate_replies, optional_param);
        return recv_biofinger_enroll();
      }

      /// <summary>
      /// Writes all eight enrollment inputs into one args struct. The user record travels inside
      /// the enrollment request, so the stored record and the captured templates are sent in a
      /// single call.
      /// </summary>
      public void send_biofinger_enroll(sbyte database_id, int timeout_in_sec, Enrollment_type enrollment_type, sbyte nb_of_finger, string user_id_UTF8, User_DB_record user_fields, bool enable_intermediate_replies, Bio_enroll_optional_param optional_param)
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("biofinger_enroll", Thrift.Protocol.TMessageType.Call, seqid_));
        biofinger_enroll_args args = new biofinger_enroll_args();
        args.Database_id = database_id;
        args.Timeout_in_sec = timeout_in_sec;
        args.Enrollment_type = enrollment_type;
        args.Nb_of_finger = nb_of_finger;
        args.User_id_UTF8 = user_id_UTF8;
        args.User_fields = user_fields;
        args.Enable_intermediate_replies = enable_intermediate_replies;
        args.Optional_param = optional_param;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Enrollment replies can carry eleven distinct failures. They are tested in the order
      /// written, and the first one set is thrown.
      /// </summary>
      public Bio_enroll_operation_reply recv_biofinger_enroll()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        biofinger_enroll_result result = new biofinger_enroll_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.incompatbile_ref_xcept) {
          throw result.Incompatbile_ref_xcept;
        }
        if (result.__isset.timeout_xcept) {
          throw result.Timeout_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.cancelled_xcept) {
          throw result.Cancelled_xcept;
        }
        if (result.__isset.duplicate_record_xcept) {
          throw result.Duplicate_record_xcept;
        }
        if (result.__isset.DB_full_xcept) {
          throw result.DB_full_xcept;
        }
        if (result.__isset.unavailable_field_xcept) {
          throw result.Unavailable_field_xcept;
        }
        // duplicated_finger_xcept is a separate field from duplicate_record_xcept and is tested
        // after it, so a reply flagging both raises the duplicate-record exception.
        if (result.__isset.duplicated_finger_xcept) {
          throw result.Duplicated_finger_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        // The SD card and unsupported-format checks come after generic_xcept. If the generic flag
        // is also set, the generic exception wins and these two are never raised.
        if (result.__isset.sd_card_not_found_xcept) {
          throw result.Sd_card_not_found_xcept;
        }
        if (result.__isset.unsupported_format_xcept) {
          throw result.Unsupported_format_xcept;
        }
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "biofinger_enroll failed: unknown result");
      }

      /// <summary>
      /// Perform a Face enrollment
      /// </summary>
      public Bio_enroll_operation_reply bioface_enroll(int timeout_in_sec, Enrollment_type enrollment_type, string user_id_UTF8, User_DB_record user_fields, Bio_enroll_optional_param optional_param)
      {
        // Face enrollment takes no database id, finger count or intermediate-replies flag. Its
        // send_ method therefore writes five fields.
        send_bioface_enroll(timeout_in_sec, enrollment_type, user_id_UTF8, user_fields, optional_param);
        return recv_bioface_enroll();
      }

      public void send_bioface_enroll(int timeout_in_sec, Enrollment_type enrollment_type, string user_id_UTF8, User_DB_record user_fields, Bio_enroll_optional_param optional_param)
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("bioface_enroll", Thrift.Protocol.TMessageType.Call, seqid_));
        bioface_enroll_args args = new bioface_enroll_args();
        args.Timeout_in_sec = timeout_in_sec;
        args.Enrollment_type = enrollment_type;
        args.User_id_UTF8 = user_id_UTF8;
        args.User_fields = user_fields;
        args.Optional_param = optional_param;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Same checks as finger enrollment minus the duplicated-finger and SD-card cases. Here
      /// unsupported_format_xcept is tested before generic_xcept, the opposite of the finger
      /// enrollment order.
      /// </summary>
      public Bio_enroll_operation_reply recv_bioface_enroll()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        bioface_enroll_result result = new bioface_enroll_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.incompatbile_ref_xcept) {
          throw result.Incompatbile_ref_xcept;
        }
        if (result.__isset.timeout_xcept) {
          throw result.Timeout_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.cancelled_xcept) {
          throw result.Cancelled_xcept;
        }
        if (result.__isset.duplicate_record_xcept) {
          throw result.Duplicate_record_xcept;
        }
        if (result.__isset.DB_full_xcept) {
          throw result.DB_full_xcept;
        }
        if (result.__isset.unavailable_field_xcept) {
          throw result.Unavailable_field_xcept;
        }
        if (result.__isset.unsupported_format_xcept) {
          throw result.Unsupported_format_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "bioface_enroll failed: unknown result");
      }

      /// <summary>
      /// Authenticate User with embedded PIN code
      /// </summary>
      public bool PIN_authenticate_db(int timeout_in_sec, string user_id_UTF8)
      {
        // Returns the server's verdict as a bool. Declared failures come back as exceptions, not
        // as a false value.
        send_PIN_authenticate_db(timeout_in_sec, user_id_UTF8);
        return recv_PIN_authenticate_db();
      }

      public void send_PIN_authenticate_db(int timeout_in_sec, string user_id_UTF8)
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("PIN_authenticate_db", Thrift.Protocol.TMessageType.Call, seqid_));
        PIN_authenticate_db_args args = new PIN_authenticate_db_args();
        args.Timeout_in_sec = timeout_in_sec;
        args.User_id_UTF8 = user_id_UTF8;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Only invalid-argument and generic failures are declared for the PIN check.
      /// </summary>
      public bool recv_PIN_authenticate_db()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        PIN_authenticate_db_result result = new PIN_authenticate_db_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // The isset flag, not the value, decides this branch. A reply carrying false with the flag
        // set returns false normally instead of falling through to MissingResult.
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "PIN_authenticate_db failed: unknown result");
      }

      /// <summary>
      /// Perform a terminal reset of the settings
      /// </summary>
      public void reset_factory_settings(List<Terminal_reset_settings_type> list_of_settings)
      {
        // Returns nothing, so a normal return from recv_reset_factory_settings is the only sign
        // the reset request succeeded.
        send_reset_factory_settings(list_of_settings);
        recv_reset_factory_settings();
      }

      public void send_reset_factory_settings(List<Terminal_reset_settings_type> list_of_settings)
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("reset_factory_settings", Thrift.Protocol.TMessageType.Call, seqid_));
        reset_factory_settings_args args = new reset_factory_settings_args();
        args.List_of_settings = list_of_settings;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Void operations have no success field, so completion is shown by the absence of any
      /// exception flag.
      /// </summary>
      public void recv_reset_factory_settings()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        reset_factory_settings_result result = new reset_factory_settings_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // Here generic_xcept is tested before invalid_argument_xcept, reversing the order used by
        // the other operations in this client.
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        // With no exception flag set, the method returns normally. Void calls therefore never
        // raise MissingResult.
        return;
      }

      /// <summary>
      /// This function returns the status of the user database.
      /// </summary>
      public DB_status user_DB_get_status(User_type type)
      {
        // type selects which user category's database status is requested and is sent as the only
        // argument.
        send_user_DB_get_status(type);
        return recv_user_DB_get_status();
      }

      public void send_user_DB_get_status(User_type type)
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("user_DB_get_status", Thrift.Protocol.TMessageType.Call, seqid_));
        user_DB_get_status_args args = new user_DB_get_status_args();
        args.Type = type;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// The status object is returned only when its flag is set. Otherwise generic_xcept is the
      /// sole declared failure.
      /// </summary>
      public DB_status recv_user_DB_get_status()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        user_DB_get_status_result result = new user_DB_get_status_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "user_DB_get_status failed: unknown result");
      }

      /// <summary>
      /// return the list of supported fields in a record
      /// </summary>
      public Thrift.Collections.THashSet<User_DB_fields> user_DB_get_fields()
      {
        // Takes no inputs, but still sends an args struct so the request has the same shape as
        // every other call.
        send_user_DB_get_fields();
        return recv_user_DB_get_fields();
      }

      public void send_user_DB_get_fields()
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("user_DB_get_fields", Thrift.Protocol.TMessageType.Call, seqid_));
        // The args struct has no fields here. Writing it still emits the struct framing that the
        // server's reader expects.
        user_DB_get_fields_args args = new user_DB_get_fields_args();
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Returns a THashSet of field identifiers, so each supported field appears once and the
      /// set's order carries no meaning.
      /// </summary>
      public Thrift.Collections.THashSet<User_DB_fields> recv_user_DB_get_fields()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        user_DB_get_fields_result result = new user_DB_get_fields_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "user_DB_get_fields failed: unknown result");
      }

      /// <summary>
      /// This function allows the caller to add/replace/modify users in users database.
      /// </summary>
      public void user_DB_set_users(Dictionary<string,User_DB_record> users, bool enable_similar_finger_check)
      {
        // The users dictionary is keyed by user id, so each id appears at most once per request.
        // The server decides whether an entry adds, replaces or modifies a record.
        send_user_DB_set_users(users, enable_similar_finger_check);
        recv_user_DB_set_users();
      }

      /// <summary>
      /// enable_similar_finger_check is sent alongside the records, so one flag applies to every
      /// user in the dictionary.
      /// </summary>
      public void send_user_DB_set_users(Dictionary<string,User_DB_record> users, bool enable_similar_finger_check)
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("user_DB_set_users", Thrift.Protocol.TMessageType.Call, seqid_));
        user_DB_set_users_args args = new user_DB_set_users_args();
        args.Users = users;
        args.Enable_similar_finger_check = enable_similar_finger_check;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Eight declared failures are checked in the order written. Capacity and unavailable-field
      /// errors come before argument and duplicate checks.
      /// </summary>
      public void recv_user_DB_set_users()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        user_DB_set_users_result result = new user_DB_set_users_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.DB_full_xcept) {
          throw result.DB_full_xcept;
        }
        if (result.__isset.unavailable_field_xcept) {
          throw result.Unavailable_field_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        // A similar-finger failure is reported through duplicate_finger_xcept. Checking it before
        // duplicate_user_xcept means a finger clash wins when both are flagged.
        if (result.__isset.duplicate_finger_xcept) {
          throw result.Duplicate_finger_xcept;
        }
        if (result.__isset.duplicate_user_xcept) {
          throw result.Duplicate_user_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        if (result.__isset.sd_card_not_found_xcept) {
          throw result.Sd_card_not_found_xcept;
        }
        if (result.__isset.unsupported_format_xcept) {
          throw result.Unsupported_format_xcept;
        }
        // Reaching here means no failure flag was set, which this void call treats as success.
        return;
      }

      /// <summary>
      /// This functions deletes user records from the database. Each user id of the set is tentatively deleted.
      /// </summary>
      public Dictionary<string,bool> user_DB_delete_records(Thrift.Collections.THashSet<string> user_IDs_UTF8)
      {
        // Returns a map from each requested id to a bool per id, so one call can partly succeed. A
        // failure of the whole request is still thrown as generic_xcept.
        send_user_DB_delete_records(user_IDs_UTF8);
        return recv_user_DB_delete_records();
      }

      public void send_user_DB_delete_records(Thrift.Collections.THashSet<string> user_IDs_UTF8)
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("user_DB_delete_records", Thrift.Protocol.TMessageType.Call, seqid_));
        user_DB_delete_records_args args = new user_DB_delete_records_args();
        args.User_IDs_UTF8 = user_IDs_UTF8;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// The per-id outcomes arrive as the success value. Only the generic exception is declared
      /// for this operation.
      /// </summary>
      public Dictionary<string,bool> recv_user_DB_delete_records()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        user_DB_delete_records_result result = new user_DB_delete_records_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "user_DB_delete_records failed: unknown result");
      }

      /// <summary>
      /// Delete all user-id stored in the user database
      /// </summary>
      public void user_DB_delete_all_records()
      {
        // No ids are passed, so the call carries an empty args struct and covers every stored
        // user.
        send_user_DB_delete_all_records();
        recv_user_DB_delete_all_records();
      }

      public void send_user_DB_delete_all_records()
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("user_DB_delete_all_records", Thrift.Protocol.TMessageType.Call, seqid_));
        user_DB_delete_all_records_args args = new user_DB_delete_all_records_args();
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Only generic_xcept is declared, and any reply without it counts as success.
      /// </summary>
      public void recv_user_DB_delete_all_records()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        user_DB_delete_all_records_result result = new user_DB_delete_all_records_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        return;
      }

      /// <summary>
      /// User DB get users.
      /// </summary>
      public Dictionary<string,User_DB_record> user_DB_get_users(Thrift.Collections.THashSet<string> user_IDs_UTF8, Thrift.Collections.THashSet<User_DB_fields> requested_fields)
      {
        // Both sets are sent unchanged. requested_fields names the record fields the server should
        // fill in each returned User_DB_record.
        send_user_DB_get_users(user_IDs_UTF8, requested_fields);
        return recv_user_DB_get_users();
      }

      public void send_user_DB_get_users(Thrift.Collections.THashSet<string> user_IDs_UTF8, Thrift.Collections.THashSet<User_DB_fields> requested_fields)
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("user_DB_get_users", Thrift.Protocol.TMessageType.Call, seqid_));
        user_DB_get_users_args args = new user_DB_get_users_args();
        args.User_IDs_UTF8 = user_IDs_UTF8;
        args.Requested_fields = requested_fields;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// An invalid argument, such as an unsupported requested field, is tested before the generic
      /// failure.
      /// </summary>
      public Dictionary<string,User_DB_record> recv_user_DB_get_users()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        user_DB_get_users_result result = new user_DB_get_users_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "user_DB_get_users failed: unknown result");
      }

      /// <summary>
      /// User DB get User-IDs
      /// </summary>
      public Thrift.Collections.THashSet<string> user_DB_get_user_IDs(User_type type)
      {
        // type filters which users' ids are listed, and the ids come back as a set, so each id
        // appears at most once.
        send_user_DB_get_user_IDs(type);
        return recv_user_DB_get_user_IDs();
      }

      public void send_user_DB_get_user_IDs(User_type type)
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("user_DB_get_user_IDs", Thrift.Protocol.TMessageType.Call, seqid_));
        user_DB_get_user_IDs_args args = new user_DB_get_user_IDs_args();
        args.Type = type;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Returns the id set when the success flag is set. Otherwise it throws generic_xcept or
      /// MissingResult.
      /// </summary>
      public Thrift.Collections.THashSet<string> recv_user_DB_get_user_IDs()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        user_DB_get_user_IDs_result result = new user_DB_get_user_IDs_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "user_DB_get_user_IDs failed: unknown result");
      }

      /// <summary>
      /// Set Dynamic messages list
      /// </summary>
      public void dynamic_message_set(Dictionary<string,Dynamic_msg_DB_record> dm_list)
      {
        // Messages are keyed by string in dm_list, so each key carries at most one
        // Dynamic_msg_DB_record per request.
        send_dynamic_message_set(dm_list);
        recv_dynamic_message_set();
      }

      public void send_dynamic_message_set(Dictionary<string,Dynamic_msg_DB_record> dm_list)
      {
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("dynamic_message_set", Thrift.Protocol.TMessageType.Call, seqid_));
        dynamic_message_set_args args = new dynamic_message_set_args();
        args.Dm_list = dm_list;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Void reply. Invalid-argument, SD-card and generic failures are tested in that order, and
      /// no flag set means success.
      /// </summary>
      public void recv_dynamic_message_set()
      {
        Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
          Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        dynamic_message_set_result result = new dynamic_message_set_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.sd_card_not_found_xcept) {
          throw result.Sd_card_not_found_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        return;
      }

      /// <summary>
      /// Return list of Dynamic messages
      /// </summary>
      public Dictionary<string,Dynamic_msg_DB_record> dynamic_message_get(Thrift.Collections.THashSet<string> user_IDs_UTF8)
      {
        // Like the other wrappers, it writes the request and then blocks in
        // recv_dynamic_message_get for the matching reply.
        send_dynamic_message_get(user_IDs_UTF8);
        return recv_dynamic_message_get();
      }

      /// <summary>
      /// Sends the requested ids as a set, so a duplicate id cannot be requested twice in one call.
      /// </summary>
      public void send_dynamic_message_get(Thrift.Collections.THashSet<string> user_IDs_UTF8)
      {
        // The method name must equal the server's operation name, and the header carries the
        // current seqid_ unchanged.
        oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("dynamic_message_get", Thrift.Protocol.TMessageType.Call, seqid_));
        dynamic_message_get_args args = new dynamic_message_get_args();
        args.User_IDs_UTF8 = user_IDs_UTF8;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }
    }

  }
