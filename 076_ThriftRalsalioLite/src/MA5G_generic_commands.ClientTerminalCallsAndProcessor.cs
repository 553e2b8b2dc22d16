public partial class MA5G_generic_commands {
  public partial class Client : Common_generic_commands.Client, MA5G_generic_commands.Iface, MA5G_generic_commands.ISync , Common_generic_commands.ISync {
    /// <summary>
    /// Reads the reply to an MMI_play request already written on this client, taking the next
    /// message on iprot_ as that reply. The call has no return value, so it finishes normally only
    /// when the result struct carries neither of its two declared exceptions.
    /// </summary>
    public void recv_MMI_play() {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      // A message of type Exception carries a TApplicationException instead of a result struct, so
      // it is decoded as that type. ReadMessageEnd runs before the throw so that iprot_ is left at
      // a message boundary for whatever is read next.
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      MA5G_generic_commands.MMI_play_result result = new MA5G_generic_commands.MMI_play_result();
      // Read fills only the fields that are present in the reply and marks each one in __isset.
      // The checks below test those flags, not the field values.
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // The declared exceptions are tested in a fixed order. If a reply ever set both flags,
      // invalid_argument_xcept is the one thrown and generic_xcept is ignored.
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      // Reaching this line means no exception flag was set, which is the only success outcome for
      // a call with no return value.
      return;
    }

    /// <summary>
    /// Blocking call that writes the request and then waits for and decodes the reply, using the
    /// same client's protocols. Because the recv step takes whatever message comes next, a second
    /// call on this client must not start until this one's recv has returned.
    /// </summary>
    public void MMI_play_advanced(MMI_play_params mmi_play_params)
    {
      send_MMI_play_advanced(mmi_play_params);
      recv_MMI_play_advanced();
    }

    /// <summary>
    /// Writes a Call message whose body is the MMI_play_advanced args struct. Nothing is read here,
    /// so on its own this method leaves a reply waiting that a later recv_MMI_play_advanced must
    /// take.
    /// </summary>
    public void send_MMI_play_advanced(MMI_play_params mmi_play_params)
    {
      // The message name must equal the key that the Processor registers, "MMI_play_advanced", or
      // the server answers with UnknownMethod. The current seqid_ is stamped on the request, and
      // this method does not change seqid_.
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("MMI_play_advanced", Thrift.Protocol.TMessageType.Call, seqid_));
      MA5G_generic_commands.MMI_play_advanced_args args = new MA5G_generic_commands.MMI_play_advanced_args();
      args.Mmi_play_params = mmi_play_params;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      // Flush pushes any buffered request bytes onto the transport. Without it, a buffered
      // transport could keep holding the request while recv blocks waiting for a reply that never
      // comes.
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Reads the reply to the MMI_play_advanced request that the send step has just written. The
    /// reply is handled the same way as in recv_MMI_play, using the MMI_play_advanced result struct
    /// and the same two declared exceptions.
    /// </summary>
    public void recv_MMI_play_advanced()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      // The result struct type must match the call that was sent. Decoding a reply with another
      // call's result struct would read the wrong field layout.
      MA5G_generic_commands.MMI_play_advanced_result result = new MA5G_generic_commands.MMI_play_advanced_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      return;
    }

    /// <summary>
    /// Sends one file description together with one chunk, and returns the User_templates taken
    /// from the reply. Every failure, whether declared or transport-level, surfaces as an exception
    /// thrown from the recv step.
    /// </summary>
    public User_templates picture_code_2D_template(File_details file_details, File_chunk chunk)
    {
      send_picture_code_2D_template(file_details, chunk);
      return recv_picture_code_2D_template();
    }

    public void send_picture_code_2D_template(File_details file_details, File_chunk chunk)
    {
      // The request carries two fields, file_details and chunk, both set on the args struct before
      // it is serialized.
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("picture_code_2D_template", Thrift.Protocol.TMessageType.Call, seqid_));
      MA5G_generic_commands.picture_code_2D_template_args args = new MA5G_generic_commands.picture_code_2D_template_args();
      args.File_details = file_details;
      args.Chunk = chunk;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// For calls that return a value, success is checked before any exception flag. A reply that
    /// sets none of the five fields does not return null; it ends in the MissingResult exception at
    /// the bottom.
    /// </summary>
    public User_templates recv_picture_code_2D_template()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      MA5G_generic_commands.picture_code_2D_template_result result = new MA5G_generic_commands.picture_code_2D_template_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // Returns the decoded success value whenever its flag is set, before any exception field is
      // looked at.
      if (result.__isset.success) {
        return result.Success;
      }
      // The exception flags are checked in the order file_name_missing, invalid_file_ext,
      // invalid_argument, generic, and the first one found set is thrown.
      if (result.__isset.file_name_missing_xcept) {
        throw result.File_name_missing_xcept;
      }
      if (result.__isset.invalid_file_ext_xcept) {
        throw result.Invalid_file_ext_xcept;
      }
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      // Reached when the result struct decoded with no field marked as set, for example when the
      // peer sent an empty struct.
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "picture_code_2D_template failed: unknown result");
    }

    /// <summary>
    /// reboot_on_success is sent as a plain bool alongside file_details. The reply is a
    /// Commit_operation_reply whenever no declared exception comes back.
    /// </summary>
    public Commit_operation_reply file_commit(File_details file_details, bool reboot_on_success)
    {
      send_file_commit(file_details, reboot_on_success);
      return recv_file_commit();
    }

    public void send_file_commit(File_details file_details, bool reboot_on_success)
    {
      // The request is named "file_commit", the key the Processor maps to file_commit_Process.
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("file_commit", Thrift.Protocol.TMessageType.Call, seqid_));
      MA5G_generic_commands.file_commit_args args = new MA5G_generic_commands.file_commit_args();
      args.File_details = file_details;
      args.Reboot_on_success = reboot_on_success;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Six exception kinds are declared for this call. After success they are tested in the order
    /// invalid_argument, file_name_missing, file_inexistent, invalid_file_name, file_commit,
    /// generic.
    /// </summary>
    public Commit_operation_reply recv_file_commit()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      MA5G_generic_commands.file_commit_result result = new MA5G_generic_commands.file_commit_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.file_name_missing_xcept) {
        throw result.File_name_missing_xcept;
      }
      if (result.__isset.file_inexistent_xcept) {
        throw result.File_inexistent_xcept;
      }
      if (result.__isset.invalid_file_name_xcept) {
        throw result.Invalid_file_name_xcept;
      }
      if (result.__isset.file_commit_xcept) {
        throw result.File_commit_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      // No success flag and no exception flag means the reply gave no usable outcome, so
      // MissingResult is raised instead of returning a default value.
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "file_commit failed: unknown result");
    }

    /// <summary>
    /// Call with no arguments that returns the Terminal_fw_info taken from the reply.
    /// </summary>
    public Terminal_fw_info terminal_get_FW_information()
    {
      send_terminal_get_FW_information();
      return recv_terminal_get_FW_information();
    }

    public void send_terminal_get_FW_information()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("terminal_get_FW_information", Thrift.Protocol.TMessageType.Call, seqid_));
      // An args struct with no fields is still written, so the message body is always a struct.
      // Process, for instance, skips exactly one struct when the method name is unknown.
      MA5G_generic_commands.terminal_get_FW_information_args args = new MA5G_generic_commands.terminal_get_FW_information_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Apart from success, only generic_xcept is declared for this call.
    /// </summary>
    public Terminal_fw_info recv_terminal_get_FW_information()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      MA5G_generic_commands.terminal_get_FW_information_result result = new MA5G_generic_commands.terminal_get_FW_information_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      // A reply with neither success nor generic_xcept set ends here with MissingResult.
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "terminal_get_FW_information failed: unknown result");
    }

    /// <summary>
    /// Call with no return value for file_details. It returns once the peer's reply decodes without
    /// a declared exception.
    /// </summary>
    public void file_cancel(File_details file_details)
    {
      send_file_cancel(file_details);
      recv_file_cancel();
    }

    public void send_file_cancel(File_details file_details)
    {
      // The name "file_cancel" must match the Processor key for file_cancel_Process.
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("file_cancel", Thrift.Protocol.TMessageType.Call, seqid_));
      MA5G_generic_commands.file_cancel_args args = new MA5G_generic_commands.file_cancel_args();
      args.File_details = file_details;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Only invalid_argument_xcept and generic_xcept are declared; if neither is set, the call
    /// counts as successful.
    /// </summary>
    public void recv_file_cancel()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      MA5G_generic_commands.file_cancel_result result = new MA5G_generic_commands.file_cancel_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      return;
    }

    /// <summary>
    /// The parameter has the same name as the method and as the args field it is assigned to.
    /// </summary>
    public void terminal_set_security_state(Terminal_security_state terminal_set_security_state)
    {
      send_terminal_set_security_state(terminal_set_security_state);
      recv_terminal_set_security_state();
    }

    public void send_terminal_set_security_state(Terminal_security_state terminal_set_security_state)
    {
      // Sends a Call message that holds one Terminal_security_state field.
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("terminal_set_security_state", Thrift.Protocol.TMessageType.Call, seqid_));
      MA5G_generic_commands.terminal_set_security_state_args args = new MA5G_generic_commands.terminal_set_security_state_args();
      args.Terminal_set_security_state = terminal_set_security_state;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Handles the reply like the other calls with no return value: an Exception message throws
    /// TApplicationException, and a set declared flag throws that exception.
    /// </summary>
    public void recv_terminal_set_security_state()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      MA5G_generic_commands.terminal_set_security_state_result result = new MA5G_generic_commands.terminal_set_security_state_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      return;
    }

    /// <summary>
    /// Call with no arguments that returns the Terminal_security_state found in the reply's success
    /// field.
    /// </summary>
    public Terminal_security_state terminal_get_security_state()
    {
      send_terminal_get_security_state();
      return recv_terminal_get_security_state();
    }

    public void send_terminal_get_security_state()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("terminal_get_security_state", Thrift.Protocol.TMessageType.Call, seqid_));
      MA5G_generic_commands.terminal_get_security_state_args args = new MA5G_generic_commands.terminal_get_security_state_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Success is tested first, then generic_xcept, and MissingResult is thrown if neither is set.
    /// </summary>
    public Terminal_security_state recv_terminal_get_security_state()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      MA5G_generic_commands.terminal_get_security_state_result result = new MA5G_generic_commands.terminal_get_security_state_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "terminal_get_security_state failed: unknown result");
    }

    /// <summary>
    /// keep_ethernet is the only argument and is sent as a bool.
    /// </summary>
    public void terminal_hardreset(bool keep_ethernet)
    {
      send_terminal_hardreset(keep_ethernet);
      recv_terminal_hardreset();
    }

    public void send_terminal_hardreset(bool keep_ethernet)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("terminal_hardreset", Thrift.Protocol.TMessageType.Call, seqid_));
      MA5G_generic_commands.terminal_hardreset_args args = new MA5G_generic_commands.terminal_hardreset_args();
      args.Keep_ethernet = keep_ethernet;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// The same two declared exceptions as the other calls with no return value; a reply with no
    /// flags set means the call succeeded.
    /// </summary>
    public void recv_terminal_hardreset()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      MA5G_generic_commands.terminal_hardreset_result result = new MA5G_generic_commands.terminal_hardreset_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      return;
    }

    /// <summary>
    /// The challenge is sent out, and the reply's success field comes back as the same type,
    /// Authenticity_params. This client does not inspect the returned values.
    /// </summary>
    public Authenticity_params terminal_prove_authenticity(Authenticity_params challenge)
    {
      send_terminal_prove_authenticity(challenge);
      return recv_terminal_prove_authenticity();
    }

    public void send_terminal_prove_authenticity(Authenticity_params challenge)
    {
      // The request is named "terminal_prove_authenticity" and carries the challenge as its only
      // field.
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("terminal_prove_authenticity", Thrift.Protocol.TMessageType.Call, seqid_));
      MA5G_generic_commands.terminal_prove_authenticity_args args = new MA5G_generic_commands.terminal_prove_authenticity_args();
      args.Challenge = challenge;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Success is tested first, then invalid_argument, then generic, and MissingResult is thrown if
    /// none of them is set.
    /// </summary>
    public Authenticity_params recv_terminal_prove_authenticity()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      MA5G_generic_commands.terminal_prove_authenticity_result result = new MA5G_generic_commands.terminal_prove_authenticity_result();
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
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "terminal_prove_authenticity failed: unknown result");
    }

    /// <summary>
    /// Like picture_code_2D_template, but it also sends a list of Bio_template entries and gets
    /// back a list of User_templates instead of a single value.
    /// </summary>
    public System.Collections.Generic.List<User_templates> picture_code_2D_template_advanced(File_details file_details, File_chunk chunk, System.Collections.Generic.List<Bio_template> template_type_format)
    {
      send_picture_code_2D_template_advanced(file_details, chunk, template_type_format);
      return recv_picture_code_2D_template_advanced();
    }

    public void send_picture_code_2D_template_advanced(File_details file_details, File_chunk chunk, System.Collections.Generic.List<Bio_template> template_type_format)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("picture_code_2D_template_advanced", Thrift.Protocol.TMessageType.Call, seqid_));
      MA5G_generic_commands.picture_code_2D_template_advanced_args args = new MA5G_generic_commands.picture_code_2D_template_advanced_args();
      args.File_details = file_details;
      args.Chunk = chunk;
      // All three fields are assigned before Write, so the list goes out together with
      // file_details and chunk in a single args struct.
      args.Template_type_format = template_type_format;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// After success, six exception flags are checked in the order file_name_missing,
    /// invalid_file_ext, invalid_argument, conversion_image, invalid_size, generic.
    /// </summary>
    public System.Collections.Generic.List<User_templates> recv_picture_code_2D_template_advanced()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      MA5G_generic_commands.picture_code_2D_template_advanced_result result = new MA5G_generic_commands.picture_code_2D_template_advanced_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.file_name_missing_xcept) {
        throw result.File_name_missing_xcept;
      }
      if (result.__isset.invalid_file_ext_xcept) {
        throw result.Invalid_file_ext_xcept;
      }
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.conversion_image_xcept) {
        throw result.Conversion_image_xcept;
      }
      if (result.__isset.xcept_invalid_size) {
        throw result.Xcept_invalid_size;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      // Reached only when the reply set none of the seven result fields.
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "picture_code_2D_template_advanced failed: unknown result");
    }
  }
  public partial class Processor : Common_generic_commands.Processor, Thrift.TProcessor {
    /// <summary>
    /// Holds the handler object, typed as this class's ISync. The constructor also passes the same
    /// object to the base constructor.
    /// </summary>
    private MA5G_generic_commands.ISync iface_;

    /// <summary>
    /// Registers a handler for each method name in processMap_. A key must match exactly the name a
    /// client writes in WriteMessageBegin; for example, send_file_commit writes "file_commit". Any
    /// name without an entry is answered by Process with UnknownMethod.
    /// </summary>
    public Processor(MA5G_generic_commands.ISync iface)
      : base(iface)
    {
      iface_ = iface;
      // Each entry pairs a method name string with the handler of the same name plus _Process. A
      // typo in either side breaks dispatch for that call only.
      processMap_["job_code_load_lists"] = job_code_load_lists_Process;
      processMap_["job_code_retrieve_lists"] = job_code_retrieve_lists_Process;
      processMap_["job_code_retrieve_list_indices"] = job_code_retrieve_list_indices_Process;
      processMap_["job_code_check_value_against_user"] = job_code_check_value_against_user_Process;
      processMap_["job_code_empty_lists"] = job_code_empty_lists_Process;
      processMap_["job_code_remove_all_lists"] = job_code_remove_all_lists_Process;
      processMap_["transaction_log_get_status"] = transaction_log_get_status_Process;
      processMap_["transaction_log_retrieve"] = transaction_log_retrieve_Process;
      processMap_["transaction_log_delete_all"] = transaction_log_delete_all_Process;
      processMap_["transaction_log_get_fields"] = transaction_log_get_fields_Process;
      processMap_["transaction_log_delete"] = transaction_log_delete_Process;
      processMap_["transaction_log_tag_read"] = transaction_log_tag_read_Process;
      processMap_["config_get_all_params_name"] = config_get_all_params_name_Process;
      processMap_["config_get_params"] = config_get_params_Process;
      processMap_["config_set_params"] = config_set_params_Process;
      processMap_["config_get_range"] = config_get_range_Process;
      processMap_["cls_authenticate_user"] = cls_authenticate_user_Process;
      processMap_["biofinger_identify"] = biofinger_identify_Process;
      processMap_["bioface_identify"] = bioface_identify_Process;
      processMap_["biofinger_authenticate_db"] = biofinger_authenticate_db_Process;
      processMap_["bioface_authenticate_db"] = bioface_authenticate_db_Process;
      processMap_["biofinger_authenticate_ref"] = biofinger_authenticate_ref_Process;
      processMap_["bioface_authenticate_ref"] = bioface_authenticate_ref_Process;
      processMap_["biofinger_enroll"] = biofinger_enroll_Process;
      processMap_["bioface_enroll"] = bioface_enroll_Process;
      processMap_["PIN_authenticate_db"] = PIN_authenticate_db_Process;
      processMap_["reset_factory_settings"] = reset_factory_settings_Process;
      processMap_["user_DB_get_status"] = user_DB_get_status_Process;
      processMap_["user_DB_get_fields"] = user_DB_get_fields_Process;
      processMap_["user_DB_set_users"] = user_DB_set_users_Process;
      processMap_["user_DB_delete_records"] = user_DB_delete_records_Process;
      processMap_["user_DB_delete_all_records"] = user_DB_delete_all_records_Process;
      processMap_["user_DB_get_users"] = user_DB_get_users_Process;
      processMap_["user_DB_get_user_IDs"] = user_DB_get_user_IDs_Process;
      processMap_["dynamic_message_set"] = dynamic_message_set_Process;
      processMap_["dynamic_message_get"] = dynamic_message_get_Process;
      processMap_["dynamic_message_reset"] = dynamic_message_reset_Process;
      processMap_["dynamic_message_get_user_IDs"] = dynamic_message_get_user_IDs_Process;
      processMap_["external_db_get_id"] = external_db_get_id_Process;
      processMap_["external_db_verify_user"] = external_db_verify_user_Process;
      processMap_["external_db_clear_id"] = external_db_clear_id_Process;
      processMap_["mc_write"] = mc_write_Process;
      processMap_["cls_get_info"] = cls_get_info_Process;
      processMap_["cls_write"] = cls_write_Process;
      processMap_["cls_write_user_card"] = cls_write_user_card_Process;
      processMap_["cls_write_admin_card"] = cls_write_admin_card_Process;
      processMap_["cls_erase"] = cls_erase_Process;
      processMap_["key_load"] = key_load_Process;
      processMap_["key_reset"] = key_reset_Process;
      processMap_["cls_process_special_card"] = cls_process_special_card_Process;
      processMap_["terminal_get_configuration"] = terminal_get_configuration_Process;
      processMap_["time_get_predefined_time_zone_list"] = time_get_predefined_time_zone_list_Process;
      processMap_["distant_session_set_state"] = distant_session_set_state_Process;
      processMap_["distant_session_set_state_advanced"] = distant_session_set_state_advanced_Process;
      processMap_["distant_session_get_state"] = distant_session_get_state_Process;
      processMap_["cancel_operation"] = cancel_operation_Process;
      processMap_["terminal_switch_protocol"] = terminal_switch_protocol_Process;
      processMap_["get_terminal_capabilities"] = get_terminal_capabilities_Process;
      processMap_["wiegand_clock_data_send_string"] = wiegand_clock_data_send_string_Process;
      processMap_["wiegand_clock_data_send_and_read_status"] = wiegand_clock_data_send_and_read_status_Process;
      processMap_["display_text"] = display_text_Process;
      processMap_["display_text_advanced"] = display_text_advanced_Process;
      processMap_["file_get"] = file_get_Process;
      processMap_["file_get_filenames"] = file_get_filenames_Process;
      processMap_["get_sdac_status"] = get_sdac_status_Process;
      processMap_["trigger_relay"] = trigger_relay_Process;
      processMap_["authorized_IP_get_list"] = authorized_IP_get_list_Process;
      processMap_["authorized_IP_add"] = authorized_IP_add_Process;
      processMap_["authorized_IP_delete"] = authorized_IP_delete_Process;
      processMap_["authorized_IP_get_range_list"] = authorized_IP_get_range_list_Process;
      processMap_["authorized_IP_add_range"] = authorized_IP_add_range_Process;
      processMap_["authorized_IP_delete_range"] = authorized_IP_delete_range_Process;
      processMap_["password_set"] = password_set_Process;
      processMap_["password_verify"] = password_verify_Process;
      processMap_["password_reset"] = password_reset_Process;
      processMap_["passphrase_set"] = passphrase_set_Process;
      processMap_["passphrase_reset"] = passphrase_reset_Process;
      processMap_["retrieve_keypad_input"] = retrieve_keypad_input_Process;
      processMap_["retrieve_keypad_input_advanced"] = retrieve_keypad_input_advanced_Process;
      processMap_["access_schedule_retrieve"] = access_schedule_retrieve_Process;
      processMap_["access_schedule_store"] = access_schedule_store_Process;
      processMap_["access_schedule_delete"] = access_schedule_delete_Process;
      processMap_["door_open_schedule_retrieve"] = door_open_schedule_retrieve_Process;
      processMap_["door_open_schedule_store"] = door_open_schedule_store_Process;
      processMap_["door_open_schedule_delete"] = door_open_schedule_delete_Process;
      processMap_["holiday_schedule_retrieve"] = holiday_schedule_retrieve_Process;
      processMap_["holiday_schedule_store"] = holiday_schedule_store_Process;
      processMap_["holiday_schedule_delete"] = holiday_schedule_delete_Process;
      processMap_["scan_WIFI_networks"] = scan_WIFI_networks_Process;
      processMap_["events_set_config"] = events_set_config_Process;
      processMap_["events_get_config"] = events_get_config_Process;
      processMap_["licenses_add"] = licenses_add_Process;
      processMap_["licenses_get"] = licenses_get_Process;
      processMap_["config_get_video_phone_params"] = config_get_video_phone_params_Process;
      processMap_["config_set_video_phone_params"] = config_set_video_phone_params_Process;
      processMap_["send_to_host"] = send_to_host_Process;
      processMap_["retrieve_language_file_list"] = retrieve_language_file_list_Process;
      processMap_["start_firmware_upgrade"] = start_firmware_upgrade_Process;
      // The entries from MMI_play onward pair with the send methods defined in Client above.
      processMap_["MMI_play"] = MMI_play_Process;
      processMap_["MMI_play_advanced"] = MMI_play_advanced_Process;
      processMap_["picture_code_2D_template"] = picture_code_2D_template_Process;
      processMap_["file_commit"] = file_commit_Process;
      processMap_["terminal_get_FW_information"] = terminal_get_FW_information_Process;
      processMap_["file_cancel"] = file_cancel_Process;
      processMap_["terminal_set_security_state"] = terminal_set_security_state_Process;
      processMap_["terminal_get_security_state"] = terminal_get_security_state_Process;
      processMap_["terminal_hardreset"] = terminal_hardreset_Process;
      processMap_["terminal_prove_authenticity"] = terminal_prove_authenticity_Process;
      processMap_["picture_code_2D_template_advanced"] = picture_code_2D_template_advanced_Process;
    }

    /// <summary>
    /// The new modifier hides the base Process when it is called through a
    /// Common_generic_commands.Processor reference. Because the class lists Thrift.TProcessor
    /// again, calls made through that interface reach this version. It returns true while the
    /// connection can keep serving and false on IOException.
    /// </summary>
    public new bool Process(Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      try
      {
        // Reads only the message header here. The argument struct stays on iprot for the handler
        // to read, or is skipped below.
        Thrift.Protocol.TMessage msg = iprot.ReadMessageBegin();
        Common_generic_commands.Processor.ProcessFunction fn;
        // TryGetValue leaves fn null when the name has no entry, and the null check below depends
        // on that.
        processMap_.TryGetValue(msg.Name, out fn);
        if (fn == null)
        {
          // Consumes the unread args struct and the message end, so that the next ReadMessageBegin
          // starts at a real message boundary.
          Thrift.Protocol.TProtocolUtil.Skip(iprot, Thrift.Protocol.TType.Struct);
          iprot.ReadMessageEnd();
          // The error text includes the received name; for example, a request named "foo" gets the
          // message "Invalid method name: 'foo'".
          Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '"+msg.Name+"'");
          // The reply reuses the incoming name and SeqID as an Exception message, so the caller's
          // recv step reads it as a TApplicationException and throws it.
          oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(msg.Name, Thrift.Protocol.TMessageType.Exception, msg.SeqID));
          x.Write(oprot);
          oprot.WriteMessageEnd();
          oprot.Transport.Flush();
          // An unknown method is treated as an error for that one call, so true is returned and
          // the connection keeps serving later requests.
          return true;
        }
        // The handler receives the sequence id and both protocols, and reading the args and
        // writing the reply are left to it.
        fn(msg.SeqID, iprot, oprot);
      }
      catch (System.IO.IOException)
      {
        // An IOException from reading or writing is reported as false. Other exception types are
        // not caught here and reach whoever called Process.
        return false;
      }
      return true;
    }
  }
}
