/*
 * Builds a MidedexFault from exactly six bytes and returns null for any other length.
 */
using System;
using System.Collections.Generic;

namespace QuadeDor
{
	internal class MidedexFault
	{
		internal byte Code { get; private set; }
		internal byte Param1 { get; private set; }
		internal byte Param2 { get; private set; }
		internal byte Param3 { get; private set; }
		internal byte Param4 { get; private set; }

		private MidedexFault() { }

		internal static MidedexFault TryParse(List<byte> faultData)
		{
			if (faultData.Count != 6) return null;
			var result = new MidedexFault();
			try
			{
				result.Code = faultData[0];
				// Byte 1 is skipped, so the four parameters come from bytes 2 to 5; isMyFault
				// overrides such as MidedexLoop's match faults on these parameters.
				result.Param1 = faultData[2];
				result.Param2 = faultData[3];
				result.Param3 = faultData[4];
				result.Param4 = faultData[5];
			}
			catch (Exception)
			{
				return null;
			}
			return result;
		}

	}
}
