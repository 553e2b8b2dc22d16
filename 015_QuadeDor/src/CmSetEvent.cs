/*
 * Enables or disables every transaction-log event type on the device in one request. Send builds
 * an Event_config for each value of Transaction_log_action_code, each with Enable set to the
 * constructor flag, and passes the whole map to events_set_config. An exception is traced and
 * becomes a Msg with Action DISCONNECTED; otherwise null is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DRAREREX.Misc;
using static MA5G_generic_commands;
using QuadeDor.Interfaces;

namespace QuadeDor
{
    class CmSetEvent : ICommands
    {
     
        private Client _client;
        private bool _stateEvents;
        private Dictionary<Transaction_log_action_code, Event_config> _events;

        internal CmSetEvent(Client client,  bool stateEvents)
        {
            _events = new Dictionary<Transaction_log_action_code, Event_config>();
            _client = client;
            _stateEvents = stateEvents;
        }
        public Msg Send()
        {
            foreach (Transaction_log_action_code res in Enum.GetValues(typeof(Transaction_log_action_code)))
            {
                Event_config conf = new Event_config();
                     conf.Enable = _stateEvents;
                _events.Add(res, conf);
             }
            try
            {
                _client.events_set_config(_events);
            }
            catch (Exception ex)
            {
                // Uses the TraceError format overload, so {0} is filled with the exception
                // message.
                Trace.TraceError("[ralsalio] ICommands CmSetEvent: {0}",ex.Message);
                return new Msg(""){Action = DeviceState.DISCONNECTED};
            }
            return null;
        }
    }

}
