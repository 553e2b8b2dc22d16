/*
 * Tracks a physical reader in layers: the controller link state, an active state, and the reader's
 * own state list, and publishes the result to StatesManager. A link change resets the active state
 * to UNKNOWN; on LINK_LOST or UPDATING it also clears the list and publishes the link state at
 * once. Changes to the active state or the list are published through sendCurrentStateInIntellect,
 * which reports the first layer that is not healthy. Reader lists are accepted only while the
 * reader is ACTIVE.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects;
using System.Collections.Generic;
using System.Linq;

namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
    public class Reader : BaseReader
    {
        private LinkState _state;
        private ActiveState _activeState = ActiveState.UNKNOWN;
        private List<ReaderState> _readerStates = new List<ReaderState>();

        public Reader(Msg msg, MessageSenderWrapper messageSender) : base(msg, messageSender)
        {
            // _state still holds its default enum value here, so that default is the first state
            // published.
            StatesManager.Inst.UpdateState(IntellectType, IntellectId, new string[] {
                _state.ToString()
            });
        }

        internal ActiveState Active
        {
            get
            {
                return _activeState;
            }
        }

        internal override Msg Parameters
        {
            get
            {
                return base.Parameters;
            }
            set
            {
                base.Parameters = value;
            }
        }
        
        internal override void ParentStateUpdated(LinkState newState)
        {
            UpdateState(newState);
        }

        /// <summary>
        /// Other link changes, such as to LINK_SET, publish nothing here; because the active state
        /// is reset and reader lists are ignored until ACTIVE, only a later
        /// UpdateState(ActiveState) call publishes again.
        /// </summary>
        internal override void UpdateState(LinkState newState)
        {
            if (_state == newState) return;
            _activeState = ActiveState.UNKNOWN;
            _state = newState;
            if (_state == LinkState.LINK_LOST || _state == LinkState.UPDATING)
            {
                _readerStates = new List<ReaderState>();
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, new string[] {
                    _state.ToString()
                });
            }
        }

        internal void UpdateState(ActiveState newActiveState)
        {
            if (_activeState == newActiveState) return;
            _activeState = newActiveState;
            sendCurrentStateInIntellect();
        }

        internal void UpdateReaderState(List<ReaderState> readerStates)
        {
            if (_activeState != ActiveState.ACTIVE) return;
            // With _ignore_link_lost set to 1, one LINK_LOST entry is replaced by LINK_SET at the
            // end, so [LINK_LOST, X] becomes [X, LINK_SET]; the caller's list is changed in place.
            if (_parameters.GetParamAsInt32("_ignore_link_lost") == 1 &&
                readerStates.Remove(ReaderState.LINK_LOST))
            {
                readerStates.Add(ReaderState.LINK_SET);
            }
            // The comparison is order-sensitive, so the same states in a different order count as
            // a change and are published.
            if (_readerStates.SequenceEqual(readerStates)) return;
            _readerStates = readerStates;
            sendCurrentStateInIntellect();
        }

        /// <summary>
        /// True unless the reader list holds LINK_LOST, so an empty list counts as connected.
        /// </summary>
        internal override bool? IsConnected()
        {
            return !_readerStates.Contains(ReaderState.LINK_LOST);
        }

        private void sendCurrentStateInIntellect()
        {
            // Если либо нет связи с контроллером, либо с ридером, то отправляем сообщение в интеллект и прерываем работу метода
            if (_state != LinkState.LINK_SET)
            {
                _readerStates.Clear();
                _activeState = ActiveState.UNKNOWN;
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, new string[] {
                    _state.ToString()
                });
                return;
            } 
            else if (_activeState != ActiveState.ACTIVE)
            {
                _readerStates.Clear();
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, new string[] {
                    _activeState.ToString()
                });
                return;
            }

            List<ReaderState> list;
            // A single state is published as is, even LINK_SET. With several states, LINK_SET
            // entries are dropped, so [LINK_SET, X] publishes [X], and a list made only of
            // LINK_SET entries publishes nothing.
            if (_readerStates.Count == 1)
            {
                list = _readerStates;
            }
            else
            {
                list = _readerStates.FindAll((ReaderState v) => v != ReaderState.LINK_SET);
            }
            if (list.Count > 0)
            {
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, System.Array.ConvertAll<ReaderState, string>(list.ToArray(), (ReaderState tmp) => tmp.ToString()));
            }
        }
    }
}
