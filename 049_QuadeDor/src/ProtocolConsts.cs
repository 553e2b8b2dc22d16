/*
 * Protocol command codes, color strings as R:G:B values, and a helper that places a cell on a
 * cable as a fraction scaled to 100000.
 */
namespace QuadeDor {
    internal abstract class ProtocolConsts {
        internal const ushort RebootSlaveCmd = 2;
        internal const ushort FlushSlaveCommsCmd = 3;
        internal const ushort GetSlaveNodeInfCmd = 6;

        internal const ushort GetPollRequestCmd = 0x100;
        internal const ushort GetRTCCmd = 0x8;
        internal const ushort SetRTCCmd = 0x9;

        internal const string COLOR_RED = "255:0:0";
        internal const string COLOR_ORANGE = "255:127:0";
        internal const string COLOR_BLUE = "0:0:255";

        /// <summary>
        /// Scales the cell's offset from start by the inclusive length, so start 0, end 99 and cell
        /// 50 give 50000. An invalid range gives 1.
        /// </summary>
        internal static int GetDistanceToPoint(int start, int end, int cell) {
            int m = 1;
            if (start >= 0 && end > 0 && start < end) {
                int cable_length_cells = end - start + 1;
                if (cable_length_cells != 0)
                    m = (int)(((double)cell - (double)start) / cable_length_cells * 100000.0);
            }

            return m;
        }
    }
}
