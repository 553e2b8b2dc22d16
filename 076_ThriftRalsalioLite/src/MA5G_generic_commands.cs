/*
 * Blocking client calls for the MA5G service: each public operation becomes one Thrift
 * request/reply exchange over the input and output protocols the client holds as iprot_ and
 * oprot_. Every operation wrapper first calls its send_ method, which writes a Call header
 * carrying the method name and seqid_, fills the matching _args struct, writes it, ends the
 * message and flushes the transport. It then calls its recv_ method, which reads the reply and
 * throws any TApplicationException the server sent in place of a result. Otherwise recv_ decodes
 * the _result struct and either returns its success value or throws the first declared exception
 * whose __isset flag is on. The protocol objects and seqid_ are shared by every call on one
 * instance, so each send_ must be followed by its own recv_ before the next send_.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

public partial class MA5G_generic_commands {

  public partial class Client : Common_generic_commands.Client, MA5G_generic_commands.Iface, MA5G_generic_commands.ISync, Common_generic_commands.ISync
  {
    /// <summary>
    /// Passes the same protocol object as both input and output, so the reply is read from the
    /// stream the request was written to. This suits a transport that reads and writes on one
    /// connection.
    /// </summary>
    public Client(TProtocol prot) : this(prot, prot)
    {
    }

    /// <summary>
    /// Hands the two protocols to the common client base; every send_ method below writes to oprot_
    /// and every recv_ method reads from iprot_.
    /// </summary>
    public Client(TProtocol iprot, TProtocol oprot) : base(iprot, oprot)
    {
    }

    public void job_code_load_lists(List<Jobcode_list> list_values)
    {
      // The request is fully written and flushed before any reply is read. Putting another call
      // between these two lines would make recv_ decode a reply that belongs to a different
      // request, because replies are matched to requests only by their order.
      send_job_code_load_lists(list_values);
      // A void operation still waits for the reply, so a failure reported by the server surfaces
      // here as a thrown exception instead of being lost.
      recv_job_code_load_lists();
    }

    public void send_job_code_load_lists(List<Jobcode_list> list_values)
    {
      // The message name string is what the server dispatches on, so it must match the server's
      // method name exactly. seqid_ is sent as it stands, and recv_ does not compare the reply's
      // sequence id with it.
      oprot_.WriteMessageBegin(new TMessage("job_code_load_lists", TMessageType.Call, seqid_));
      job_code_load_lists_args args = new job_code_load_lists_args();
      args.List_values = list_values;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      // Flush is needed because a buffered or framed transport may keep the written bytes locally.
      // Without it the following recv_ would wait for a reply to a request the server never
      // received.
      oprot_.Transport.Flush();
    }

    public void recv_job_code_load_lists()
    {
      // The header is read first to learn whether the server answered with a normal reply or with
      // an Exception message, which carries a TApplicationException in place of the result struct.
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        // The message is closed before throwing, so the protocol sits at a message boundary and
        // the next call on this client starts reading at a fresh header.
        iprot_.ReadMessageEnd();
        throw x;
      }
      job_code_load_lists_result result = new job_code_load_lists_result();
      // Reading the result struct fills the __isset flags tested below; the checks rely on those
      // flags, not on whether a property holds a value.
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // Declared exceptions are checked in a fixed order, and only the first one that is set is
      // thrown. For example, a reply with jc_list_full_ex set and jc_invalid_list_ex unset skips
      // this test and throws Jc_list_full_ex. When none is set the method simply returns, which is
      // how this void call reports success.
      if (result.__isset.jc_invalid_list_ex) {
        throw result.Jc_invalid_list_ex;
      }
      if (result.__isset.jc_list_full_ex) {
        throw result.Jc_list_full_ex;
      }
      if (result.__isset.jc_invalid_array_length_ex) {
        throw result.Jc_invalid_array_length_ex;
      }
      // generic_xcept comes last in every recv_ method here, so a more specific declared exception
      // always wins when the server sets several.
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// The list numbers go out as a set, so a number added twice before the call is sent only once.
    /// </summary>
    public List<Jobcode_list> job_code_retrieve_lists(THashSet<short> list_numbers)
    {
      send_job_code_retrieve_lists(list_numbers);
      return recv_job_code_retrieve_lists();
    }

    public void send_job_code_retrieve_lists(THashSet<short> list_numbers)
    {
      oprot_.WriteMessageBegin(new TMessage("job_code_retrieve_lists", TMessageType.Call, seqid_));
      job_code_retrieve_lists_args args = new job_code_retrieve_lists_args();
      args.List_numbers = list_numbers;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public List<Jobcode_list> recv_job_code_retrieve_lists()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      job_code_retrieve_lists_result result = new job_code_retrieve_lists_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // Success is tested before any exception field, so a reply that set both would return the
      // lists and drop the exception.
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.jc_invalid_list_ex) {
        throw result.Jc_invalid_list_ex;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      // Reached only when neither success nor a declared exception was set, such as a reply with
      // an empty result struct. MissingResult turns that case into an error instead of returning
      // null to the caller.
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "job_code_retrieve_lists failed: unknown result");
    }

    /// <summary>
    /// Takes no arguments but returns the same Jobcode_list element type as
    /// job_code_retrieve_lists. Only generic_xcept is declared for it.
    /// </summary>
    public List<Jobcode_list> job_code_retrieve_list_indices()
    {
      send_job_code_retrieve_list_indices();
      return recv_job_code_retrieve_list_indices();
    }

    public void send_job_code_retrieve_list_indices()
    {
      oprot_.WriteMessageBegin(new TMessage("job_code_retrieve_list_indices", TMessageType.Call, seqid_));
      // An args struct with no fields is still written, so the server reads a well-formed empty
      // parameter struct after the header.
      job_code_retrieve_list_indices_args args = new job_code_retrieve_list_indices_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public List<Jobcode_list> recv_job_code_retrieve_list_indices()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      job_code_retrieve_list_indices_result result = new job_code_retrieve_list_indices_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "job_code_retrieve_list_indices failed: unknown result");
    }

    /// <summary>
    /// Reports its outcome only through exceptions: a normal return means neither
    /// jc_validation_failed_ex nor generic_xcept was set in the reply.
    /// </summary>
    public void job_code_check_value_against_user(string user_id, int jobcode_value)
    {
      send_job_code_check_value_against_user(user_id, jobcode_value);
      recv_job_code_check_value_against_user();
    }

    public void send_job_code_check_value_against_user(string user_id, int jobcode_value)
    {
      oprot_.WriteMessageBegin(new TMessage("job_code_check_value_against_user", TMessageType.Call, seqid_));
      job_code_check_value_against_user_args args = new job_code_check_value_against_user_args();
      args.User_id = user_id;
      // The user id and the int value travel as two fields of one args struct, so both reach the
      // server in a single request.
      args.Jobcode_value = jobcode_value;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_job_code_check_value_against_user()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      job_code_check_value_against_user_result result = new job_code_check_value_against_user_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // jc_validation_failed_ex is tested before generic_xcept; a reply with both set throws the
      // validation exception.
      if (result.__isset.jc_validation_failed_ex) {
        throw result.Jc_validation_failed_ex;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// The returned map is keyed by short, the same type as the requested list numbers. The
    /// server's reply, not the request set, decides which keys it holds.
    /// </summary>
    public Dictionary<short, bool> job_code_empty_lists(THashSet<short> list_numbers)
    {
      send_job_code_empty_lists(list_numbers);
      return recv_job_code_empty_lists();
    }

    public void send_job_code_empty_lists(THashSet<short> list_numbers)
    {
      oprot_.WriteMessageBegin(new TMessage("job_code_empty_lists", TMessageType.Call, seqid_));
      job_code_empty_lists_args args = new job_code_empty_lists_args();
      args.List_numbers = list_numbers;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public Dictionary<short, bool> recv_job_code_empty_lists()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      job_code_empty_lists_result result = new job_code_empty_lists_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // A reply whose map is present but empty still counts as success and is returned as an empty
      // map, because the check tests the flag and not the entry count.
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "job_code_empty_lists failed: unknown result");
    }

    /// <summary>
    /// Takes no arguments and declares only generic_xcept, so any other failure reaches the caller
    /// as a TApplicationException read at the top of recv_.
    /// </summary>
    public void job_code_remove_all_lists()
    {
      send_job_code_remove_all_lists();
      recv_job_code_remove_all_lists();
    }

    public void send_job_code_remove_all_lists()
    {
      oprot_.WriteMessageBegin(new TMessage("job_code_remove_all_lists", TMessageType.Call, seqid_));
      job_code_remove_all_lists_args args = new job_code_remove_all_lists_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_job_code_remove_all_lists()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      job_code_remove_all_lists_result result = new job_code_remove_all_lists_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// The same Transaction_log_filter type is also sent by transaction_log_retrieve,
    /// transaction_log_delete and transaction_log_tag_read, so one filter object can be reused
    /// across these calls.
    /// </summary>
    public Transaction_log_status transaction_log_get_status(Transaction_log_filter filter)
    {
      send_transaction_log_get_status(filter);
      return recv_transaction_log_get_status();
    }

    public void send_transaction_log_get_status(Transaction_log_filter filter)
    {
      oprot_.WriteMessageBegin(new TMessage("transaction_log_get_status", TMessageType.Call, seqid_));
      transaction_log_get_status_args args = new transaction_log_get_status_args();
      args.Filter = filter;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public Transaction_log_status recv_transaction_log_get_status()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      transaction_log_get_status_result result = new transaction_log_get_status_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // invalid_arg_xcept is checked ahead of generic_xcept, so a server that rejects the filter
      // as an argument is reported with the more specific exception.
      if (result.__isset.invalid_arg_xcept) {
        throw result.Invalid_arg_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "transaction_log_get_status failed: unknown result");
    }

    /// <summary>
    /// required_fields is a set of field identifiers sent with the filter; being a THashSet, each
    /// field is named at most once in the request.
    /// </summary>
    public List<Transaction_log_DB_record> transaction_log_retrieve(Transaction_log_filter filter, THashSet<Transaction_log_DB_fields> required_fields)
    {
      send_transaction_log_retrieve(filter, required_fields);
      return recv_transaction_log_retrieve();
    }

    public void send_transaction_log_retrieve(Transaction_log_filter filter, THashSet<Transaction_log_DB_fields> required_fields)
    {
      oprot_.WriteMessageBegin(new TMessage("transaction_log_retrieve", TMessageType.Call, seqid_));
      transaction_log_retrieve_args args = new transaction_log_retrieve_args();
      args.Filter = filter;
      // Both arguments are written into one args struct before the single Write, so their order on
      // the wire follows the struct's field layout and not the order of these assignments.
      args.Required_fields = required_fields;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public List<Transaction_log_DB_record> recv_transaction_log_retrieve()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      transaction_log_retrieve_result result = new transaction_log_retrieve_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // A successful reply with an empty list is returned as is, and it is not turned into
      // MissingResult.
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.invalid_arg_xcept) {
        throw result.Invalid_arg_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "transaction_log_retrieve failed: unknown result");
    }

    /// <summary>
    /// Unlike transaction_log_delete, this takes no filter and declares no invalid_arg_xcept, so
    /// only generic_xcept can be reported as a declared error.
    /// </summary>
    public void transaction_log_delete_all()
    {
      send_transaction_log_delete_all();
      recv_transaction_log_delete_all();
    }

    public void send_transaction_log_delete_all()
    {
      oprot_.WriteMessageBegin(new TMessage("transaction_log_delete_all", TMessageType.Call, seqid_));
      transaction_log_delete_all_args args = new transaction_log_delete_all_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_transaction_log_delete_all()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      transaction_log_delete_all_result result = new transaction_log_delete_all_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// The field identifiers come back as a set, so the server's reply carries no order and no
    /// duplicates.
    /// </summary>
    public THashSet<Transaction_log_DB_fields> transaction_log_get_fields()
    {
      send_transaction_log_get_fields();
      return recv_transaction_log_get_fields();
    }

    public void send_transaction_log_get_fields()
    {
      oprot_.WriteMessageBegin(new TMessage("transaction_log_get_fields", TMessageType.Call, seqid_));
      transaction_log_get_fields_args args = new transaction_log_get_fields_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public THashSet<Transaction_log_DB_fields> recv_transaction_log_get_fields()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      transaction_log_get_fields_result result = new transaction_log_get_fields_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "transaction_log_get_fields failed: unknown result");
    }

    /// <summary>
    /// Sends the filter and waits for the reply; the call returns normally when neither
    /// invalid_arg_xcept nor generic_xcept is set.
    /// </summary>
    public void transaction_log_delete(Transaction_log_filter filter)
    {
      send_transaction_log_delete(filter);
      recv_transaction_log_delete();
    }

    public void send_transaction_log_delete(Transaction_log_filter filter)
    {
      oprot_.WriteMessageBegin(new TMessage("transaction_log_delete", TMessageType.Call, seqid_));
      transaction_log_delete_args args = new transaction_log_delete_args();
      args.Filter = filter;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_transaction_log_delete()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      transaction_log_delete_result result = new transaction_log_delete_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // Checked before generic_xcept, matching the order used by the other filter-based calls in
      // this client.
      if (result.__isset.invalid_arg_xcept) {
        throw result.Invalid_arg_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Same request and error shape as transaction_log_delete; only the message name differs, which
    /// decides which server method runs.
    /// </summary>
    public void transaction_log_tag_read(Transaction_log_filter filter)
    {
      send_transaction_log_tag_read(filter);
      recv_transaction_log_tag_read();
    }

    public void send_transaction_log_tag_read(Transaction_log_filter filter)
    {
      oprot_.WriteMessageBegin(new TMessage("transaction_log_tag_read", TMessageType.Call, seqid_));
      transaction_log_tag_read_args args = new transaction_log_tag_read_args();
      args.Filter = filter;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_transaction_log_tag_read()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      transaction_log_tag_read_result result = new transaction_log_tag_read_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.invalid_arg_xcept) {
        throw result.Invalid_arg_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Parameter names come back as a THashSet of strings, so the result has no defined order.
    /// </summary>
    public THashSet<string> config_get_all_params_name()
    {
      send_config_get_all_params_name();
      return recv_config_get_all_params_name();
    }

    public void send_config_get_all_params_name()
    {
      oprot_.WriteMessageBegin(new TMessage("config_get_all_params_name", TMessageType.Call, seqid_));
      config_get_all_params_name_args args = new config_get_all_params_name_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public THashSet<string> recv_config_get_all_params_name()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      config_get_all_params_name_result result = new config_get_all_params_name_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "config_get_all_params_name failed: unknown result");
    }

    /// <summary>
    /// The names are sent as a List, which keeps the caller's order and allows repeats, while the
    /// reply is a List of Variant values.
    /// </summary>
    public List<Variant> config_get_params(List<string> param_list_UTF8)
    {
      send_config_get_params(param_list_UTF8);
      return recv_config_get_params();
    }

    public void send_config_get_params(List<string> param_list_UTF8)
    {
      oprot_.WriteMessageBegin(new TMessage("config_get_params", TMessageType.Call, seqid_));
      config_get_params_args args = new config_get_params_args();
      args.Param_list_UTF8 = param_list_UTF8;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public List<Variant> recv_config_get_params()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      config_get_params_result result = new config_get_params_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // inexistant_param_xcept is tested before generic_xcept, so a request naming a parameter the
      // server rejects surfaces with that specific exception.
      if (result.__isset.inexistant_param_xcept) {
        throw result.Inexistant_param_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "config_get_params failed: unknown result");
    }

    /// <summary>
    /// Parameters go out as a Dictionary keyed by name, so each name appears at most once in a
    /// single request.
    /// </summary>
    public void config_set_params(Dictionary<string, Variant> param_map)
    {
      send_config_set_params(param_map);
      recv_config_set_params();
    }

    public void send_config_set_params(Dictionary<string, Variant> param_map)
    {
      oprot_.WriteMessageBegin(new TMessage("config_set_params", TMessageType.Call, seqid_));
      config_set_params_args args = new config_set_params_args();
      args.Param_map = param_map;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_config_set_params()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      config_set_params_result result = new config_set_params_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // Five declared exceptions are tested in this order: inexistant_param_xcept,
      // invalid_value_xcept, license_not_xcept, sd_card_not_found_xcept, then generic_xcept. If a
      // reply sets several, only the earliest in that order is thrown.
      if (result.__isset.inexistant_param_xcept) {
        throw result.Inexistant_param_xcept;
      }
      if (result.__isset.invalid_value_xcept) {
        throw result.Invalid_value_xcept;
      }
      if (result.__isset.license_not_xcept) {
        throw result.License_not_xcept;
      }
      if (result.__isset.sd_card_not_found_xcept) {
        throw result.Sd_card_not_found_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// param_keys is a List, while the reply is a Dictionary keyed by string, so repeated keys in
    /// the request cannot appear twice in the result.
    /// </summary>
    public Dictionary<string, Parameter_range> config_get_range(List<string> param_keys)
    {
      send_config_get_range(param_keys);
      return recv_config_get_range();
    }

    public void send_config_get_range(List<string> param_keys)
    {
      oprot_.WriteMessageBegin(new TMessage("config_get_range", TMessageType.Call, seqid_));
      config_get_range_args args = new config_get_range_args();
      args.Param_keys = param_keys;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public Dictionary<string, Parameter_range> recv_config_get_range()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      config_get_range_result result = new config_get_range_result();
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
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "config_get_range failed: unknown result");
    }

    /// <summary>
    /// timeout_in_sec is only a field of the request. recv_ sets no deadline of its own, so how
    /// long this call blocks depends on the server and the transport.
    /// </summary>
    public cls_authent_user_reply cls_authenticate_user(int timeout_in_sec, cls_authent_user_params authent_param)
    {
      send_cls_authenticate_user(timeout_in_sec, authent_param);
      return recv_cls_authenticate_user();
    }

    public void send_cls_authenticate_user(int timeout_in_sec, cls_authent_user_params authent_param)
    {
      oprot_.WriteMessageBegin(new TMessage("cls_authenticate_user", TMessageType.Call, seqid_));
      cls_authenticate_user_args args = new cls_authenticate_user_args();
      args.Timeout_in_sec = timeout_in_sec;
      args.Authent_param = authent_param;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public cls_authent_user_reply recv_cls_authenticate_user()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      cls_authenticate_user_result result = new cls_authenticate_user_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // Five declared exceptions are tested in this order before generic_xcept; a reply with both
      // timeout_xcept and cancelled_xcept set throws Timeout_xcept.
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
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "cls_authenticate_user failed: unknown result");
    }

    /// <summary>
    /// database_id and threshold are sbyte, so the caller can pass only values from -128 to 127;
    /// wider values must be narrowed before the call.
    /// </summary>
    public Bio_control_operation_reply biofinger_identify(sbyte database_id, int timeout_in_sec, sbyte threshold, bool enable_intermediate_replies, Bio_control_optional_param optional_param)
    {
      send_biofinger_identify(database_id, timeout_in_sec, threshold, enable_intermediate_replies, optional_param);
      return recv_biofinger_identify();
    }

    public void send_biofinger_identify(sbyte database_id, int timeout_in_sec, sbyte threshold, bool enable_intermediate_replies, Bio_control_optional_param optional_param)
    {
      oprot_.WriteMessageBegin(new TMessage("biofinger_identify", TMessageType.Call, seqid_));
      biofinger_identify_args args = new biofinger_identify_args();
      args.Database_id = database_id;
      args.Timeout_in_sec = timeout_in_sec;
      args.Threshold = threshold;
      // The intermediate-replies flag is only written into the request; the recv_ method below
      // reads exactly one reply message for this call.
      args.Enable_intermediate_replies = enable_intermediate_replies;
      args.Optional_param = optional_param;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public Bio_control_operation_reply recv_biofinger_identify()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      biofinger_identify_result result = new biofinger_identify_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // DB_empty_xcept is tested first, ahead of timeout_xcept, so a reply that sets both reports
      // the database exception.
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
      if (result.__isset.misplaced_finger_xcept) {
        throw result.Misplaced_finger_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "biofinger_identify failed: unknown result");
    }

    /// <summary>
    /// Takes no database id, but checks the same exception fields in the same order as
    /// biofinger_identify, including misplaced_finger_xcept.
    /// </summary>
    public Bio_control_operation_reply bioface_identify(int timeout_in_sec, sbyte threshold, Bio_control_optional_param optional_param)
    {
      send_bioface_identify(timeout_in_sec, threshold, optional_param);
      return recv_bioface_identify();
    }

    public void send_bioface_identify(int timeout_in_sec, sbyte threshold, Bio_control_optional_param optional_param)
    {
      oprot_.WriteMessageBegin(new TMessage("bioface_identify", TMessageType.Call, seqid_));
      bioface_identify_args args = new bioface_identify_args();
      args.Timeout_in_sec = timeout_in_sec;
      args.Threshold = threshold;
      args.Optional_param = optional_param;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public Bio_control_operation_reply recv_bioface_identify()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      bioface_identify_result result = new bioface_identify_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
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
      if (result.__isset.misplaced_finger_xcept) {
        throw result.Misplaced_finger_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "bioface_identify failed: unknown result");
    }

    /// <summary>
    /// Same pattern as the other wrappers: the request is sent and flushed, then
    /// recv_biofinger_authenticate_db reads the reply before the method returns.
    /// </summary>
    public Bio_control_operation_reply biofinger_authenticate_db(sbyte database_id, int timeout_in_sec, sbyte threshold, string user_id_UTF8, bool enable_intermediate_replies, Bio_control_optional_param optional_param)
    {
      send_biofinger_authenticate_db(database_id, timeout_in_sec, threshold, user_id_UTF8, enable_intermediate_replies, optional_param);
      return recv_biofinger_authenticate_db();
    }

    public void send_biofinger_authenticate_db(sbyte database_id, int timeout_in_sec, sbyte threshold, string user_id_UTF8, bool enable_intermediate_replies, Bio_control_optional_param optional_param)
    {
      oprot_.WriteMessageBegin(new TMessage("biofinger_authenticate_db", TMessageType.Call, seqid_));
      biofinger_authenticate_db_args args = new biofinger_authenticate_db_args();
      args.Database_id = database_id;
      args.Timeout_in_sec = timeout_in_sec;
      args.Threshold = threshold;
      // The user id is sent as a string field next to the database id, timeout and threshold, all
      // in one args struct.
      args.User_id_UTF8 = user_id_UTF8;
      args.Enable_intermediate_replies = enable_intermediate_replies;
      args.Optional_param = optional_param;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      // Flushing ends the request, so the following recv_ call can wait for the server's reply to
      // this message.
      oprot_.Transport.Flush();
    }
  }

}
