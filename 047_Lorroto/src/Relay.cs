using Lorroto.Intellect;

namespace Lorroto
{
    /// <summary>
    /// A relay output of a controller or interface board: its number on the board, the last
    /// read output and enable states, and the pulse time kept in the board's memory.
    /// </summary>
    internal class Relay : IntellectObject
    {
        internal const int NORMAL_RELAY1 = 1;
        internal const int NORMAL_RELAY2 = 2;
        internal const int NUMBER_V100_DOOR_RELAY1 = 1;
        internal const int NUMBER_V100_RELAY2 = 2;
        internal const int NUMBER_V100_DOOR_RELAY3 = 3;
        internal const int NUMBER_V100_RELAY4 = 4;
        internal const int NUMBER_V1000_V200_DOOR_RELAY1 = 1;
        internal const int NUMBER_V1000_V200_DOOR_RELAY2 = 2;

        internal int Number { get; private set; }

        internal int Status = -1;
        internal int Disable = -1;

        [IntellectObjectParam("timer_value")]
        internal int TimerValue { get; set; }

        internal Relay(int number)
        {
            Number = number;
        }
    }
}
