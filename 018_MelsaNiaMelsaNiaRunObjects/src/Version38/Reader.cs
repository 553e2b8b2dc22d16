/*
 * Tracks a reader's link state, active state and reported reader states, and publishes one
 * combined state to StatesManager. A link change resets the active state, and on LINK_LOST or
 * UPDATING it also drops the reader states. Active-state and reader-state changes publish through
 * SendCurrentStateInIntellect, where link state outranks active state, which in turn outranks
 * reader states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	public class Reader : BaseReader
	{
		private LinkState _state;
		private ActiveState _activeState = ActiveState.UNKNOWN;
		private List<ReaderState> _readerStates = new List<ReaderState>();

		public Reader(Msg msg, MessageSenderWrapper messageSender) : base(msg, messageSender)
		{
			// _state still holds its default LinkState here, and that default is what gets
			// published.
			StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
		}

		internal ActiveState Active => _activeState;

		internal override Msg Parameters
		{
			get { return base.Parameters; }
			set
			{
				base.Parameters = value;
			}
		}

		internal override void ParentStateUpdated(LinkState newState)
		{
			UpdateState(newState);
		}

		internal override void UpdateState(LinkState newState)
		{
			if (_state == newState) return;
			// Any link change voids the active state until a new one arrives. Link states other
			// than the two below are not published here.
			_activeState = ActiveState.UNKNOWN;
			_state = newState;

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
			SendCurrentStateInIntellect();
		}

		internal void UpdateReaderState(List<ReaderState> readerStates)
		{
			if (_activeState != ActiveState.ACTIVE) return;

			// With _ignore_link_lost at 1, the first LINK_LOST becomes a LINK_SET added at the
			// end, so [LINK_LOST, ALARM] turns into [ALARM, LINK_SET]. The caller's list is
			// changed in place and kept.
			if (_parameters.GetParamAsInt32("_ignore_link_lost") == 1 && readerStates.Remove(ReaderState.LINK_LOST))
			{
				readerStates.Add(ReaderState.LINK_SET);
			}

			if (_readerStates.SequenceEqual(readerStates)) return;

			_readerStates = readerStates;

			SendCurrentStateInIntellect();
		}

		internal bool IsAlarmActive()
		{
			return _readerStates.Contains(ReaderState.ALARM);
		}

		internal bool IsDoorCrackedActive()
		{
			return _readerStates.Contains(ReaderState.DOOR_CRACKED);
		}

		private void SendCurrentStateInIntellect()
		{
			if (_state != LinkState.LINK_SET)
			{
				_readerStates.Clear();
				_activeState = ActiveState.UNKNOWN;
				StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
				return;
			}

			if (_activeState != ActiveState.ACTIVE)
			{
				_readerStates.Clear();
				StatesManager.Inst.UpdateState(IntellectType, IntellectId, _activeState.ToString());
				return;
			}

			
			// Working on a copy keeps LINK_SET in the stored list. For example, [LINK_SET, ALARM]
			// publishes only ALARM, while a lone [LINK_SET] publishes LINK_SET.
			var tmp = new List<ReaderState>(_readerStates);
			if (_readerStates.Count > 1)
			{
				tmp.RemoveAll(v => v == ReaderState.LINK_SET);
			}

			if (tmp.Count > 0)
			{
				StatesManager.Inst.UpdateState(IntellectType, IntellectId, Array.ConvertAll(tmp.ToArray(), state => state.ToString()));
			}
		}
	}
}
