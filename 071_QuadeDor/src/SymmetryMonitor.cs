/*
 * Monitor-point device node. Its constructor fixes the device type and event list. Its onMessage
 * turns CLEAR_ALL or ACKNOWLEDGE_ALL into requests for this node's own alarms only and leaves
 * every other action to the base class.
 */
using DRAREREX.Misc;
using JaldeRen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor
{
    internal class SymmetryMonitor : SymmetryTreeBase
    {
        internal SymmetryMonitor(Msg prms, List<Event> events, string state = "ARM") : base(prms, state)
        {
            DeviceTypes = G4T.enDeviceTypes.MONITORPOINT_DEVICE;
            EventsAll = events;
        }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case "CLEAR_ALL":
                case "ACKNOWLEDGE_ALL":
                    var dictionary = DeviceState.GetAlarms();
                    var messages = new G4T.XML_AlarmClearRequest[dictionary.Count()];
                    // Each alarm ID in DeviceState becomes one request; with no alarms, an empty
                    // array is still passed to the server.
                    var arrayAlarm = dictionary.Select(x => new G4T.XML_AlarmClearRequest
                    {
                        AlarmID = x.Value,
                        AlarmAction = message.Action == "CLEAR_ALL" ? G4T.enAlarmAction.Clear : G4T.enAlarmAction.Ack,
                        Message = Symmetry_run.Properties.Resources.ProcessedInt
                    }).ToArray();
                    GetParent<SymmetryServer>().ProcessAlarm(arrayAlarm);
                    break;
                default:
                    base.onMessage(message);
                    break;
            }
        }
    }
}
