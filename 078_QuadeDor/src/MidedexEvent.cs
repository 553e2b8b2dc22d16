/*
 * Turns a 13-byte event record into a read-only MidedexEvent made of a BCD timestamp, an event
 * code, a flag byte and four parameter bytes. Callers get null when the record has the wrong
 * length or reading it fails.
 */
using System;
using System.Collections.Generic;

namespace QuadeDor
{
	internal class MidedexEvent
	{
		internal DateTime Date { get; private set; }
		internal byte Code { get; private set; }
		internal bool IsActivate { get; private set; }
		internal bool IsFire { get; private set; }
		internal bool IsFault { get; private set; }
		internal byte Param1 { get; private set; }
		internal byte Param2 { get; private set; }
		internal byte Param3 { get; private set; }
		internal byte Param4 { get; private set; }

		private MidedexEvent() { }

		internal static MidedexEvent TryParse(List<byte> eventData)
		{
			if (eventData.Count != 13) return null;
			var result = new MidedexEvent();
			try
			{
				DateTime dt;
				// A bad timestamp does not reject the event; the current time is used instead.
				result.Date = MidedexUtils.TryParseMidedexDateTime(eventData.GetRange(0, 7), out dt) ? dt : DateTime.Now;
				result.Code = eventData[7];
				// Bit 0 is inverted: clear means activation and set means deactivation.
				result.IsActivate = (eventData[8] & 0x01) == 0;
				result.IsFault = (eventData[8] & 0x20) > 0;
				result.IsFire = (eventData[8] & 0x10) > 0;
				result.Param1 = eventData[9];
				result.Param2 = eventData[10];
				result.Param3 = eventData[11];
				result.Param4 = eventData[12];
			}
			catch (Exception)
			{
				return null;
			}
			return result;
		}

	}

}
