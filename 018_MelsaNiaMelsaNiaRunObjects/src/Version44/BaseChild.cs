/*
 * Builds device child objects from a message's SourceType and defines IoxWinda, an IO16 interface
 * that tracks its link state. A state change goes to StatesManager first and then to each reader
 * in VirtualReaders, so attached readers follow the interface. Parent state changes are forwarded
 * to UpdateState, except LINK_SET.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    using System.Collections.Generic;

    public class BaseChildFactory
    {
        /// <summary>
        /// Maps four SourceType values to their child classes. Any other value is logged as a
        /// warning and gives null, which callers must handle.
        /// </summary>
        public BaseChild Create(DRAREREX.Misc.Msg parameters, MessageSenderWrapper messageSender)
        {
            switch (parameters.SourceType)
            {
                case "MELSANIA_INPUT":
                    return new Input(parameters, messageSender);
                case "MELSANIA_READER":
                    return new Reader(parameters, messageSender);
                case "MELSANIA_IO16":
                    return new IoxWinda(parameters, messageSender);
                case "MELSANIA_OUTPUT":
                    return new Output(parameters, messageSender);
            }

            Program.Log.WarnFormat("Unknown type: {0}", parameters.SourceType);

            return null;
        }
    }

    public class IoxWinda : BaseChild
    {
        private LinkState _linkState;
        internal LinkState LinkState
        {
            get { return _linkState; }
        }

        /// <summary>
        /// Readers attached to this interface; UpdateState passes each new link state to every one
        /// of them.
        /// </summary>
        internal readonly Dictionary<string, VirtualReader> VirtualReaders = new Dictionary<string, VirtualReader>();

        public IoxWinda(DRAREREX.Misc.Msg parameters, MessageSenderWrapper msgSender) : base(parameters, msgSender)
        {

        }

        internal override void UpdateState(LinkState newState)
        {
            // Repeated states are dropped, so StatesManager and the readers hear only real
            // changes. The field starts at LinkState's default value, so a first update with that
            // value sends nothing.
            if (newState == _linkState)
                return;

            _linkState = newState;
            StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, _linkState.ToString());

            // так же нужно переводить состояния на привязанные к интерфейсу
            // считыватели
            foreach (var reader in VirtualReaders.Values)
                reader.UpdateState(_linkState);
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            // если оживает родитель - не выставляем CONNECTED, т.к. мы не знаем
            // реального состояния контроллера
            if (newState != LinkState.LINK_SET) 
                UpdateState(newState);
        }
    }
}
