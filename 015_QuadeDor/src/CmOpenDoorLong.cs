/*
 * Turns the device's time-override mode on or off by writing the gpio.tom_mode parameter. This is
 * the same parameter CmGetConfig reads back as enable_time_override_mode. It returns null on
 * success and DISCONNECTED if the write throws.
 */
using static MA5G_generic_commands;
using QuadeDor.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DRAREREX.Misc;
using Trace = System.Diagnostics.Trace;

namespace QuadeDor
{
    class CmOpenDoorLong : ICommands
    {
        private Client _client;
        private bool _enable;

        internal CmOpenDoorLong(Client client, bool enable)
        {
            _client = client;
            _enable = enable;
        }

        public Msg Send()
        {
            try
            {
                var config = new Dictionary<string, Variant>();

                // The flag is written as an Int32: 1 when enabling and 0 when disabling. It is the
                // only key sent, so no other setting is changed.
                if (_enable)
                {
                    config.Add("gpio.tom_mode", new Variant { Int32_value = 1 });
                }
                else
                {
                    config.Add("gpio.tom_mode", new Variant { Int32_value = 0 });
                }

                _client.config_set_params(config);
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio] ICommands CmSetConfig: {0}", ex.Message);
                return new Msg("") { Action = "DISCONNECTED" };
            }
            return null;
        }
    }
}
