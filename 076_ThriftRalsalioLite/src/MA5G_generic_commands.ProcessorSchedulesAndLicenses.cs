/*
 * Serves incoming remote calls on the server side: each handler reads the call's argument struct
 * from the input protocol, ends the incoming message, passes the decoded fields to the matching
 * method on iface_, and writes a reply that carries the caller's sequence id. When the
 * implementation throws one of the exceptions a handler declares, that exception is stored in the
 * result struct and sent as an ordinary reply, so the client gets it back as a typed error.
 * Transport failures are rethrown to the code that called the handler. Any other exception is
 * logged to standard error and sent as an internal-error application exception. The handlers keep
 * no state of their own; they only use iface_ and the two protocols they are given.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;
using ThriftRalsalioLite;
public partial class MA5G_generic_commands {
  public partial class Processor : Common_generic_commands.Processor, Thrift.TProcessor {
    /// <summary>
    /// Sends keypad input back to the client. Argument decoding happens before the try blocks, so a
    /// malformed request throws out of this method and no reply is written for it.
    /// </summary>
    public void retrieve_keypad_input_advanced_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      retrieve_keypad_input_advanced_args args = new retrieve_keypad_input_advanced_args();
      // Reads every field of the argument struct up to its stop marker. This must come before
      // ReadMessageEnd, because the protocol reads in sequence.
      args.Read(iprot);
      // Ends the incoming message before any reply is written. On the same connection, the next
      // read then begins at the following request.
      iprot.ReadMessageEnd();
      retrieve_keypad_input_advanced_result result = new retrieve_keypad_input_advanced_result();
      try {
        try {
          // The optional parameter is passed on as decoded. If the client left the field out, it
          // keeps whatever default the args struct gives it.
          Keypad_input res = iface_.retrieve_keypad_input_advanced(args.Keypad_optional_param);
          result.Success = res;
        } catch (Cancelled_error a0) {
          result.Cancelled_xcept = a0;
        } catch (Timeout_error a1) {
          result.Timeout_xcept = a1;
        } catch (Generic_error a2) {
          result.Generic_xcept = a2;
        } catch (Invalid_argument_error a3) {
          result.Invalid_argument_xcept = a3;
        }
        // The reply header is written only after the call or a declared exception has finished.
        // The method name and seqid are sent back so the client can match this reply to its
        // request.
        oprot.WriteMessageBegin(new TMessage("retrieve_keypad_input_advanced", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex23) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex23.ToString());
        // The client receives only this generic message and the InternalError type, not the
        // original exception text. A reply of type Exception tells the client to read a
        // TApplicationException instead of the result struct.
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("retrieve_keypad_input_advanced", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      // Both the normal path and the exception path reach this line, so every reply is closed,
      // including one that carries only a declared error.
      oprot.WriteMessageEnd();
      // Flushing sends the buffered reply right away. Without it, a buffered transport could keep
      // the response until a later write.
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Looks up one access schedule by the index sent by the client. Success is filled in only when
    /// the call returns normally. If the index is rejected, the reply carries
    /// Invalid_schedule_index and Success is left empty.
    /// </summary>
    public void access_schedule_retrieve_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      access_schedule_retrieve_args args = new access_schedule_retrieve_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      access_schedule_retrieve_result result = new access_schedule_retrieve_result();
      try {
        try {
          // Assigning directly means an exception thrown here leaves Success unset, so a reply
          // never has both a value and an error.
          result.Success = iface_.access_schedule_retrieve(args.Schedule_index);
        } catch (Invalid_schedule_index a4) {
          result.Invalid_schedule_index_ex = a4;
        } catch (Config_inexistent_parameter_error a5) {
          result.Inexistant_param_xcept = a5;
        } catch (Generic_error a6) {
          result.Generic_xcept = a6;
        }
        oprot.WriteMessageBegin(new TMessage("access_schedule_retrieve", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex24) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex24.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("access_schedule_retrieve", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Stores the access schedule sent by the client. Since the call returns nothing, a reply with
    /// none of the exception fields set is how the client learns the store succeeded.
    /// </summary>
    public void access_schedule_store_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      access_schedule_store_args args = new access_schedule_store_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      access_schedule_store_result result = new access_schedule_store_result();
      try {
        try {
          // The schedule data is handed over as decoded. Any index check is done inside iface_,
          // which is why Invalid_schedule_index is caught here even though no separate index
          // argument is sent.
          iface_.access_schedule_store(args.Schedule_data);
        } catch (Invalid_schedule_index a7) {
          result.Invalid_schedule_index_ex = a7;
        } catch (Config_inexistent_parameter_error a8) {
          result.Inexistant_param_xcept = a8;
        } catch (Config_invalid_value_error a9) {
          result.Invalid_value_xcept = a9;
        } catch (Generic_error a10) {
          result.Generic_xcept = a10;
        }
        oprot.WriteMessageBegin(new TMessage("access_schedule_store", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex25) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex25.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("access_schedule_store", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Deletes the access schedule at the given index. It uses the same exception fields as the
    /// store handler, including the invalid-value error, so clients can handle both replies the
    /// same way.
    /// </summary>
    public void access_schedule_delete_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      access_schedule_delete_args args = new access_schedule_delete_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      access_schedule_delete_result result = new access_schedule_delete_result();
      try {
        try {
          // An index that does not exist comes back as Invalid_schedule_index in the reply and
          // does not cause an internal error.
          iface_.access_schedule_delete(args.Schedule_index);
        } catch (Invalid_schedule_index a11) {
          result.Invalid_schedule_index_ex = a11;
        } catch (Config_inexistent_parameter_error a12) {
          result.Inexistant_param_xcept = a12;
        } catch (Config_invalid_value_error a13) {
          result.Invalid_value_xcept = a13;
        } catch (Generic_error a14) {
          result.Generic_xcept = a14;
        }
        oprot.WriteMessageBegin(new TMessage("access_schedule_delete", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex26) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex26.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("access_schedule_delete", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Returns the door-open schedule. There is only one such schedule, so the args struct has no
    /// fields, but it is still read so the message is consumed completely.
    /// </summary>
    public void door_open_schedule_retrieve_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      door_open_schedule_retrieve_args args = new door_open_schedule_retrieve_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      door_open_schedule_retrieve_result result = new door_open_schedule_retrieve_result();
      try {
        try {
          // Only the two declared configuration and generic errors come back typed. Any other
          // exception from this call is turned into the internal-error reply.
          result.Success = iface_.door_open_schedule_retrieve();
        } catch (Config_inexistent_parameter_error a15) {
          result.Inexistant_param_xcept = a15;
        } catch (Generic_error a16) {
          result.Generic_xcept = a16;
        }
        oprot.WriteMessageBegin(new TMessage("door_open_schedule_retrieve", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex27) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex27.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("door_open_schedule_retrieve", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Stores the door-open schedule. This handler does not declare an index error, unlike the
    /// access and holiday store handlers, so such an exception from iface_ would fall through to
    /// the internal-error path.
    /// </summary>
    public void door_open_schedule_store_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      door_open_schedule_store_args args = new door_open_schedule_store_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      door_open_schedule_store_result result = new door_open_schedule_store_result();
      try {
        try {
          // The call returns nothing; an empty result struct signals success.
          iface_.door_open_schedule_store(args.Schedule_data);
        } catch (Config_inexistent_parameter_error a17) {
          result.Inexistant_param_xcept = a17;
        } catch (Config_invalid_value_error a18) {
          result.Invalid_value_xcept = a18;
        } catch (Generic_error a19) {
          result.Generic_xcept = a19;
        }
        oprot.WriteMessageBegin(new TMessage("door_open_schedule_store", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex28) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex28.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("door_open_schedule_store", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Deletes the door-open schedule. No arguments are passed, but the empty args struct is still
    /// read and the message is still ended before the call runs.
    /// </summary>
    public void door_open_schedule_delete_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      door_open_schedule_delete_args args = new door_open_schedule_delete_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      door_open_schedule_delete_result result = new door_open_schedule_delete_result();
      try {
        try {
          // Invalid_value_xcept is declared here as well as in the store handler. A value error
          // raised by the delete therefore reaches the client typed, not as an internal error.
          iface_.door_open_schedule_delete();
        } catch (Config_inexistent_parameter_error a20) {
          result.Inexistant_param_xcept = a20;
        } catch (Config_invalid_value_error a21) {
          result.Invalid_value_xcept = a21;
        } catch (Generic_error a22) {
          result.Generic_xcept = a22;
        }
        oprot.WriteMessageBegin(new TMessage("door_open_schedule_delete", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex29) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex29.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("door_open_schedule_delete", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Gets one holiday schedule by index. It follows the access-schedule retrieve handler field
    /// for field, so both reply types can be handled with the same error checks.
    /// </summary>
    public void holiday_schedule_retrieve_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      holiday_schedule_retrieve_args args = new holiday_schedule_retrieve_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      holiday_schedule_retrieve_result result = new holiday_schedule_retrieve_result();
      try {
        try {
          // A missing index comes back in Invalid_schedule_index_ex, while a missing configuration
          // entry comes back in Inexistant_param_xcept; the client can tell the two cases apart.
          result.Success = iface_.holiday_schedule_retrieve(args.Schedule_index);
        } catch (Invalid_schedule_index a23) {
          result.Invalid_schedule_index_ex = a23;
        } catch (Config_inexistent_parameter_error a24) {
          result.Inexistant_param_xcept = a24;
        } catch (Generic_error a25) {
          result.Generic_xcept = a25;
        }
        oprot.WriteMessageBegin(new TMessage("holiday_schedule_retrieve", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex30) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex30.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("holiday_schedule_retrieve", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Stores a holiday schedule. All four declared exception types map to their own result field,
    /// and at most one of them is set.
    /// </summary>
    public void holiday_schedule_store_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      holiday_schedule_store_args args = new holiday_schedule_store_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      holiday_schedule_store_result result = new holiday_schedule_store_result();
      try {
        try {
          // Any index check is done inside iface_, based on the index held in the schedule data.
          iface_.holiday_schedule_store(args.Schedule_data);
        } catch (Invalid_schedule_index a26) {
          result.Invalid_schedule_index_ex = a26;
        } catch (Config_inexistent_parameter_error a27) {
          result.Inexistant_param_xcept = a27;
        } catch (Config_invalid_value_error a28) {
          result.Invalid_value_xcept = a28;
        } catch (Generic_error a29) {
          result.Generic_xcept = a29;
        }
        oprot.WriteMessageBegin(new TMessage("holiday_schedule_store", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex31) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex31.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("holiday_schedule_store", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Deletes the holiday schedule at the given index. The reply has no return value, only the
    /// four possible exception fields.
    /// </summary>
    public void holiday_schedule_delete_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      holiday_schedule_delete_args args = new holiday_schedule_delete_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      holiday_schedule_delete_result result = new holiday_schedule_delete_result();
      try {
        try {
          // If the delete throws something other than the four declared types, no partial result
          // is sent; the client gets the internal-error exception message.
          iface_.holiday_schedule_delete(args.Schedule_index);
        } catch (Invalid_schedule_index a30) {
          result.Invalid_schedule_index_ex = a30;
        } catch (Config_inexistent_parameter_error a31) {
          result.Inexistant_param_xcept = a31;
        } catch (Config_invalid_value_error a32) {
          result.Invalid_value_xcept = a32;
        } catch (Generic_error a33) {
          result.Generic_xcept = a33;
        }
        oprot.WriteMessageBegin(new TMessage("holiday_schedule_delete", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex32) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex32.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("holiday_schedule_delete", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Returns the list of WIFI networks found by a scan. The handler can return a
    /// module-not-connected error or a missing-license error, each in its own result field.
    /// </summary>
    public void scan_WIFI_networks_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      scan_WIFI_networks_args args = new scan_WIFI_networks_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      scan_WIFI_networks_result result = new scan_WIFI_networks_result();
      try {
        try {
          // The list returned by iface_ is stored in the result as is. An empty list is a valid
          // success reply and is not an error.
          System.Collections.Generic.List<WIFI_network_info> res = iface_.scan_WIFI_networks();
          result.Success = res;
        } catch (WIFI_module_not_connected a34) {
          result.WIFI_module_connect_xcept = a34;
        } catch (License_not_found a35) {
          result.License_not_xcept = a35;
        } catch (Generic_error a36) {
          result.Generic_xcept = a36;
        }
        oprot.WriteMessageBegin(new TMessage("scan_WIFI_networks", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex33) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex33.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("scan_WIFI_networks", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Applies the event configuration sent by the client. The reply contains either nothing or one
    /// of two declared errors.
    /// </summary>
    public void events_set_config_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      events_set_config_args args = new events_set_config_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      events_set_config_result result = new events_set_config_result();
      try {
        try {
          // Invalid event entries are expected to raise Invalid_argument_error, which is returned
          // typed instead of ending the connection.
          iface_.events_set_config(args.Events);
        } catch (Invalid_argument_error a37) {
          result.Invalid_argument_xcept = a37;
        } catch (Generic_error a38) {
          result.Generic_xcept = a38;
        }
        oprot.WriteMessageBegin(new TMessage("events_set_config", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex34) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex34.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("events_set_config", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Gets the configuration for the event IDs the client asks for. Whatever iface_ returns for
    /// those IDs goes into Success.
    /// </summary>
    public void events_get_config_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      events_get_config_args args = new events_get_config_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      events_get_config_result result = new events_get_config_result();
      try {
        try {
          // The ID list is passed through without any check in this handler; checking the IDs is
          // up to iface_, which reports bad ones with Invalid_argument_error.
          result.Success = iface_.events_get_config(args.Event_IDs);
        } catch (Invalid_argument_error a39) {
          result.Invalid_argument_xcept = a39;
        } catch (Generic_error a40) {
          result.Generic_xcept = a40;
        }
        oprot.WriteMessageBegin(new TMessage("events_get_config", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex35) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex35.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("events_get_config", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Adds a license sent by the client. This handler can return an SD-card-not-found error in its
    /// own field, separately from argument errors.
    /// </summary>
    public void licenses_add_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      licenses_add_args args = new licenses_add_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      licenses_add_result result = new licenses_add_result();
      try {
        try {
          // The license value is passed through unchanged. A void call with no exception field set
          // means the license was accepted.
          iface_.licenses_add(args.License);
        } catch (Invalid_argument_error a41) {
          result.Invalid_argument_xcept = a41;
        } catch (SD_card_not_found a42) {
          result.Sd_card_not_found_xcept = a42;
        } catch (Generic_error a43) {
          result.Generic_xcept = a43;
        }
        oprot.WriteMessageBegin(new TMessage("licenses_add", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex36) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex36.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("licenses_add", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Returns the current licenses. Only Generic_error is declared, so every other failure reaches
    /// the client as an internal error.
    /// </summary>
    public void licenses_get_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      licenses_get_args args = new licenses_get_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      licenses_get_result result = new licenses_get_result();
      try {
        try {
          // The args struct has no fields, but it has already been read above; that read is what
          // consumes the empty argument block.
          result.Success = iface_.licenses_get();
        } catch (Generic_error a44) {
          result.Generic_xcept = a44;
        }
        oprot.WriteMessageBegin(new TMessage("licenses_get", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex37) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex37.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("licenses_get", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Reads the video-phone parameters. It declares only Generic_error, the same as the license
    /// getter.
    /// </summary>
    public void config_get_video_phone_params_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      config_get_video_phone_params_args args = new config_get_video_phone_params_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      config_get_video_phone_params_result result = new config_get_video_phone_params_result();
      try {
        try {
          // The returned parameter struct becomes the Success field as is, and Result.Write
          // serializes it into the reply.
          result.Success = iface_.config_get_video_phone_params();
        } catch (Generic_error a45) {
          result.Generic_xcept = a45;
        }
        oprot.WriteMessageBegin(new TMessage("config_get_video_phone_params", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex38) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex38.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("config_get_video_phone_params", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Applies video-phone parameters. An invalid IP, an invalid size and an invalid value each
    /// have their own result field, so the client can tell which check failed.
    /// </summary>
    public void config_set_video_phone_params_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      config_set_video_phone_params_args args = new config_set_video_phone_params_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      config_set_video_phone_params_result result = new config_set_video_phone_params_result();
      try {
        try {
          // The first matching catch wins. That clause order only matters if one of these
          // exception types derives from another that is listed later.
          iface_.config_set_video_phone_params(args.Params_video_phone);
        } catch (Invalid_IP_error a46) {
          result.Xcept_invalid_IP = a46;
        } catch (Invalid_size_error a47) {
          result.Xcept_invalid_size = a47;
        } catch (Config_invalid_value_error a48) {
          result.Xcept_invalid_value = a48;
        } catch (Generic_error a49) {
          result.Generic_xcept = a49;
        }
        oprot.WriteMessageBegin(new TMessage("config_set_video_phone_params", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex39) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex39.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("config_set_video_phone_params", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Sends data to a host described by the host configuration. Both decoded argument fields are
    /// passed to iface_ in the order they are declared.
    /// </summary>
    public void send_to_host_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      send_to_host_args args = new send_to_host_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      send_to_host_result result = new send_to_host_result();
      try {
        try {
          // A host that cannot be found comes back in Host_not_found_xcept. An argument that is
          // rejected comes back in Invalid_argument_xcept.
          iface_.send_to_host(args.Host_config, args.Data);
        } catch (Invalid_argument_error a50) {
          result.Invalid_argument_xcept = a50;
        } catch (Host_not_found a51) {
          result.Host_not_found_xcept = a51;
        } catch (Generic_error a52) {
          result.Generic_xcept = a52;
        }
        oprot.WriteMessageBegin(new TMessage("send_to_host", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex40) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex40.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("send_to_host", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Returns the names of the available language files. Only Generic_error is declared.
    /// </summary>
    public void retrieve_language_file_list_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      retrieve_language_file_list_args args = new retrieve_language_file_list_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      retrieve_language_file_list_result result = new retrieve_language_file_list_result();
      try {
        try {
          // The string list is stored unchanged. An empty list is a success reply without any
          // error field set.
          List<string> res = iface_.retrieve_language_file_list();
          result.Success = res;
        } catch (Generic_error a53) {
          result.Generic_xcept = a53;
        }
        oprot.WriteMessageBegin(new TMessage("retrieve_language_file_list", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex41) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex41.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("retrieve_language_file_list", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Starts a firmware upgrade of the requested type. A reply without an error field only
    /// confirms that the call to iface_ returned normally.
    /// </summary>
    public void start_firmware_upgrade_Process(int seqid, TProtocol iprot,TProtocol oprot) {
      start_firmware_upgrade_args args = new start_firmware_upgrade_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      start_firmware_upgrade_result result = new start_firmware_upgrade_result();
      try {
        try {
          // A sensor version mismatch, a missing file and an invalid type each come back typed.
          // Any other exception turns into the internal-error reply.
          iface_.start_firmware_upgrade(args.Type);
        } catch (Biometric_sensor_incompatible_version_error a54) {
          result.Incompatible_version_xcept = a54;
        } catch (File_inexistent_error a55) {
          result.File_inexistent_xcept = a55;
        } catch (Invalid_argument_error a56) {
          result.Invalid_argument_xcept = a56;
        } catch (Generic_error a57) {
          result.Generic_xcept = a57;
        }
        oprot.WriteMessageBegin(new TMessage("start_firmware_upgrade", TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (TTransportException) {
        throw;
      } catch (Exception ex42) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex42.ToString());
        TApplicationException x = new TApplicationException (TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("start_firmware_upgrade", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }
  }
}
