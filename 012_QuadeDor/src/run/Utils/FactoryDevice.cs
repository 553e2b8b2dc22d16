/*
 * Converts between the device SDK's settings and this module's parameter dictionaries.
 * ReadConfigAPU and ReadConfigChannel read from the hardware and return local parameter names with
 * values, which the device classes send in create and update messages. GetConfigurationChannel
 * goes the other way: it turns a Channel node's parameters into SDK setting names and string
 * values for Channel.SetSettings. On/off settings are held locally as the integers 1 and 0 and on
 * the SDK side as Enabled/Disabled.
 */
using FSI.DeviceSDK;
using FSI.DeviceSDK.Config;
using FSI.DeviceSDK.Connect;
using FSI.DeviceSDK.FiberDefenderDevice;
using QuadeDor.run.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable IDE1006 // Стили именования
#pragma warning disable S1172 // Unused method parameters should be removed
#pragma warning disable RECS0154 // Parameter is never used
#pragma warning disable S1481 // Unused local variables should be removed
#pragma warning disable S3011 

namespace QuadeDor.run.Utils
{
    internal static class FactoryDevice
    {
        #region Чтение и отправка настроек APU

        internal static Dictionary<string, object> ReadConfigAPU(IFiberDefenderAPUDevice device)
        {
            Dictionary<string, object> config = new Dictionary<string, object>();
            // The first child channel's settings are read only to confirm that the device answers.
            // First() throws when the device has no children.
            IChannelDevice channelDevice = (IChannelDevice)device.ChildDevices.First();
            Dictionary<string, Dictionary<string, string>> settingsDevice = ((IAPUConfigDevice)channelDevice).GetAllSettings();
            // Name, address and port are added only when that read returns settings; otherwise the
            // caller gets an empty dictionary.
            if (settingsDevice != null)
            {
                config.Add("device_name", device.Name);
                config.Add("address", device.IPAddress);
                config.Add("port", ((INetConnectDevice)device).ListeningPort);
            }
            return config;
        }

        internal static Dictionary<string, object> ReadConfigChannel(IChannelDevice channelDevice, string name)
        {
            Dictionary<string, object> config = new Dictionary<string, object>();

            // GetAllSettings maps a setting name to attribute names and their string values. A
            // null result returns an empty dictionary, and a non-null one must contain every
            // setting indexed below, because a missing key makes the indexer throw.
            Dictionary<string, Dictionary<string, string>> settings = ((IAPUConfigDevice)channelDevice).GetAllSettings();
            if (settings != null)
            {
                config.Add("channel_name", name);

                // Numeric values are copied as the SDK's CurrentValue strings without conversion.
                config.Add("gain", settings["Gain"]["CurrentValue"]);
                // A flag counts as on when its Enabled attribute contains "true" (True
                // lower-cased). For example, "true" gives 1 and "false" gives 0.
                config.Add("wind_rejection", settings["Wind Processing"]["Enabled"].Contains(true.ToString().ToLower()) ? 1 : 0);
                config.Add("wind_rejection_value", settings["Wind Reject Factor"]["CurrentValue"]);

                config.Add("sensitivity_factor", settings["Sensitivity"]["CurrentValue"]);

                config.Add("xml_report_interval", settings["XML report interval"]["CurrentValue"]);
                config.Add("comb_reject_filter", settings["Comb Reject Filter"]["CurrentValue"]);

                // These two use the single-value getter, where "N" maps to Buried or Disabled and
                // any other value maps to the second option.
                config.Add("sensor_location", ((IAPUConfigDevice)channelDevice).GetSetting("Sensor on Fence") == "N" ? "Buried" : "Fence");
                config.Add("user_relay_mode", ((IAPUConfigDevice)channelDevice).GetSetting("Enable User Controlled Relay Mode") == "N" ? "Disabled" : "Enabled");

                // Processor 1 settings use plain local keys.
                config.Add("enable", settings["Processor 1"]["Enabled"].Contains(true.ToString().ToLower()) ? 1 : 0);
                config.Add("level_signal", settings["Proc 1 Level of Signal"]["CurrentValue"]);
                config.Add("lowest_frequancy", settings["Proc 1 Low Freq Limit"]["CurrentValue"]);
                config.Add("highest_frequancy", settings["Proc 1 High Freq Limit"]["CurrentValue"]);
                config.Add("duration_signal", settings["Proc 1 Duration of Signal"]["CurrentValue"]);
                config.Add("low_level_tolerance", settings["Proc 1 Low Level Tolerance"]["CurrentValue"]);
                config.Add("event_count", settings["Proc 1 Event Count"]["CurrentValue"]);
                config.Add("event_window", settings["Proc 1 Event Window"]["CurrentValue"]);
                config.Add("event_mask_time", settings["Proc 1 Event Mask"]["CurrentValue"]);


                // Processor 2 uses the same settings as Processor 1, with "_second" added to each
                // local key.
                config.Add("enable_second", settings["Processor 2"]["Enabled"].Contains(true.ToString().ToLower()) ? 1 : 0);
                config.Add("level_signal_second", settings["Proc 2 Level of Signal"]["CurrentValue"]);
                config.Add("lowest_frequancy_second", settings["Proc 2 Low Freq Limit"]["CurrentValue"]);
                config.Add("highest_frequancy_second", settings["Proc 2 High Freq Limit"]["CurrentValue"]);
                config.Add("duration_signal_second", settings["Proc 2 Duration of Signal"]["CurrentValue"]);
                config.Add("low_level_tolerance_second", settings["Proc 2 Low Level Tolerance"]["CurrentValue"]);
                config.Add("event_count_second", settings["Proc 2 Event Count"]["CurrentValue"]);
                config.Add("event_window_second", settings["Proc 2 Event Window"]["CurrentValue"]);
                config.Add("event_mask_time_second", settings["Proc 2 Event Mask"]["CurrentValue"]);
            }
            return config;
        }

