/*
 * Runs the same alarm cycle as the armed device base, applied to sub-objects. A poll answer sets
 * the link normal and, while the object is not unarmed, only a change in the subclass alarm test
 * leads to action. Messages are ignored offline, and unarming, PROCESS_ALARM and loss of link
 * reset both flags.
 */
using System;
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;

namespace QuadeDor
{
	internal abstract class IntrepidArmedSubObj : IntrepidSubObj
	{
		/// <summary>
		/// Cleared on reset, so the first alarm after it sets the Alarm sub-state directly rather
		/// than sending ALARM.
		/// </summary>
		private volatile bool shouldRaiseAlarmEvent;
		/// <summary>
		/// Last alarm test result; it is internal, so other classes in the assembly can read or
		/// reset it.
		/// </summary>
		internal volatile bool isAlarmState;

		protected abstract bool IsAlarmPacket(IntrepidPacket pollPacket);

		internal IntrepidArmedSubObj(Msg message) : base(message)
		{
			MultiState.CommStateChanged += onCommStateChanged;
		}

		protected override void onMessage(Msg message)
		{
			if (!MultiState.IsOnline)
				return;

			switch (message.Action)
			{
				case ("PROCESS_ALARM"):
					processAlarmReact(message);
					break;
				case ("ARMED"):
				case ("UNARMED"):
					processUnarmedReact(message.Action == "UNARMED", message.GetParam("param0"));
					break;
			}
		}

		protected override void processPoolEvent(IntrepidPacket pollPacket)
		{
			if (pollPacket == null)
				return;

			MultiState.ChangeCommState(CommState.Norm);
			MultiState.ComparePrevAndProcessToCore("");

			// While unarmed the alarm test is skipped, so isAlarmState stays as UNARMED left it.
			if (MultiState.IsUnarmed)
				return;

			bool isAlarm = IsAlarmPacket(pollPacket);

			if (isAlarmState == isAlarm)
				return;

			isAlarmState = isAlarm;

			if (isAlarm)
			{
				if (shouldRaiseAlarmEvent)
					sendMessage("ALARM");
				else
				{
					MultiState.ChangeCommState(CommState.Norm);
					MultiState.ChangeSubState(SubStateMasks.Alarm, true);
					MultiState.ComparePrevAndProcessToCore("");
					shouldRaiseAlarmEvent = true;
				}
				return;
			}

			sendMessage("NORM");
			shouldRaiseAlarmEvent = true;
		}

		private void processAlarmReact(Msg msg)
		{
			Msg delAllApParams = new Msg(CoreType, CoreId, "DEL_ALL_AP");
			delAllApParams.SetParamInt("all_params_to_map", 1);
			delAllApParams.SetParam("param0", msg.GetParam("param0"));

			SendCommonMessage(delAllApParams);
			MultiState.ChangeSubState(SubStateMasks.Alarm, false);
			MultiState.ComparePrevAndProcessToCore("");
			shouldRaiseAlarmEvent = false;
			isAlarmState = false;
		}

		private void processUnarmedReact(bool isUnarmed, string param0)
		{
			if (isUnarmed)
			{
				isAlarmState = false;
				shouldRaiseAlarmEvent = false;
			}

			// ARMED only clears the Unarmed sub-state; the alarm flags survive, and param0 goes
			// with the state report.
			MultiState.ChangeSubState(SubStateMasks.Unarmed, isUnarmed);
			MultiState.ComparePrevAndProcessToCore(param0);
		}

		private void onCommStateChanged(object sender, EventArgs eventArgs)
		{
			if (MultiState.IsOnline)
				return;

			isAlarmState = false;
			shouldRaiseAlarmEvent = false;
		}
	}
}
