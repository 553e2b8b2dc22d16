/*
 * Zone object that turns incoming react messages into zone control requests sent through its
 * parent Panel, and tracks its state together with alarm acknowledgement. Once a zone is
 * acknowledged, it reports AlarmConfirmed while Alarm keeps arriving, until any other state clears
 * the flag. OnStateChangedMsg maps the stored state to a notice state name.
 */
using System;
using System.Linq;
using DRAREREX.Misc;
using Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring;

namespace Zenbebex.SPC.run.Intellect.Objects
{
    internal class Zone : StatebleIntellectObject<ZoneState>
    {
        /// <summary>
        /// Set by ACKNOWLEDGE; while true, the State setter stores AlarmConfirmed instead of the
        /// incoming value.
        /// </summary>
        private bool _confirmed;

        /// <summary>
        /// Zone number read from the NUMBER parameter as Int32 and cast to ushort.
        /// </summary>
        internal override ushort Number => (ushort) DrarerexParams.GetParamAsInt32(Notices.Params.NUMBER);

        internal override ZoneState State
        {
            get { return base.State; }
            // Any value other than Alarm clears the acknowledgement first, so the inputs Alarm,
            // ACKNOWLEDGE, Closed, Alarm store Alarm, AlarmConfirmed, Closed, Alarm.
            set
            {
                if (value != ZoneState.Alarm) _confirmed = false;
                base.State = _confirmed ? ZoneState.AlarmConfirmed : value;
            }
        }


        public Zone(string id, JaldeRen.CreateChildDelegate creator) : base(id, creator)
        {
        }

        public Zone(Msg prms) : base(prms)
        {
        }

        
        protected override void onMessage(Msg message)
        {
            if (message.Action == Notices.Reacts.ACKNOWLEDGE)
            {
                _confirmed = true;
                // Reassigns the current value through the setter, so Alarm becomes AlarmConfirmed,
                // while any other state clears _confirmed and stays unchanged.
                State = State;
                // Acknowledges the panel alarms only once no child zone of the parent panel is
                // still in plain Alarm.
                if (!GetParent<Panel>().FindAllChildren<Zone>(zone => zone.State == ZoneState.Alarm, false).Any())
                {
                    GetParent<Panel>().AcknowledgeAlarms();
                }
                return;
            }

            if (message.Action == Notices.Reacts.ACKNOWLEDGE_ALL)
            {
                GetParent<Panel>().AcknowledgeAlarms();
                return;
            }

            // Only the four inhibit and isolate actions reach the request; any other action
            // returns without sending anything.
            ZoneStateCommand command;
            string description = string.Empty;

            switch (message.Action)
            {
                case Notices.Reacts.INHIBIT:
                    command = ZoneStateCommand.Inhibit;
                    description = Properties.Resources.ZoneCommand_Inhibit_Description;
                    break;
                case Notices.Reacts.DEINHIBIT:
                    command = ZoneStateCommand.Deinhibit;
                    description = Properties.Resources.ZoneCommand_Deinhibit_Description;
                    break;
                case Notices.Reacts.ISOLATE:
                    command = ZoneStateCommand.Isolate;
                    description = Properties.Resources.ZoneCommand_Isolate_Description;
                    break;
                case Notices.Reacts.DEISOLATE:
                    command = ZoneStateCommand.Deisolate;
                    description = Properties.Resources.ZoneCommand_Deisolate_Description;
                    break;
                default:
                    return;
            }

            var request = new ZoneControlRequest(0, Number, command);

            // Announces EXECUTING_COMMAND with the localized description before the request is
            // handed to the panel.
            SendMessage(Notices.Events.EXECUTING_COMMAND, description);
            // The panel sends the request on behalf of this zone, with the timeout taken from the
            // message.
            GetParent<Panel>().SendRequest(this, request, GetReactTimeout(message), true);
        }

        /// <summary>
        /// Builds the notice state from the current State property; Soak, Dcsub, Masked, Discon and
        /// any unlisted value fall back to OFFLINE.
        /// </summary>
        protected override string OnStateChangedMsg(ZoneState oldValue, ZoneState newValu)
        {
            switch (State)
            {
                case ZoneState.Isolate:
                    return Notices.States.ISOLATE;
                case ZoneState.Inhibit:
                    return Notices.States.INHIBIT;
                case ZoneState.Offline:
                    return Notices.States.OFFLINE;
                case ZoneState.Alarm:
                    return Notices.States.ALARM;
                case ZoneState.AlarmConfirmed:
                    return Notices.States.ALARM_CONFIRMED;
                case ZoneState.Trouble:
                    return Notices.States.TROUBLE;
                case ZoneState.Closed:
                    return Notices.States.CLOSED;
                case ZoneState.Open:
                    return Notices.States.OPEN;
                case ZoneState.Short:
                    return Notices.States.SHORT;
                case ZoneState.Fault:
                    return Notices.States.FAULT;
                default:
                    return Notices.States.OFFLINE;
            }
        }
       
    }
}
