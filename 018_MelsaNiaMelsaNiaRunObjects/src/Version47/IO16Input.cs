/*
 * A child whose two link-state callbacks have empty bodies, so state changes passed to it have no
 * effect.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public class IO16Input : BaseChild
    {
        public IO16Input(Msg msg, MessageSenderWrapper messageSender)
            : base(msg, messageSender)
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
