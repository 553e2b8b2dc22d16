using System.Collections.Generic;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects.Version35;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    /// <summary>
    /// Интерфейс для работы с платой расширения входов-выходов Винда. Это считыватель с поддержкой проверок RFID и карт Mifare, 
    /// клавиатурой, и (2 входа + 1 выход), каждый из них записан, как информация по данному виртуальному считывателю
    /// </summary>
    public class IoxWinda : BaseChild
    {
        LinkState _linkState;
        internal LinkState LinkState { get { return _linkState; } }
        /// <summary>
        /// Each virtual reader receives every link state change of this board.
        /// </summary>
        internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();


        public IoxWinda(Msg parameters, MessageSenderWrapper msgSender) : base(parameters, msgSender)
        {
        }

        /// <summary>
        /// Reports this board's own state first, then passes the same link state to each virtual
        /// reader.
        /// </summary>
        internal override void UpdateState(LinkState newState)
        {
            if (newState == _linkState)
                return;

            _linkState = newState;

            StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, _linkState.ToString());
            
            foreach (var vRdr in VirtualReaders.Values)
                vRdr.UpdateState(_linkState);
        }

        /// <summary>
        /// Only losing the parent link passes down. A parent returning to LINK_SET leaves this
        /// board's state until its own UpdateState is called.
        /// </summary>
        internal override void ParentStateUpdated(LinkState newState)
        {
            if (newState != LinkState.LINK_SET)
                UpdateState(newState);
        }
    }
}
