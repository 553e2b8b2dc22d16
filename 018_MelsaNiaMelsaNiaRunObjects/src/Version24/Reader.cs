/*
 * Tracks a reader's link state, active state and list of reported reader states, and decides which
 * to publish to StatesManager. A link change resets the active state to UNKNOWN. One routine
 * publishes the link state unless it is LINK_SET, else the active state unless it is ACTIVE, else
 * the reader states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version24
{
	public class Reader : BaseReader
	{
		private LinkState _state;

		private ActiveState _activeState = ActiveState.UNKNOWN;

		private List<ReaderState> _readerStates = new List<ReaderState>();

		public Reader(Msg msg, MessageSenderWrapper messageSender) : base(msg, messageSender)
		{
			// _state still holds the enum's default here, and that default is what gets published.
			StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
		}

		internal ActiveState Active => _activeState;

		internal override Msg Parameters
		{
			get { return base.Parameters; }
			set { base.Parameters = value; }
		}

		internal override void ParentStateUpdated(LinkState newState)
		{
			UpdateState(newState);
		}

		internal override void UpdateState(LinkState newState)
		{
			if (_state == newState) return;
			_activeState = ActiveState.UNKNOWN;
			_state = newState;
			// Only LINK_LOST and UPDATING are published at once. LINK_SET waits for an
			// active-state or reader-state update to trigger publishing.
			if (_state == LinkState.LINK_LOST || _state == LinkState.UPDATING)
			{
				_readerStates = new List<ReaderState>();
				StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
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
			if (_activeState != ActiveState.ACTIVE) return; // ignore reader state if it is inactive
			if (_parameters.GetParamAsInt32("_ignore_link_lost") == 1)
			{
				// With _ignore_link_lost at 1, the first LINK_LOST in the caller's list becomes
				// LINK_SET. The list is changed in place and then kept.
				if (readerStates.Remove(ReaderState.LINK_LOST))
					readerStates.Add(ReaderState.LINK_SET);
			}
			// SequenceEqual is order-sensitive, so the same states in another order count as a
			// change.
			if (_readerStates.SequenceEqual(readerStates)) return;
			_readerStates = readerStates;
			sendCurrentStateInIntellect();
		}

		internal override bool? IsConnected()
		{
			return _state != LinkState.LINK_LOST && !_readerStates.Contains(ReaderState.LINK_LOST);
		}

		private void sendCurrentStateInIntellect()
		{
			if (_state != LinkState.LINK_SET)
			{
				_readerStates.Clear();
				_activeState = ActiveState.UNKNOWN;
				StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
			}
			else if (_activeState != ActiveState.ACTIVE)
			{
				_readerStates.Clear();
				StatesManager.Inst.UpdateState(IntellectType, IntellectId, _activeState.ToString());
			}
			else
			{
				// A single state is shown as is, even LINK_SET. With more, LINK_SET is dropped, so
				// [LINK_SET, RELAY_UNLOCK] publishes only RELAY_UNLOCK. If nothing remains,
				// nothing is sent.
				var readerStates = _readerStates.Count == 1 ? _readerStates : _readerStates.FindAll(v => v != ReaderState.LINK_SET);
				if (readerStates.Count > 0)
					StatesManager.Inst.UpdateState(IntellectType, IntellectId, Array.ConvertAll(readerStates.ToArray(), tmp => tmp.ToString()));
			}
		}
	}
}
