/*
 * Blocking Thrift RPC client calls in which each public method sends a request and waits for its
 * reply. The work is split between a send_ half and a recv_ half, which share the oprot_, iprot_
 * and seqid_ fields with every other call on the instance. A send_ half writes a Call message
 * named after the operation, serialises an args struct and flushes the transport. A recv_ half
 * first rethrows a TApplicationException raised by the server's Thrift layer, then reads the
 * result struct and turns its __isset flags into a return value, a thrown declared exception or,
 * for value-returning calls, a MissingResult error. Replies are read off iprot_ in the order
 * requests went out, so calls on one client must not overlap.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

public partial class MA5G_generic_commands {
  public partial class Client : Common_generic_commands.Client, MA5G_generic_commands.Iface, MA5G_generic_commands.ISync, Common_generic_commands.ISync {
    /// <summary>
    /// Reads the reply to dynamic_message_get and returns the dictionary or throws. It is used
    /// after the matching send_ half has flushed the request, and it reads exactly one message from
    /// iprot_.
    /// </summary>
    public Dictionary<string, Dynamic_msg_DB_record> recv_dynamic_message_get() {
      TMessage msg = iprot_.ReadMessageBegin();
      // An Exception-type message carries a TApplicationException instead of a result struct. The
      // exception is read and the message is ended before it is thrown, so the whole reply is
      // consumed from the stream and the next call starts on a clean message boundary.
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      // Read fills whichever result fields arrived on the wire and sets their __isset flags. Those
      // flags, not null checks, decide the outcome below.
      dynamic_message_get_result result = new dynamic_message_get_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // Success is tested first, then the declared exceptions in a fixed order. If a reply carried
      // both invalid_argument_xcept and generic_xcept, invalid_argument_xcept would be the one
      // thrown, because it is tested earlier.
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.sd_card_not_found_xcept) {
        throw result.Sd_card_not_found_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      // Reached when the reply decoded cleanly but set neither success nor any declared exception,
      // for example an empty result struct. A value-returning call cannot report success without a
      // value.
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "dynamic_message_get failed: unknown result");
    }

    /// <summary>
    /// Blocking round trip: the request is fully written and flushed before recv_ starts reading.
    /// Any declared exception propagates to the caller instead of a normal return.
    /// </summary>
    public void dynamic_message_reset(THashSet<string> user_IDs_UTF8)
    {
      send_dynamic_message_reset(user_IDs_UTF8);
      recv_dynamic_message_reset();
    }

    public void send_dynamic_message_reset(THashSet<string> user_IDs_UTF8)
    {
      // seqid_ goes into the header unchanged, and recv_ does not compare it with the reply's id.
      // Matching a reply to its request therefore relies on strict send-then-receive order on the
      // shared streams.
      oprot_.WriteMessageBegin(new TMessage("dynamic_message_reset", TMessageType.Call, seqid_));
      dynamic_message_reset_args args = new dynamic_message_reset_args();
      // The set is attached to the args struct by reference and is serialised when Write runs on
      // the next line.
      args.User_IDs_UTF8 = user_IDs_UTF8;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      // Flush pushes the buffered call onto the transport. Without it, recv_ could block waiting
      // for a reply to a request that never left the buffer.
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Void reply: if no exception flag is set, the method just returns. That is how success is
    /// reported for calls without a return value.
    /// </summary>
    public void recv_dynamic_message_reset()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      dynamic_message_reset_result result = new dynamic_message_reset_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // Three declared exceptions are tested in this order, and the first set flag decides which
      // one leaves the method.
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
    /// Takes no arguments and returns the set of user IDs from the reply.
    /// </summary>
    public THashSet<string> dynamic_message_get_user_IDs()
    {
      send_dynamic_message_get_user_IDs();
      return recv_dynamic_message_get_user_IDs();
    }

    public void send_dynamic_message_get_user_IDs()
    {
      // The args struct has no fields, but writing it still emits the struct framing, so the
      // message body stays well formed for the reader.
      oprot_.WriteMessageBegin(new TMessage("dynamic_message_get_user_IDs", TMessageType.Call, seqid_));
      dynamic_message_get_user_IDs_args args = new dynamic_message_get_user_IDs_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Unlike the dynamic_message_get reply, this one has no invalid_argument_xcept case. Only
    /// sd_card_not_found_xcept and generic_xcept can replace the result.
    /// </summary>
    public THashSet<string> recv_dynamic_message_get_user_IDs()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      dynamic_message_get_user_IDs_result result = new dynamic_message_get_user_IDs_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // If success was not set, sd_card_not_found_xcept takes precedence over generic_xcept.
      if (result.__isset.sd_card_not_found_xcept) {
        throw result.Sd_card_not_found_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "dynamic_message_get_user_IDs failed: unknown result");
    }

    /// <summary>
    /// Returns the string carried in the reply. generic_xcept is the only declared error for this
    /// call.
    /// </summary>
    public string external_db_get_id()
    {
      send_external_db_get_id();
      return recv_external_db_get_id();
    }

    public void send_external_db_get_id()
    {
      // The call has no arguments, so the args struct is written empty. The message name alone
      // identifies the operation.
      oprot_.WriteMessageBegin(new TMessage("external_db_get_id", TMessageType.Call, seqid_));
      external_db_get_id_args args = new external_db_get_id_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Success comes back as the string in result.Success. An empty reply with no flags set ends in
    /// MissingResult.
    /// </summary>
    public string recv_external_db_get_id()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      external_db_get_id_result result = new external_db_get_id_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "external_db_get_id failed: unknown result");
    }

    /// <summary>
    /// Sends a user id and a record together and returns a Verify_result_code when the reply sets
    /// success. Otherwise one of four declared exceptions is thrown.
    /// </summary>
    public Verify_result_code external_db_verify_user(string user_id_UTF8, User_DB_record user_data)
    {
      send_external_db_verify_user(user_id_UTF8, user_data);
      return recv_external_db_verify_user();
    }

    public void send_external_db_verify_user(string user_id_UTF8, User_DB_record user_data)
    {
      oprot_.WriteMessageBegin(new TMessage("external_db_verify_user", TMessageType.Call, seqid_));
      external_db_verify_user_args args = new external_db_verify_user_args();
      // Both arguments go into one args struct and are serialised together in a single Call
      // message.
      args.User_id_UTF8 = user_id_UTF8;
      args.User_data = user_data;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Reads the verification reply. The exception tests that follow use a different order from the
    /// dynamic message calls.
    /// </summary>
    public Verify_result_code recv_external_db_verify_user()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      external_db_verify_user_result result = new external_db_verify_user_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // Here generic_xcept is tested before the more specific exceptions. A reply carrying both
      // generic_xcept and invalid_argument_xcept therefore throws generic_xcept.
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      if (result.__isset.sd_card_not_found_xcept) {
        throw result.Sd_card_not_found_xcept;
      }
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      if (result.__isset.unsupported_format_xcept) {
        throw result.Unsupported_format_xcept;
      }
      // Only reached when none of success and the four exception flags is set.
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "external_db_verify_user failed: unknown result");
    }

    /// <summary>
    /// No arguments and no return value. The call succeeds exactly when the reply does not set
    /// generic_xcept.
    /// </summary>
    public void external_db_clear_id()
    {
      send_external_db_clear_id();
      recv_external_db_clear_id();
    }

    public void send_external_db_clear_id()
    {
      // An empty args struct is written under the external_db_clear_id name and flushed.
      oprot_.WriteMessageBegin(new TMessage("external_db_clear_id", TMessageType.Call, seqid_));
      external_db_clear_id_args args = new external_db_clear_id_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Reads the reply for external_db_clear_id.
    /// </summary>
    public void recv_external_db_clear_id()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      external_db_clear_id_result result = new external_db_clear_id_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // generic_xcept is the only flag tested, so any other reply content counts as success.
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// timeout_in_sec is passed to the server unchanged. This client applies no timeout of its own,
    /// so the blocking recv_ waits as long as the transport allows.
    /// </summary>
    public void mc_write(int timeout_in_sec, Mc_card_info card)
    {
      send_mc_write(timeout_in_sec, card);
      recv_mc_write();
    }

    public void send_mc_write(int timeout_in_sec, Mc_card_info card)
    {
      oprot_.WriteMessageBegin(new TMessage("mc_write", TMessageType.Call, seqid_));
      mc_write_args args = new mc_write_args();
      // No range check is made: a zero or negative timeout is serialised as is.
      args.Timeout_in_sec = timeout_in_sec;
      args.Card = card;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Void reply with three possible declared exceptions.
    /// </summary>
    public void recv_mc_write()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      mc_write_result result = new mc_write_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // Tested as ex1, then ex2, then generic_xcept. The first set flag decides which exception is
      // thrown.
      if (result.__isset.ex1) {
        throw result.Ex1;
      }
      if (result.__isset.ex2) {
        throw result.Ex2;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Returns Cls_info on success. Otherwise it throws ex1 or generic_xcept, or MissingResult when
    /// the reply is empty.
    /// </summary>
    public Cls_info cls_get_info(int timeout_in_sec)
    {
      send_cls_get_info(timeout_in_sec);
      return recv_cls_get_info();
    }

    public void send_cls_get_info(int timeout_in_sec)
    {
      oprot_.WriteMessageBegin(new TMessage("cls_get_info", TMessageType.Call, seqid_));
      cls_get_info_args args = new cls_get_info_args();
      // The timeout is the only argument, copied into the args struct before Write.
      args.Timeout_in_sec = timeout_in_sec;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public Cls_info recv_cls_get_info()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      cls_get_info_result result = new cls_get_info_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // success is tested before ex1, so a reply setting both would still return the value.
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.ex1) {
        throw result.Ex1;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "cls_get_info failed: unknown result");
    }

    /// <summary>
    /// Takes the same argument pair as cls_erase and reports failure through ex1, ex2, ex3 and
    /// generic_xcept, in that order.
    /// </summary>
    public void cls_write(int timeout_in_sec, Cls_cards_definition cards)
    {
      send_cls_write(timeout_in_sec, cards);
      recv_cls_write();
    }

    public void send_cls_write(int timeout_in_sec, Cls_cards_definition cards)
    {
      oprot_.WriteMessageBegin(new TMessage("cls_write", TMessageType.Call, seqid_));
      cls_write_args args = new cls_write_args();
      args.Timeout_in_sec = timeout_in_sec;
      // The card definition is attached by reference and serialised with the timeout in one args
      // struct.
      args.Cards = cards;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_cls_write()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      cls_write_result result = new cls_write_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // The three numbered exceptions come before generic_xcept. With ex2 and generic_xcept both
      // set, ex2 is thrown.
      if (result.__isset.ex1) {
        throw result.Ex1;
      }
      if (result.__isset.ex2) {
        throw result.Ex2;
      }
      if (result.__isset.ex3) {
        throw result.Ex3;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Writes one user card. The error set adds unsupported_format_xcept to the numbered and
    /// generic ones.
    /// </summary>
    public void cls_write_user_card(int timeout_in_sec, Cls_user_card card_data)
    {
      send_cls_write_user_card(timeout_in_sec, card_data);
      recv_cls_write_user_card();
    }

    public void send_cls_write_user_card(int timeout_in_sec, Cls_user_card card_data)
    {
      oprot_.WriteMessageBegin(new TMessage("cls_write_user_card", TMessageType.Call, seqid_));
      cls_write_user_card_args args = new cls_write_user_card_args();
      args.Timeout_in_sec = timeout_in_sec;
      // card_data is serialised together with the timeout in the same Call message.
      args.Card_data = card_data;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_cls_write_user_card()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      cls_write_user_card_result result = new cls_write_user_card_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.ex1) {
        throw result.Ex1;
      }
      if (result.__isset.ex2) {
        throw result.Ex2;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      // unsupported_format_xcept is tested last, after generic_xcept. A reply carrying both
      // surfaces generic_xcept.
      if (result.__isset.unsupported_format_xcept) {
        throw result.Unsupported_format_xcept;
      }
    }

    /// <summary>
    /// Sends a timeout and a card type. Its replies follow the same ex1, ex2, ex3, then
    /// generic_xcept order as cls_write.
    /// </summary>
    public void cls_write_admin_card(int timeout_in_sec, Cls_card_type card_type)
    {
      send_cls_write_admin_card(timeout_in_sec, card_type);
      recv_cls_write_admin_card();
    }

    public void send_cls_write_admin_card(int timeout_in_sec, Cls_card_type card_type)
    {
      oprot_.WriteMessageBegin(new TMessage("cls_write_admin_card", TMessageType.Call, seqid_));
      cls_write_admin_card_args args = new cls_write_admin_card_args();
      args.Timeout_in_sec = timeout_in_sec;
      // The card type is the second field of the args struct, written after the timeout.
      args.Card_type = card_type;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_cls_write_admin_card()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      cls_write_admin_card_result result = new cls_write_admin_card_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // The first set flag among the four wins. An empty reply is success, since the call returns
      // nothing.
      if (result.__isset.ex1) {
        throw result.Ex1;
      }
      if (result.__isset.ex2) {
        throw result.Ex2;
      }
      if (result.__isset.ex3) {
        throw result.Ex3;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Mirrors cls_write in arguments, message shape and exception order, differing only in the
    /// message name sent.
    /// </summary>
    public void cls_erase(int timeout_in_sec, Cls_cards_definition cards)
    {
      send_cls_erase(timeout_in_sec, cards);
      recv_cls_erase();
    }

    public void send_cls_erase(int timeout_in_sec, Cls_cards_definition cards)
    {
      oprot_.WriteMessageBegin(new TMessage("cls_erase", TMessageType.Call, seqid_));
      cls_erase_args args = new cls_erase_args();
      args.Timeout_in_sec = timeout_in_sec;
      // The same Cls_cards_definition type as cls_write is sent, under the cls_erase message name.
      args.Cards = cards;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_cls_erase()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      cls_erase_result result = new cls_erase_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // ex1, ex2 and ex3 are tested before generic_xcept, as in cls_write.
      if (result.__isset.ex1) {
        throw result.Ex1;
      }
      if (result.__isset.ex2) {
        throw result.Ex2;
      }
      if (result.__isset.ex3) {
        throw result.Ex3;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Sends the crypto_keys argument and waits. The call returns nothing on success.
    /// </summary>
    public void key_load(Crypto_keys crypto_keys)
    {
      send_key_load(crypto_keys);
      recv_key_load();
    }

    public void send_key_load(Crypto_keys crypto_keys)
    {
      oprot_.WriteMessageBegin(new TMessage("key_load", TMessageType.Call, seqid_));
      key_load_args args = new key_load_args();
      // The keys object is attached by reference and leaves on the wire when Flush returns.
      args.Crypto_keys = crypto_keys;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_key_load()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      key_load_result result = new key_load_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // ex1 comes first here, but ex2 is tested after generic_xcept, the reverse of the card
      // calls. With both set, generic_xcept is thrown.
      if (result.__isset.ex1) {
        throw result.Ex1;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      if (result.__isset.ex2) {
        throw result.Ex2;
      }
    }

    /// <summary>
    /// Sends a list of card types and waits for an empty success reply or one of two declared
    /// exceptions.
    /// </summary>
    public void key_reset(List<Cls_card_type> types)
    {
      send_key_reset(types);
      recv_key_reset();
    }

    public void send_key_reset(List<Cls_card_type> types)
    {
      oprot_.WriteMessageBegin(new TMessage("key_reset", TMessageType.Call, seqid_));
      key_reset_args args = new key_reset_args();
      // The list is serialised in its own order. An empty, non-null list is still written, as a
      // zero-length list.
      args.Types = types;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_key_reset()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      key_reset_result result = new key_reset_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // ex1 takes precedence over generic_xcept when both are set.
      if (result.__isset.ex1) {
        throw result.Ex1;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Its error set differs from the other card calls: five named exceptions, tested in the order
    /// they appear below.
    /// </summary>
    public void cls_process_special_card(int timeout_in_sec, Cls_special_card_type card_type)
    {
      send_cls_process_special_card(timeout_in_sec, card_type);
      recv_cls_process_special_card();
    }

    public void send_cls_process_special_card(int timeout_in_sec, Cls_special_card_type card_type)
    {
      oprot_.WriteMessageBegin(new TMessage("cls_process_special_card", TMessageType.Call, seqid_));
      cls_process_special_card_args args = new cls_process_special_card_args();
      args.Timeout_in_sec = timeout_in_sec;
      // The special card type is sent alongside the timeout in one args struct.
      args.Card_type = card_type;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_cls_process_special_card()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      cls_process_special_card_result result = new cls_process_special_card_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // timeout_exception is tested first, so it wins over every other flag set in the same reply.
      if (result.__isset.timeout_exception) {
        throw result.Timeout_exception;
      }
      if (result.__isset.invalid_arg_exception) {
        throw result.Invalid_arg_exception;
      }
      if (result.__isset.invalid_card_exception) {
        throw result.Invalid_card_exception;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      // cancelled_xcept comes after generic_xcept, so it surfaces only when generic_xcept is
      // unset.
      if (result.__isset.cancelled_xcept) {
        throw result.Cancelled_xcept;
      }
    }

    /// <summary>
    /// Sends the requested configuration type and returns a Terminal_configuration, or throws one
    /// of five declared exceptions.
    /// </summary>
    public Terminal_configuration terminal_get_configuration(Terminal_configuration_type terminal_settings_type)
    {
      send_terminal_get_configuration(terminal_settings_type);
      return recv_terminal_get_configuration();
    }

    public void send_terminal_get_configuration(Terminal_configuration_type terminal_settings_type)
    {
      oprot_.WriteMessageBegin(new TMessage("terminal_get_configuration", TMessageType.Call, seqid_));
      terminal_get_configuration_args args = new terminal_get_configuration_args();
      // The requested type is the only argument.
      args.Terminal_settings_type = terminal_settings_type;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public Terminal_configuration recv_terminal_get_configuration()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      terminal_get_configuration_result result = new terminal_get_configuration_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // success is tested first, then five exceptions. invalid_argument_xcept is tested last, so
      // it surfaces only when the other four are unset.
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.ethernet_config_xcept) {
        throw result.Ethernet_config_xcept;
      }
      if (result.__isset.WIFI_mod_xcept) {
        throw result.WIFI_mod_xcept;
      }
      if (result.__isset.license_not_xcept) {
        throw result.License_not_xcept;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      if (result.__isset.invalid_argument_xcept) {
        throw result.Invalid_argument_xcept;
      }
      // An empty reply for this value-returning call becomes MissingResult.
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "terminal_get_configuration failed: unknown result");
    }

    /// <summary>
    /// Returns a set, so callers can rely on no duplicates but not on any order of the time zone
    /// names.
    /// </summary>
    public THashSet<string> time_get_predefined_time_zone_list()
    {
      send_time_get_predefined_time_zone_list();
      return recv_time_get_predefined_time_zone_list();
    }

    public void send_time_get_predefined_time_zone_list()
    {
      oprot_.WriteMessageBegin(new TMessage("time_get_predefined_time_zone_list", TMessageType.Call, seqid_));
      time_get_predefined_time_zone_list_args args = new time_get_predefined_time_zone_list_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Only generic_xcept can replace the set. An empty reply raises MissingResult.
    /// </summary>
    public THashSet<string> recv_time_get_predefined_time_zone_list()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      time_get_predefined_time_zone_list_result result = new time_get_predefined_time_zone_list_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "time_get_predefined_time_zone_list failed: unknown result");
    }

    /// <summary>
    /// Sets the state and returns nothing. Success is a reply without generic_xcept.
    /// </summary>
    public void distant_session_set_state(Distant_session_state state)
    {
      send_distant_session_set_state(state);
      recv_distant_session_set_state();
    }

    public void send_distant_session_set_state(Distant_session_state state)
    {
      oprot_.WriteMessageBegin(new TMessage("distant_session_set_state", TMessageType.Call, seqid_));
      distant_session_set_state_args args = new distant_session_set_state_args();
      // The state value is the single argument written into the args struct.
      args.State = state;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_distant_session_set_state()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      distant_session_set_state_result result = new distant_session_set_state_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // generic_xcept is the only declared error tested for this call.
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// Unlike distant_session_set_state, this variant returns a Get_distant_session_state. An empty
    /// reply therefore raises MissingResult instead of counting as success.
    /// </summary>
    public Get_distant_session_state distant_session_set_state_advanced(Distant_session_state state, Distant_session_optional_param optional_param)
    {
      send_distant_session_set_state_advanced(state, optional_param);
      return recv_distant_session_set_state_advanced();
    }

    public void send_distant_session_set_state_advanced(Distant_session_state state, Distant_session_optional_param optional_param)
    {
      oprot_.WriteMessageBegin(new TMessage("distant_session_set_state_advanced", TMessageType.Call, seqid_));
      distant_session_set_state_advanced_args args = new distant_session_set_state_advanced_args();
      args.State = state;
      // optional_param is attached as the second field next to the state.
      args.Optional_param = optional_param;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public Get_distant_session_state recv_distant_session_set_state_advanced()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      distant_session_set_state_advanced_result result = new distant_session_set_state_advanced_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // The returned object comes from the reply, not from the arguments sent.
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "distant_session_set_state_advanced failed: unknown result");
    }

    /// <summary>
    /// Reads back the state value from the server's reply.
    /// </summary>
    public Distant_session_state distant_session_get_state()
    {
      send_distant_session_get_state();
      return recv_distant_session_get_state();
    }

    public void send_distant_session_get_state()
    {
      oprot_.WriteMessageBegin(new TMessage("distant_session_get_state", TMessageType.Call, seqid_));
      distant_session_get_state_args args = new distant_session_get_state_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Returns the state from result.Success. Otherwise it throws generic_xcept or MissingResult.
    /// </summary>
    public Distant_session_state recv_distant_session_get_state()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      distant_session_get_state_result result = new distant_session_get_state_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "distant_session_get_state failed: unknown result");
    }

    /// <summary>
    /// A separate blocking round trip on the same streams. Because each call waits for its own
    /// reply, this request goes out only after any earlier call on this client has returned.
    /// </summary>
    public void cancel_operation()
    {
      send_cancel_operation();
      recv_cancel_operation();
    }

    public void send_cancel_operation()
    {
      oprot_.WriteMessageBegin(new TMessage("cancel_operation", TMessageType.Call, seqid_));
      // The empty args struct is written under the cancel_operation name.
      cancel_operation_args args = new cancel_operation_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_cancel_operation()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      cancel_operation_result result = new cancel_operation_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // Void reply: only generic_xcept signals failure.
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
    }

    /// <summary>
    /// The returned protocol comes from the server's reply, not from the argument, and nothing here
    /// compares the two.
    /// </summary>
    public Terminal_protocol terminal_switch_protocol(Terminal_protocol protocol)
    {
      send_terminal_switch_protocol(protocol);
      return recv_terminal_switch_protocol();
    }

    public void send_terminal_switch_protocol(Terminal_protocol protocol)
    {
      oprot_.WriteMessageBegin(new TMessage("terminal_switch_protocol", TMessageType.Call, seqid_));
      terminal_switch_protocol_args args = new terminal_switch_protocol_args();
      // The requested protocol is the only argument.
      args.Protocol = protocol;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public Terminal_protocol recv_terminal_switch_protocol()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      terminal_switch_protocol_result result = new terminal_switch_protocol_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // success is tested before generic_xcept. An empty reply raises MissingResult.
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.generic_xcept) {
        throw result.Generic_xcept;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "terminal_switch_protocol failed: unknown result");
    }

    /// <summary>
    /// Sends the requested capability set and returns a map from Capability to lists of Variant
    /// values, read by recv_get_terminal_capabilities in the same send-then-receive order as the
    /// other calls.
    /// </summary>
    public Dictionary<Capability, List<Variant>> get_terminal_capabilities(THashSet<Capability> capability_list)
    {
      send_get_terminal_capabilities(capability_list);
      return recv_get_terminal_capabilities();
    }
  }
}
