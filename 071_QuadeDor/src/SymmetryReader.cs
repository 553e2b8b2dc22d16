/*
 * Reader device node that adds card-read handling. One response mnemonic becomes a SEND_CARD
 * message with cardholder and card details, while every other activity follows the shared alarm
 * logic. Bulk clear commands work as in the other device nodes, and CLEAR_ALL_OBJ clears alarms on
 * every reader under the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen.Extensions;
using JaldeRen;

namespace QuadeDor
{
    internal class SymmetryReader : SymmetryTreeBase
    {
        internal SymmetryReader(Msg prms, List<Event> events, string state = "ARM") : base(prms, state)
        {
            DeviceTypes = G4T.enDeviceTypes.READER_DEVICE;
            EventsAll = events;
        }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                // Breaks to the clearing loop after the switch; the other cases return first.
                case "CLEAR_ALL_OBJ":
                    break;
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
                    return;
                default:
                    // Reports the number of known commands as a system message before the base
                    // class handles the action, even for actions the base ignores.
                    SendMessage("SYSTEM_MESSAGE", CommandAll.Count.ToString());
                    base.onMessage(message);
                    return;
            }
            GetParent<SymmetryServer>().FindAllChildren<SymmetryReader>(true).ForEach(x => { x.ClearAlarm(); });
        }

        internal override void ParsingEvent(G4T.XML_Activity activity)
        {
            // This activity skips the base tracking, so it never sets the main state to ALARM or
            // adds to DeviceState; its server alarm is cleared right after the message is sent.
            if (activity.ResponseMnemonic == 17238)
            {
                // Addressed with CoreId, whereas the base event message uses SourceId; date and
                // time are added only when the timestamp parses, as two-digit day-month-year and
                // 24-hour time.
                Msg message = new Msg(CoreType, CoreId, "SEND_CARD");
                DateTime createDate;
                if (DateTime.TryParse(activity.When.ToString(), out createDate))
                {
                    message.SetParam("date", createDate.ToString("dd-MM-yy"));
                    message.SetParam("time", createDate.ToString("HH:mm:ss"));
                }
                message.SetParam("param0", $"{activity.Who.FirstName} {activity.Who.LastName}");
                message.SetParam("facility_code", activity.CustomerCode.ToString());
                message.SetParam("card", activity.CardNumberString);
                TreeBase.SendMessage(message);
                ClearAlarm(activity.AlarmID);
            }
            else
            {
                base.ParsingEvent(activity);
            }
        }
    }
}
