/*
 * Reads a fixed set of device parameters covering tamper, GPIO, user control checks and
 * anti-passback. It renames them to the keys used by the object model and sends them in one
 * UPDATE_OBJECT message for the given source. Unless logging is turned off, a completion system
 * message follows. On any failure it sends an error system message and returns DISCONNECTED.
 */
using DRAREREX.Misc;
using static MA5G_generic_commands;
using QuadeDor.Interfaces;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using QuadeDor.RalsalioLite_run;

namespace QuadeDor
{
    internal class CmGetConfig : ICommands
    {
        private Client _client;
        private string _sourceType;
        private string _sourceId;
        private bool _logging;

        internal CmGetConfig(Client client, string sourceType, string sourceId, bool logging = true)
        {
            _client = client;
            _sourceType = sourceType;
            _sourceId = sourceId;
            _logging = logging;
        }

        public Msg Send()
        {
            // Each pair maps a device parameter name (Item1) to the local object key (Item2). Only
            // the Item1 names are sent to the device, and the Item2 keys are matched to the reply
            // by position.
            List<Tuple<string, string>> updateKeys = new List<Tuple<string, string>>
            {
                new Tuple<string, string>("tamper.state", "enable_tamper"),
                new Tuple<string, string>("tamper.action_erase_security_data", "erase_security_data"),
                new Tuple<string, string>("tamper.action_erase_biometrics", "erase_biometric_data"),
                new Tuple<string, string>("tamper.action_auth_iden", "disable_biometric"),
                new Tuple<string, string>("tamper.action_play_mmi", "play_mmi"),
                new Tuple<string, string>("tamper.alarm_interval", "alarm_interval"),

                new Tuple<string, string>("gpio.func_mode", "enable_general_purpose"),
                new Tuple<string, string>("gpio.gpi_table_gpi_0", "gpi0"),
                new Tuple<string, string>("gpio.gpi_table_gpi_1", "gpi1"),
                new Tuple<string, string>("gpio.gpi_duration", "min_duration"),
                new Tuple<string, string>("gpio.gpi_active_level", "trigger_on"),
                new Tuple<string, string>("gpio.gpo_0_duration", "gpo0"),
                new Tuple<string, string>("gpio.gpo_1_duration", "gpo1"),
                new Tuple<string, string>("gpio.gpo0_default_state", "default_state_gpo0"),
                new Tuple<string, string>("gpio.gpo1_default_state", "default_state_gpo1"),
                new Tuple<string, string>("gpio.sdac_door_unlock_dur", "door_unlock_duration"),
                new Tuple<string, string>("gpio.sdac_max_door_held_open_dur", "door_held_open_duration"),
                new Tuple<string, string>("gpio.sdac_rte_mode", "request_to_exit_mode"),
                new Tuple<string, string>("gpio.sdac_push_btn_mode", "type_door"),
                new Tuple<string, string>("gpio.sdac_rte_egress_timeout", "egress_timeout"),
                new Tuple<string, string>("gpio.tom_duration", "time_override_mode_timeout"),
                new Tuple<string, string>("gpio.tom_mode", "enable_time_override_mode"),

                new Tuple<string, string>("ucc.check_expiry_date", "check_expiry_date"),
                new Tuple<string, string>("ucc.enable_timed_anti_passback", "enable_timed_anti_passback"),

                new Tuple<string, string>("auth_param.timed_anti_passback_same_user_timeout", "timed_anti_passback_timeout")
            };
            try
            {
                // Zip pairs the keys with the returned values in order, so the reply must follow
                // the request order. If the reply is shorter, Zip stops early and the missing keys
                // are left out. Only the Int32 part of each value is kept.
                var listVar = _client.config_get_params(updateKeys.Select(x => x.Item1).ToList());
                var paramsDict = updateKeys.Select(x => x.Item2).Zip(listVar, (k, v) => new { k, v })
                    .ToDictionary(x => x.k, x => (object)x.v.Int32_value);

                // The device mode is reduced to a flag: a value of 2 becomes 1, and any other
                // value (0, 1, 3) becomes 0. If the reply had no value for this key, the lookup
                // throws and the catch branch runs.
                paramsDict["enable_general_purpose"] = (int)paramsDict["enable_general_purpose"] == 2 ? 1 : 0;

                TreeBase.SendMessage(CoreMessageHelper.GetUpdateObjectMessage(_sourceType, _sourceId, paramsDict));

                // The completion message is sent only after the update has been sent, so a failed
                // read never reports completion.
                if (_logging)
                {
                    var mess = new Msg(_sourceType, _sourceId, "SYSTEM_MESSAGE");
                    mess.SetParam("param0", RalsalioLite_run.Properties.Resources.CfgGetCmplt);
                    TreeBase.SendMessage(mess);
                }
            }
            catch (Exception ex)
            {
                var mess = new Msg(_sourceType, _sourceId, "SYSTEM_MESSAGE");
                mess.SetParam("param0", RalsalioLite_run.Properties.Resources.CfgGetError);
                TreeBase.SendMessage(mess);
                Trace.TraceError("[ralsalio] ICommands CmSetConfig: {0}", ex.Message);
                // The error system message has already gone to the source before DISCONNECTED is
                // returned to the caller.
                return new Msg("") { Action = "DISCONNECTED" };
            }
            return null;
           
        }
    }
}
