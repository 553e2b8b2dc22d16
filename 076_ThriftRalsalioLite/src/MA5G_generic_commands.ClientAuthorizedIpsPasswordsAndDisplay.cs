using Thrift;
using Thrift.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using Thrift.Protocol;
using Thrift.Transport;
using ThriftRalsalioLite;

/// <summary>
/// Generic commands supported by Multi-Modal Readers based on Linux OS.
/// </summary>
public partial class MA5G_generic_commands {
    public partial class Client : Common_generic_commands.Client, Iface
    {
      public void send_get_terminal_capabilities(THashSet<Capability> capability_list)
      {
        // Every call sends the current seqid_ in its header. This client never compares the
        // reply's sequence id against it, so replies are matched to calls only by order. Each send
        // must be followed by its own recv before the next send on the same connection.
        oprot_.WriteMessageBegin(new TMessage("get_terminal_capabilities", TMessageType.Call, seqid_));
        get_terminal_capabilities_args args = new get_terminal_capabilities_args();
        args.Capability_list = capability_list;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        // Flushing puts the framed call on the wire. Without it a buffered transport could hold
        // the request while the matching recv waits for a reply that never comes.
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// The capability map is returned exactly as decoded. Which capabilities appear, and how many
      /// variants each has, depends on the terminal's reply.
      /// </summary>
      public Dictionary<Capability, List<Variant>> recv_get_terminal_capabilities()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        // A reply of type Exception holds a TApplicationException, not a result struct. It has to
        // be read and the message closed before throwing, so the input stream stays aligned with
        // the next reply.
        if (msg.Type == TMessageType.Exception) {
          // The error is read from the same protocol as normal replies, so a later call on this
          // client starts at a message boundary.
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        get_terminal_capabilities_result result = new get_terminal_capabilities_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // The order of these checks decides which exception the caller sees if a reply sets more
        // than one field. Keep success first so a valid result is never hidden by an error field.
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        // The success field is checked first, so a reply that sets a result never raises a
        // declared exception. This line is reached only when the reply sets neither the result nor
        // any exception field.
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "get_terminal_capabilities failed: unknown result");
      }

      /// <summary>
      /// Send a string in Wiegand 26/34 format.  Valid for reader models MA500i/520i/541i only.  Use wiegand_clock_data_send_and_read_status() for all other RDR models.
      ///
      /// The input data_to_send is a string of 1's and 0's to represent the data to transmit.
      /// For example, "010001001000010010101010" to send 24 bits.  The length of this
      /// string may be 12, 26 or 34 bits.
      ///  
      /// Legacy systems that do not have a DATA1 Wiegand line connection (aka. Clock/Data+) are not supported.
      /// </summary>
      /// <param name="data_to_send">
      /// The data to be sent, as a string for a series of high/low values representing 
      /// the data to transmit. The length must be 12, 26 or 34 bits.
      /// </param>
      /// <exception cref="Invalid_wiegand_string_exception">the string is invalid (e.g. length not matching 12, 26 or 34 characters or not composed only of 1's and 0's)</exception>
      /// <exception cref="Wiegand_out_disable_exception">the Wiegand output is disabled</exception>
      public void wiegand_clock_data_send_string(byte[] data_to_send)
      {
        // This method is the synchronous pairing of send and recv. Callers that split the two must
        // keep the same one-request, one-reply order on the connection.
        send_wiegand_clock_data_send_string(data_to_send);
        recv_wiegand_clock_data_send_string();
      }

