namespace QuadeDor
{
	/// <summary>
	/// Sub-states of an object, each the index of its bit in IntrepidStates.MultiState (the count of
	/// names sizes the bit array).
	/// </summary>
	internal enum SubStateMasks
	{
		Unarmed, Alarm, LongAlarm, WasAlarm, ExternalAlarm, FalseAlarm, Tamper, Path, Aux, Service, Sensor, Trap, Util, Cable
	}

	/// <summary>
	/// Link state of an object: Unknown until the first answer, Norm, Lost (no answer) or Invalid
	/// (another device type answered).
	/// </summary>
	internal enum CommState
	{
		Unknown, Norm, Lost, Invalid
	}
}
