/*
 * Clears the device's whole transaction log and moves the shared registry's event cursor back to
 * zero, so the log poller in CmGetLog starts again from the first record. It returns
 * LOGS_ALL_DELETE on success and DISCONNECTED when the device call throws.
 */
using DRAREREX.Misc;
using static MA5G_generic_commands;
using QuadeDor.Interfaces;
using System;
using System.Diagnostics;
using Trace = System.Diagnostics.Trace;

namespace QuadeDor
{
    internal class CmClearLog : ICommands
    {
        private Client _client;
        RalsalioLiteRegistry _registry;

        internal CmClearLog(Client client, RalsalioLiteRegistry registry)
        {
            _client = client;
            _registry = registry;
        }

        public Msg Send()
        {
            try
            {
                _client.transaction_log_delete_all();
                // The cursor reset must follow the delete: if the delete throws, the cursor keeps
                // its old offset.
                _registry.LastEventNum = 0;
                return new Msg(null, null, "LOGS_ALL_DELETE");
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio] ICommands CmClearLog: {0}", ex.Message);
                return new Msg(null, null, "DISCONNECTED");
            }
        }
    }
}