      public void send_wiegand_clock_data_send_string(byte[] data_to_send)
      {
        oprot_.WriteMessageBegin(new TMessage("wiegand_clock_data_send_string", TMessageType.Call, seqid_));
        wiegand_clock_data_send_string_args args = new wiegand_clock_data_send_string_args();
        args.Data_to_send = data_to_send;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// This call has no return value, so a reply with no exception field set means success. It
      /// returns normally and raises no MissingResult error.
      /// </summary>
      public void recv_wiegand_clock_data_send_string()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        wiegand_clock_data_send_string_result result = new wiegand_clock_data_send_string_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // The Wiegand string errors are checked before the generic error. A reply carrying both
        // surfaces the more specific cause.
        if (result.__isset.invalid_wiegand_string_exception) {
          throw result.Invalid_wiegand_string_exception;
        }
        if (result.__isset.wiegand_out_disable_exception) {
          throw result.Wiegand_out_disable_exception;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        // Reaching this point means the terminal accepted the bit string.
        return;
      }

      /// <summary>
      /// Send a string in Wiegand 26/34 format, or activate a bi-directional link to a peripheral that uses the Wiegand communication protocol.
      ///
      /// Output mode : the input data send_ctrl_params contains a byte array string of values 1/0 to represent the Wiegand data to transmit.
      /// For example, "010001001000010010101010" to send 24 bits using Wiegand 26.
      /// The length of this string may be 12, 26 or 34 bits.
      ///
      /// Bi-directional mode : the input data send_ctrl_params contains a value representing the maximum time to wait for a response from
      /// the Wiegand peripheral, in milliseconds. Input data is sent back from the peripheral.
      /// </summary>
      /// <param name="send_ctrl_params">
      /// A module with communication direction (bi-directional or output) and 
      /// data to send (string of 0/1) parameters in input list or, on MA5G11, actual bits if Wiegand is bi-directional.
      /// </param>
      /// <param name="read_ctrl_params">
      /// A module with encapsulated input list of data read over Wiegand with actual bits
      /// </param>
      /// <exception cref="Invalid_wiegand_string_exception">the string is invalid (e.g. length not matching 12, 26 or 34 characters or not composed only of 1's and 0's)</exception>
      /// <exception cref="Wiegand_out_disable_exception">the Wiegand output is disabled</exception>
      /// <exception cref="Timeout_exception">Time-out</exception>
      public Controller_response wiegand_clock_data_send_and_read_status(Send_ctrl_params send_ctrl_params, Read_ctrl_params read_ctrl_params)
      {
        // The reply can take as long as the time-out set in send_ctrl_params when bi-directional
        // mode waits for the peripheral. Any read time-out on the transport has to allow for that
        // wait.
        send_wiegand_clock_data_send_and_read_status(send_ctrl_params, read_ctrl_params);
        return recv_wiegand_clock_data_send_and_read_status();
      }

      public void send_wiegand_clock_data_send_and_read_status(Send_ctrl_params send_ctrl_params, Read_ctrl_params read_ctrl_params)
      {
        oprot_.WriteMessageBegin(new TMessage("wiegand_clock_data_send_and_read_status", TMessageType.Call, seqid_));
        wiegand_clock_data_send_and_read_status_args args = new wiegand_clock_data_send_and_read_status_args();
        // Both parameter modules are written even when only one direction is used. Whichever
        // fields the caller leaves unset are simply not serialized by the args struct.
        args.Send_ctrl_params = send_ctrl_params;
        args.Read_ctrl_params = read_ctrl_params;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public Controller_response recv_wiegand_clock_data_send_and_read_status()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        wiegand_clock_data_send_and_read_status_result result = new wiegand_clock_data_send_and_read_status_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.invalid_wiegand_string_exception) {
          throw result.Invalid_wiegand_string_exception;
        }
        if (result.__isset.wiegand_out_disable_exception) {
          throw result.Wiegand_out_disable_exception;
        }
        // A timeout is reported as a declared exception field, not as a transport failure. The
        // connection stays usable after this is thrown, because the message has already been fully
        // read.
        if (result.__isset.timeout_xcept) {
          throw result.Timeout_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "wiegand_clock_data_send_and_read_status failed: unknown result");
      }

