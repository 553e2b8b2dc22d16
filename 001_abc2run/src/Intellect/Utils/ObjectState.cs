/*
 * Holds a set of state flags together with the time it was created. Every access to the set locks
 * on the set itself, and equality and hashing compare only the flags, never Timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace abc_2_run.Intellect.Utils
{
    class ObjectState
    {
        private HashSet<String> _states;
        internal readonly Int64 Timestamp;

        public ObjectState(params String[] args)
        {
            // Local-clock ticks at construction; Clone takes a fresh timestamp rather than copying
            // this one.
            Timestamp = DateTime.Now.Ticks;
            // Duplicate arguments collapse into one flag, since the set keeps each string once.
            _states = new HashSet<string>(args);
        }

        internal Boolean IsEmpty { get { lock (_states) return _states.Count == 0; } }
        internal Int32 Count { get { lock (_states) return _states.Count; } }

        public void Add(params String[] state)
        {
            lock (_states)
            {
                foreach (var value in state)
                    _states.Add(value);
            }
        }

        public void Remove(params String[] states)
        {
            lock (_states)
            {
                foreach (var value in states)
                    _states.Remove(value);
            }
        }

        public Boolean Contains(String state)
        {
            lock (_states)
                return _states.Contains(state);
        }

        public override bool Equals(Object obj)
        {
            ObjectState objState = obj as ObjectState;
            if (objState == null)
                return false;
            // == is not overloaded in this class, so this is a reference check.
            if (this == objState)
                return true;

            // The other set is read through a snapshot taken under its own lock.
            String[] other = objState.ToArray();
            // Only this set's lock is held while comparing, because the other lock was released
            // after the snapshot. Two threads comparing in opposite directions therefore cannot
            // block each other.
            lock (_states)
                return _states.SetEquals(other);
        }

        public String[] ToArray()
        {
            lock (_states)
                return _states.ToArray();
        }

        public override String ToString()
        {
            return string.Join(" | ", ToArray());
        }

        public ObjectState Clone()
        {
            lock (_states)
                return new ObjectState(_states.ToArray());
        }

        /// <summary>
        /// The hash is based on the set's contents and ignores order, so two equal states have
        /// the same hash.
        /// </summary>
        public override Int32 GetHashCode()
        {
            if (_states == null)
                return 0;
            
            // XOR of the member hashes, in which a null member contributes 0, so {"A"} and {"A",
            // null} hash alike.
            lock (_states)
                return _states.Aggregate(0, (hash, value) => hash ^ (value == null ? 0 : value.GetHashCode()));
        }
    }
}
