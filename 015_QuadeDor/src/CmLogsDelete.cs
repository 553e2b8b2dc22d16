/*
 * Deletes every record in the device's transaction log. Unlike CmClearLog, it leaves the registry
 * cursor unchanged, so CmGetLog later finds the log smaller than its cursor and resets it.
 */
using System;
using QuadeDor.Interfaces;
using DRAREREX.Misc;
using System.Diagnostics;
using static MA5G_generic_commands;

namespace QuadeDor
{
    class CmLogsDelete : QuadeDor.Interfaces.ICommands
    {
        private Client _client;

        internal CmLogsDelete(Client client)
        {
            _client = client;
            
        }

        /// <summary>
        /// Returns null on success and DISCONNECTED if the device call throws.
        /// </summary>
        public Msg Send()
        {
            try
            {
                _client.transaction_log_delete_all();
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio] ICommands CmLogsDelete: {0}", ex.Message);
                return new Msg("") { Action = "DISCONNECTED" };
            }
            return null;
        }
    }
}
