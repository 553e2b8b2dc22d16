/*
 * Server-side request handlers for a Thrift service that covers job code lists, a transaction log,
 * configuration parameters and biometric identification or authentication. Each handler follows
 * the same pipeline. It reads the call's argument struct from iprot and closes the incoming
 * message. It then invokes the matching method on iface_ and writes a Reply, tagged with the
 * caller's seqid, that carries either the return value or the declared exception the method threw.
 * Transport failures are rethrown to the caller, and any other failure is logged to standard error
 * and sent to the client as an InternalError application exception. The handlers share no state
 * beyond iface_ and the protocol objects passed in, and each expects the message header to have
 * been read already by whoever dispatches to it.
 */
using System;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;
using ThriftRalsalioLite;

public partial class MA5G_generic_commands {

  //
  // Processor for Thrift Service
  //
  public partial class Processor : Common_generic_commands.Processor, Thrift.TProcessor
  {
    /// <summary>
    /// Handles job_code_load_lists, whose service method returns nothing. A reply in which none of
    /// the four exception fields is set is what tells the client that the lists were loaded. This
    /// handler reads only the argument struct and the message end, so its dispatcher must already
    /// have consumed the message header.
    /// </summary>
    public void job_code_load_lists_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      // Argument parsing happens outside both try blocks. A malformed or truncated request
      // therefore propagates out of this method before any reply is written, and the client gets
      // no response for this seqid from here.
      MA5G_generic_commands.job_code_load_lists_args args = new MA5G_generic_commands.job_code_load_lists_args();
      args.Read(iprot);
      // ReadMessageEnd must follow the argument read so that the input protocol is positioned past
      // this message before the service call runs.
      iprot.ReadMessageEnd();
      // The result is created before the call so that every outcome of the inner try is serialized
      // through the same struct, whether that is a normal return or one of the declared
      // exceptions.
      job_code_load_lists_result result = new job_code_load_lists_result();
      try {
        try {
          // Only the exceptions caught just below belong to the call's contract. They are stored
          // on the result and returned as a normal Reply instead of ending the handler.
          iface_.job_code_load_lists(args.List_values);
        } catch (Job_code_list_data_invalid jc_invalid_list_ex) {
          // C# picks the first catch clause whose type matches, so each declared exception lands
          // in exactly one result field. For example, a Job_code_list_data_invalid thrown by the
          // load sets only Jc_invalid_list_ex and leaves the other three fields unset.
          result.Jc_invalid_list_ex = jc_invalid_list_ex;
        } catch (Job_code_list_array_full jc_list_full_ex) {
          result.Jc_list_full_ex = jc_list_full_ex;
        } catch (Invalid_job_code_array_length jc_invalid_array_length_ex) {
          result.Jc_invalid_array_length_ex = jc_invalid_array_length_ex;
        } catch (Generic_error generic_xcept) {
          // Generic_error is the last clause. Any exception type not named here escapes the inner
          // try and reaches the outer Exception handler instead of the result.
          result.Generic_xcept = generic_xcept;
        }
        // The reply reuses the incoming seqid so the client can match it to its pending call. With
        // seqid 7, this writes TMessage("job_code_load_lists", Reply, 7) followed by the result
        // struct.
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("job_code_load_lists", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        // A transport failure is rethrown without any attempt to write to oprot. Because the throw
        // leaves the method, the WriteMessageEnd and Flush below are skipped in that case.
        throw;
      } catch (Exception ex) {
        // Any other failure, including one raised while serializing the result, is logged with its
        // full stack trace to standard error.
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        // The client receives only the InternalError type and this fixed text, never the details
        // of the original exception.
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        // The Exception message type tells the client to decode a TApplicationException instead of
        // the result struct. The same seqid is kept so the failure still matches the pending call.
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("job_code_load_lists", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      // Both the Reply path and the InternalError path fall through to here. Flushing pushes the
      // buffered message out to the transport so the client is not left waiting for it.
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles job_code_retrieve_lists by passing args.List_numbers to the service and returning
    /// its value in Success. The declared failures are invalid list data and the generic error.
    /// </summary>
    public void job_code_retrieve_lists_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.job_code_retrieve_lists_args args = new MA5G_generic_commands.job_code_retrieve_lists_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      job_code_retrieve_lists_result result = new job_code_retrieve_lists_result();
      try {
        try {
          // Success is assigned only when the call returns normally. If the call throws one of the
          // caught types, Success stays unset and the client reads the exception field instead.
          result.Success = iface_.job_code_retrieve_lists(args.List_numbers);
        } catch (Job_code_list_data_invalid jc_invalid_list_ex) {
          result.Jc_invalid_list_ex = jc_invalid_list_ex;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("job_code_retrieve_lists", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("job_code_retrieve_lists", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles job_code_retrieve_list_indices, which passes no parameters to the service. The args
    /// struct is still read so that the argument payload is consumed from the stream before the
    /// message end.
    /// </summary>
    public void job_code_retrieve_list_indices_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.job_code_retrieve_list_indices_args args = new MA5G_generic_commands.job_code_retrieve_list_indices_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      job_code_retrieve_list_indices_result result = new job_code_retrieve_list_indices_result();
      try {
        try {
          // Generic_error is the only declared failure here, so any other exception from the
          // service becomes an InternalError.
          result.Success = iface_.job_code_retrieve_list_indices();
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("job_code_retrieve_list_indices", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("job_code_retrieve_list_indices", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles job_code_check_value_against_user with args.User_id and args.Jobcode_value. The
    /// service returns nothing, so a failed check reaches the client only through
    /// Jc_validation_failed_ex. A reply with no exception field set means the value was accepted.
    /// </summary>
    public void job_code_check_value_against_user_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.job_code_check_value_against_user_args args = new MA5G_generic_commands.job_code_check_value_against_user_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      job_code_check_value_against_user_result result = new job_code_check_value_against_user_result();
      try {
        try {
          iface_.job_code_check_value_against_user(args.User_id, args.Jobcode_value);
        } catch (Job_code_validation_failed jc_validation_failed_ex) {
          result.Jc_validation_failed_ex = jc_validation_failed_ex;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("job_code_check_value_against_user", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("job_code_check_value_against_user", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles job_code_empty_lists for args.List_numbers and returns the service's value in
    /// Success. Only Generic_error is mapped into the result.
    /// </summary>
    public void job_code_empty_lists_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.job_code_empty_lists_args args = new MA5G_generic_commands.job_code_empty_lists_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      job_code_empty_lists_result result = new job_code_empty_lists_result();
      try {
        try {
          result.Success = iface_.job_code_empty_lists(args.List_numbers);
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("job_code_empty_lists", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("job_code_empty_lists", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles job_code_remove_all_lists, which takes no arguments and returns nothing. An empty
    /// reply means success, and Generic_error is the only declared failure.
    /// </summary>
    public void job_code_remove_all_lists_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.job_code_remove_all_lists_args args = new MA5G_generic_commands.job_code_remove_all_lists_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      job_code_remove_all_lists_result result = new job_code_remove_all_lists_result();
      try {
        try {
          iface_.job_code_remove_all_lists();
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("job_code_remove_all_lists", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("job_code_remove_all_lists", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles transaction_log_get_status with args.Filter. Invalid_argument_error and
    /// Generic_error are the declared failures, and each is stored in its own result field.
    /// </summary>
    public void transaction_log_get_status_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.transaction_log_get_status_args args = new MA5G_generic_commands.transaction_log_get_status_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      transaction_log_get_status_result result = new transaction_log_get_status_result();
      try {
        try {
          // If the service rejects the filter with Invalid_argument_error, Success is left unset
          // and Invalid_arg_xcept carries the error. The message type is still Reply, not
          // Exception.
          result.Success = iface_.transaction_log_get_status(args.Filter);
        } catch (Invalid_argument_error invalid_arg_xcept) {
          result.Invalid_arg_xcept = invalid_arg_xcept;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("transaction_log_get_status", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("transaction_log_get_status", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles transaction_log_retrieve by forwarding both args.Filter and args.Required_fields and
    /// returning the service's value in Success.
    /// </summary>
    public void transaction_log_retrieve_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.transaction_log_retrieve_args args = new MA5G_generic_commands.transaction_log_retrieve_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      transaction_log_retrieve_result result = new transaction_log_retrieve_result();
      try {
        try {
          result.Success = iface_.transaction_log_retrieve(args.Filter, args.Required_fields);
        } catch (Invalid_argument_error invalid_arg_xcept) {
          result.Invalid_arg_xcept = invalid_arg_xcept;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("transaction_log_retrieve", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("transaction_log_retrieve", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles transaction_log_delete_all, which has no arguments and no return value.
    /// Generic_error is its only declared failure.
    /// </summary>
    public void transaction_log_delete_all_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.transaction_log_delete_all_args args = new MA5G_generic_commands.transaction_log_delete_all_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      transaction_log_delete_all_result result = new transaction_log_delete_all_result();
      try {
        try {
          iface_.transaction_log_delete_all();
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("transaction_log_delete_all", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("transaction_log_delete_all", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles transaction_log_get_fields, which takes no arguments and returns the service's value
    /// in Success.
    /// </summary>
    public void transaction_log_get_fields_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.transaction_log_get_fields_args args = new MA5G_generic_commands.transaction_log_get_fields_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      transaction_log_get_fields_result result = new transaction_log_get_fields_result();
      try {
        try {
          result.Success = iface_.transaction_log_get_fields();
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("transaction_log_get_fields", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("transaction_log_get_fields", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles transaction_log_delete with args.Filter. Like the delete-all handler it has no
    /// Success value, but it also maps Invalid_argument_error into Invalid_arg_xcept.
    /// </summary>
    public void transaction_log_delete_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.transaction_log_delete_args args = new MA5G_generic_commands.transaction_log_delete_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      transaction_log_delete_result result = new transaction_log_delete_result();
      try {
        try {
          iface_.transaction_log_delete(args.Filter);
        } catch (Invalid_argument_error invalid_arg_xcept) {
          result.Invalid_arg_xcept = invalid_arg_xcept;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("transaction_log_delete", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("transaction_log_delete", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles transaction_log_tag_read with args.Filter and no return value. Its declared failures
    /// match those of transaction_log_delete.
    /// </summary>
    public void transaction_log_tag_read_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.transaction_log_tag_read_args args = new MA5G_generic_commands.transaction_log_tag_read_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      transaction_log_tag_read_result result = new transaction_log_tag_read_result();
      try {
        try {
          iface_.transaction_log_tag_read(args.Filter);
        } catch (Invalid_argument_error invalid_arg_xcept) {
          result.Invalid_arg_xcept = invalid_arg_xcept;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("transaction_log_tag_read", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("transaction_log_tag_read", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles config_get_all_params_name, a parameterless call whose return value is sent back in
    /// Success. Only Generic_error is declared.
    /// </summary>
    public void config_get_all_params_name_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.config_get_all_params_name_args args = new MA5G_generic_commands.config_get_all_params_name_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      config_get_all_params_name_result result = new config_get_all_params_name_result();
      try {
        try {
          result.Success = iface_.config_get_all_params_name();
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("config_get_all_params_name", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("config_get_all_params_name", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles config_get_params with args.Param_list_UTF8. A request that names an unknown
    /// parameter comes back through Inexistant_param_xcept rather than as an InternalError.
    /// </summary>
    public void config_get_params_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.config_get_params_args args = new MA5G_generic_commands.config_get_params_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      config_get_params_result result = new config_get_params_result();
      try {
        try {
          // The parameter list is passed to the service as read, and this handler does no decoding
          // or checking of the names itself.
          result.Success = iface_.config_get_params(args.Param_list_UTF8);
        } catch (Config_inexistent_parameter_error inexistant_param_xcept) {
          result.Inexistant_param_xcept = inexistant_param_xcept;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("config_get_params", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("config_get_params", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles config_set_params with args.Param_map and no return value. It declares the most
    /// failure types among the config handlers, with a separate result field for each: unknown
    /// parameter, invalid value, license not found, SD card not found and the generic error.
    /// </summary>
    public void config_set_params_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.config_set_params_args args = new MA5G_generic_commands.config_set_params_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      config_set_params_result result = new config_set_params_result();
      try {
        try {
          // The service returns nothing, so a reply in which none of the five exception fields is
          // set is the only success signal the client gets.
          iface_.config_set_params(args.Param_map);
        } catch (Config_inexistent_parameter_error inexistant_param_xcept) {
          result.Inexistant_param_xcept = inexistant_param_xcept;
        } catch (Config_invalid_value_error invalid_value_xcept) {
          result.Invalid_value_xcept = invalid_value_xcept;
        } catch (License_not_found license_not_xcept) {
          result.License_not_xcept = license_not_xcept;
        } catch (SD_card_not_found sd_card_not_found_xcept) {
          result.Sd_card_not_found_xcept = sd_card_not_found_xcept;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("config_set_params", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("config_set_params", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles config_get_range with args.Param_keys and returns the service's value in Success. It
    /// maps an unknown parameter the same way config_get_params does.
    /// </summary>
    public void config_get_range_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.config_get_range_args args = new MA5G_generic_commands.config_get_range_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      config_get_range_result result = new config_get_range_result();
      try {
        try {
          result.Success = iface_.config_get_range(args.Param_keys);
        } catch (Config_inexistent_parameter_error inexistant_param_xcept) {
          result.Inexistant_param_xcept = inexistant_param_xcept;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("config_get_range", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("config_get_range", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles cls_authenticate_user with args.Timeout_in_sec and args.Authent_param. Timeout,
    /// invalid argument, cancellation and misplaced finger each have their own result field next to
    /// the generic error.
    /// </summary>
    public void cls_authenticate_user_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.cls_authenticate_user_args args = new MA5G_generic_commands.cls_authenticate_user_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      cls_authenticate_user_result result = new cls_authenticate_user_result();
      try {
        try {
          // This handler adds no timeout of its own. The time limit is passed through to the
          // service, and the reply is written only after the call returns or throws.
          result.Success = iface_.cls_authenticate_user(args.Timeout_in_sec, args.Authent_param);
        } catch (Timeout_error timeout_xcept) {
          result.Timeout_xcept = timeout_xcept;
        } catch (Invalid_argument_error invalid_argument_xcept) {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        } catch (Cancelled_error cancelled_xcept) {
          result.Cancelled_xcept = cancelled_xcept;
        } catch (Misplaced_finger_error misplaced_finger_xcept) {
          result.Misplaced_finger_xcept = misplaced_finger_xcept;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("cls_authenticate_user", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("cls_authenticate_user", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles biofinger_identify by forwarding, in this order, the database id, timeout,
    /// threshold, intermediate-replies flag and optional parameter. It declares DB_empty_error in
    /// addition to the failures of cls_authenticate_user.
    /// </summary>
    public void biofinger_identify_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.biofinger_identify_args args = new MA5G_generic_commands.biofinger_identify_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      biofinger_identify_result result = new biofinger_identify_result();
      try {
        try {
          // Whatever the Enable_intermediate_replies flag makes the service do, this handler
          // writes its own Reply only after the call has finished.
          result.Success = iface_.biofinger_identify(args.Database_id, args.Timeout_in_sec, args.Threshold, args.Enable_intermediate_replies, args.Optional_param);
        } catch (DB_empty_error db_empty_xcept) {
          result.DB_empty_xcept = db_empty_xcept;
        } catch (Timeout_error timeout_xcept) {
          result.Timeout_xcept = timeout_xcept;
        } catch (Invalid_argument_error invalid_argument_xcept) {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        } catch (Cancelled_error cancelled_xcept) {
          result.Cancelled_xcept = cancelled_xcept;
        } catch (Misplaced_finger_error misplaced_finger_xcept) {
          result.Misplaced_finger_xcept = misplaced_finger_xcept;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("biofinger_identify", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("biofinger_identify", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles bioface_identify with timeout, threshold and the optional parameter but no database
    /// id. Its declared failures are the same six as those of biofinger_identify, including
    /// Misplaced_finger_error.
    /// </summary>
    public void bioface_identify_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.bioface_identify_args args = new MA5G_generic_commands.bioface_identify_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      bioface_identify_result result = new bioface_identify_result();
      try {
        try {
          result.Success = iface_.bioface_identify(args.Timeout_in_sec, args.Threshold, args.Optional_param);
        } catch (DB_empty_error db_empty_xcept) {
          result.DB_empty_xcept = db_empty_xcept;
        } catch (Timeout_error timeout_xcept) {
          result.Timeout_xcept = timeout_xcept;
        } catch (Invalid_argument_error invalid_argument_xcept) {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        } catch (Cancelled_error cancelled_xcept) {
          result.Cancelled_xcept = cancelled_xcept;
        } catch (Misplaced_finger_error misplaced_finger_xcept) {
          result.Misplaced_finger_xcept = misplaced_finger_xcept;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("bioface_identify", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("bioface_identify", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Handles biofinger_authenticate_db, which has the longest argument list here: database id,
    /// timeout, threshold, args.User_id_UTF8, intermediate-replies flag and optional parameter.
    /// </summary>
    public void biofinger_authenticate_db_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      MA5G_generic_commands.biofinger_authenticate_db_args args = new MA5G_generic_commands.biofinger_authenticate_db_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      biofinger_authenticate_db_result result = new biofinger_authenticate_db_result();
      try {
        try {
          result.Success = iface_.biofinger_authenticate_db(args.Database_id, args.Timeout_in_sec, args.Threshold, args.User_id_UTF8, args.Enable_intermediate_replies, args.Optional_param);
        } catch (Inexistent_user_id_error inexistant_user_xcept) {
          // Inexistent_user_id_error is caught first, so a user id the service cannot find is
          // reported through Inexistant_user_xcept. Its position before the later clauses matters
          // only if these exception types derive from one another.
          result.Inexistant_user_xcept = inexistant_user_xcept;
        } catch (DB_empty_error db_empty_xcept) {
          result.DB_empty_xcept = db_empty_xcept;
        } catch (Timeout_error timeout_xcept) {
          result.Timeout_xcept = timeout_xcept;
        } catch (Invalid_argument_error invalid_argument_xcept) {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        } catch (Cancelled_error cancelled_xcept) {
          result.Cancelled_xcept = cancelled_xcept;
        } catch (Misplaced_finger_error misplaced_finger_xcept) {
          result.Misplaced_finger_xcept = misplaced_finger_xcept;
        } catch (Generic_error generic_xcept) {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("biofinger_authenticate_db", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("biofinger_authenticate_db", Thrift.Protocol.TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

  }

}
