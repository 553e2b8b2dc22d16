using System.Collections.Generic;
using Lorroto.Intellect;

namespace Lorroto
{
    /// <summary>
    /// A supervised input: its number, the last read state and alarm bits, and the A/D limits
    /// and debounce kept in the board's memory.
    /// </summary>
    internal class InputPoint : IntellectObject
    {
        internal const int INPUT_POINT_NORMAL1 = 1;
        internal const int INPUT_POINT_NORMAL2 = 2;

        internal int Number { get; private set; }

        internal int State = -1;
        internal int Alarm = -1;

        [IntellectObjectParam("HRUL")]
        internal int HRUL { get; set; }
        [IntellectObjectParam("HRLL")]
        internal int HRLL { get; set; }
        [IntellectObjectParam("LRUL")]
        internal int LRUL { get; set; }
        [IntellectObjectParam("LRLL")]
        internal int LRLL { get; set; }
        [IntellectObjectParam("debounce_time")]
        internal int Debounce { get; set; }
        [IntellectObjectParam("enabled")]
        internal int Enabled { get; set; }

        internal InputPoint(int number, string intellectType)
        {
            Number = number;
            IntellectType = intellectType;
        }

        /// <summary>Five bytes as the board keeps them: enable (00 = on), HRUL, HRLL, LRUL, LRLL.</summary>
        internal IEnumerable<int> GetA2DLimits()
        {
            if (string.IsNullOrEmpty(IntellectId))
                return new[] { 0xFF, 0, 0, 0, 0 };
            return new[] { Enabled != 0 ? 0 : 0xFF, HRUL, HRLL, LRUL, LRLL };
        }

        /// <summary>Reads the five bytes written by GetA2DLimits back (ten hex digits).</summary>
        internal void InitEEPROM(string memoryData)
        {
            if (memoryData == null || memoryData.Length != 10)
            {
                Enabled = HRUL = HRLL = LRUL = LRLL = 0;
                return;
            }
            Enabled = Utils.HexStringToDec(memoryData.Substring(0, 2)) == 0 ? 1 : 0;
            HRUL = Utils.HexStringToDec(memoryData.Substring(2, 2));
            HRLL = Utils.HexStringToDec(memoryData.Substring(4, 2));
            LRUL = Utils.HexStringToDec(memoryData.Substring(6, 2));
            LRLL = Utils.HexStringToDec(memoryData.Substring(8, 2));
        }
    }
}
