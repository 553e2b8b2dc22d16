/*
 * Keeps named State objects and renders them as one string, joining every non-blank state text
 * with "|". IsChanged compares that rendering with the one stored by the last ResetChange. Callers
 * therefore change states, check IsChanged, send the text, then call ResetChange. The stored text
 * starts empty, so a fresh set with any non-blank state reports a change.
 */
using System.Collections.Generic;
using System.Linq;
using zk.run.Properties;

namespace zk.run.Notices.MultiStates
{
    internal class MultiState : Dictionary<string, State>
    {
        internal bool IsChanged { get { return _lastState != ToString(); } }
        private string _lastState = "";
        internal MultiState()
        {

        }

        internal MultiState(params State[] states)
        {
            states.ToList().ForEach(Registrate);
        }

        internal void Registrate(State state)
        {
            // A state with an existing name replaces the earlier one.
            this[state.Name] = state;
        }

        internal void Activate(string name, bool active)
        {
            State state;
            // Names that were never registered are ignored, as in Change and Acknowledge(name).
            if(TryGetValue(name, out state))
            {
                state.ChangeActivation(active);
            }
        }

        internal void Change(string name, string newValue)
        {
            State state;
            if (TryGetValue(name, out state))
            {
                state.Change(newValue);
            }
        }

        internal void Acknowledge()
        {
            Values.ToList().ForEach(s => s.Acknowledge());
        }

        internal void Acknowledge(string name)
        {
            State state;
            if (TryGetValue(name, out state))
            {
                state.Acknowledge();
            }
        }

        public override string ToString()
        {
            return string.Join("|", Values.Select(v => v.ToString()).Where(s => !string.IsNullOrWhiteSpace(s)));
        }

        internal void ResetChange()
        {
            _lastState = ToString();
        }
    }
}
