/*
 * Small state machines whose text feeds MultiState. State tracks whether it is active and whether
 * that has been acknowledged. TriggeredState shows one value from a fixed set, and TurnOnOffState
 * shows an on, wait or off text chosen from those two flags. StateGroups and States only hold name
 * and value strings.
 */
using System.Collections.Generic;
using System.Linq;

namespace zk.run.Notices.MultiStates
{
    internal abstract class State
    {
        internal string Name { get; private set; }

        private bool _needsAcknowledge { get; set; }
        protected bool IsAcknowledged { get; set; }
        protected bool IsActive { get; set; }

        internal State(string name, bool needsAcknowledge = false)
        {
            Name = name;
            _needsAcknowledge = needsAcknowledge;
            // A new state is inactive and counts as acknowledged, so nothing waits for
            // acknowledgement until it first turns on.
            IsAcknowledged = true;
            IsActive = false;
        }

        internal void ChangeActivation(bool active)
        {
            if (IsActive != active)
            {
                IsActive = active;
                // Only a real change of activity gets here. When acknowledgement is needed,
                // turning on clears IsAcknowledged and turning off keeps its current value, so it
                // stays false until Acknowledge is called. Otherwise the flag is left as it was.
                IsAcknowledged = (!active || !_needsAcknowledge) && IsAcknowledged;
            }
        }

        internal void Acknowledge()
        {
            IsAcknowledged = true;
        }

        internal virtual void Change(string newValue) { }
    }

    internal class TriggeredState : State
    {
        private HashSet<string> _values { get; set; }
        private string _currentValue { get; set; }
        internal TriggeredState(string name, params string[] triggeredValues) : base(name, false)
        {
            _values = new HashSet<string>(triggeredValues);
            // With no triggered values the text is empty, and MultiState then leaves this state
            // out of its rendering.
            _currentValue = triggeredValues.FirstOrDefault() ?? string.Empty;
        }

        internal override void Change(string newValue)
        {
            // A value outside the set keeps the previous one.
            _currentValue = _values.FirstOrDefault(s => s == newValue) ?? _currentValue;
        }

        public override string ToString()
        {
            return _currentValue;
        }
    }

    internal class TurnOnOffState : State
    {
        private string _turnOnValue { get; set; }
        private string _turnWaitValue { get; set; }
        private string _turnOffValue { get; set; }

        /// <summary>
        /// The wait text equals the on text, and the off text is empty.
        /// </summary>
        internal TurnOnOffState(string name, string onValue, bool needAcknowledge) : this(name, onValue, onValue, string.Empty, needAcknowledge) { }
        internal TurnOnOffState(string name, string onValue, string waitValue, bool needAcknowledge) : this(name, onValue, waitValue, string.Empty, needAcknowledge) { }
        internal TurnOnOffState(string name, string onValue, string waitValue, string offValue, bool needAcknowledge = false) : base(name, needAcknowledge)
        {
            _turnOnValue = onValue;
            _turnWaitValue = waitValue;
            _turnOffValue = offValue;
        }

        internal override void Change(string newValue)
        {
            // Any value other than the on value turns the state off.
            ChangeActivation(newValue == _turnOnValue);
        }

        /// <summary>
        /// For example, with acknowledgement needed, on "A", wait "W" and off "": Change("A") shows
        /// "A", Change("B") then shows "W", and Acknowledge then shows "".
        /// </summary>
        public override string ToString()
        {
            if (IsActive)
            {
                return _turnOnValue;
            }
            else
            {
                if (IsAcknowledged)
                {
                    return _turnOffValue;
                }
                else
                {
                    return _turnWaitValue;
                }
            }
        }
    }

    internal class StateGroups
    {
        internal const string CONNECTION = "connection";
        internal const string DOOR_STATUS = "door_status";
    }

    internal class States
    {
        internal const string CONNECTED = "CONNECTED";
        internal const string DISCONNECTED = "DISCONNECTED";
        internal const string NORMAL = "NORMAL";

        internal const string CLOSED_LOCKED = "CL"; // Закрыта заперта
        internal const string CLOSED_LOCKED_ALARM = "CLA";
        internal const string CLOSED_UNLOCKED = "CU"; // закрыта отперта
        internal const string CLOSED_UNLOCKED_ALARM = "CUA";

        internal const string OPENED_LOCKED = "OL"; // открытя заперта
        internal const string OPENED_LOCKED_ALARM = "OLA";
        internal const string OPENED_UNLOCKED = "OU"; // открытя отперта
        internal const string OPENED_UNLOCKED_ALARM = "OUA";
    }
}
