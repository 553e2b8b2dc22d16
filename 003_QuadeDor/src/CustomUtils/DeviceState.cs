/*
 * Keeps a device's set of active state strings, with optional binding groups of states that
 * replace each other and a set of alarm states. The operators change the instance in place and
 * return that same instance: + adds states, - removes one, and ^ replaces whichever states of a
 * matching binding group are currently active. Adds and removes run under one lock object. When
 * the set really changes they raise OnChangeStates with the "|"-joined state string and the states
 * involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CustomUtils
{
    class DeviceState : IEquatable<string>, IEquatable<DeviceState>
    {
        private HashSet<string> _multipleStates;
        //bindings may be one to one and one to many
        private readonly List<IEnumerable<string>> _bindings;
        //alarms
        private readonly HashSet<string> _alarms;
        //locker
        private object _lock;

        #region internal_variables
        internal EventHandler<StatesArgs> OnChangeStates;

        internal string State
        {
            get { return ToString(); }
        }
        #endregion // internal_variables

        /// <summary>
        /// A null binds or alarmState becomes an empty collection, so later lookups never see null.
        /// </summary>
        internal DeviceState(IEnumerable<IEnumerable<string>> binds= null, IEnumerable<string> alarmState= null)
        {
            _bindings = new List<IEnumerable<string>>(binds ?? new string[0][]);
            _alarms = new HashSet<string>(alarmState ?? new string[0]);
            _multipleStates = new HashSet<string>();
            _lock = new object();
        }

        #region internal_methods
        /* вариант очистки состояний не с помощью сравнения строк, так как большую часть состояний мы не хотим объединять */
        private void clearStates(bool handleAlarms= false, string newState= null)
        {
            lock (_lock)
            {
                if (!handleAlarms)//back in operative conditions
                {
                    // Keeps only alarm states and drops every operative one.
                    _multipleStates.RemoveWhere(x => { return !_alarms.Contains(x); });
                }
                else//start to handle alarms
                {
                    if (_alarms.Count > 0)
                    {
                        // Removes alarms with genEvent false, so this step raises no event; only a
                        // later addStates of newState can raise one.
                        foreach (string x in _alarms)
                            removeState(x, false);
                    }
                }

                if (!String.IsNullOrEmpty(newState))
                    addStates(newState);
            }
        }

        private void addStates(string state)
        {
            lock (_lock)
            {
                if (_multipleStates.Add(state))
                    onChange(state);
            }
        }

        private void addStates(IEnumerable<string> states)
        {
            lock (_lock)
            {
                bool newState = false;
                foreach (string state in states)
                    newState |= _multipleStates.Add(state);

                if (newState)
                    onChange(states.ToArray());
            }
        }

        private void removeState(string state, bool genEvent= true)
        {
            lock (_lock)
            {
                // Raises an event only if the state was present and genEvent is true; clearStates
                // and ^ pass false to stay silent.
                if (_multipleStates.Remove(state) && (genEvent))
                    onChange();
            }
        }

        #endregion // internal_methods

        #region comparators
        public static DeviceState operator ^(DeviceState c1, string c2)//replace state
        {
            // Uses the == operator below, so a state that is already active changes nothing and
            // raises no event.
            if (c1 == c2)
                return c1;
            
            // Takes the first group holding c2 and any active state. Example: bindings
            // {"Open","Closed"}, active {"Closed"}; ^ "Open" silently removes "Closed", then +=
            // adds "Open" and raises one event with "Open".
            var match= c1._bindings.Find(x => { return x.Contains(c2) && x.Any(y => { return c1._multipleStates.Contains(y); }); });
            if (match!= null)
            {
                foreach (string state in match)
                    c1.removeState(state, false);
            }
            c1 += c2;
            return c1;
        }

        public static DeviceState operator ^(DeviceState c1, IEnumerable<string> c2)//replace state
        {
            // Compares non-alarm states with c2 in enumeration order, so a reordered but identical
            // set fails here and is caught by the All check below.
            if (c1._multipleStates.Where(x => { return !c1._alarms.Contains(x); } ).SequenceEqual(c2))
                return c1;

            //if contains same, no positions needed
            if (c2.All(x => { return c1._multipleStates.Contains(x); }))
                return c1;

            // Takes the first group sharing any state with c2 and holding an active state; that
            // whole group is cleared silently before += adds c2.
            var match = c1._bindings.Find(x => { return c2.Any(y => { return x.Contains(y); }) &&
                x.Any(y => { return c1._multipleStates.Contains(y); }); });
            if (match != null)
            {
                foreach (string state in match)
                    c1.removeState(state, false);
            }
            c1 += c2;
            return c1;
        }

        public static DeviceState operator +(DeviceState c1, string c2)
        {
            c1.addStates(c2);
            return c1;
        }

        public static DeviceState operator +(DeviceState c1, IEnumerable<string> c2)
        {
            c1.addStates(c2);
            return c1;
        }

        public static DeviceState operator -(DeviceState c1, string c2)
        {
            c1.removeState(c2);
            return c1;
        }

        public static bool operator== (DeviceState c1, string c2)
        {
            // Null or empty never counts as an active state.
            if (String.IsNullOrEmpty(c2))
                return false;
            else
                return c1._multipleStates.Contains(c2);
        }

        public static bool operator !=(DeviceState c1, string c2)
        {
            return !(c1 == c2);
        }

        #endregion // comparators

        #region overrides
        public override string ToString()
        {
            string state = "";
            lock (_lock)
            {
                // An empty set yields "".
                if (_multipleStates.Count > 0)
                    state = String.Join("|", _multipleStates);
            }

            return state;
        }

        public bool Equals(string other)
        {
            if (_multipleStates.Contains(other))
                return true;

            return false;
        }

        public override bool Equals(object obj)
        {
            // object.Equals is reference equality here, so this returns true only for the same
            // instance.
            if (obj == null || !base.Equals(obj))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Example: active {"A"} gives 'A' (65) * 1 + 1 = 66; an empty set gives 0 * 0 + 0 = 0.
            return State.FirstOrDefault() * (_multipleStates != null ? _multipleStates.Count : 1) + State.Length;
        }

        public bool Equals(DeviceState other)
        {
            // Compares both sets in enumeration order, so equal sets may still compare unequal.
            return _multipleStates.SequenceEqual(other._multipleStates);
        }

        #endregion //  overrides

        /// <summary>
        /// Called while the lock is held, so handlers run inside it; ToString takes the same lock
        /// again, which Monitor allows on the same thread.
        /// </summary>
        private void onChange(params string[] newStates)
        {
            if (OnChangeStates != null)
                OnChangeStates(this, new StatesArgs(ToString(), newStates));
        }
    }
}
