/*
 * Drives one door, acting as a floor, on the EC10 elevator controller. It reports NORMAL as soon
 * as it is built and ignores device state polls. It turns incoming actions into control calls on
 * its own door Number, each with a resource echo text. Card-read actions are handed to the parent
 * ControllerEC10's toggle.
 */
#define TRACE

using System;
using System.Diagnostics;
using Proto;

namespace zk.run.Devices
{
    class DoorEc10 : Door
    {
        internal DoorEc10(DRAREREX.Misc.Msg prms) : base(prms)
        {
            // The state is announced in the constructor, so a new door reports NORMAL even before
            // any device data arrives.
            SendStateMessage("NORMAL");
        }

        /// <summary>
        /// Empty, so device states never change this door's reported state.
        /// </summary>
        internal override void CheckStates(ZKDeviceState state)
        {
            
        }

        protected override void onMessage(DRAREREX.Misc.Msg message)
        {
            switch (message.Action)
            {
                case "CANCEL_ALARM":
                    control(2, Number, 0, 0, Properties.Resources.DOOR_ECHO_ALARM_HANDLED);
                    // The multistate is acknowledged after the control call has been issued.
                    Multistate.Acknowledge();
                    break;
                case "NORMAL_OPEN_MODE":
                    control(1, Number, 1, 0xff, Properties.Resources.DOOR_ECHO_NORMAL_OPEN);
                    break;
                case "OPEN":
                    // driver_time comes from the door's parameters. A value of 5 gives control(1,
                    // Number, 1, 5, ...), while 0 sends EVENTC9 and issues no control call.
                    byte driver_time = DrarerexParams.GetParamAsByte("driver_time");
                    if (driver_time > 0)
                    {
                        control(1, Number, 1, driver_time, Properties.Resources.DOOR_ECHO_OPEN_TEMP);
                    }
                    else
                        SendMessage("EVENTC9", "");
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
                case "BEGIN_READ_CARD":
                case "END_READ_CARD":
                    try
                    {
                        // Both actions call the same toggle, so the controller, not the action
                        // name, decides whether the door is armed or disarmed.
                        GetParent<ControllerEC10>().CardReadSwitching(CoreId);
                    }
                    catch (Exception ex)
                    {
                        // If the parent lookup or the toggle throws, only the exception message is
                        // traced and the action is dropped.
                        Trace.WriteLine(ex.Message);
                    }
                    break;
                // Accepted with no effect. Actions not listed fall through the switch the same
                // way.
                case "RESET_FIRSTCARD_OPEN":
                    break;
            }
        }
    }
}
