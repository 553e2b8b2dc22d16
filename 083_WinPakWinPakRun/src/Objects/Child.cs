/*
 * Wraps one device's parameter message and publishes its state changes. Property values are read
 * from the message on each access. UpdateState turns a numeric state into one or two state codes
 * through the shared states map and sends them through the event sender.
 */
using DRAREREX.Misc;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WinPak.WinPakRun.Objects
{
    class Child
    {
        internal Child(Msg msg, Dictionary<int, string> states, MyEventSender eventSender)
        {
            // Starting at -1 means the first update to any other value always sends an event.
            State = UNKNOWN_STATE;
            _parameters = msg;
            _states = states;
            _eventSender = eventSender;
        }

        internal Msg Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        internal string IntellectId
        {
			get { return  _parameters.SourceId; }
        }

        internal string IntellectType
        {
            get { return _parameters.SourceType; }
        }

        internal int DeviceType
        {
            get { return _parameters.GetParamAsInt32("_winpak_type"); }
        }

        internal string DeviceName
        {
            get { return _parameters.GetParam("_winpak_name"); }
        }

        internal int Hid
        {
            get { return _parameters.GetParamAsInt32("_winpak_id"); }
        }

        public int State { get; protected set; }

        internal virtual void UpdateState(int newState, bool force = false)
        {
            // Equal states are skipped unless force is set; the event is sent before State is
            // stored.
            if ((State == newState) && !force)
                return;

            var states = parseState(newState);
            _eventSender.SendEvent(CoreMessageHelper.GetSetStateMessage(IntellectType, IntellectId, states.ToArray()));
            State = newState;
        }

        protected List<string> parseState(int newState)
        {
            var result = new List<string>();
            // Only the map's keys are consulted, and a known code is sent as it is.
            if (_states.ContainsKey(newState))
            {
                result.Add(newState.ToString());
            }
            else
            {
                // Unknown codes are split in two, e.g. 123 gives 120 and 100 + 3 = 103, sent as
                // "120" and "103".
                var tensPart = (newState / 10) * 10;
                var hundredsAndUnitsPart = (newState / 100) * 100 + newState % 10;

                result.Add(tensPart.ToString());
                result.Add(hundredsAndUnitsPart.ToString());
            }
            return result;
        }

        /// <summary>
        /// Protected so Entrance can send its own state messages.
        /// </summary>
        protected MyEventSender _eventSender;
        private Msg _parameters;
        private Dictionary<int, string> _states;

        public const int UNKNOWN_STATE = -1;

        internal DateTime LastUpdateTime = DateTime.MinValue;

        public override string ToString()
        {
            return string.Format("DeviceName: {0} DeviceType: {1} Hid: {2} IntellectType: {3} IntellectId: {4}",
                DeviceName, DeviceType, Hid, IntellectType, IntellectId);
        }
    }
}
