using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
	/// <summary>
	/// Base of every object of the line: its bus address, its states as last sent to the core (the
	/// alarm states among them kept until HANDLE_ALARMS), its analog display and its link.
	/// </summary>
	internal abstract class MelronorTreeBase : TreeBase
	{
		protected List<string> _currentStates = new List<string>();
		/// <summary>States that stay once raised, until the alarms are handled.</summary>
		protected readonly List<string> _alarmStates = new List<string>();
		protected PollState _pollState;
		private bool _displayShown = true;

		internal DisplayParams DisplayParams { get; private set; }

		/// <summary>True after a good poll, false once the link is lost, null before the first poll.</summary>
		internal bool? IsOnline { get; private set; }

		internal byte LogicAddress
		{
			get { return DrarerexParams.GetParamAsByte(Params.ADDRESS); }
		}

		internal MelronorTreeBase(string id, CreateChildDelegate creator)
			: base(id, creator)
		{
			DisplayParams = new DisplayParams();
		}

		internal MelronorTreeBase(Msg message)
			: base(message)
		{
			DisplayParams = new DisplayParams();
		}

		protected override void onInit(Msg message)
		{
			lock (this)
			{
				_currentStates = message.GetParam(Params.INITIAL_STATE)
					.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			}
			setUpdateInterval();
		}

		protected override void onSetParams(Msg oldParams)
		{
			if (DrarerexParams.GetParam(Params.IND_TIMEOUT) != oldParams.GetParam(Params.IND_TIMEOUT))
				setUpdateInterval();
		}

		/// <summary>ind_timeout is in seconds; 0 turns the analog display off.</summary>
		private void setUpdateInterval()
		{
			DisplayParams.UpdateInterval = DrarerexParams.GetParamAsInt32(Params.IND_TIMEOUT) * 1000;
			_displayShown = true;
		}

		/// <summary>HANDLE_ALARMS is taken here: PollableBase's onCommonMessage does not pass it on.</summary>
		protected override void onMessage(Msg message)
		{
			if (message.Action == "HANDLE_ALARMS")
				handleAlarms();
			else
				onCommonMessage(message);
		}

		protected virtual void onCommonMessage(Msg message) { }

		/// <summary>Drops every kept alarm state; one still on at the line comes back with the next poll.</summary>
		protected virtual void handleAlarms()
		{
			lock (this)
			{
				if (_currentStates.RemoveAll(s => _alarmStates.Contains(s)) == 0)
					return;
				sendCurrentStates();
			}
			sendMessage(Events.ALARMS_HANDLED, "");
		}

		/// <summary>
		/// Takes the polled states, keeping the alarm states already raised, and sends them when
		/// they differ from the last ones; then the analog display where it changed or its period
		/// is over.
		/// </summary>
		protected virtual void compareAndSendNewStates(List<string> newStates)
		{
			lock (this)
			{
				var states = newStates.Distinct().ToList();
				states.AddRange(_currentStates.Where(s => _alarmStates.Contains(s) && !states.Contains(s)));
				if (states.Count != _currentStates.Count || states.Except(_currentStates).Any())
				{
					_currentStates = states;
					sendCurrentStates();
				}
			}
			// With no period (ind_timeout 0) the display is sent once, hidden, and then left alone.
			if (DisplayParams.UpdateInterval > 0 ? DisplayParams.HasChanges || DisplayParams.IsExpired : _displayShown)
			{
				_displayShown = DisplayParams.UpdateInterval > 0;
				DisplayParams.GetUpdateMessages(CoreType, CoreId).ForEach(SendMessage);
			}
		}

		protected void sendCurrentStates()
		{
			SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _currentStates.ToArray()));
		}

		protected void sendMessage(string action, string param0)
		{
			var message = new Msg(CoreType, CoreId, action);
			if (!string.IsNullOrEmpty(param0))
				message.SetParam(Msg.PARAM0, param0);
			SendMessage(message);
		}

		internal void SendSysMessage(string text)
		{
			sendMessage(Events.SYSTEM_MESSAGE, text);
		}

		protected virtual void onLinkChanged(bool isLink) { }

		/// <summary>
		/// A device answered (true) or not (false): on a change the poll starts over with the type
		/// check, LINK_OK / LINK_LOST is sent, a lost device and its children show OFFLINE.
		/// </summary>
		protected void doLinkRoutine(bool isLink)
		{
			_pollState = isLink ? PollState.Normal : PollState.Unknown;
			if (IsOnline == isLink)
				return;
			IsOnline = isLink;
			onLinkChanged(isLink);
			sendMessage(isLink ? Events.LINK_OK : Events.LINK_LOST, "");
			if (!isLink)
			{
				setOffline();
				FindAllChildren<MelronorTreeBase>(true).ForEach(c => c.setOffline());
			}
		}

		private void setOffline()
		{
			lock (this)
			{
				_currentStates = new List<string> { States.OFFLINE };
				sendCurrentStates();
			}
		}

		/// <summary>The line can't be used: the device counts as lost.</summary>
		internal void SetOfflineState(bool isOffline)
		{
			doLinkRoutine(!isOffline);
		}
	}
}
