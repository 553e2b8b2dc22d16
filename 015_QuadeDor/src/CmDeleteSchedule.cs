/*
 * Deletes access schedules on the device, one per timezone whose Number is converted to a signed
 * byte. It returns null on success, or a DISCONNECTED message if the conversion or the device call
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.Interfaces;
using DRAREREX.Misc;
using System.Diagnostics;
using static MA5G_generic_commands;
using JaldeRen;

namespace QuadeDor
{
    class CmDeleteSchedule : QuadeDor.Interfaces.ICommands
    {
        List<SByte> _schedules;
        List<Timezone> _timeZones;
        private Client _client;

        internal CmDeleteSchedule(List<Timezone> timeZones, Client client)
        {
            _client = client;
            _timeZones = timeZones;
        }

        public Msg Send()
        {
            try
            {
                // Convert.ToSByte accepts only -128 to 127, so a Number of 200 throws
                // OverflowException and ends in the DISCONNECTED reply without anything being
                // deleted.
                _schedules = _timeZones.Select(p => Convert.ToSByte(p.Number)).ToList();
                _client.access_schedule_delete(_schedules);
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio] ICommands CmDeleteSchedule: {0}", ex.Message);
                return new Msg("") { Action = "DISCONNECTED" };
            }
            return null;
        }
    }
}
