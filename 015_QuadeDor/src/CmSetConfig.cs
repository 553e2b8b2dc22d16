/*
 * Pushes a set of named configuration values to the device client one key at a time, so a failing
 * key is reported and skipped while the remaining keys are still applied. Each failure sends a
 * SYSTEM_MESSAGE naming the key and writes a trace line. A completion message follows the loop
 * either way, and Send returns null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DRAREREX.Misc;
using static MA5G_generic_commands;
using QuadeDor.Interfaces;
using QuadeDor.RalsalioLite_run.Properties;


namespace QuadeDor
{
    class CmSetConfig : ICommands
    {
        private ISendMsg _msgSender;

        private Client _client;
        private Dictionary<string, Variant> _config;
        internal CmSetConfig(Client client, Dictionary<string, Variant> config,ISendMsg msgSender)
        {
            _client = client;
            _config = config;
            _msgSender = msgSender;
        }
        public Msg Send()
        {
            foreach (var param in _config)
            {
                try
                {
                    // Wraps the single pair in its own dictionary so each config_set_params call
                    // carries exactly one key.
                    _client.config_set_params(new Dictionary<string, Variant> { { param.Key, param.Value } });
                }
                catch (Exception ex)
                {
                    _msgSender.SendMessage("SYSTEM_MESSAGE", string.Format(Resources.CfgSetError, param.Key));
                    Trace.TraceError(string.Format("[ralsalio:{0}] ICommands CmSetConfig {1} = {2}: {3}", _msgSender.CoreId, param.Key, param.Value, ex.Message));
                }
            }
            _msgSender.SendMessage("SYSTEM_MESSAGE",Resources.CfgSetCmplt);
            return null;
        }
    }
}
