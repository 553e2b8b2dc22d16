/*
 * Tracks one physical reader's link state, active state and list of reader states, and publishes a
 * combined state to StatesManager. A link-state change resets the active state to UNKNOWN. Reader
 * states are accepted only while the reader is ACTIVE. sendCurrentStateInIntellect decides what
 * gets published: the link state when the link is not set, the active state when the reader is not
 * active, and otherwise the reader states. The link state is set through UpdateState or
 * ParentStateUpdated, the active state through UpdateState(ActiveState), and the reader states
 * through UpdateReaderState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version47 {
	public class Reader : BaseReader {
		#region fields

		/// <summary>
		/// Состояние всего интеллекта (или связи с родительским компонентом)
		/// </summary>
		private LinkState _state; //not null
		/// <summary>
		/// Активность/восстановление
		/// </summary>
		private ActiveState _activeState = ActiveState.UNKNOWN; //not null
		/// <summary>
		/// Бинарное состояние считывателя
		/// </summary>
		private List<ReaderState> _readerStates = new List<ReaderState>(); //not null

		#endregion

		#region property

		/// <summary>
		/// Состояние Активен/Восстановление
		/// </summary>
		internal ActiveState Active { get { return _activeState; } }

		internal override Msg Parameters {
			get {
				return base.Parameters;
			}
			set {
				base.Parameters = value;
			}
		}

		#endregion property

		#region constructor

		/// <summary>
		/// Publishes the current link state to StatesManager as soon as the reader is created.
		/// </summary>
		public Reader(Msg msg, MessageSenderWrapper messageSender) : base(msg, messageSender) {
			StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
		}

		#endregion constructor

		#region public methods

		internal override void ParentStateUpdated(LinkState newState) {
			UpdateState(newState);
		}
		/// <summary>
		/// A repeated state is ignored. Any change resets the active state to UNKNOWN. Only
		/// LINK_LOST and UPDATING clear the reader states and publish at once. Other link states,
		/// such as LINK_SET, are not published here; they show up on the next active-state or
		/// reader-state update.
		/// </summary>
		internal override void UpdateState(LinkState newState) {
			if(_state == newState) {
				return;
			}
			_activeState = ActiveState.UNKNOWN;

			_state = newState;
			if(_state == LinkState.LINK_LOST || _state == LinkState.UPDATING) {
				_readerStates = new List<ReaderState>();
				StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
			}
		}
		internal void UpdateState(ActiveState newActiveState) {
			if(_activeState == newActiveState) {
				return;
			}
			_activeState = newActiveState;
			sendCurrentStateInIntellect();
		}
		/// <summary>
		/// The incoming list is changed in place. When _ignore_link_lost is 1, the first LINK_LOST
		/// is removed and LINK_SET is added at the end. The list itself is then stored, not a copy.
		/// SequenceEqual depends on order, so the same states in a different order count as a
		/// change.
		/// </summary>
		internal void UpdateReaderState(List<ReaderState> readerStates) {
			if(_activeState != ActiveState.ACTIVE) {
				return;
			}
			if(_parameters.GetParamAsInt32("_ignore_link_lost") == 1) {
				if(readerStates.Remove(ReaderState.LINK_LOST)) {
					readerStates.Add(ReaderState.LINK_SET);
				}
			}
			if(_readerStates.SequenceEqual(readerStates)) {
				return;
			}
			_readerStates = readerStates;
			sendCurrentStateInIntellect();
		}
		internal bool IsAlarmActive() {
			return _readerStates.Contains(ReaderState.ALARM);
		}
		internal bool IsDoorCrackedActive() {
			return _readerStates.Contains(ReaderState.DOOR_CRACKED);
		}

		/// <summary>
		/// A value that equals the local one is not sent. Only _FwVersion and _marker are also
		/// stored locally. Any other parameter keeps its old local value, so calling again with the
		/// same new value sends the update event again.
		/// </summary>
		internal override void UpdateParamInCore(string paramName, string paramValue) {
			if(_parameters.GetParam(paramName) == paramValue) {
				return;
			}
			//update in core
			var paramsDic = new Dictionary<string, object>();
			paramsDic.Add(paramName, paramValue);
			_messageSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(IntellectType, IntellectId, paramsDic));

			//update in module
			if(paramName == "_FwVersion" || paramName == "_marker") {
				_parameters.SetParam(paramName, paramValue);
			}
		}

		#endregion public methods

		#region private methods

		/// <summary>
		/// Отправляем состояние считывателя в интеллект
		/// </summary>
		private void sendCurrentStateInIntellect() {
			// When the link is not LINK_SET, or the reader is not ACTIVE, the reader states are
			// cleared and only that single state is published.
			if(_state != LinkState.LINK_SET) {
				_readerStates.Clear();
				_activeState = ActiveState.UNKNOWN;
				StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
				return;
			}
			if(_activeState != ActiveState.ACTIVE) {
				_readerStates.Clear();
				StatesManager.Inst.UpdateState(IntellectType, IntellectId, _activeState.ToString());
				return;
			}

			var readerStates = new List<ReaderState>(_readerStates);
			// LINK_SET is left out when other states exist, so [LINK_SET, ALARM] is published as
			// [ALARM] while [LINK_SET] alone stays. An empty list publishes nothing.
			if(_readerStates.Count > 1) {
				readerStates.RemoveAll(v => v == ReaderState.LINK_SET);
			}

			if(readerStates.Count > 0) {
				StatesManager.Inst.UpdateState(IntellectType, IntellectId, Array.ConvertAll(readerStates.ToArray(), tmp => tmp.ToString()));
			}
		}

		#endregion private methods
		
		/// <summary>
		/// Never returns null here. An empty list means no reader state is known yet, so it counts
		/// as not connected.
		/// </summary>
		internal override bool? IsConnected() {
			if(_readerStates.Count == 0) {
				return false;
			}
			if(_readerStates.Contains(ReaderState.LINK_LOST)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// A zero _output2 falls back to the _output number.
		/// </summary>
		internal int GetOutput2Number() {
			var output2 = Parameters.GetParamAsInt32("_output2");
			if(output2 == 0) {
				// for check door closed by hardware
				return Parameters.GetParamAsInt32("_output");
			}
			return output2;
		}

		/// <summary>
		/// Zero or negative values give 10, so -3 gives 10 and 5 gives 5.
		/// </summary>
		internal int GetMultiplyFactor() {
			var tmp = Parameters.GetParamAsInt32("_multiplyFactor");
			return tmp <= 0 ? 10 : tmp;
		}
	}
}
