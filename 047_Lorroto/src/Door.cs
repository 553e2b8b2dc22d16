using System.Collections.Generic;
using Lorroto.Intellect;
using P = Lorroto.VertXUtils.IntellectMessageParams;

namespace Lorroto
{
    /// <summary>
    /// A door of a V100 board (or of a V2000/E400): its strike relay, times and REX/door-switch
    /// supervision kept in the board's memory, and the last read input states.
    /// </summary>
    internal class Door : IntellectObject
    {
        internal int Address { get; private set; }
        internal Relay DoorStrikeRelay { get; set; }

        [IntellectObjectParam(P.PRIORITY)]
        internal int Priority { get; set; }
        [IntellectObjectParam(P.NORMAL_GAT)]
        internal int NormalGrantAccessTime { get; set; }
        [IntellectObjectParam(P.EXT_GAT)]
        internal int ExtGrantAccessTime { get; set; }
        [IntellectObjectParam(P.MIN_OPEN_TIME)]
        internal int MinOpenTime { get; set; }
        [IntellectObjectParam(P.HELD_TIME)]
        internal int HeldTime { get; set; }
        [IntellectObjectParam(P.REX_TIME)]
        internal int REXOpenTime { get; set; }
        [IntellectObjectParam(P.REX_UD_OPTION, IntellectObjectParamType.String)]
        internal string REXUDOption = "01";
        [IntellectObjectParam(P.REX_DEBOUNCE_TIME)]
        internal int REXSwitchDebounce;
        [IntellectObjectParam(P.DOOR_SWITCH_DEBOUNCE_TIME)]
        internal int DoorSwitchDebounce;

        [IntellectObjectParam(P.REX_ENABLED)]
        internal int REXSwitchEnabled;
        [IntellectObjectParam(P.REX_HRUL)]
        internal int REXSwitchHRUL;
        [IntellectObjectParam(P.REX_HRLL)]
        internal int REXSwitchHRLL;
        [IntellectObjectParam(P.REX_LRUL)]
        internal int REXSwitchLRUL;
        [IntellectObjectParam(P.REX_LRLL)]
        internal int REXSwitchLRLL;
        [IntellectObjectParam(P.DOOR_SWITCH_ENABLED)]
        internal int DoorSwitchEnabled;
        [IntellectObjectParam(P.DOOR_SWITCH_HRUL)]
        internal int DoorSwitchHRUL;
        [IntellectObjectParam(P.DOOR_SWITCH_HRLL)]
        internal int DoorSwitchHRLL;
        [IntellectObjectParam(P.DOOR_SWITCH_LRUL)]
        internal int DoorSwitchLRUL;
        [IntellectObjectParam(P.DOOR_SWITCH_LRLL)]
        internal int DoorSwitchLRLL;

        internal int REXSwitch = -1;
        internal int REXSwitchAlarm = -1;
        internal int DoorSwitch = -1;
        internal int DoorSwitchAlarm = -1;
        internal int DoorHeldAlarm = -1;
        internal int DoorForcedAlarm = -1;

        internal Door(int address)
        {
            Address = address;
        }

        /// <summary>Enable byte (00 = on) and the four limits; an unbound door is left off.</summary>
        internal IEnumerable<int> GetREXA2DLimits()
        {
            if (string.IsNullOrEmpty(IntellectId))
                return new[] { 0xFF, 0, 0, 0, 0 };
            return new[] { REXSwitchEnabled != 0 ? 0 : 0xFF, REXSwitchHRUL, REXSwitchHRLL, REXSwitchLRUL, REXSwitchLRLL };
        }

        internal IEnumerable<int> GetDoorSwitchA2DLimits()
        {
            if (string.IsNullOrEmpty(IntellectId))
                return new[] { 0xFF, 0, 0, 0, 0 };
            return new[] { DoorSwitchEnabled != 0 ? 0 : 0xFF, DoorSwitchHRUL, DoorSwitchHRLL, DoorSwitchLRUL, DoorSwitchLRLL };
        }
    }
}
