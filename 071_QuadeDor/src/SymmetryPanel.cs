/*
 * Device node typed as NODE_DEVICE. It answers CLEAR_ALL and ACKNOWLEDGE_ALL by batching one clear
 * or acknowledge request per alarm in its DeviceState to the parent server, and passes every other
 * action to the base class.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using JaldeRen.Extensions;
using System.Linq;

namespace QuadeDor
{
    internal class SymmetryPanel : SymmetryTreeBase
    {
        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case "CLEAR_ALL":
                case "ACKNOWLEDGE_ALL":
                    var dictionary = DeviceState.GetAlarms();
                    var messages = new G4T.XML_AlarmClearRequest[dictionary.Count()];
                    // The dictionary values are the server alarm IDs; the keys, which are response
                    // mnemonics as text, are not sent.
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

        internal SymmetryPanel(Msg prms, List<Event> events, string state = "ARM") : base(prms, state)
        {
            DeviceTypes = G4T.enDeviceTypes.NODE_DEVICE;
            EventsAll = events;
        }
    }
}
