/*
 * Door device node that fixes its device type and event list and adds bulk alarm commands on top
 * of the shared tree-node behavior.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;
using JaldeRen.Extensions;

namespace QuadeDor
{
    internal class SymmetryDoor : SymmetryTreeBase
    {
        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                // Breaks to the line after the switch, which clears alarms on every door under the
                // parent server; the other cases return before reaching it.
                case "CLEAR_ALL_OBJ":
                    break;
                case "CLEAR_ALL":
                case "ACKNOWLEDGE_ALL":
                    var dictionary = DeviceState.GetAlarms();
                    var messages = new G4T.XML_AlarmClearRequest[dictionary.Count()];
                    // Builds one request per alarm held in DeviceState, Clear for CLEAR_ALL and
                    // Ack for ACKNOWLEDGE_ALL, and sends them to the parent server in one batch.
                    var arrayAlarm = dictionary.Select(x => new G4T.XML_AlarmClearRequest
                    {
                        AlarmID = x.Value,
                        AlarmAction = message.Action == "CLEAR_ALL" ? G4T.enAlarmAction.Clear : G4T.enAlarmAction.Ack,
                        Message = Symmetry_run.Properties.Resources.ProcessedInt
                    }).ToArray();
                    GetParent<SymmetryServer>().ProcessAlarm(arrayAlarm);
                    return;
                default:
                    base.onMessage(message);
                    return;
            }

            GetParent<SymmetryServer>().FindAllChildren<SymmetryDoor>(true).ForEach(x => { x.ClearAlarm(); });
        }

        internal SymmetryDoor(Msg prms, List<Event> events, string state = "ARM") : base(prms, state)
        {
            DeviceTypes = G4T.enDeviceTypes.DOOR_DEVICE;
            EventsAll = events;
        }
    }
}
