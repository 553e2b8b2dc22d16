/*
 * Tracks the link state of an I/O child and pushes each change to the shared StatesManager and to
 * every virtual reader it holds. Changes from the parent are passed on only when the parent leaves
 * LINK_SET.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Packets.Crc;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
    public class IoxWinda : BaseChild
    {
        LinkState _linkState;

        internal LinkState LinkState
        {
            get
            {
                return _linkState;
            }
        }

        internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();

        public IoxWinda(Msg parameters, MessageSenderWrapper msgSender)
            : base(parameters, msgSender)
        { }

        internal override void UpdateState(LinkState newState)
        {
            // A repeated state returns early, so neither the manager nor the readers see duplicate
            // updates.
            if (newState == _linkState)
                return;

            _linkState = newState;
            StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, new[] { _linkState.ToString() });

            // дочки обновляем
            foreach (var reader in this.VirtualReaders.Values)
            {
                ((BaseChild)reader).UpdateState(this._linkState);
            }
        }

        /// <summary>
        /// A parent returning to LINK_SET is ignored here, so this node's own state only changes
        /// through its own link updates.
        /// </summary>
        internal override void ParentStateUpdated(LinkState newState)
        {
            // Если родитель отвалился, только тогда отрабатываем.
            if (newState != LinkState.LINK_SET)
                UpdateState(newState);
        }
    }
}
