/*
 * An entrance device whose reported state can be replaced by a mode string: while State is 303 and
 * a mode has been set, the mode is sent instead of the parsed state codes.
 */
using DRAREREX.Misc;
using JaldeRen;
using System.Collections.Generic;
using System.Linq;

namespace WinPak.WinPakRun.Objects
{
    class Entrance : Child
    {
        internal Entrance(Msg msg, Dictionary<int, string> states, MyEventSender eventSender)
            : base(msg, states, eventSender)
        {
        }

        internal override void UpdateState(int newState, bool force = false)
        {
            if(force || (newState != State))
            {
                // Unlike the base class, State is stored before the event is sent, since
                // updateState reads it.
                State = newState;
                updateState();
            }
        }

        private void updateState()
        {
            if(State == 303 && _mode != null)
            {
                _eventSender.SendEvent(CoreMessageHelper.GetSetStateMessage(IntellectType, IntellectId, new[] { _mode }));
                return;
            }

            var states = parseState(State);
            _eventSender.SendEvent(CoreMessageHelper.GetSetStateMessage(IntellectType, IntellectId, states.ToArray()));
        }
        internal void SetMode(string newMode)
        {
            // A changed mode resends the current State's codes, or the mode itself at 303.
            if(_mode != newMode)
            {
                _mode = newMode;
                updateState();
            }
            return;
        }
        private string _mode;
    }
}
