/*
 * Poll answers and core messages drive a per-device alarm state. Each answer marks the link normal
 * and, unless the device is unarmed, acts only when the subclass alarm test differs from the last
 * result. ARMED, UNARMED and PROCESS_ALARM are ignored while offline, and unarming, alarm
 * processing and going offline each clear both flags.
 */
using System;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
	internal abstract class IntrepidArmedDeviceObj : IntrepidDeviceObj
	{
		/// <summary>
		/// False after any reset, so the first alarm afterwards only sets the Alarm sub-state;
		/// later alarms send ALARM instead.
		/// </summary>
		private volatile bool shouldRaiseAlarmEvent;
		private volatile bool isAlarmState;

		protected abstract bool IsAlarmPacket(IntrepidPacket pollPacket);

		internal IntrepidArmedDeviceObj(Msg message) : base(message)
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

			if (MultiState.IsUnarmed)
				return;

			bool isAlarm = IsAlarmPacket(pollPacket);

			if (isAlarmState == isAlarm)
				return;

			isAlarmState = isAlarm;

			// Trace after a reset: an alarm answer sets the Alarm sub-state, then a clear answer
			// sends NORM, then the next alarm sends ALARM.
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
			// Acknowledging an alarm sends DEL_ALL_AP with the incoming param0, then clears the
			// Alarm sub-state and both flags.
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
