/*
 * Builds a map from one set of rule numbers to another for a controller type, chosen by bits of
 * flags. The switch sets type-specific pairs and a starting key for day pairs; bit 0 keeps or
 * drops the type pairs, and bits 1 to 3 each add two day pairs keyed from that start and valued
 * from 901 upward.
 */
using System.Collections.Generic;
namespace Lorroto.lorroto.Utils
{
	/// <summary>
	/// MainIORulesNumPairs.
	/// </summary>
	internal static class MainIORulesNumPairs
	{
		/// <summary>
		/// GetPulesPair.
		/// </summary>
		/// <param name="cntrlType">Type.</param>
		/// <param name="flags">Flags.</param>
		/// <returns>Dictionary.</returns>
		internal static Dictionary<int, int> GetPulesPair(string cntrlType, int flags)
		{
			Dictionary<int, int> rulesNumPairs = new Dictionary<int, int>();
			int daysStartId = 901;
            int dayOfWeekRulesStartId = 18;
            switch (cntrlType)
			{
				case "HID_V1000_V200":
                    dayOfWeekRulesStartId = 10;
					// Sixteen steps of two keys give keys 16 to 47 and values 1001 to 1032; i = 0
					// adds 16→1001 and 17→1002.
					for (int i = 0; i < 16; i++)
					{
						rulesNumPairs.Add(16 + i * 2, 1001 + i * 2);
						rulesNumPairs.Add(17 + i * 2, 1002 + i * 2);
					}

					break;
				case "HID_V1000_V300":
					dayOfWeekRulesStartId = 10;
					rulesNumPairs.Add(0, 1001);
					rulesNumPairs.Add(1, 1002);
					rulesNumPairs.Add(4, 1003);
					rulesNumPairs.Add(5, 1004);
					break;
				case "HID_V1000":
					dayOfWeekRulesStartId = 8;
					for (int i = 0; i < 4; i++)
					{
						rulesNumPairs.Add(i, 1001 + i);
					}

					break;
				case "HID_V1000_V100":
				case "HID_V2000":
					dayOfWeekRulesStartId = 18;
					rulesNumPairs.Add(8, 911);
					rulesNumPairs.Add(12, 913);
					rulesNumPairs.Add(13, 915);
					rulesNumPairs.Add(25, 917);
					rulesNumPairs.Add(10, 912);
					rulesNumPairs.Add(14, 914);
					rulesNumPairs.Add(15, 916);
					rulesNumPairs.Add(27, 918);
					break;
				case "HID_E400":
					dayOfWeekRulesStartId = 18;
					rulesNumPairs.Add(8, 911);
					rulesNumPairs.Add(12, 913);
					rulesNumPairs.Add(13, 915);
					rulesNumPairs.Add(25, 917);
					break;
				default:
                    dayOfWeekRulesStartId = 18;
					break;
			}

			if ((flags & 1) == 0)
			{
				rulesNumPairs.Clear();
			}

			// After the shift, bit k, for k from 0 to 2, covers j = 2k and 2k+1; for example,
			// HID_V1000 with flags 3 keeps 0→1001 to 3→1004 and adds 8→901 and 9→902.
			flags = flags >> 1;

            // Check IO and days
            for (int j = 0; j < 6; j++)
            {
                if (((flags >> (j / 2)) & 1) == 1)
                {
                    rulesNumPairs.Add(dayOfWeekRulesStartId + j, daysStartId + j);
                }
            }

            return rulesNumPairs;
		}
	}
}
