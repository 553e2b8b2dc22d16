/*
 * Tracks one reader's state and reports it to StatesManager. The parent link state takes priority:
 * any change resets the active state, and only LINK_LOST or UPDATING are published at once. Under
 * LINK_SET the active state is published, and the reader's own states are reported only while it
 * is ACTIVE.
 */
using System.Collections.Generic;
using System.Linq;
using MelsaNia.MelsaNiaRun.Objects.Version34.StateHolder;
using DRAREREX.Misc;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
   public class Reader : BaseReader
   {
      private LinkState _state;
      private ActiveState _activeState = ActiveState.UNKNOWN;
      private List<ReaderState> _readerStates = new List<ReaderState>();

      public Reader(Msg msg, MessageSenderWrapper messageSender)
         : base(msg, messageSender)
      {
         StatesManager.Inst.UpdateState(IntellectType, IntellectId, _state.ToString());
      }

      internal ActiveState Active
      {
         get { return _activeState; }
      }

      internal override Msg Parameters
      {
         set => base.Parameters = value;
         get => base.Parameters;
      }

      internal override void ParentStateUpdated(LinkState newState)
      {
         UpdateState(newState);
      }

      /// <summary>
      /// Обновление состояние объекта по изменению состояния носителя или родителя
      /// </summary>
      /// <param name="newState"></param>
      internal override void UpdateState(LinkState newState)
      {
         // Any link change resets the active state to UNKNOWN, so it must be set again before
         // reader states are accepted.
         if (_state == newState)
            return;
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
         sendCurrentStateInIntellect();
      }

      internal void UpdateReaderState(List<ReaderState> readerStates)
      {
         if (_activeState != ActiveState.ACTIVE)
            return;

         // With _ignore_link_lost set to 1, one LINK_LOST is swapped for LINK_SET, and this
         // changes the caller's list.
         if (this._parameters.GetParamAsInt32("_ignore_link_lost") == 1 && readerStates.Remove(ReaderState.LINK_LOST))
         {
            readerStates.Add(ReaderState.LINK_SET);
         }

         // SequenceEqual is order-sensitive, so the same states arriving in a new order are
         // published again.
         if (_readerStates.SequenceEqual(readerStates))
            return;
         _readerStates = readerStates;
         sendCurrentStateInIntellect();
      }

      internal override bool? IsConnected()
      {
         // An empty state list counts as connected.
         return !_readerStates.Contains(ReaderState.LINK_LOST);
      }

      private void sendCurrentStateInIntellect()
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
         var updateArray = new List<ReaderState>(_readerStates);
         // LINK_SET is dropped only when other states are present: [LINK_SET, X] sends X, while
         // [LINK_SET] alone is sent as it is.
         if (_readerStates.Count > 1)
            updateArray.RemoveAll(v => v == ReaderState.LINK_SET);
         if (updateArray.Count > 0)
            StatesManager.Inst.UpdateState(IntellectType, IntellectId, updateArray.ToArray().Select(tmp => tmp.ToString()).ToArray());
      }
   }
}
