/*
 * Base for relay output modules. RelayStates holds one bit per relay; it is sent to the module as
 * ExtPollData and read back from poll answers. A local change resets RelayChangeTries, so the next
 * four answers are skipped before the reported states replace the local ones. Changed states are
 * pushed to the core as an object update.
 */
using System.Collections.Generic;
using QuadeDor.intrepid3_run.Properties;
using JaldeRen;
using DRAREREX.Misc;

namespace QuadeDor
{
	internal abstract class IntrepidROM : IntrepidDeviceObj
	{
		protected abstract byte DataRequestPacketSize { get; }
		protected abstract ushort GetUserDataFromPacket(IntrepidPacket pollPacket);
		protected abstract void UpdateExtPollData(IntrepidPacket pollPacket);
		protected abstract List<byte> ConvertRelayStatesToByteList();

		protected ushort RelayStates { get; set; }
		protected int RelayChangeTries { get; set; }

		internal IntrepidROM(Msg message) : base(message)
		{
			// Starting at int.MaxValue means no answers are skipped until a relay is changed.
			RelayChangeTries = int.MaxValue;

			if (!message.ContainsParam(IntrepidParams.RelayStatus))
				throw new System.ArgumentException(Resources.RelayStatesError);

			RelayStates = (ushort)message.GetParamAsInt32(IntrepidParams.RelayStatus);		
			// Poll data starts as DataRequestPacketSize zero bytes.
			ExtPollData.AddRange(new byte[DataRequestPacketSize]);
		}

		public void ChangeRelayStates(byte relayNumber, bool shouldToTurnOn)
		{
			ushort mask = (ushort)(1 << relayNumber);

			if (((RelayStates & mask) != 0) == shouldToTurnOn)
				return;

			RelayChangeTries = 0;

			if(shouldToTurnOn)
				RelayStates |= mask;
			else
				RelayStates -= mask;

			ExtPollData = ConvertRelayStatesToByteList();
		}

		protected void processRelayStatus(ushort newStatuses)
		{
			if (RelayStates == newStatuses)
				return;

			RelayStates = newStatuses;
			TreeBase.SendMessage(
				CoreMessageHelper.GetUpdateObjectMessage(CoreType, CoreId,
				new Dictionary<string, object> { { IntrepidParams.RelayStatus, RelayStates } }));
		}

		protected override void processPoolEvent(IntrepidPacket pollAnswer)
		{
			// Tries run from 0 to 3 before processing resumes, so four answers are skipped.
			if (RelayChangeTries <= 3)
			{
				RelayChangeTries++;
				return;
			}

			// The tamper flag is the byte right after the relay bytes.
			MultiState.ChangeSubState(SubStateMasks.Tamper, (pollAnswer.PacketUserData[DataRequestPacketSize] > 0));
			MultiState.ComparePrevAndProcessToCore("");
			processRelayStatus(GetUserDataFromPacket(pollAnswer));
			UpdateExtPollData(pollAnswer);
		}
	}
}
