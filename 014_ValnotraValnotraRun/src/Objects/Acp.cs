/*
 * Holds one access point's state flags and its readers, and turns each change into a set-state
 * event. UpdateState compares the four values with the stored ones and stores and reports them
 * only on a change. It then pushes a derived link state down to every child reader, and each
 * reader's own UpdateState also reports only changes.
 */
using DRAREREX.Misc;
using SharpHandlers;
using System.Collections.Generic;
using JaldeRen;

namespace Valnotra.ValnotraRun.Objects
{
    class Acp : BaseObject
    {
        internal Acp(Msg parameters, IMessageSender eventSender)
            : base(parameters, eventSender)
        {
            // Children must exist before the UpdateState call below, because if that call finds a
            // change it walks this list.
            Children = new List<Reader>();
            // All flags start false, so this sends an event only when UNKNOWN differs from the
            // enum's default value.
            UpdateState(AcpState.UNKNOWN, false, false, false);
        }

        internal List<Reader> Children { get; private set; }

        internal AcpState State { get; private set; }

        internal bool Burglary { get; private set; }

        internal bool Open { get; private set; }

        internal bool Endurance { get; private set; }

        internal string ZoneSide0Id { get { return Parameters.GetParam("_zone_side0"); } }

        internal string ZoneSide1Id { get { return Parameters.GetParam("_zone_side1"); } }

        public override string ToString()
        {
            return string.Format("{0} {1} Location: {2}", IntellectType, IntellectId, Location);
        }

        internal void UpdateState(AcpState newAcpState, bool burglary, bool open, bool endurance)
        {
            if (State == newAcpState  && Burglary == burglary && Open == open && Endurance == endurance)
            {
                return;
            }

            State = newAcpState;
            Burglary = burglary;
            Open = open;
            Endurance = endurance;
            // The state always comes first and the flags follow in a fixed order, e.g. LINK_LOST
            // with open set gives [LINK_LOST, OPEN].
            List<string> states = new List<string> { State.ToString() };
            if (Burglary)
            {
                states.Add("BURGLARY");
            }
            if (Open)
            {
                states.Add("OPEN");
            }
            if (Endurance)
            {
                states.Add("ENDURANCE");
            }

            sendEvent(CoreMessageHelper.GetSetStateMessage(IntellectType, IntellectId, states.ToArray()));

            // Readers see only the link: LINK_LOST and UNKNOWN map across, any other state becomes
            // LINK_SET, and each reader keeps its own tamper flag.
            var readerState = State == AcpState.LINK_LOST
                                           ? ReaderState.LINK_LOST
                                           : State == AcpState.UNKNOWN ? ReaderState.UNKNOWN : ReaderState.LINK_SET;
            Children.ForEach(reader =>
                {
                    reader.UpdateState(readerState, reader.Tamper);
                });
        }
    }
}
