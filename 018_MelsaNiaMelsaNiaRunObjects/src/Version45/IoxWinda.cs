/*
 * Tracks one child device's link state, reports each change to the shared StatesManager and passes
 * the state down to its virtual readers. Parent updates get through only when they are something
 * other than LINK_SET.
 */
using System.Collections.Generic;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    public class IoxWinda : BaseChild
    {
        private LinkState _linkState;
        internal LinkState LinkState => _linkState;

        internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();
        internal readonly Dictionary<string, IO16Input> IO16Inputs = new Dictionary<string, IO16Input>();

        public IoxWinda(Msg parameters, MessageSenderWrapper msgSender) : base(parameters, msgSender)
        {
        }

        internal override void UpdateState(LinkState newState)
        {
            // Returning early on an unchanged state means the state manager and the readers hear
            // about each change only once.
            if (newState == this._linkState)
                return;

            _linkState = newState;
            StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, _linkState.ToString());

            foreach (var virtual_device in VirtualReaders.Values)
            {
                // UPDATING is not passed down; while this device updates, its readers show UNKNOWN
                // instead.
                if (_linkState == LinkState.UPDATING)
                    virtual_device.UpdateState(LinkState.UNKNOWN);
                else
                    virtual_device.UpdateState(_linkState);
            }
            
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            if (newState != LinkState.LINK_SET)
            {
                UpdateState(newState);
            }
        }

        /// <summary>
        /// This never returns null: it is true only in LINK_SET and false in every other state.
        /// </summary>
        internal override bool? IsConnected()
        {
            return _linkState == LinkState.LINK_SET;
        }
    }
}
