/*
 * Stores access schedules built from the parser and the supplied time-zone list on the device in a
 * single access_schedule_store call, without deleting existing schedules first. An exception from
 * building or storing is traced and returns a Msg with Action DISCONNECTED; success returns null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DRAREREX.Misc;
using static MA5G_generic_commands;
using QuadeDor.Interfaces;
using JaldeRen;

namespace QuadeDor
{
    class CmSetSchedule : ICommands
    {
        private List<Access_schedule> _schedules;
        private Client _client;
        private SprParser _spr;
        private List<Timezone> _timeZones;
        internal CmSetSchedule(List<Timezone> timeZones, Client client,SprParser spr)
        {
            _client = client;
            _schedules = new List<Access_schedule>();
            _timeZones = timeZones;
            _spr = spr;
        }

        public Msg Send()
        {
            try
            {
                // AddSchedules fills _schedules in place.
                RalsalioUtils.AddSchedules(_spr,_schedules, _timeZones);
                _client.access_schedule_store(_schedules);
            }
            catch (Exception ex)
            {
                Trace.TraceError("[ralsalio] ICommands CmSetSchedule: {0}", ex.Message);
                return new Msg("") { Action = DeviceState.DISCONNECTED };
            }
            return null;
        }
    }
}
