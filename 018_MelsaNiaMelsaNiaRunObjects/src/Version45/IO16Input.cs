/*
 * A child device type that accepts its own and its parent's link-state updates and ignores them.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    public class IO16Input : BaseChild
    {
        public IO16Input(Msg msg, MessageSenderWrapper messageSender) : base(msg, messageSender)
        {
        }

        internal override void UpdateState(LinkState newLinkState)
        {

        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            
        }
    }
}
