// Missing from the part (written from ZoneStorage, its only user): an intrusion zone as the core
// set it up, with the inputs, readers and outputs listed in its tables.
using System;
using System.Collections.Generic;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.IAS
{
    internal class Zone
    {
        private readonly MessageSenderWrapper _messageSender;

        internal Msg Params { get; private set; }

        internal string IntellectId { get { return Params.SourceId; } }

        internal Zone(Msg parameters, MessageSenderWrapper messageSender)
        {
            Params = parameters;
            _messageSender = messageSender;
        }

        /// <summary>The arm state the controllers last reported; UNKNOWN before and after a link loss.</summary>
        internal ZoneArmState ArmState { get; private set; } = ZoneArmState.UNKNOWN;

        /// <summary>
        /// Takes this zone's record (by its _number) from a controller's IAS status: bit 0 of the
        /// type is armed; tamper and alarm are added as states.
        /// </summary>
        internal void OnNewZoneStateReceived(NewZoneStateReceivedEvent ev)
        {
            Tuple<byte, bool, bool> state;
            if (!ContainsController(ev.ControllerId) ||
                !ev.ZoneToState.TryGetValue((uint)Params.GetParamAsInt32("_number"), out state))
                return;
            ArmState = (state.Item1 & 1) > 0 ? ZoneArmState.ARM : ZoneArmState.DISARM;
            var states = new List<string> { ArmState.ToString() };
            if (state.Item2) states.Add("TAMPER");
            if (state.Item3) states.Add("ALARM");
            StatesManager.Inst.UpdateState(Params.SourceType, IntellectId, states.ToArray());
        }

        /// <summary>A zone of a controller that lost its link no longer knows its state.</summary>
        internal void OnControllerLinkStateChanged(ControllerLinkStateChangedEvent ev)
        {
            if (ev.NewLinkState == LinkState.LINK_SET || !ContainsController(ev.ControllerIntellectId))
                return;
            ArmState = ZoneArmState.UNKNOWN;
            StatesManager.Inst.UpdateState(Params.SourceType, IntellectId, ZoneState.CNTR_LINK_LOST.ToString());
        }

        internal bool ContainsInput(string inputId)
        {
            return containsInTable("INPUTS", inputId);
        }

        // A controller takes part in the zone when one of its readers, inputs or outputs is listed:
        // the children are named by the controller's id in their parent_id, which the core sends
        // in the tables' parent_id column.
        internal bool ContainsController(string controllerId)
        {
            foreach (var table in new[] { "INPUTS", "READERS", "OUTPUTS" })
            {
                int count = Params.GetParamAsInt32(table + ".id.count");
                for (int i = 0; i < count; i++)
                {
                    if (Params.GetParam(String.Format("{0}.parent_id.{1}", table, i)) == controllerId)
                        return true;
                }
            }
            return false;
        }

        private bool containsInTable(string table, string id)
        {
            int count = Params.GetParamAsInt32(table + ".id.count");
            for (int i = 0; i < count; i++)
            {
                if (Params.GetParam(String.Format("{0}.id.{1}", table, i)) == id)
                    return true;
            }
            return false;
        }
    }
}
