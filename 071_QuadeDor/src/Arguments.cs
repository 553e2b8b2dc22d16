/*
 * Event-argument carriers for an alarm list, error text and a state change; each one exposes its
 * value through a property that only its constructor sets. StateArgs tells whether the main state
 * changed, as opposed to a secondary state or an alarm.
 */
using System;

namespace QuadeDor
{
    internal sealed class AlarmsArgs : EventArgs
    {
        internal G4T.XML_Alarm[] Alarms { get; private set; }
        internal AlarmsArgs(G4T.XML_Alarm[] alarms)
        {
            Alarms = alarms;
        }
    }

    internal sealed class ErrorEventArgs : EventArgs
    {
        internal string Error { get; private set; }

        internal ErrorEventArgs(string value)
        {
            Error = value;
        }
    }

    internal sealed class StateArgs : EventArgs
    {
        internal bool IsMainStateChanged { get; private set; }

        internal StateArgs(bool isMainStateChanged)
        {
            IsMainStateChanged = isMainStateChanged;
        }
    }
}
