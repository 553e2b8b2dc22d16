/*
 * Represents a group. It mirrors the group states the panel reports, sends an event for each newly
 * appearing mapped state, optionally remembers a vanished alarm as WAS_ALARM, and turns operator
 * actions into control packets queued on the parent panel. ProcessGroupState receives the states
 * of all groups and picks its own by Address. onMessage sets a flag on MAKE_RESET that a later
 * qualifying state update consumes, so the alarm cleared by that reset is not remembered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using QuadeDor.Parsing;
using QuadeDor.Transport;

namespace QuadeDor.GalaxyChilds
{
	internal class Group : ChildBase
	{
		/// <summary>
		/// Maps a state name to the event name sent when that state newly appears. States not
		/// listed, such as WAS_ALARM, send nothing.
		/// </summary>
		private static Dictionary<string, string> _stateToEventsSync;

		static Group()
		{
			_stateToEventsSync = new Dictionary<string, string>
			{
				{"ALARM", "_ALARM"},
				{"STATE_REQ", "_STATE_REQ"},
				{"SET", "_SET"},
				{"UNSET", "_UNSET"},
				{"PART_SET", "_PART_SET"},
				{"READY_TO_SET", "_READY_TO_SET"},
				{"TIME_LOCKED", "_TIME_LOCKED"}
			};
		}

		/// <summary>
		/// Set after a MAKE_RESET packet is queued. It is cleared only by a ProcessGroupState call
		/// that meets the alarm-memory condition, so it can stay set across updates that do not.
		/// </summary>
		private bool _manualResetFlag;

		public Group(Msg message) : base(message)
		{
			_manualResetFlag = false;
		}

		internal bool IsSet
		{
			get { return (_currentStates != null) && _currentStates.Contains("SET"); }
		}

		internal void ProcessAlarmEvent()
		{
			if (!_currentStates.Contains("ALARM"))
			{
				_currentStates.Add("ALARM");
				sendStates();
			}
		}

		internal void ProcessGroupState(IReadOnlyDictionary<int, List<string>> allStates)
		{
			List<string> state;

			// A group missing from the report keeps its current states.
			if (!allStates.TryGetValue(Address, out state))
				return;

			// clone
			List<string> newState = new List<string>(state);

			bool enebledAlarmMemory = (DrarerexParams.GetParam("alarm_memory") == "1");
			bool stateContainsAlarm = newState.Contains("ALARM");
			bool currentContainsWasAlarm = _currentStates.Contains("WAS_ALARM");

			// When alarm_memory is "1", an alarm that disappears from the report is kept as
			// WAS_ALARM. For example, current {SET, ALARM} and report {SET} give {SET, WAS_ALARM};
			// right after a MAKE_RESET they give {SET}.
			if (enebledAlarmMemory && !stateContainsAlarm && (currentContainsWasAlarm || _currentStates.Contains("ALARM")))
			{
				if (!_manualResetFlag)
					newState.Add("WAS_ALARM");

				_manualResetFlag = false;
			}

			// Except also removes duplicates. For example, a report that newly contains ALARM
			// sends "_ALARM" once, while states already current send nothing.
			newState.Except(_currentStates).ToList().FindAll(s => _stateToEventsSync.ContainsKey(s)).Select(s => _stateToEventsSync[s])
					.ToList().ForEach(e => sendMessage(e, ""));

			compareAndSendNewStates(newState);
		}

		private void cancelAlarm(ReactInfo reactInfo)
		{
			// Only the remembered alarm can be cancelled here. Without WAS_ALARM the reply carries
			// a rejection text and the states are not resent.
			if (_currentStates.Remove("WAS_ALARM"))
			{
				sendSystemMessage(reactInfo.ToString());
				sendStates();
				return;
			}

			reactInfo.CustomExInfo = "Action rejected. Group has not alarm memory.";
			sendSystemMessage(reactInfo.ToString());
		}

		protected override void onMessage(Msg message)
		{
			ReactInfo reactInfo = ReactInfo.Create(message, this);

			// An explicit false, for any action, only sends the reply text back.
			if (reactInfo.Confirmed.HasValue && !reactInfo.Confirmed.Value)
			{
				sendSystemMessage(reactInfo.ToString(), reactInfo.OperatorID, string.Empty);
				return;
			}

			string msgToTransport = string.Empty;
			// Each control action picks the same template with a different trailing digit. Unknown
			// actions leave it empty, so nothing is sent.
			switch (message.Action)
			{
				case "MAKE_UNSET":
				{
					msgToTransport = "SA{0}*0";
					break;
				}
				case "MAKE_SET":
				{
					msgToTransport = "SA{0}*1";
					break;
				}
				case "MAKE_PARTSET":
				{
					msgToTransport = "SA{0}*2";
					break;
				}
				case "MAKE_RESET":
				{
					msgToTransport = "SA{0}*3";
					break;
				}
				case "MAKE_ABORT":
				{
					msgToTransport = "SA{0}*4";
					break;
				}
				case "MAKE_FORCE":
				{
					msgToTransport = "SA{0}*5";
					break;
				}
				case "MAKE_CANCEL_ALARM":
				{
					cancelAlarm(reactInfo);
					return;
				}
			}
			if (!string.IsNullOrWhiteSpace(msgToTransport))
			{
				// The packet is queued on the parent panel together with the reply text, and the
				// reset flag is set only after queuing.
				GetParent<GalaxyPanel>().AddTransportReact(createTransportReact(Packet.CreateControl(msgToTransport, Address), reactInfo.ToString()));

				if (message.Action == "MAKE_RESET")
					_manualResetFlag = true;
			}
		}
	}
}