      /// <summary>
      /// Send a text message to display on the optional LCD display.  The top left corner will be located at
      /// the input coordinates. An exception is returned if the requested window is larger than the
      /// LCD display dimensions.
      /// </summary>
      /// <param name="message_text">
      /// The text to display.
      /// </param>
      /// <param name="coordinates">
      /// The x,y coordinates of the top left corner of the text sent to the display.
      /// LCD displays are read from their top left corner.
      /// </param>
      /// <param name="duration_in_sec">
      /// The total time to display the text information before the function returns.
      /// </param>
      /// <exception cref="Invalid_argument_exception">
      /// A problem due to the input coordinates exceed the LCD resolution
      /// </exception>
      public void display_text(string message_text, XY_coordinates coordinates, int duration_in_sec)
      {
        // The recv does not return until the terminal replies. The documented duration is spent on
        // the terminal before it answers, so a 5-second display blocks this thread for at least
        // about 5 seconds.
        send_display_text(message_text, coordinates, duration_in_sec);
        recv_display_text();
      }

      public void send_display_text(string message_text, XY_coordinates coordinates, int duration_in_sec)
      {
        oprot_.WriteMessageBegin(new TMessage("display_text", TMessageType.Call, seqid_));
        display_text_args args = new display_text_args();
        args.Message_text = message_text;
        args.Coordinates = coordinates;
        // The duration is passed through unchecked. Any range limits are enforced on the terminal
        // and come back as Invalid_argument_exception.
        args.Duration_in_sec = duration_in_sec;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public void recv_display_text()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        display_text_result result = new display_text_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // Coordinate errors are checked before generic ones, so an out-of-range window is reported
        // as an invalid argument even if a generic error is also set.
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        return;
      }

      /// <summary>
      /// Send a text message to display on the optional LCD display, with specific options.
      /// </summary>
      /// <param name="message_text">
      /// The text to display.
      /// </param>
      /// <param name="coordinates">
      /// The x,y coordinates of the top left corner of the text sent to the display.
      /// LCD displays are read from their top left corner.
      /// </param>
      /// <param name="duration_in_sec">
      /// The total time to display the text information before the function returns.
      /// </param>
      /// <param name="display_text_optional_param">
      /// Another module input to refine display options.
      /// </param>
      /// <exception cref="Invalid_argument_exception">
      /// A problem due to the input coordinates exceed the LCD resolution
      /// </exception>
      public void display_text_advanced(string message_text, XY_coordinates coordinates, int duration_in_sec, Display_text_optional_param display_text_optional_param)
      {
        // This blocks for the display duration, the same way display_text does.
        send_display_text_advanced(message_text, coordinates, duration_in_sec, display_text_optional_param);
        recv_display_text_advanced();
      }

