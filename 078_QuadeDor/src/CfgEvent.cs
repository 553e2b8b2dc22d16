/*
 * Event data that CfgReader raises for log lines, failure, interruption and the three kinds of
 * finished read, optionally carrying the configuration that was read.
 */
using System;

namespace QuadeDor
{
    internal class CfgEvent : EventArgs
    {
        internal CfgEvent(EventType type, Cfg cfg = null, string info = "")
        {
            Type            = type;
            Configuration   = cfg;
            Info            = info;
        }

        internal enum EventType
        {
            /// <summary>
            /// Log events carry their text in Info and leave Configuration null.
            /// </summary>
            Log,
            Failed,
            CompletedFull,
            CompletedPanel,
            CompletedPanels,
            Interrupted
        }

        internal Cfg        Configuration   { get; private set; }
        internal EventType  Type            { get; private set; }
        internal string     Info            { get; private set; }
    }
}