        /// <summary>
        /// Covers the writable counterparts of ReadConfigChannel. The comb reject filter, sensor
        /// location and user relay mode read there have no entry here, so they are never written
        /// back. Flags go through IntParamToFS, so wind_rejection 1 becomes "Enabled" and 0 becomes
        /// "Disabled".
        /// </summary>
        internal static Dictionary<string, string> GetConfigurationChannel(Channel channel) => new Dictionary<string, string>()
        {
            { "Gain", channel.DrarerexParams.GetParam("gain") },

            { "Wind Reject Factor", channel.DrarerexParams.GetParam("wind_rejection_value") },
            { "Wind Processing", IntParamToFS(channel.DrarerexParams.GetParamAsInt32("wind_rejection")) },

            { "Sensitivity", channel.DrarerexParams.GetParam("sensitivity_factor") },
            { "XML report interval", channel.DrarerexParams.GetParam("xml_report_interval") },


            { "Processor 1", IntParamToFS(channel.DrarerexParams.GetParamAsInt32("enable")) },
            { "Proc 1 Level of Signal", channel.DrarerexParams.GetParam("level_signal") },
            { "Proc 1 Low Freq Limit", channel.DrarerexParams.GetParam("lowest_frequancy") },
            { "Proc 1 High Freq Limit", channel.DrarerexParams.GetParam("highest_frequancy") },
            { "Proc 1 Duration of Signal", channel.DrarerexParams.GetParam("duration_signal") },
            { "Proc 1 Low Level Tolerance", channel.DrarerexParams.GetParam("low_level_tolerance") },
            { "Proc 1 Event Count", channel.DrarerexParams.GetParam("event_count") },
            { "Proc 1 Event Window", channel.DrarerexParams.GetParam("event_window") },
            { "Proc 1 Event Mask", channel.DrarerexParams.GetParam("event_mask_time") },


            { "Processor 2", IntParamToFS(channel.DrarerexParams.GetParamAsInt32("enable_second")) },
            { "Proc 2 Level of Signal", channel.DrarerexParams.GetParam("level_signal_second") },
            { "Proc 2 Low Freq Limit", channel.DrarerexParams.GetParam("lowest_frequancy_second") },
            { "Proc 2 High Freq Limit", channel.DrarerexParams.GetParam("highest_frequancy_second") },
            { "Proc 2 Duration of Signal", channel.DrarerexParams.GetParam("duration_signal_second") },
            { "Proc 2 Low Level Tolerance", channel.DrarerexParams.GetParam("low_level_tolerance_second") },
            { "Proc 2 Event Count", channel.DrarerexParams.GetParam("event_count_second") },
            { "Proc 2 Event Window", channel.DrarerexParams.GetParam("event_window_second") },
            { "Proc 2 Event Mask", channel.DrarerexParams.GetParam("event_mask_time_second") }
        };

        /// <summary>
        /// Only an exact match with trueCondition, which defaults to 1, yields Enabled; for
        /// example, 2 or 0 both give Disabled.
        /// </summary>
        private static string IntParamToFS(int param, int trueCondition = 1) => param == trueCondition ? "Enabled" : "Disabled";
        #endregion
    }
}
#pragma warning restore S3011
#pragma warning restore RECS0154
#pragma warning restore S1172
#pragma warning restore IDE1006
