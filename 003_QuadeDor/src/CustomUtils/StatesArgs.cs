/*
 * Carries a states string and any number of new state names as event data; both are set only by
 * the constructor.
 */
using System;
using System.Collections.Generic;

namespace CustomUtils
{
    class StatesArgs : EventArgs
    {
        internal string States { get; private set; }
        internal IEnumerable<string> NewStates { get; private set; }

        internal StatesArgs(string states, params string[] newStates)
        {
            this.States = states;
            this.NewStates = newStates;
        }
    }
}
