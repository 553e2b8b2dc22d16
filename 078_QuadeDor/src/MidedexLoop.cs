/*
 * Loop node in the tree: it passes panel status lists on to its device children, and it sends each
 * incoming event either to its own base handling or to the child device the event names.
 */
using DRAREREX.Misc;
using QuadeDor.Properties;
using System.Collections.Generic;

namespace QuadeDor
{
	internal class MidedexLoop : MidedexTreeBase
	{
		internal MidedexLoop(Msg msg) : base(msg) { }
		internal bool IsActivatedInputsExists()
		{
			return FindFirstChild<InOutDevice>(d => d.IsActivatedInputsExists(), true) != null;
		}
		internal void CheckFiredDevices(List<byte> firedDevices)
		{
			FindAllChildren<DeviceBase>(d => true, false).ForEach(d => d.CheckFires(firedDevices));
		}
		internal void CheckDisabledDevices(List<byte> disabledDevices)
		{
			// Plain devices take this list, while input-output devices get theirs through
			// CheckDisabledIODevices, so the two lists are kept apart.
			FindAllChildren<DeviceBase>(d => !(d is InOutDevice), false).ForEach(d => d.CheckDisable(disabledDevices));
		}
		internal void CheckDisabledIODevices(List<byte> disabledDevices)
		{
			FindAllChildren<InOutDevice>(d => true, false).ForEach(d => d.CheckDisable(disabledDevices));
		}
		internal void CheckActivatedOuts(Dictionary<byte, List<byte>> activatedOuts)
		{
			FindAllChildren<InOutDevice>(d => true, false).ForEach(d => d.CheckActivatedOuts(activatedOuts));
		}
		internal void CheckActivatedIns(Dictionary<byte, List<byte>> activatedIns)
		{
			FindAllChildren<InOutDevice>(d => true, false).ForEach(d => d.CheckActivatedIns(activatedIns));
		}
		protected override bool isMyFault(MidedexFault fault)
		{
			// A fault belongs to the loop only when Param2 is this loop's number and both Param3
			// and Param4 are zero; e.g. Param2=2, Param3=0, Param4=0 matches loop 2.
			return fault.Param2 == Number && fault.Param3 == 0 && fault.Param4 == 0;
		}
		internal override void ProcessEvent(MidedexEvent ev)
		{
			var type = MidedexUtils.GetEventSrcTypeById(ev.Code);
			switch (type)
			{
				case TroubleSources.Loop:
					base.ProcessEvent(ev);
					break;
				case TroubleSources.Device:
				case TroubleSources.Input:
				case TroubleSources.Output:
					// Device, input and output events carry the device number in Param3; events of
					// unknown codes or with no matching child are dropped.
					var dvce = FindFirstChild<DeviceBase>(c => c.Number == ev.Param3, false);
					if (dvce != null) dvce.ProcessEvent(ev);
					break;
				default:
					break;
			}
		}
	}
}
