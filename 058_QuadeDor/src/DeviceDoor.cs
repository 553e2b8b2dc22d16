/*
 * Turns a door action message into a door command for the panel API. It passes this node's Number
 * as the door and forwards the cancellation token. Actions not matched by the switch are ignored.
 */
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    internal class DeviceDoor : ParadoxTreeBase
    {
        internal DeviceDoor(Msg msg) : base(msg) { }

        protected override void doAPIReact(IParadoxAPI api, Msg react, CancellationToken token)
        {
            switch (react.Action)
            {
                case "LOCK": api.ControlDoor(Number, DoorCmd.Lock, 0, token); break;
                case "UNLOCK_STEADY": api.ControlDoor(Number, DoorCmd.UnlockSteady, 0, token); break;
                case "UNLOCK_PRESET_TIME": api.ControlDoor(Number, DoorCmd.UnlockPresetTime, 0, token); break;
                case "UNLOCK_CUSTOM_TIME":
                    // Only the custom-time unlock carries a duration, read from the
                    // "timer_seconds" parameter; every other command passes 0.
                    api.ControlDoor(Number, DoorCmd.UnlockCustomTime, react.GetParamAsInt32("timer_seconds"), token);
                    break;
            }
        }
    }
}
