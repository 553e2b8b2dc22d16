/*
 * Mirrors a virtual reader's link state and its list of reader states into StatesManager, keyed by
 * the Parameters source type and id. Every change goes through updateStateInIntellect. Reader
 * states are taken without any active-state check and can be set whatever the link state is, but
 * they are published only while the link is LINK_SET.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version47 {
	internal class VirtualReader : BaseReader {
		#region fields

		/// <summary>
		/// Состояние всего интеллекта (или связи с родительским компонентом)
		/// </summary>
		private LinkState _linkState;
		/// <summary>
		/// Бинарное состояние считывателя
		/// </summary>
		private List<ReaderState> _readerStates = new List<ReaderState>();

		#endregion


		#region property

		internal override Int32? Number {
			get {
				var number = _parameters.GetParamAsInt32("_num_virtual_rdr");
				// Values below 1000 give null, so 999 gives null and 1000 gives 1000.
				return number < 1000? null: (int?) number;
			}
		}

		#endregion property

		#region constructor

		internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender, LinkState rootLinkState)
				: base(parameters, msgSender) {
			// If rootLinkState equals the field's default enum value, updateState returns early
			// and nothing is published at creation.
			updateState(rootLinkState);
		}

		#endregion constructor

		#region public methods

		internal override void UpdateState(LinkState newState) {
			updateState(newState);
		}
		internal override void ParentStateUpdated(LinkState newState) {
			updateState(newState);
		}
		/// <summary>
		/// Unlike Reader, there is no active-state gate. The caller's list is stored as it is, and
		/// order matters for the comparison.
		/// </summary>
		internal void UpdateState(List<ReaderState> readerStates) {
			if(_readerStates.SequenceEqual(readerStates)) {
				return;
			}
			_readerStates = readerStates;
			updateStateInIntellect();
		}

		#endregion public methods

		#region private methods

		private void updateState(LinkState newState) {
			if(newState == _linkState) { return; }
			_linkState = newState;
			updateStateInIntellect();
		}

		private void updateStateInIntellect() {
			string[] states;
			// Any state other than LINK_SET is published alone. LINK_SET with no reader states is
			// published as LINK_SET itself. Otherwise all the reader states are published as they
			// are.
			if(_linkState != LinkState.LINK_SET) {
				states = new[] { _linkState.ToString() };
			} else if(_readerStates.Count > 0) {
				states = Array.ConvertAll(_readerStates.ToArray(), tmp => tmp.ToString());
			} else {
				states = new[] { LinkState.LINK_SET.ToString() };
			}
			StatesManager.Inst.UpdateState(Parameters.SourceType, Parameters.SourceId, states);
		}

		#endregion private methods
	}
}
