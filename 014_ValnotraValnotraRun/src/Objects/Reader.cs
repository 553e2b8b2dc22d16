/*
 * Represents one reader whose side comes from the _side parameter. UpdateState stores the link
 * state and tamper flag and reports them only on a change. An access point sets the link state
 * while passing the reader's tamper value back unchanged.
 */
using System;
using DRAREREX.Misc;
using SharpHandlers;
using System.Collections.Generic;
using JaldeRen;

namespace Valnotra.ValnotraRun.Objects
{
    class Reader : BaseObject
    {
        internal Reader(Msg parameters, IMessageSender eventSender)
            : base(parameters, eventSender)
        {
            UpdateState(ReaderState.UNKNOWN, false);
        }

        internal uint Side { get { return Convert.ToUInt32(Parameters.GetParam("_side")); } }

        internal ReaderState State { get; private set; }

        internal bool Tamper { get; private set; }

        internal void UpdateState(ReaderState newState, bool newTamper)
        {
            if (State == newState && Tamper == newTamper)
            {
                return;
            }

            State = newState;
            Tamper = newTamper;
            // The state comes first, then TAMPER if it is set, e.g. [LINK_LOST, TAMPER].
            List<string> states = new List<string>();
            states.Add(State.ToString());
            if (Tamper)
            {
                states.Add("TAMPER");
            }

            sendEvent(CoreMessageHelper.GetSetStateMessage(IntellectType, IntellectId, states.ToArray()));
        }
    }
}
