/*
 * Tracks a reader's link state, its activity and its list of reader states, and reports one
 * combined state to StatesManager. Link changes, from the reader itself or its parent, reset the
 * activity to UNKNOWN; activity and reader-state changes go through sendCurrentStateInIntellect.
 * That method reports the link state unless it is LINK_SET, then the activity unless it is ACTIVE,
 * and otherwise the reader states. Reader states are accepted only while ACTIVE, so
 * UpdateState(ActiveState.ACTIVE) must come before UpdateReaderState has any effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public class Reader : BaseReader
    {
        private LinkState _state;
	    private ActiveState _activeState = ActiveState.UNKNOWN;
        private List<ReaderState> _readerStates = new List<ReaderState>();

        public Reader(DRAREREX.Misc.Msg msg, MessageSenderWrapper messageSender)
			: base(msg, messageSender)
		{
			// _state still holds its default enum value here, so the first report is that value's
			// name.
			StatesManager.Inst.UpdateState(this.IntellectType, this.IntellectId, this._state.ToString());
		}

	    internal ActiveState Active
	    {
		    get { return this._activeState; }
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
			this.UpdateState(newState);
		}

		internal override void UpdateState(LinkState newState)
		{
			if (this._state == newState)
			{
				return;
			}

			// Any link change voids the activity, which must be reported again before reader
			// states are accepted.
			this._activeState = ActiveState.UNKNOWN;

			this._state = newState;

			// Only LINK_LOST and UPDATING are reported at once, dropping the reader states;
			// LINK_SET is reported on the next activity or reader-state change.
			if (this._state == LinkState.LINK_LOST
				|| this._state == LinkState.UPDATING)
			{
				this._readerStates = new List<ReaderState>();

				StatesManager.Inst.UpdateState(IntellectType, IntellectId, this._state.ToString());
			}
		}

	    internal void UpdateState(ActiveState newActiveState)
	    {
		    if (this._activeState == newActiveState)
		    {
			    return;
		    }
		    this._activeState = newActiveState;

		    this.sendCurrentStateInIntellect();
	    }

	    internal void UpdateReaderState(List<ReaderState> readerStates)
		{
			if (this._activeState != ActiveState.ACTIVE)
			{
				return;
			}

			// With _ignore_link_lost set to 1, the first LINK_LOST entry is swapped for a LINK_SET
			// appended at the end, so [ALARM, LINK_LOST] becomes [ALARM, LINK_SET]; the caller's
			// list itself is changed.
			if (this._parameters.GetParamAsInt32("_ignore_link_lost") == 1
				&& readerStates.Remove(ReaderState.LINK_LOST))
			{
				readerStates.Add(ReaderState.LINK_SET);
			}

			// Order matters: the same states in another order count as a change and are reported
			// again.
			if (this._readerStates.SequenceEqual(readerStates))
			{
				return;
			}

			this._readerStates = readerStates;
			this.sendCurrentStateInIntellect();
		}

		internal bool IsAlarmActive()
		{
			return this._readerStates.Contains(ReaderState.ALARM);
		}

		internal bool IsDoorCrackedActive()
		{
			return this._readerStates.Contains(ReaderState.DOOR_CRACKED);
		}

		internal override void UpdateParamInCore(string paramName, string paramValue)
		{
			// Sends to the core only when the value differs from the cached one; only _FwVersion
			// and _marker are then cached, so other names are sent again on each call.
			if (this._parameters.GetParam(paramName) == paramValue)
			{
				return;
			}

			Dictionary<string, object> paramPack = new Dictionary<string, object>();
			paramPack.Add(paramName, paramValue);
            _messageSender.SendEvent(JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(this.IntellectType, this.IntellectId, paramPack));

			if (paramName == "_FwVersion" ||
					paramName == "_marker")
			{
				this._parameters.SetParam(paramName, paramValue);
			}
		}

        private void sendCurrentStateInIntellect()
        {
            if (this._state != LinkState.LINK_SET)
            {
                this._readerStates.Clear();
                this._activeState = ActiveState.UNKNOWN;
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, this._state.ToString());
                return;
            }

            if (this._activeState != ActiveState.ACTIVE)
            {
                this._readerStates.Clear();
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, this._activeState.ToString());
                return;
            }

            var readerStates = new List<ReaderState>(this._readerStates);
            // LINK_SET is dropped only when other states accompany it, so [LINK_SET, ALARM]
            // reports ALARM and [LINK_SET] stays; an empty list reports nothing.
            if (this._readerStates.Count > 1)
            {
                readerStates.RemoveAll(v => v == ReaderState.LINK_SET);
            }
            if (readerStates.Count > 0)
	            {
		            StatesManager.Inst.UpdateState(IntellectType, IntellectId,
			            Array.ConvertAll(readerStates.ToArray(), tmp => tmp.ToString()));
	            }
        }

        /// <summary>
        /// Gives false before any reader state arrives or while LINK_LOST is among them; it never
        /// returns null.
        /// </summary>
        internal override bool? IsConnected()
        {
            if (this._readerStates.Count == 0)
            {
                return false;
            }
            if (this._readerStates.Contains(ReaderState.LINK_LOST))
            {
                return false;
            }
            return true;
        }

        internal int GetOutput2Number()
        {
            var n = this.Parameters.GetParamAsInt32("_output2");

            // Falls back to _output when _output2 reads as 0, e.g. _output2 = 0 and _output = 3
            // give 3.
            if (n == 0)
            {
                return this.Parameters.GetParamAsInt32("_output");
            }

            return n;
        }

        internal int GetMultiplyFactor()
        {
	        var n = this.Parameters.GetParamAsInt32("_multiplyFactor");
            // Values of zero or below become 10, e.g. -2 gives 10 and 4 gives 4.
            if (n <= 0)
            {
                return 10;
            }

            return n;
        }
    }
}
