/*
 * Sets the device clock to the host's current local time through a terminal configuration that
 * carries only date-time settings. Success sends a completion SYSTEM_MESSAGE and returns null. An
 * exception sends an error message, is traced, and returns a Msg whose Action is DISCONNECTED.
 */
using System;
using System.Diagnostics;
using DRAREREX.Misc;
using static MA5G_generic_commands;
using QuadeDor.Interfaces;
using QuadeDor.RalsalioLite_run.Properties;

namespace QuadeDor
{
    class CmSetDateTime : ICommands
    {
        private Client _client;
        private ISendMsg _msgSender;
        internal CmSetDateTime(Client client,ISendMsg send)
        {
            _client = client;
            _msgSender = send;
        }
        public Msg Send()
        {
            try
            {
                Terminal_configuration config = new Terminal_configuration();
                Time_local_date_time_settings date = new Time_local_date_time_settings();
                // DateTime.Now is read when Send runs, so the value is local host time, not UTC.
                date.Date_time = RalsalioUtils.ConvertDateTimeToDate_time(DateTime.Now);
                config.Date_time_settings = date;
                _client.terminal_set_configuration( config);
                _msgSender.SendMessage("SYSTEM_MESSAGE",Resources.TimeCmplt);
            }
            catch (Exception ex)
            {
                _msgSender.SendMessage("SYSTEM_MESSAGE", Resources.TimeError);
                Trace.TraceError("[ralsalio:" + _msgSender.CoreId + "] ICommands CmSetDateTime: " + ex.Message);
                return new Msg(""){Action = DeviceState.DISCONNECTED};
            }
            return null;
        }
    }
}
