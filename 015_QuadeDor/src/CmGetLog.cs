/*
 * Polls the device's transaction log and forwards new records as messages, using the registry's
 * LastEventNum as a read cursor. A cursor of -1 is treated as unset: it jumps to the current end
 * of the log, so older records are never sent. When there are no new records, it checks free space
 * and may clear the log or report that it is full. When new records exist, it reads up to 100 of
 * them per call, turns each into a typed message, and advances the cursor by the count returned.
 */
using DRAREREX.Misc;
using static MA5G_generic_commands;
using QuadeDor.Interfaces;
using JaldeRen;
using Thrift.Collections;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Trace = System.Diagnostics.Trace;

namespace QuadeDor
{
    internal class CmGetLog : ICommands
    {
        /// <summary>
        /// Only these four fields are requested for each record, and sendMessages reads only these.
        /// </summary>
        private static readonly THashSet<Transaction_log_DB_fields> FIELDS = new THashSet<Transaction_log_DB_fields>
            {
                Transaction_log_DB_fields.action,
                Transaction_log_DB_fields.date_time,
                Transaction_log_DB_fields.name,
                Transaction_log_DB_fields.userid_csn
            };

        private Client _client;
        private RalsalioLiteRegistry _registry;
        private DeviceState _deviceState;
        private ISendMsg _msgSender;
        private bool _autoClearLog;

        internal CmGetLog(Client client, RalsalioLiteRegistry registry, DeviceState deviceState, ISendMsg msgSender, bool autoClearLog)
        {
            _registry = registry;
            _client = client;
            _deviceState = deviceState;
            _msgSender = msgSender;
            _autoClearLog = autoClearLog;
        }

        public Msg Send()
        {
            try
            {
                // The cursor is read once into eventNum, and every comparison and offset below
                // uses this snapshot.
                int eventNum = _registry.LastEventNum;
                Transaction_log_filter filter = new Transaction_log_filter { Filter_type = Transaction_log_filter_type.all };
                Transaction_log_status status = _client.transaction_log_get_status(filter);
                
                if (_registry.LastEventNum == -1)
                {
                    _registry.LastEventNum = status.Log_status.Size;
                }
                else if (status.Log_status.Size == eventNum)
                {
                    // This branch runs only when nothing new has arrived. With more than 1000 free
                    // slots nothing is done, for example capacity 5000 and size 3000. Otherwise
                    // auto-clear takes priority over reporting a full log.
                    if (status.Log_status.Capacity - status.Log_status.Size > 1000)
                    {
                        // do nothing
                    }
                    else if (_autoClearLog)
                    {
                        // Clearing the log also resets the cursor to 0, matching CmClearLog.
                        _client.transaction_log_delete_all();
                        _registry.LastEventNum = 0;

                        return new Msg(null, null, "LOGS_ALL_DELETE");
                    }
                    else if (status.Log_status.Capacity == status.Log_status.Size)
                    {
                        // This is reported only when the log is completely full and auto-clear is
                        // off. With 1 to 1000 free slots and auto-clear off, nothing is returned.
                        return new Msg(null, null, "LOG_MEMORY_IS_FULL");
                    }
                }
                else if (status.Log_status.Size > eventNum) 
                {
                    // Reads a batch starting at the cursor, capped at 100 records. With the cursor
                    // at 250 and size 420, the batch is offset 250, count 100, and the cursor
                    // moves to 350. The remaining 70 are read on the next call.
                    Transaction_log_retrieve_stats retrieveStates = new Transaction_log_retrieve_stats
                    {
                        Offset = eventNum,
                        Num_tlogs = Math.Min(status.Log_status.Size - eventNum, 100)
                    };

                    filter.Tlog_stats = retrieveStates;

                    var transactionLogs = _client.transaction_log_retrieve(filter, FIELDS);

                    sendMessages(transactionLogs);

                    // The cursor moves by the number of records actually returned, not by the
                    // number requested.
                    _registry.LastEventNum += transactionLogs.Count;
                }
                else
                {
                    // The log shrank below the cursor (cleared from elsewhere, for example). The
                    // cursor is reset to the start, so the records now in the log are picked up
                    // on the next poll.
                    Trace.TraceWarning("[ralsalio:" + _msgSender.CoreId + "] ICommands CmGetLog: Log size is smaller then offset");
                    _registry.LastEventNum = 0;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio:" + _msgSender.CoreId + "] ICommands CmGetLog: " + ex.Message);
                return new Msg(null, null, "DISCONNECTED");
            }

            return null;
        }