      public void send_display_text_advanced(string message_text, XY_coordinates coordinates, int duration_in_sec, Display_text_optional_param display_text_optional_param)
      {
        oprot_.WriteMessageBegin(new TMessage("display_text_advanced", TMessageType.Call, seqid_));
        display_text_advanced_args args = new display_text_advanced_args();
        args.Message_text = message_text;
        args.Coordinates = coordinates;
        args.Duration_in_sec = duration_in_sec;
        // The optional parameter module is written as given. Passing it unset leaves the
        // refinement to the terminal's defaults.
        args.Display_text_optional_param = display_text_optional_param;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public void recv_display_text_advanced()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        display_text_advanced_result result = new display_text_advanced_result();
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
      /// Gets the data content of the requested file on the flash memory.
      /// Returns the data as a file chunk.
      /// </summary>
      /// <param name="file_details">
      /// File details, including the file name and the type of file (e.g. an image).
      /// </param>
      /// <exception cref="File_inexistent_exception">
      /// The requested file could not be found.
      /// </exception>
      public File_chunk file_get(File_details file_details)
      {
        // The whole file comes back as a single File_chunk in one reply. The size of the file
        // drives how much memory the reply takes and how long this call blocks.
        send_file_get(file_details);
        return recv_file_get();
      }

      public void send_file_get(File_details file_details)
      {
        oprot_.WriteMessageBegin(new TMessage("file_get", TMessageType.Call, seqid_));
        file_get_args args = new file_get_args();
        args.File_details = file_details;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public File_chunk recv_file_get()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        file_get_result result = new file_get_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        // A missing file is checked before a missing SD card. If a reply carries both, the caller
        // sees File_inexistent_exception.
        if (result.__isset.file_inexistent_xcept) {
          throw result.File_inexistent_xcept;
        }
        if (result.__isset.SD_card_not_found_xcept) {
          throw result.SD_card_not_found_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "file_get failed: unknown result");
      }

      /// <summary>
      /// Get a list of filenames on the flash memory for the specified type.
      /// Returns an empty list if there are no file names found.
      /// </summary>
      /// <param name="file_type">
      /// File content type (e.g. "images", "public_files"  that may or may not contain subfolders,  "applications" etc).
      /// </param>
      /// <exception cref="File_inexistent_exception">
      /// The filename specified by the inputs could not be found on the flash memory.
      /// </exception>
      public System.Collections.Generic.List<File_details> file_get_filenames(File_type file_type)
      {
        // An empty folder yields an empty list in success, not an exception.
        // File_inexistent_exception is reserved for a path that cannot be found.
        send_file_get_filenames(file_type);
        return recv_file_get_filenames();
      }

      public void send_file_get_filenames(File_type file_type)
      {
        oprot_.WriteMessageBegin(new TMessage("file_get_filenames", TMessageType.Call, seqid_));
        file_get_filenames_args args = new file_get_filenames_args();
        args.File_type = file_type;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public System.Collections.Generic.List<File_details> recv_file_get_filenames()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        file_get_filenames_result result = new file_get_filenames_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // An empty list still counts as a set success field, so it is returned rather than falling
        // through to MissingResult.
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.file_inexistent_xcept) {
          throw result.File_inexistent_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "file_get_filenames failed: unknown result");
      }

      /// <summary>
      /// Extract the status of the Smart Data Acquisition Card (SDAC), when multiple RFID antennas are used.
      /// MA5Gi base reader (i.e. a MA500i, 520i or 541i that is ordered with an extra SDAC card) has the capability to check for
      /// the potential presence of multiple antennas, with a sensing circuit.  This sensing circuit is done through the
      /// SDAC (Smart Data Acquisition Card).  If more than one antenna is connected to the MA5Gi base reader,
      /// multiple insertion events are looked up and thus will show in the insert event buffer.
      ///
      /// Note that an SDAC is not required for MA540b base readers.
      /// </summary>
      public Sdac_status get_sdac_status()
      {
        // This takes no arguments. The args struct is still written, because the protocol expects
        // an empty struct body after the message header.
        send_get_sdac_status();
        return recv_get_sdac_status();
      }

      public void send_get_sdac_status()
      {
        oprot_.WriteMessageBegin(new TMessage("get_sdac_status", TMessageType.Call, seqid_));
        get_sdac_status_args args = new get_sdac_status_args();
        // An empty args struct still emits its stop field. Leaving out this Write would produce a
        // malformed call.
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public Sdac_status recv_get_sdac_status()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        get_sdac_status_result result = new get_sdac_status_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "get_sdac_status failed: unknown result");
      }

      /// <summary>
      /// Trigger or toggle an optional relay for a specified period of time.
      /// </summary>
      /// <param name="duration_in_sec">
      /// The duration in seconds.  0 will toggle (i.e. turn on if OFF, and turn off if ON).  -1 forces the relay ON.
      /// </param>
      /// <exception cref="Invalid_argument_exception">
      /// Problem with the inputs.
      /// </exception>
      public void trigger_relay(int duration_in_sec)
      {
        // The duration uses special values. For example, 0 toggles the current state, -1 forces
        // the relay on, and 5 pulses it for five seconds. Other negative values are left to the
        // terminal to reject.
        send_trigger_relay(duration_in_sec);
        recv_trigger_relay();
      }

