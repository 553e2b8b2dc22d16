/*
 * Tracks one device's status as three parts: a main state, a set of secondary states, and a map of
 * active alarms from name to alarm ID. After each mutation it raises OnChangeStates. Every
 * non-private method is synchronized on the instance, so a change handler runs while that lock is
 * still held. GetStates flattens all three parts into the string array that subscribers publish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using JaldeRen.Extensions;

namespace QuadeDor
{
    internal class DeviceState
    {
        internal string PrimaryState { get; private set; }

        private HashSet<string> _multipleStates;

        private Dictionary<string, int> _alarms;

        internal EventHandler<StateArgs> OnChangeStates;

        internal DeviceState()
        {
            _multipleStates = new HashSet<string>();
            _alarms = new Dictionary<string, int>();
        }

        internal DeviceState(string connectionState)
        {
            PrimaryState = connectionState;
            _multipleStates = new HashSet<string>();
            _alarms = new Dictionary<string, int>();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void AddState(string state)
        {
            if (_multipleStates.Add(state))
                onChange(false);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void AddAlarm(string name, int id)
        {
            if (!_alarms.ContainsKey(name))
            {
                _alarms.Add(name, id);
                onChange(false);
            }
        }


        /// <summary>
        /// Keeps the given set instance itself and notifies only when its contents differ from the
        /// current set, so an identical refresh raises no event.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void ChangeStates(HashSet<string> states)
        {
            if (!_multipleStates.SetEquals(states))
            {
                _multipleStates = states;
                onChange(false);
            }
        }

        /// <summary>
        /// Unlike the other mutators, this replaces the map and notifies without comparing, so
        /// every call raises a change event.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void ChangeAlarms(Dictionary<string, int> alarms)
        {
            _alarms = alarms;
            onChange(false);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void RemoveState(params string[] states)
        {
            if (_multipleStates.RemoveWhere(s => states.Contains(s)) > 0)
                onChange(false);
        }

        /// <summary>
        /// Notifies even when none of the given names were present.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void RemoveAlarm(params string[] states)
        {
            states.ForEach(x => _alarms.Remove(x));
            onChange(false);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetMainState(string state)
        {
            if (PrimaryState == state) return;
            PrimaryState = state;
            onChange(true);
        }

        /// <summary>
        /// Returns the stored dictionary itself rather than a copy, so the lock covers only the
        /// return and callers see later changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal Dictionary<string, int> GetAlarms() => _alarms;

        /// <summary>
        /// Order is secondary states, then alarms prefixed with A, then the main state, which is
        /// added only when it is ALARM or when nothing else was added. Example: states {OPEN},
        /// alarm 100 and main state ALARM give OPEN, A100, ALARM. With main state ARM the same
        /// input gives OPEN, A100. With nothing but main state ARM the result is ARM. With no main
        /// state ever set the single entry is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal string[] GetStates()
        {
            var states = new List<string>();
            if (_multipleStates.Count > 0)
                states.AddRange(_multipleStates);
            if (_alarms.Count > 0)
                states.AddRange(_alarms.Select(pair => "A" + pair.Key).ToList());
            if (!string.IsNullOrEmpty(PrimaryState) && PrimaryState == "ALARM")
            {
                states.Add(PrimaryState);
            }
            else if (states.Count == 0)
                states.Add(PrimaryState);
            return states.ToArray();
        }

        private void onChange(bool isMainStateChanged)
        {
            OnChangeStates?.Invoke(this, new StateArgs(isMainStateChanged));
        }
    }
}
