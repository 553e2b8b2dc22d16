using System;

namespace QuadeDor
{
	/// <summary>
	/// Intrusion delay of a double detector, two bits of its settings byte.
	/// </summary>
	internal enum Delay : byte
	{
		Low,
		Mid,
		High
	}

	/// <summary>
	/// Alarm flags of a double detector as DoubleState gathers them: the Format variant gives the
	/// upper five bits of its fourth byte, the other variant moves bit 7 of its settings byte to
	/// Alarm and bit 6 to LowPower.
	/// </summary>
	[Flags]
	internal enum DoubleAlarms : byte
	{
		Alarm = 0x01,
		AlarmRB = 0x02,
		AlarmIR = 0x04,
		LowPower = 0x80
	}
}
