// Version46 has no IoxWinda of its own though its BaseChildFactory creates one: Version47's, in this namespace.
using System.Collections.Generic;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public class IoxWinda : BaseChild
    {
        private LinkState _linkState;


        internal LinkState LinkState
        {
            get
            {
                return _linkState;
            }
        }

        internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();
        internal readonly Dictionary<string, IO16Input> IO16Inputs = new Dictionary<string, IO16Input>();

        public IoxWinda(Msg parameters, MessageSenderWrapper msgSender)
            : base(parameters, msgSender)
        {
        }

        /// <summary>
        /// Duplicate states are ignored, so nothing is logged or passed on twice. While updating,
        /// virtual readers report UNKNOWN instead.
        /// </summary>
        internal override void UpdateState(LinkState newState)
        {
            if (newState == _linkState)
                return;
            _linkState = newState;

            StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, _linkState.ToString());
            foreach (var vr in VirtualReaders.Values)
            {
                if (_linkState == LinkState.UPDATING)
                    vr.UpdateState(LinkState.UNKNOWN);
                else
                    vr.UpdateState(_linkState);
            }
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            // A parent going to LINK_SET does not lift this device. It stays down until its own
            // link is set.
            if (newState != LinkState.LINK_SET)
            {
                UpdateState(newState);
            }
        }

        internal override bool? IsConnected()
        {
            return _linkState == LinkState.LINK_SET;
        }
    }
}
