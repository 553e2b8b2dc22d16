/*
 * Pulses the door relay for the given timeout and reports the outcome as a system message. It
 * returns null on success; on failure it sends the error message, logs the exception and returns
 * DISCONNECTED.
 */
using DRAREREX.Misc;
using static MA5G_generic_commands;
using QuadeDor.Interfaces;
using System;
using System.Diagnostics;
using QuadeDor.RalsalioLite_run;
using Trace = System.Diagnostics.Trace;

namespace QuadeDor
{
    class CmOpenDoor : ICommands
    {
        private Client _client;
        private int _timeout;
        private ISendMsg _msgSender;

        internal CmOpenDoor(Client client, int timeout, ISendMsg send)
        {
            _client = client;
            _timeout = timeout;
            _msgSender = send;
        }

        public Msg Send()
        {
            try
            {
                _client.trigger_relay(_timeout);
                // The completion message is sent only after trigger_relay returns, so a throwing
                // relay call reports only the error message.
                _msgSender.SendMessage("SYSTEM_MESSAGE", RalsalioLite_run.Properties.Resources.DoorOpenCmpl);
            }
            catch (Exception ex)
            {
                _msgSender.SendMessage("SYSTEM_MESSAGE", RalsalioLite_run.Properties.Resources.DoorOpenError);
                Trace.TraceError("[ralsalio:" + _msgSender.CoreId + "] ICommands CmOpenDoor: " + ex.Message);
                return new Msg("") { Action = "DISCONNECTED" };
            }
            return null;
        }
    }
}
