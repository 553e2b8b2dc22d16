/*
 * Event arguments that carry object states keyed by integer, with an object-type tag and a version
 * flag, all fixed at construction.
 */
using System;
using System.Collections.Generic;

namespace QuadeDor.Transport
{
    internal class StatesEventArgs : EventArgs
    {
        internal readonly bool IsV5;
        internal readonly StateObjectTypes StateObjType;
        internal readonly IReadOnlyDictionary<int, List<string>> ObjectsStates;

        public StatesEventArgs(StateObjectTypes stateObjType, Dictionary<int, List<string>> objectsStates, bool isV5)
        {
            IsV5 = isV5;
            StateObjType = stateObjType;
            // The caller's dictionary is stored by reference, not copied, so later changes to it
            // show through ObjectsStates.
            ObjectsStates = objectsStates;
        }
    }
}