      public void send_trigger_relay(int duration_in_sec)
      {
        oprot_.WriteMessageBegin(new TMessage("trigger_relay", TMessageType.Call, seqid_));
        trigger_relay_args args = new trigger_relay_args();
        args.Duration_in_sec = duration_in_sec;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public void recv_trigger_relay()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        trigger_relay_result result = new trigger_relay_result();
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
      /// Get the list of authorized IPs for the given IP protocol type.
      /// Returns a list of valid IP addresses.
      /// </summary>
      public System.Collections.Generic.List<string> authorized_IP_get_list(IP_protocol_type ip_protocol_type)
      {
        // The list covers only the given protocol type. IPv4 and IPv6 entries have to be fetched
        // with separate calls.
        send_authorized_IP_get_list(ip_protocol_type);
        return recv_authorized_IP_get_list();
      }

      public void send_authorized_IP_get_list(IP_protocol_type ip_protocol_type)
      {
        oprot_.WriteMessageBegin(new TMessage("authorized_IP_get_list", TMessageType.Call, seqid_));
        authorized_IP_get_list_args args = new authorized_IP_get_list_args();
        args.Ip_protocol_type = ip_protocol_type;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public System.Collections.Generic.List<string> recv_authorized_IP_get_list()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        authorized_IP_get_list_result result = new authorized_IP_get_list_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "authorized_IP_get_list failed: unknown result");
      }

      /// <summary>
      /// Store an authorized IP address in the memory.
      ///
      /// If the string contains a valid IP, but already exists for the given database,
      /// the function returns without errors
      /// </summary>
      /// <param name="str_ip">
      /// The dotted-decimal representation of the IP (e.g. 192.168.0.1).
      /// </param>
      /// <exception cref="DB_full_exception">
      /// The database is full
      /// </exception>
      /// <exception cref="Invalid_argument_exception">
      /// Invalid IP string
      /// </exception>
      public void authorized_IP_add(string str_ip)
      {
        // Adding an address that is already stored succeeds without error, so this call can be
        // repeated safely. Only a full store or a malformed string raises an error.
        send_authorized_IP_add(str_ip);
        recv_authorized_IP_add();
      }

