/*
 * Set of state names kept in sorted order, with each operation locking the inner set; two states
 * are equal when they hold the same names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor.Base.Storage {
    internal class DeviceState {
        private SortedSet<String> _states;

        public DeviceState(params String[] args) {
            // Duplicate arguments collapse into one entry, and names are ordered by the default
            // string comparer.
            _states = new SortedSet<String>(args);
        }

        public bool Add(String state) {
            lock(_states) {
                return _states.Add(state);
            }
        }

        public bool Remove(String state) {
            lock(_states) {
                return _states.Remove(state);
            }
        }

        public bool Contains(String state) {
            lock(_states) {
                return _states.Contains(state);
            }
        }

        public override bool Equals(object obj) {
            lock(_states) {
                DeviceState other = obj as DeviceState;
                if(other == null) {
                    return false;
                }
                // Comparing the same instance returns true without checking the sets.
                if(this == other) {
                    return true;
                }
                return _states.SetEquals(other._states);
            }
        }

        public override int GetHashCode() {
            return _states.GetHashCode();
        }

        public string[] ToStrings() {
            lock(_states) {
                return _states.ToArray();
            }
        }

        /// <summary>
        /// Copies the names into a new, independent set, so later changes to either state leave the
        /// other untouched.
        /// </summary>
        public DeviceState Clone() {
            lock(_states) {
                return new DeviceState(_states.ToArray());
            }
        }
    }
}
