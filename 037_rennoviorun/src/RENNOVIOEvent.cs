/*
 * Models one alarm or zone event that is attached to tree nodes and pushed to each of them as a
 * message. AddSource and SetState call each source's EventHandler and then SendEvent, which builds
 * the message key and a description from Name, State, Type, Distance and Operator. Priority is
 * worked out again from Name and State on every state change, before any source is notified.
 */
using DRAREREX.Misc;
using JaldeRen;
using System.Collections.Generic;

namespace rennovio.run
{
    /// <summary>
    /// updatePriority assigns these by checking the rules in the order of the comments and taking
    /// the first one that matches.
    /// </summary>
    enum Priorities
    {
        PRIORITY_1 = 1,    // ZONE_EVENT not CLEARED
        PRIORITY_2,        // ZONE_ALARM ACTIVE
        PRIORITY_3,        // SENSOR_ALARM|SENSOR_ALARM_POS|SYSTEM_ALARM ACTIVE
        PRIORITY_4,        // Any CONFIRMED
        PRIORITY_5,
        PRIORITY_6,
        PRIORITY_NO
    }

    class RENNOVIOEvent
    {
        internal bool Acknowledged { get; set; }

        internal string Name { get; private set; }

        internal string State { get; set; }

        internal long Id { get; private set; }

        internal List<RENNOVIOTreeBase> SourceList { get; set; }

        internal List<RENNOVIOZone> IgnoreZoneList { get; set; }

        internal RENNOVIOZone pointSource { get; set; }
        internal int Target { get; set; }
        internal int Distance {get; private set; }
        internal string Operator { get; set; } // Only for CONFIRMED

        internal string Type { get; private set; }

        internal Priorities Priority { get; private set; }

        /// <summary>
        /// A new event always starts ACTIVE and unacknowledged, with no target and no operator, so
        /// its first priority reflects the ACTIVE state.
        /// </summary>
        internal RENNOVIOEvent(long id, string name, string type = "", int distance = 0)
        {
            Id = id;
            Name = name;
            SourceList = new List<RENNOVIOTreeBase>();
            IgnoreZoneList = new List<RENNOVIOZone>();
            Type = type;
            Distance = distance;
            Target = 0;
            Operator = "";
            Acknowledged = false;
            State = States.ACTIVE;
            updatePriority();
        }

        private void updatePriority()
        {
            // Because ZONE_EVENT only excludes CLEARED, a CONFIRMED ZONE_EVENT stays PRIORITY_1,
            // while a CONFIRMED ZONE_ALARM falls through to PRIORITY_4.
            if (Name == States.ZONE_EVENT && State != States.CLEARED)
                Priority = Priorities.PRIORITY_1;
            else if (Name == States.ZONE_ALARM && State == States.ACTIVE)
                Priority = Priorities.PRIORITY_2;
            else if ((Name == States.SENSOR_ALARM || Name == States.SENSOR_ALARM_POS || Name == States.SYSTEM_ALARM) && State == States.ACTIVE)
                Priority = Priorities.PRIORITY_3;
            else if (State == States.CONFIRMED)
                Priority = Priorities.PRIORITY_4;
            else
                Priority = Priorities.PRIORITY_NO;
        }

        internal void SetTarget(int target, RENNOVIOZone zone)
        {
            Target = target;
            pointSource = zone;
        }

        internal void AddSource(RENNOVIOTreeBase source)
        {
            SourceList.Add(source);
            // The handler sees the event before its message is sent, and only the newly added
            // source is notified, not the earlier ones.
            source.EventHandler(this);
            SendEvent(source);
        }

        internal void AddIgnorZone(RENNOVIOZone zone)
        {
            IgnoreZoneList.Add(zone);
        }

        internal void SetState(string state)
        {
            State = state;
            // Acknowledged is set by CONFIRMED and is not cleared by any later state.
            if (state == States.CONFIRMED)
                Acknowledged = true;
            // Priority is refreshed before the loop, so each handler and each message sees the new
            // value.
            updatePriority();
            foreach (var source in SourceList)
            {
                source.EventHandler(this);
                SendEvent(source);
            }
        }

        internal void SendEvent(RENNOVIOTreeBase source)
        {
            // The key follows Events.GetEventMessage, for example MSG_SENSOR_ALARM_POS_ACTIVE.
            string msg = Events.GetEventMessage(Name, State);
            string description = string.Format(Properties.Resources.MsgType, Type);
            string operatorName = "";
            string type = Type;
            string distance = "";

            // Distance goes into the description and the distance field only for these three
            // names; other events send an empty distance string.
            if (Name == States.ZONE_ALARM || Name == States.ZONE_EVENT || Name == States.SENSOR_ALARM_POS)
            {
                description  += string.Format(Properties.Resources.MsgDistance, Distance);
                distance = Distance.ToString();
            }

            if (State == States.CONFIRMED && Operator != "")
            {
                description += string.Format(Properties.Resources.MsgOperator, Operator);
                operatorName = Operator.ToString();
            }
            source.SendEventMessage(msg, description, operatorName, type, distance);

        }
    }

}