      public void send_authorized_IP_add(string str_ip)
      {
        oprot_.WriteMessageBegin(new TMessage("authorized_IP_add", TMessageType.Call, seqid_));
        authorized_IP_add_args args = new authorized_IP_add_args();
        args.Str_ip = str_ip;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public void recv_authorized_IP_add()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        authorized_IP_add_result result = new authorized_IP_add_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // DB_full is checked first, so a full store is reported even if the string was also
        // rejected.
        if (result.__isset.DB_full_xcept) {
          throw result.DB_full_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        return;
      }

      /// <summary>
      /// Remove an authorized IP from memory, if it exists
      /// </summary>
      /// <param name="str_ip">
      /// The dotted-decimal representation of the IP to remove from the authorized IPs list.
      /// </param>
      /// <exception cref="Invalid_argument_exception">
      /// Invalid IP string
      /// </exception>
      public void authorized_IP_delete(string str_ip)
      {
        // Deleting an address that is not stored succeeds without error. Only a malformed string
        // raises an error.
        send_authorized_IP_delete(str_ip);
        recv_authorized_IP_delete();
      }

      public void send_authorized_IP_delete(string str_ip)
      {
        oprot_.WriteMessageBegin(new TMessage("authorized_IP_delete", TMessageType.Call, seqid_));
        authorized_IP_delete_args args = new authorized_IP_delete_args();
        args.Str_ip = str_ip;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public void recv_authorized_IP_delete()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        authorized_IP_delete_result result = new authorized_IP_delete_result();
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
      /// Get the list of authorized IP ranges for the given IP protocol type.
      /// Returns a list of valid IP address pairs as a strings (start_IP end_IP)
      /// </summary>
      public System.Collections.Generic.List<string> authorized_IP_get_range_list(IP_protocol_type ip_protocol_type)
      {
        send_authorized_IP_get_range_list(ip_protocol_type);
        return recv_authorized_IP_get_range_list();
      }

      public void send_authorized_IP_get_range_list(IP_protocol_type ip_protocol_type)
      {
        oprot_.WriteMessageBegin(new TMessage("authorized_IP_get_range_list", TMessageType.Call, seqid_));
        authorized_IP_get_range_list_args args = new authorized_IP_get_range_list_args();
        args.Ip_protocol_type = ip_protocol_type;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public System.Collections.Generic.List<string> recv_authorized_IP_get_range_list()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        authorized_IP_get_range_list_result result = new authorized_IP_get_range_list_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "authorized_IP_get_range_list failed: unknown result");
      }

      /// <summary>
      /// Store an authorized range of IP addresses in the memory.
      /// If the given start_ip and end_ip contains a valid IP, but exists in the db
      /// the function returns without errors
      /// </summary>
      /// <param name="str_start_ip">
      /// The dotted-decimal representation of the lowest IP in the range.
      /// </param>
      /// <param name="str_end_ip">
      /// The dotted-decimal representation of the highest IP in the range.
      /// </param>
      /// <exception cref="DB_full_exception">
      /// The database of authorized IPs is full
      /// </exception>
      /// <exception cref="Invalid_argument_exception">
      /// Invalid IP string
      /// </exception>
      public void authorized_IP_add_range(string str_start_ip, string str_end_ip)
      {
        // The start address is expected to be the lowest in the range and the end address the
        // highest. Adding a range that is already stored succeeds without error.
        send_authorized_IP_add_range(str_start_ip, str_end_ip);
        recv_authorized_IP_add_range();
      }

      public void send_authorized_IP_add_range(string str_start_ip, string str_end_ip)
      {
        oprot_.WriteMessageBegin(new TMessage("authorized_IP_add_range", TMessageType.Call, seqid_));
        authorized_IP_add_range_args args = new authorized_IP_add_range_args();
        // Start and end are sent in this order. Swapping them changes which bound the terminal
        // sees as the lowest.
        args.Str_start_ip = str_start_ip;
        args.Str_end_ip = str_end_ip;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public void recv_authorized_IP_add_range()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        authorized_IP_add_range_result result = new authorized_IP_add_range_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.DB_full_xcept) {
          throw result.DB_full_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        return;
      }

      /// <summary>
      /// Remove an IP range from memory, if the range exists
      /// </summary>
      /// <param name="str_start_ip">
      /// The dotted-decimal representation of the lowest IP in the range.
      /// </param>
      /// <param name="str_end_ip">
      /// The dotted-decimal representation of the highest IP in the range.
      /// </param>
      /// <exception cref="Invalid_argument_exception">
      /// Invalid IP string
      /// </exception>
      public void authorized_IP_delete_range(string str_start_ip, string str_end_ip)
      {
        // The range is matched by the same start and end pair that was used to add it. If no such
        // range is stored, the call returns without error.
        send_authorized_IP_delete_range(str_start_ip, str_end_ip);
        recv_authorized_IP_delete_range();
      }

      public void send_authorized_IP_delete_range(string str_start_ip, string str_end_ip)
      {
        oprot_.WriteMessageBegin(new TMessage("authorized_IP_delete_range", TMessageType.Call, seqid_));
        authorized_IP_delete_range_args args = new authorized_IP_delete_range_args();
        args.Str_start_ip = str_start_ip;
        args.Str_end_ip = str_end_ip;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public void recv_authorized_IP_delete_range()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        authorized_IP_delete_range_result result = new authorized_IP_delete_range_result();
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
      /// Set a 16-character password to a specific user.
      /// </summary>
      /// <param name="password_old">
      /// The old 16-character password.
      /// </param>
      /// <param name="password_new">
      /// The new 16-character password.
      /// </param>
      /// <returns>
      /// False if operation failed.
      /// </returns>
      /// <exception cref="Default_password_exception">
      /// The password is the default, hence replacement was refused
      /// </exception>
      /// <exception cref="Invalid_argument_exception">
      /// The ID is invalid, or the input password is not 16-characters
      /// </exception>
      public bool password_set(int id, string password_old, string password_new)
      {
        // Both passwords must be exactly 16 characters. A false result and an exception are
        // separate outcomes, so callers have to handle both.
        send_password_set(id, password_old, password_new);
        return recv_password_set();
      }

      public void send_password_set(int id, string password_old, string password_new)
      {
        oprot_.WriteMessageBegin(new TMessage("password_set", TMessageType.Call, seqid_));
        password_set_args args = new password_set_args();
        args.Id = id;
        args.Password_old = password_old;
        args.Password_new = password_new;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public bool recv_password_set()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        password_set_result result = new password_set_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // A false success is returned as is. Only an unset success field leads to the exception
        // checks below.
        if (result.__isset.success) {
          return result.Success;
        }
        // A default-password refusal takes priority over argument errors in this reply.
        if (result.__isset.default_password_xcept) {
          throw result.Default_password_xcept;
        }
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "password_set failed: unknown result");
      }

      /// <summary>
      /// Verify a 16-character password for a specific ID (username).
      /// </summary>
      /// <param name="password">
      /// The input 16-character password.
      /// </param>
      /// <returns>
      /// True if the input password matches the stored password.
      /// </returns>
      /// <exception cref="Default_password_exception">
      /// The password is the default, hence validation refused
      /// </exception>
      /// <exception cref="Invalid_argument_exception">
      /// The ID is invalid, or the password is not 16-characters
      /// </exception>
      public bool password_verify(int id, string password)
      {
        // A wrong password comes back as false. A default password or a bad ID or length comes
        // back as an exception instead.
        send_password_verify(id, password);
        return recv_password_verify();
      }

      public void send_password_verify(int id, string password)
      {
        oprot_.WriteMessageBegin(new TMessage("password_verify", TMessageType.Call, seqid_));
        password_verify_args args = new password_verify_args();
        args.Id = id;
        args.Password = password;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public bool recv_password_verify()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        password_verify_result result = new password_verify_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        // Unlike password_set, argument errors are checked before the default-password error here.
        // A reply carrying both surfaces Invalid_argument_exception.
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        if (result.__isset.default_password_xcept) {
          throw result.Default_password_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "password_verify failed: unknown result");
      }

      /// <summary>
      /// Reset a password for a specific ID, pushing back the factory default password.
      /// </summary>
      /// <returns>
      /// False if operation failed.
      /// </returns>
      /// <exception cref="Invalid_argument_exception">
      /// The ID is invalid
      /// </exception>
      public bool password_reset(int id)
      {
        // After a reset the stored password is the default, so later password_verify and
        // password_set calls for this ID can raise Default_password_exception.
        send_password_reset(id);
        return recv_password_reset();
      }

      public void send_password_reset(int id)
      {
        oprot_.WriteMessageBegin(new TMessage("password_reset", TMessageType.Call, seqid_));
        password_reset_args args = new password_reset_args();
        args.Id = id;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public bool recv_password_reset()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        password_reset_result result = new password_reset_result();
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
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "password_reset failed: unknown result");
      }