        /// <summary>
        /// Maps each record's action code to a message type. Access, schedule, anti-passback and
        /// expiry events also carry the user ID or card number in param1. Door events update the
        /// shared device state, and unlisted codes use the enum name as the message type.
        /// </summary>
        private void sendMessages(List<Transaction_log_DB_record> transaction_Logs)
        {
            foreach (Transaction_log_DB_record Transaction_log in transaction_Logs)
            {
                string mesgType;
                Dictionary<string, object> prm = new Dictionary<string, object>();

                switch (Transaction_log.Action)
                {
                    case Transaction_log_action_code.tlac_user_control_successful:
                        mesgType = "ACCESS_IN";
                        prm["param1"] = Transaction_log.Userid_csn;
                        break;
                    case Transaction_log_action_code.tlac_biometric_mismatch:
                        mesgType = "BIOMETRIC_MISMATCH";
                        break;
                    case Transaction_log_action_code.tlac_rejected_by_schedule:
                        mesgType = "REJECTED_BY_SCHEDULE";
                        prm["param1"] = Transaction_log.Userid_csn;
                        break;
                    case Transaction_log_action_code.tlac_door_opened_for_too_long:
                        mesgType = "DOOR_OPENED_FOR_TOO_LONG";
                        // Held and forced-open events add a state that this method never removes.
                        // Only OPEN_DOOR is removed, by the locked-back event.
                        _deviceState.AddState("HELD");
                        break;
                    case Transaction_log_action_code.tlac_door_forced_open:
                        mesgType = "DOOR_FORCED_OPEN";
                        _deviceState.AddState("CRACKED");
                        break;
                    case Transaction_log_action_code.tlac_door_closed_after_alarm:
                        mesgType = "DOOR_CLOSED_AFTER_ALARM";
                        break;
                    case Transaction_log_action_code.tlac_door_unlocked:
                        mesgType = "SYSTEM_MESSAGE";
                        prm["param0"] = RalsalioLite_run.Properties.Resources.DoorOpen;
                        _deviceState.AddState("OPEN_DOOR");
                        break;
                    case Transaction_log_action_code.tlac_door_locked_back:
                        mesgType = "SYSTEM_MESSAGE";
                        prm["param0"] = RalsalioLite_run.Properties.Resources.DoorClosed;
                        _deviceState.RemoveState("OPEN_DOOR");
                        break;
                    case Transaction_log_action_code.tlac_usr_timed_anti_passback:
                        mesgType = "USR_TIMED_ANTI_PASSBACK";
                        prm["param1"] = Transaction_log.Userid_csn;
                        break;
                    case Transaction_log_action_code.tlac_temp_validity_expired:
                        mesgType = "TEMP_VALIDITY_EXPIRED";
                        prm["param1"] = Transaction_log.Userid_csn;
                        break;
                    default:
                        mesgType = Transaction_log.Action.ToString();
                        break;
                }

                // The device timestamp is rebuilt as a DateTime from its parts. An out-of-range
                // part makes the constructor throw, and because this runs inside Send's try, the
                // result is DISCONNECTED.
                var tmp = new DateTime(Transaction_log.Date_time.Year, Transaction_log.Date_time.Month, 
                    Transaction_log.Date_time.Day, Transaction_log.Date_time.Hour, 
                    Transaction_log.Date_time.Minute, Transaction_log.Date_time.Second);

                // The date is sent with a two-digit year, for example "07-03-24", and the time in
                // 24-hour form.
                prm["date"] = tmp.ToString("dd-MM-yy");
                prm["time"] = tmp.ToString("HH:mm:ss");
                _msgSender.SendMessage(mesgType, prm);
            }
        }
    }
}
