/*
 * Defines a child object built through BaseChild that reacts neither to its own nor to its
 * parent's link-state changes.
 */
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public class IO16Input : BaseChild
    {
        public IO16Input(DRAREREX.Misc.Msg msg, MessageSenderWrapper messageSender) : base(msg, messageSender)
        { }

        /// <summary>
        /// Empty, so a state update has no effect here.
        /// </summary>
        internal override void UpdateState(LinkState newLinkState)
        {
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
        }
    }
}
