/*
 * Keeps the gateway object's link, trouble, service and alarm flags and turns them into host
 * messages and one combined state string. The Link, Trouble and Service setters send an event only
 * when the value changes, and Trouble and Service only when they turn on. Alarm and AlarmMem only
 * store their value. UpdateFromString seeds the flags from a '|'-separated state list.
 * SendNewState rebuilds that list from the flags and passes it to StatesManager only when it
 * differs from the last string it sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using Satel2Run.Satel2Run;
using JaldeRen;

namespace Satel2Run
{
	partial class Satel
	{
		/// <summary>
		/// Холдер состояний объекта Satel2.
		/// </summary>
		private class SatelState
		{
			/// <summary>
			/// Возможные состояния объекта.
			/// </summary>
			enum State
			{
				/// <summary>
				/// The member names are the exact tokens written to and parsed from state strings,
				/// through ToString and Contains.
				/// </summary>
				LOST,
				NORMAL,
				TROUBLE,
				SERVICE,
				ALARM,
				ALARM_MEM,
				NORMAL_SECURED,
			}

			private readonly Satel _satel;
			private bool? _link;
			private bool _trouble;
			private bool _service;
			private bool _alarm;
			private bool _alarmMem;
			/// <summary>
			/// Starts empty, and the built string always holds at least one token, so the first
			/// SendNewState after construction always pushes.
			/// </summary>
			private string _prevState = string.Empty;

			#region property
			/// <summary>
			/// Состояние связи.
			/// При false генерируется событие "Потеря связи".
			/// </summary>
			internal bool? Link
			{
				get { return _link; }
				set
				{

					if (_link != value)
					{
						// Setting null stores the value without any message.
						if (value.HasValue == true)
						{
							var stateAsString = value.Value ? State.NORMAL.ToString() : State.LOST.ToString();
							// The version text is built only when the link comes up, and it reads
							// PanelModule and CommunicationModule, so both must be set before Link
							// becomes true.
							var extra = value.Value ? string.Format("{0} v{1}, ETHM-1 v{2}",
								(_satel.PanelModule.TypeAsString), _satel.PanelModule.Version,
								_satel.CommunicationModule.Version) : string.Empty;
							Functions.SendMsgToIntellect(_satel.MessageSender, "SATEL2", _satel.Id, stateAsString, extra);
						}
						_link = value;
						// Losing the link zeroes Id_s and Id_r; Id_s then draws a new random value
						// on its next read.
						if (Link == false)
						{
							_satel.Id_s = 0;
							_satel.Id_r = 0;
						}
					}
				}
			}

			/// <summary>
			/// Наличие любых из неисправностей.
			/// </summary>
			internal bool Trouble
			{
				get { return _trouble; }
				set
				{
					if (_trouble != value)
					{
						if (value == true)
						{
							Functions.SendMsgToIntellect(_satel.MessageSender, "SATEL2", _satel.Id, State.TROUBLE.ToString(), "");
						}
						_trouble = value;
					}
				}
			}

			/// <summary>
			/// Панель в сервисном режиме.
			/// </summary>
			internal bool Service
			{
				get { return _service; }
				set
				{
					if (_service != value)
					{
						if (value == true)
						{
							Functions.SendMsgToIntellect(_satel.MessageSender, "SATEL2", _satel.Id, State.SERVICE.ToString(), "");
						}
						_service = value;
					}
				}
			}

			/// <summary>
			/// Наличие тревоги.
			/// </summary>
			internal bool Alarm
			{
				get { return _alarm; }
				set { _alarm = value; }
			}

			/// <summary>
			/// Наличие памяти тревоги.
			/// </summary>
			internal bool AlarmMem
			{
				get { return _alarmMem; }
				set { _alarmMem = value; }
			}
			#endregion property

			internal SatelState(Satel satel)
			{
				_satel = satel;
				// Every field already holds the value assigned here, so no setter sends anything
				// during construction.
				Link = null;
				Trouble = false;
				Service = false;
				Alarm = false;
				AlarmMem = false;
			}

			internal void UpdateFromString(string actualState)
			{
				// Flags are only raised here, never cleared. Example: "NORMAL|TROUBLE" sets Link
				// and Trouble to true. A string holding both LOST and NORMAL ends with Link true,
				// because the NORMAL check runs second.
				string[] states = actualState.Split('|');

				if (states.Contains(State.LOST.ToString()))
				{
					Link = false;
				}

				if (states.Contains(State.NORMAL.ToString()) || states.Contains(State.NORMAL_SECURED.ToString()))
				{
					Link = true;
				}

				if (states.Contains(State.TROUBLE.ToString()))
				{
					Trouble = true;
				}

				if (states.Contains(State.SERVICE.ToString()))
				{
					Service = true;
				}

				if (states.Contains(State.ALARM.ToString()))
				{
					Alarm = true;
				}

				if (states.Contains(State.ALARM_MEM.ToString()))
				{
					AlarmMem = true;
				}
			}

			internal void SendNewState()
			{
                List<string> leave_states = new List<string>();
                // With no link only LOST is reported, and any trouble, service or alarm flags stay
                // hidden until the link returns.
                if (Link == null || Link == false)
                    leave_states.Add(State.LOST.ToString());
                else
                {
					leave_states.Add(_satel.EnableEncryption ? State.NORMAL_SECURED.ToString() : State.NORMAL.ToString());
					if (Trouble)
						leave_states.Add(State.TROUBLE.ToString());
					if (Service)
						leave_states.Add(State.SERVICE.ToString());
					if (Alarm)
						leave_states.Add(State.ALARM.ToString());
					if (AlarmMem)
						leave_states.Add(State.ALARM_MEM.ToString());
				}	

				//send new state only on change
				string newState = string.Join("|", leave_states);
				if (newState != _prevState)
				{
					// Splitting the joined string again gives StatesManager the same token list.
					StatesManager.Inst.UpdateState("SATEL2", _satel.Id, newState.Split('|'));			
					_prevState = newState;
				}
			}
		}
	}
}
