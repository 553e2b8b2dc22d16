/*
 * Auxiliary-output device node with the same bulk alarm handling as the other device nodes.
 * CLEAR_ALL and ACKNOWLEDGE_ALL send one request per alarm this node holds to the parent server,
 * and any other action goes to the base handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;
using JaldeRen.Extensions;

namespace QuadeDor
{
    internal class SymmetryOutput : SymmetryTreeBase
    {
        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case "CLEAR_ALL":
                case "ACKNOWLEDGE_ALL":
                    var dictionary = DeviceState.GetAlarms();
                    var messages = new G4T.XML_AlarmClearRequest[dictionary.Count()];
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

        /// <summary>
        /// The state argument defaults to ARM and becomes the initial main state in the base
        /// constructor, which publishes it at once.
        /// </summary>
        internal SymmetryOutput(Msg prms, List<Event> events, string state = "ARM") : base(prms, state)
        {
            DeviceTypes = G4T.enDeviceTypes.AUXILIARY_OUTPUT;
            EventsAll = events;
        }
    }
}
