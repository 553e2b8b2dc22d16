/*
 * Holds a device's state as one primary state plus a set of extra states, and raises
 * OnChangeStates when they change. GetStates returns the primary state first, followed by the
 * extra ones.
 */
using System;
using System.Collections.Generic;

namespace QuadeDor
{
    partial class DeviceState
    {
        internal const string CONNECTED = "CONNECTED";
        internal const string DISCONNECTED = "DISCONNECTED";
        internal const string CRACKED = "CRACKED";
        internal const string HELD = "HELD";
        internal const string OPEN_DOOR = "OPEN_DOOR";
      
        private HashSet<string> _multiplieStates;
        internal string PrimaryState { get; private set; }
        internal EventHandler<EventArgs> OnChangeStates;
        internal DeviceState()
        {
            _multiplieStates = new HashSet<string>();
        }
        internal DeviceState(string connectionState)
        {
            PrimaryState = connectionState;
            _multiplieStates = new HashSet<string>();
        }

        public void AddState(string state)
        {
            // HashSet.Add returns false for a duplicate, so re-adding a state that is already
            // present fires no event.
            if (_multiplieStates.Add(state))
            {
                onChange();
            }
        }

        public void RemoveState(string state)
        {
            _multiplieStates.Remove(state);
            // Fires the event even when the state was not present.
            onChange();
        }

        internal void SetMainState(string state)
        {
            if (PrimaryState == state) return;
            PrimaryState = state;
            onChange();
        }

        internal string[] GetStates()
        {
            // Worked example: a null primary with extras {HELD} gives "|HELD", which splits to an
            // empty string and HELD. With no extras and a null primary, the result is a single
            // empty string.
            string state = PrimaryState ?? string.Empty;
            if (_multiplieStates.Count > 0)
            {
                state += "|" + string.Join("|", _multiplieStates);
            }
            return state.Split('|');
        }

        private void onChange()
        {
            if (OnChangeStates != null)
                OnChangeStates(this, new EventArgs());
        }
    }
}