      /// <summary>
      /// Sets the passphrase for the given ID.
      /// </summary>
      /// <param name="passphrase">
      /// The passphrase
      /// </param>
      /// <exception cref="Invalid_argument_exception">
      /// The ID is invalid, or the passphrase length is different than 16
      /// </exception>
      /// <exception cref="Generic_exception">
      /// Something went wrong. Additional information is provided.
      /// </exception>
      public bool passphrase_set(Passphrase_id id, string passphrase)
      {
        // The passphrase must be exactly 16 characters, or the terminal raises
        // Invalid_argument_exception.
        send_passphrase_set(id, passphrase);
        return recv_passphrase_set();
      }

      public void send_passphrase_set(Passphrase_id id, string passphrase)
      {
        oprot_.WriteMessageBegin(new TMessage("passphrase_set", TMessageType.Call, seqid_));
        passphrase_set_args args = new passphrase_set_args();
        args.Id = id;
        args.Passphrase = passphrase;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public bool recv_passphrase_set()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        passphrase_set_result result = new passphrase_set_result();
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
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "passphrase_set failed: unknown result");
      }

      /// <summary>
      /// Reset a passphrase for the given ID.
      /// </summary>
      /// <exception cref="Invalid_argument_exception">
      /// The ID is invalid
      /// </exception>
      public bool passphrase_reset(Passphrase_id id)
      {
        // Reset affects only the passphrase for this ID.
        send_passphrase_reset(id);
        return recv_passphrase_reset();
      }

      public void send_passphrase_reset(Passphrase_id id)
      {
        oprot_.WriteMessageBegin(new TMessage("passphrase_reset", TMessageType.Call, seqid_));
        passphrase_reset_args args = new passphrase_reset_args();
        args.Id = id;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public bool recv_passphrase_reset()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        passphrase_reset_result result = new passphrase_reset_result();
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
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "passphrase_reset failed: unknown result");
      }

      /// <summary>
      /// Retrieve keypad input from the reader.
      /// This function blocks (i.e. waits) until keypad input is available.
      /// </summary>
      /// <param name="timeout_in_sec">
      /// Time-out in seconds.
      /// </param>
      /// <returns>
      /// The newly received keypad value as a string.
      /// </returns>
      /// <exception cref="Cancelled_exception">
      /// The thread execution is cancelled.
      /// </exception>
      /// <exception cref="Timeout_exception">
      /// The delay was reached without user input.
      /// </exception>
      /// <exception cref="Invalid_argument_exception">
      /// The device does not have a keypad
      /// </exception>
      /// <exception cref="Generic_exception">
      /// Something went wrong. Additional information is provided.
      /// </exception>
      public string retrieve_keypad_input(int timeout_in_sec)
      {
        // The call blocks until a key is entered, the timeout expires, or the wait is cancelled.
        // Any read time-out on the transport has to be longer than timeout_in_sec, or the client
        // gives up before the terminal answers.
        send_retrieve_keypad_input(timeout_in_sec);
        return recv_retrieve_keypad_input();
      }

      public void send_retrieve_keypad_input(int timeout_in_sec)
      {
        oprot_.WriteMessageBegin(new TMessage("retrieve_keypad_input", TMessageType.Call, seqid_));
        retrieve_keypad_input_args args = new retrieve_keypad_input_args();
        args.Timeout_in_sec = timeout_in_sec;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public string recv_retrieve_keypad_input()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        retrieve_keypad_input_result result = new retrieve_keypad_input_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        // Cancellation and timeout are normal outcomes, so they are checked before the generic and
        // argument errors.
        if (result.__isset.cancelled_xcept) {
          throw result.Cancelled_xcept;
        }
        if (result.__isset.timeout_xcept) {
          throw result.Timeout_xcept;
        }
        if (result.__isset.generic_xcept) {
          throw result.Generic_xcept;
        }
        // A device without a keypad is reported last, after any generic error set in the same
        // reply.
        if (result.__isset.invalid_argument_xcept) {
          throw result.Invalid_argument_xcept;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "retrieve_keypad_input failed: unknown result");
      }

      /// <summary>
      /// Retrieve keypad input from the reader in "advanced" mode.
      /// This function blocks (i.e. waits) until keypad input is available.
      /// </summary>
      /// <returns>
      /// The received keypad value as a module.
      /// </returns>
      /// <exception cref="Cancelled_exception">
      /// The thread execution is cancelled.
      /// </exception>
      /// <exception cref="Timeout_exception">
      /// The delay was reached without user input.
      /// </exception>
      /// <exception cref="Invalid_argument_exception">
      /// The timeout input is invalid, or the device does not have a keypad.
      /// </exception>
      /// <exception cref="Generic_exception">
      /// Something went wrong. Additional information is provided.
      /// </exception>
      public Keypad_input retrieve_keypad_input_advanced(Keypad_optional_param keypad_optional_param)
      {
        // This blocks until keypad input arrives, the same way retrieve_keypad_input does. The
        // timeout travels inside keypad_optional_param, and an invalid value there raises
        // Invalid_argument_exception.
        send_retrieve_keypad_input_advanced(keypad_optional_param);
        return recv_retrieve_keypad_input_advanced();
      }
    }
}
