/*
 * Turns a controller's reported door, relay and alarm lists into a door_status multistate, and
 * turns incoming action messages into ControlDevice commands. CheckStates is fed a ZKDeviceState
 * and reads the entries at this door's one-based Number. onMessage maps each action to an
 * operation code and parameters. control then queues the SDK call on the parent Controller with an
 * echo text, rather than calling it directly.
 */
using System;
using System.Linq;
namespace zk.run.Devices
{
    internal class Door : ZKNumberedBase
    {
        internal virtual void CheckStates(ZKDeviceState state)
        {
            // Only doors 1 to 4 are handled, and each of the three lists must hold at least Number
            // entries so ElementAt(Number - 1) stays inside it.
            if (Number < 1 || Number > 4 || state.Doors.Count < Number || state.Alarms.Count < Number || state.Relays.Count<Number)
                return;
            // Letters come in the order sensor, relay, alarm. For door 2 with sensor Opened, relay
            // true and alarm false the string is "OU"; with the alarm set it becomes "OUA".
            var mlt_state = String.Format("{0}{1}{2}", state.Doors.ElementAt(Number - 1) == Proto.Enums.DoorSensorStatus.Opened ? "O" : "C", state.Relays.ElementAt(Number - 1) ? "U" : "L", state.Alarms.ElementAt(Number - 1) ? "A" : String.Empty);
            Multistate.Change("door_status", mlt_state);
            UpdateStates();
        }
        
        internal Door(DRAREREX.Misc.Msg prms) : base(prms)
        {
            // Registers all eight strings CheckStates can build, so every reported combination is
            // a known state.
            this.Multistate.Registrate(new Notices.MultiStates.TriggeredState("door_status", "CL", "CLA", "CU", "CUA", "OL", "OLA", "OU", "OUA"));
        }

        protected void control(byte op, byte param1, byte param2, byte param3, string echo)
        {
            // The SDK call runs later through the controller's react queue, using the handle that
            // queue passes in; the fifth ControlDevice argument is always 0 and the string
            // argument empty.
            GetParent<Controller>().AddReact(new ZKTransport.TransportReact(this, handle => PULLSdk.Wrapper.ControlDevice(handle, op, param1, param2, param3, 0, string.Empty), echo));
        }

        protected override void onMessage(DRAREREX.Misc.Msg message)
        {
            switch (message.Action)
            {
                // Besides sending operation 2 for this door, also acknowledges the door_status
                // multistate.
                case "CANCEL_ALARM":
                    control(2, Number, 0, 0, Properties.Resources.DOOR_ECHO_ALARM_HANDLED);
                    Multistate.Acknowledge();
                    break;
                case "NORMAL_OPEN_MODE":
                    control(1, Number, 1, 255, Properties.Resources.DOOR_ECHO_NORMAL_OPEN);
                    break;
                case "OPEN":
                    // With driver_time 0 no command is sent at all. Otherwise the value goes in as
                    // the last parameter, the slot where NORMAL_OPEN_MODE sends 255 and CLOSE
                    // sends 0.
                    byte drtime = DrarerexParams.GetParamAsByte("driver_time");
                    if (drtime > 0)
                    {
                        control(1, Number, 1, drtime, Properties.Resources.DOOR_ECHO_OPEN_TEMP);
                        break;
                    }
                    break;
                case "CLOSE":
                    control(1, Number, 1, 0, Properties.Resources.DOOR_ECHO_CLOSE);
                    break;
                case "ENABLE_PASSAGE_MODE":
                    control(4, Number, 1, 0, Properties.Resources.DOOR_ECHO_UNLOCK);
                    break;
                case "DISABLE_PASSAGE_MODE":
                    control(4, Number, 0, 0, Properties.Resources.DOOR_ECHO_UNLOCK_CANCEL);
                    break;
                // RESET_FIRSTCARD_OPEN is accepted but, like unknown actions, does nothing.
                case "RESET_FIRSTCARD_OPEN":
                default:
                    break;
            }
        }
    }
}
