/*
 * Calls a remote service through the Apache Thrift library. Each public method sends its arguments
 * and then blocks until it has read and decoded the reply. Every call is split in two: a send_
 * half writes a Call message tagged with seqid_ and flushes the transport, and a recv_ half reads
 * the reply into a result struct. The recv_ half then turns that struct into a return value or a
 * thrown exception. oprot_, iprot_ and seqid_ belong to the base client and are shared by every
 * call, so calls on one instance must run one at a time. Replies are matched only by their order,
 * so each send_ must be followed by its own recv_ before another call starts on the same client.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;
using ThriftRalsalioLite;

public partial class MA5G_generic_commands
{
  public partial class Client : Common_generic_commands.Client, MA5G_generic_commands.Iface
  {
    /// <summary>
    /// Writes a retrieve_keypad_input_advanced request carrying the optional keypad parameters. The
    /// reply must be consumed by calling recv_retrieve_keypad_input_advanced next on this client,
    /// before any other request is sent.
    /// </summary>
    public void send_retrieve_keypad_input_advanced(Keypad_optional_param keypad_optional_param)
    {
      // The server dispatches on this message name, so it must match the remote method name
      // exactly. seqid_ is read here but not changed.
      oprot_.WriteMessageBegin(new TMessage("retrieve_keypad_input_advanced", TMessageType.Call, seqid_));
      retrieve_keypad_input_advanced_args args = new retrieve_keypad_input_advanced_args();
      args.Keypad_optional_param = keypad_optional_param;
      // The argument struct has to be written between WriteMessageBegin and WriteMessageEnd,
      // because the protocol frames the message as one sequential stream.
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      // On a buffered or framed transport the request bytes stay in the buffer until this flush.
      // Without it, the following recv_ call would wait for a reply the server never received.
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Decodes the reply in a fixed order. An application-level error is thrown as
    /// TApplicationException, a value marked as success is returned, and each declared exception is
    /// rethrown as the server's own exception object.
    /// </summary>
    public Keypad_input recv_retrieve_keypad_input_advanced()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      // An Exception-type message means the call failed outside the declared exceptions, for
      // example an unknown method name on the server. Its body is a TApplicationException rather
      // than the result struct.
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        // The message is closed before throwing so the input protocol sits at a message boundary
        // and the client can still be used for the next call.
        iprot_.ReadMessageEnd();
        throw x;
      }
      retrieve_keypad_input_advanced_result result = new retrieve_keypad_input_advanced_result();
      // Reading the result sets the __isset flag for each field present in the reply. Only those
      // flags decide what happens next; the field values alone are not tested.
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // The checks run in a fixed order and the first flag that is set wins. If success were set
      // together with cancelled_xcept, the value would be returned and the exception ignored.
      if (result.__isset.success) {
        return result.Success;
      }
      // The declared exceptions are checked in this order: cancelled, timeout, generic, invalid
      // argument.
      if (result.__isset.cancelled_xcept) {
        throw result.Cancelled_xcept;
      }
      if (result.__isset.timeout_xcept) {
        throw result.Timeout_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      // This is reached only when none of the flags is set, for example when the server replies
      // with an empty result struct. A call that has a return value then fails with MissingResult
      // instead of returning null.
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "retrieve_keypad_input_advanced failed: unknown result");
    }

    /// <summary>
    /// Requests the access schedules at the given indices. Each index is an sbyte, so it ranges
    /// from -128 to 127. The server decides how many entries the returned list holds.
    /// </summary>
    public List<Access_schedule> access_schedule_retrieve(List<sbyte> schedule_index)
    {
      send_access_schedule_retrieve(schedule_index);
      return recv_access_schedule_retrieve();
    }

    public void send_access_schedule_retrieve(List<sbyte> schedule_index)
    {
      oprot_.WriteMessageBegin(new TMessage("access_schedule_retrieve", TMessageType.Call, seqid_));
      access_schedule_retrieve_args args = new access_schedule_retrieve_args();
      args.Schedule_index = schedule_index;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Returns the schedule list if success is set. Otherwise it throws, in this order, the invalid
    /// schedule index exception, the nonexistent parameter exception, then the generic exception.
    /// </summary>
    public List<Access_schedule> recv_access_schedule_retrieve()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      access_schedule_retrieve_result result = new access_schedule_retrieve_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.invalid_schedule_index_ex) {
        throw result.Invalid_schedule_index_ex;
      }
      if (result.__isset.inexistant_param_xcept) {
        throw result.Inexistant_param_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      // This means no success value and no declared exception came back, so the caller gets
      // MissingResult rather than an empty list.
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "access_schedule_retrieve failed: unknown result");
    }

    /// <summary>
    /// Stores the given access schedules on the remote side. There is no return value; completing
    /// without an exception is the only sign of success.
    /// </summary>
    public void access_schedule_store(List<Access_schedule> schedule_data)
    {
      send_access_schedule_store(schedule_data);
      recv_access_schedule_store();
    }

    public void send_access_schedule_store(List<Access_schedule> schedule_data)
    {
      oprot_.WriteMessageBegin(new TMessage("access_schedule_store", TMessageType.Call, seqid_));
      access_schedule_store_args args = new access_schedule_store_args();
      args.Schedule_data = schedule_data;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// A void call's result has no success field. When none of the checked flags is set, the method
    /// simply returns, and that counts as success.
    /// </summary>
    public void recv_access_schedule_store()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      access_schedule_store_result result = new access_schedule_store_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // For a store, an index error is checked before the nonexistent parameter, invalid value and
      // generic errors. If several are set, the first of these is the one thrown.
      if (result.__isset.invalid_schedule_index_ex) {
        throw result.Invalid_schedule_index_ex;
      }
      if (result.__isset.inexistant_param_xcept) {
        throw result.Inexistant_param_xcept;
      }
      if (result.__isset.invalid_value_xcept) {
        throw result.Invalid_value_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Deletes access schedules by index. The index list has the same sbyte range as in
    /// access_schedule_retrieve.
    /// </summary>
    public void access_schedule_delete(List<sbyte> schedule_index)
    {
      send_access_schedule_delete(schedule_index);
      recv_access_schedule_delete();
    }

    public void send_access_schedule_delete(List<sbyte> schedule_index)
    {
      oprot_.WriteMessageBegin(new TMessage("access_schedule_delete", TMessageType.Call, seqid_));
      access_schedule_delete_args args = new access_schedule_delete_args();
      args.Schedule_index = schedule_index;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Uses the same four-way exception order as recv_access_schedule_store and returns normally
    /// when no flag is set.
    /// </summary>
    public void recv_access_schedule_delete()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      access_schedule_delete_result result = new access_schedule_delete_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.invalid_schedule_index_ex) {
        throw result.Invalid_schedule_index_ex;
      }
      if (result.__isset.inexistant_param_xcept) {
        throw result.Inexistant_param_xcept;
      }
      if (result.__isset.invalid_value_xcept) {
        throw result.Invalid_value_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Takes no arguments, so it fetches the door-open schedules as a whole list rather than by
    /// index.
    /// </summary>
    public List<Door_open_schedule> door_open_schedule_retrieve()
    {
      send_door_open_schedule_retrieve();
      return recv_door_open_schedule_retrieve();
    }

    public void send_door_open_schedule_retrieve()
    {
      oprot_.WriteMessageBegin(new TMessage("door_open_schedule_retrieve", TMessageType.Call, seqid_));
      // The argument struct is empty but still written, so the message body is a well-formed
      // struct for the server to read.
      door_open_schedule_retrieve_args args = new door_open_schedule_retrieve_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Only two declared exceptions are possible here: nonexistent parameter, then generic. Unlike
    /// the access schedules, no index exception exists because no index is sent.
    /// </summary>
    public List<Door_open_schedule> recv_door_open_schedule_retrieve()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      door_open_schedule_retrieve_result result = new door_open_schedule_retrieve_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.inexistant_param_xcept) {
        throw result.Inexistant_param_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "door_open_schedule_retrieve failed: unknown result");
    }

    /// <summary>
    /// Replaces or adds door-open schedules with the given list. The result is void, so success is
    /// signalled only by the absence of an exception.
    /// </summary>
    public void door_open_schedule_store(List<Door_open_schedule> schedule_data)
    {
      send_door_open_schedule_store(schedule_data);
      recv_door_open_schedule_store();
    }

    public void send_door_open_schedule_store(List<Door_open_schedule> schedule_data)
    {
      oprot_.WriteMessageBegin(new TMessage("door_open_schedule_store", TMessageType.Call, seqid_));
      door_open_schedule_store_args args = new door_open_schedule_store_args();
      args.Schedule_data = schedule_data;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Checks the nonexistent parameter, invalid value and generic exceptions in that order. No
    /// index exception is defined for this call.
    /// </summary>
    public void recv_door_open_schedule_store()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      door_open_schedule_store_result result = new door_open_schedule_store_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.inexistant_param_xcept) {
        throw result.Inexistant_param_xcept;
      }
      if (result.__isset.invalid_value_xcept) {
        throw result.Invalid_value_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Sends no index, so the request cannot name particular door-open schedules. Which entries are
    /// removed is decided on the server.
    /// </summary>
    public void door_open_schedule_delete()
    {
      send_door_open_schedule_delete();
      recv_door_open_schedule_delete();
    }

    public void send_door_open_schedule_delete()
    {
      oprot_.WriteMessageBegin(new TMessage("door_open_schedule_delete", TMessageType.Call, seqid_));
      door_open_schedule_delete_args args = new door_open_schedule_delete_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Has the same exception set and order as recv_door_open_schedule_store.
    /// </summary>
    public void recv_door_open_schedule_delete()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      door_open_schedule_delete_result result = new door_open_schedule_delete_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.inexistant_param_xcept) {
        throw result.Inexistant_param_xcept;
      }
      if (result.__isset.invalid_value_xcept) {
        throw result.Invalid_value_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Fetches holiday schedules by sbyte index. It mirrors access_schedule_retrieve in arguments
    /// and error handling.
    /// </summary>
    public List<Holiday_schedule> holiday_schedule_retrieve(List<sbyte> schedule_index)
    {
      send_holiday_schedule_retrieve(schedule_index);
      return recv_holiday_schedule_retrieve();
    }

    public void send_holiday_schedule_retrieve(List<sbyte> schedule_index)
    {
      oprot_.WriteMessageBegin(new TMessage("holiday_schedule_retrieve", TMessageType.Call, seqid_));
      holiday_schedule_retrieve_args args = new holiday_schedule_retrieve_args();
      args.Schedule_index = schedule_index;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Returns success first. Otherwise it throws the index, nonexistent parameter and generic
    /// exceptions in that order, and finally MissingResult.
    /// </summary>
    public List<Holiday_schedule> recv_holiday_schedule_retrieve()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      holiday_schedule_retrieve_result result = new holiday_schedule_retrieve_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.invalid_schedule_index_ex) {
        throw result.Invalid_schedule_index_ex;
      }
      if (result.__isset.inexistant_param_xcept) {
        throw result.Inexistant_param_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "holiday_schedule_retrieve failed: unknown result");
    }

    /// <summary>
    /// Stores holiday schedules. The result is void, so returning normally means the server raised
    /// none of the four declared errors.
    /// </summary>
    public void holiday_schedule_store(List<Holiday_schedule> schedule_data)
    {
      send_holiday_schedule_store(schedule_data);
      recv_holiday_schedule_store();
    }

    public void send_holiday_schedule_store(List<Holiday_schedule> schedule_data)
    {
      oprot_.WriteMessageBegin(new TMessage("holiday_schedule_store", TMessageType.Call, seqid_));
      holiday_schedule_store_args args = new holiday_schedule_store_args();
      args.Schedule_data = schedule_data;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// The order is the index error, then nonexistent parameter, then invalid value, then generic.
    /// </summary>
    public void recv_holiday_schedule_store()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      holiday_schedule_store_result result = new holiday_schedule_store_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.invalid_schedule_index_ex) {
        throw result.Invalid_schedule_index_ex;
      }
      if (result.__isset.inexistant_param_xcept) {
        throw result.Inexistant_param_xcept;
      }
      if (result.__isset.invalid_value_xcept) {
        throw result.Invalid_value_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Deletes holiday schedules by sbyte index.
    /// </summary>
    public void holiday_schedule_delete(List<sbyte> schedule_index)
    {
      send_holiday_schedule_delete(schedule_index);
      recv_holiday_schedule_delete();
    }

    public void send_holiday_schedule_delete(List<sbyte> schedule_index)
    {
      oprot_.WriteMessageBegin(new TMessage("holiday_schedule_delete", TMessageType.Call, seqid_));
      holiday_schedule_delete_args args = new holiday_schedule_delete_args();
      args.Schedule_index = schedule_index;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Has the same four-way exception order as the other schedule store and delete replies.
    /// </summary>
    public void recv_holiday_schedule_delete()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      holiday_schedule_delete_result result = new holiday_schedule_delete_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.invalid_schedule_index_ex) {
        throw result.Invalid_schedule_index_ex;
      }
      if (result.__isset.inexistant_param_xcept) {
        throw result.Inexistant_param_xcept;
      }
      if (result.__isset.invalid_value_xcept) {
        throw result.Invalid_value_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Asks the remote side to scan for WIFI networks and returns the networks it reports. The
    /// request carries no arguments.
    /// </summary>
    public List<WIFI_network_info> scan_WIFI_networks()
    {
      send_scan_WIFI_networks();
      return recv_scan_WIFI_networks();
    }

    public void send_scan_WIFI_networks()
    {
      oprot_.WriteMessageBegin(new TMessage("scan_WIFI_networks", TMessageType.Call, seqid_));
      scan_WIFI_networks_args args = new scan_WIFI_networks_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Besides the generic error, this reply can carry a WIFI module connection failure and a
    /// missing-license failure.
    /// </summary>
    public List<WIFI_network_info> recv_scan_WIFI_networks()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      scan_WIFI_networks_result result = new scan_WIFI_networks_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // The module connection error is checked before the license error. If both flags are set,
      // only the connection error reaches the caller.
      if (result.__isset.WIFI_module_connect_xcept) {
        throw result.WIFI_module_connect_xcept;
      }
      if (result.__isset.license_not_xcept) {
        throw result.License_not_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "scan_WIFI_networks failed: unknown result");
    }

    /// <summary>
    /// Sends event settings keyed by transaction log action code. Because a Dictionary is used,
    /// each action code can carry at most one Event_config per call.
    /// </summary>
    public void events_set_config(Dictionary<Transaction_log_action_code, Event_config> events)
    {
      send_events_set_config(events);
      recv_events_set_config();
    }

    public void send_events_set_config(Dictionary<Transaction_log_action_code, Event_config> events)
    {
      oprot_.WriteMessageBegin(new TMessage("events_set_config", TMessageType.Call, seqid_));
      events_set_config_args args = new events_set_config_args();
      // The dictionary is handed to the args struct and serialized by args.Write. The caller
      // should not change it until the send has completed.
      args.Events = events;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Only the invalid argument and generic exceptions are declared. Returning normally means the
    /// settings were accepted.
    /// </summary>
    public void recv_events_set_config()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      events_set_config_result result = new events_set_config_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Requests the configuration for a set of event IDs. Because the IDs are held in a set,
    /// duplicate IDs are collapsed before anything is sent.
    /// </summary>
    public Dictionary<Transaction_log_action_code, Event_config> events_get_config(THashSet<Transaction_log_action_code> event_IDs)
    {
      send_events_get_config(event_IDs);
      return recv_events_get_config();
    }

    public void send_events_get_config(THashSet<Transaction_log_action_code> event_IDs)
    {
      oprot_.WriteMessageBegin(new TMessage("events_get_config", TMessageType.Call, seqid_));
      events_get_config_args args = new events_get_config_args();
      args.Event_IDs = event_IDs;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Returns the server's map from action code to configuration. The map's keys come from the
    /// reply and are not checked against the requested IDs.
    /// </summary>
    public Dictionary<Transaction_log_action_code, Event_config> recv_events_get_config()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      events_get_config_result result = new events_get_config_result();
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
      // A reply with neither a map nor a declared exception ends here with MissingResult.
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "events_get_config failed: unknown result");
    }

    /// <summary>
    /// Sends a license as raw bytes. Their content is passed through unchanged by this client and
    /// only interpreted remotely.
    /// </summary>
    public void licenses_add(byte[] license)
    {
      send_licenses_add(license);
      recv_licenses_add();
    }

    public void send_licenses_add(byte[] license)
    {
      oprot_.WriteMessageBegin(new TMessage("licenses_add", TMessageType.Call, seqid_));
      licenses_add_args args = new licenses_add_args();
      args.License = license;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// The invalid argument error is checked first, then the SD card error, then the generic error.
    /// The SD card error shows that storing the license depends on that card on the remote side.
    /// </summary>
    public void recv_licenses_add()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      licenses_add_result result = new licenses_add_result();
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
    }

    /// <summary>
    /// Returns the license list as strings, as the server encodes them. The request carries no
    /// arguments.
    /// </summary>
    public List<string> licenses_get()
    {
      send_licenses_get();
      return recv_licenses_get();
    }

    public void send_licenses_get()
    {
      oprot_.WriteMessageBegin(new TMessage("licenses_get", TMessageType.Call, seqid_));
      licenses_get_args args = new licenses_get_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Only the generic exception is declared, so any other failure either arrives as a
    /// TApplicationException or ends in MissingResult.
    /// </summary>
    public List<string> recv_licenses_get()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      licenses_get_result result = new licenses_get_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "licenses_get failed: unknown result");
    }

    /// <summary>
    /// Reads the video phone parameter list from the remote side.
    /// </summary>
    public List<Video_phone_params> config_get_video_phone_params()
    {
      send_config_get_video_phone_params();
      return recv_config_get_video_phone_params();
    }

    public void send_config_get_video_phone_params()
    {
      oprot_.WriteMessageBegin(new TMessage("config_get_video_phone_params", TMessageType.Call, seqid_));
      config_get_video_phone_params_args args = new config_get_video_phone_params_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public List<Video_phone_params> recv_config_get_video_phone_params()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      config_get_video_phone_params_result result = new config_get_video_phone_params_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "config_get_video_phone_params failed: unknown result");
    }

    /// <summary>
    /// Writes the video phone parameter list. The whole list is sent in one request.
    /// </summary>
    public void config_set_video_phone_params(List<Video_phone_params> params_video_phone)
    {
      send_config_set_video_phone_params(params_video_phone);
      recv_config_set_video_phone_params();
    }

    public void send_config_set_video_phone_params(List<Video_phone_params> params_video_phone)
    {
      oprot_.WriteMessageBegin(new TMessage("config_set_video_phone_params", TMessageType.Call, seqid_));
      config_set_video_phone_params_args args = new config_set_video_phone_params_args();
      args.Params_video_phone = params_video_phone;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Three validation failures can be reported, for an IP address, a size and a value. They are
    /// checked in that order, before the generic error.
    /// </summary>
    public void recv_config_set_video_phone_params()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      config_set_video_phone_params_result result = new config_set_video_phone_params_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.xcept_invalid_IP) {
        throw result.Xcept_invalid_IP;
      }
      if (result.__isset.xcept_invalid_size) {
        throw result.Xcept_invalid_size;
      }
      if (result.__isset.xcept_invalid_value) {
        throw result.Xcept_invalid_value;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// The synchronous call is itself named send_to_host, which is why its sending half is
    /// send_send_to_host and its receiving half is recv_send_to_host.
    /// </summary>
    public void send_to_host(Host_configuration host_config, byte[] data)
    {
      send_send_to_host(host_config, data);
      recv_send_to_host();
    }

    /// <summary>
    /// Packs the target host configuration and the raw payload into one argument struct, so both
    /// travel in a single request.
    /// </summary>
    public void send_send_to_host(Host_configuration host_config, byte[] data)
    {
      oprot_.WriteMessageBegin(new TMessage("send_to_host", TMessageType.Call, seqid_));
      send_to_host_args args = new send_to_host_args();
      args.Host_config = host_config;
      args.Data = data;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Checks the invalid argument error, then host not found, then the generic error. A normal
    /// return means the remote side accepted the data for that host.
    /// </summary>
    public void recv_send_to_host()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      send_to_host_result result = new send_to_host_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.host_not_found_xcept) {
        throw result.Host_not_found_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Returns the names of the language files as the server reports them.
    /// </summary>
    public List<string> retrieve_language_file_list()
    {
      send_retrieve_language_file_list();
      return recv_retrieve_language_file_list();
    }

    public void send_retrieve_language_file_list()
    {
      oprot_.WriteMessageBegin(new TMessage("retrieve_language_file_list", TMessageType.Call, seqid_));
      retrieve_language_file_list_args args = new retrieve_language_file_list_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public List<string> recv_retrieve_language_file_list()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      retrieve_language_file_list_result result = new retrieve_language_file_list_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "retrieve_language_file_list failed: unknown result");
    }

    /// <summary>
    /// Asks the remote side to begin a firmware upgrade of the given type. It returns once the
    /// server replies, which need not mean the upgrade has finished.
    /// </summary>
    public void start_firmware_upgrade(Upgrade_type type)
    {
      send_start_firmware_upgrade(type);
      recv_start_firmware_upgrade();
    }

    public void send_start_firmware_upgrade(Upgrade_type type)
    {
      oprot_.WriteMessageBegin(new TMessage("start_firmware_upgrade", TMessageType.Call, seqid_));
      start_firmware_upgrade_args args = new start_firmware_upgrade_args();
      args.Type = type;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Any of four declared errors can arrive here: incompatible version, missing file, invalid
    /// argument, and generic. They are checked in that order.
    /// </summary>
    public void recv_start_firmware_upgrade()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      start_firmware_upgrade_result result = new start_firmware_upgrade_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.incompatible_version_xcept) {
        throw result.Incompatible_version_xcept;
      }
      if (result.__isset.file_inexistent_xcept) {
        throw result.File_inexistent_xcept;
      }
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Sends the MMI configuration and then waits for the reply through recv_MMI_play, following
    /// the same send-then-receive pairing as every other call here.
    /// </summary>
    public void MMI_play(MMI_config mmi_config)
    {
      send_MMI_play(mmi_config);
      recv_MMI_play();
    }

    /// <summary>
    /// Writes an MMI_play request with its configuration struct and flushes it. The matching
    /// receive must run before this client is used for anything else.
    /// </summary>
    public void send_MMI_play(MMI_config mmi_config)
    {
      oprot_.WriteMessageBegin(new TMessage("MMI_play", TMessageType.Call, seqid_));
      MMI_play_args args = new MMI_play_args();
      args.Mmi_config = mmi_config;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
  }
}
