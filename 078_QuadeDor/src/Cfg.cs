/*
 * Holds the configuration read from one panel as a tree. A Cfg holds its zones, its loops and its
 * sub-panels, which are Cfg objects themselves. Each Loop owns its Devices, and each device points
 * back at its loop. CfgReader builds the tree by creating Cfg objects and appending to these lists
 * as replies arrive; nothing here checks the values or changes them once set.
 */
using System.Collections.Generic;

namespace QuadeDor
{
    internal class Cfg
    {
        internal Cfg(ushort address, string name, byte subAddr)
        {
            Address     = address;
            PanelName   = name;
            SubAddress  = subAddr;
            // All three lists start empty rather than null, so callers can append and enumerate
            // without null checks; a panel read only partly just has shorter lists.
            Zones       = new List<Zone>();
            Loops       = new List<Loop>();
            SubPanels   = new List<Cfg>();
        }

        internal ushort         Address     { get; private set; }
        internal string         PanelName   { get; private set; }
        internal byte           SubAddress  { get; private set; }
        internal List<Zone>     Zones       { get; private set; }
        internal List<Loop>     Loops       { get; private set; }
        internal List<Cfg>      SubPanels   { get; private set; }

        internal class Loop
        {
            internal Loop(byte number, byte devCount)
            {
                Number = number;
                DevCount = devCount;
                Devices = new List<Device>();
            }
            internal List<Device>   Devices { get; private set; }
            internal byte           Number  { get; private set; }
            /// <summary>
            /// DevCount is the count the panel reported; Devices can be shorter when a read stops
            /// early or DevCount exceeds 125.
            /// </summary>
            internal byte           DevCount{ get; private set; }
        }
        internal class Zone
        {
            internal Zone(byte number, string text)
            {
                Number  = number;
                Text    = text;
            }
            internal byte   Number  { get; private set; }
            internal string Text    { get; private set; }
        }
        internal class Device
        {
            internal Device(byte number, Loop parent, byte zone,
                byte type, string text, bool isOff)
            {
                Number  = number;
                Parent  = parent;
                DevZone = zone;
                // The raw byte is cast straight to DeviceTypes, so a value with no named member
                // keeps its number instead of throwing.
                DevType = (DeviceTypes)type;
                Text    = text;
                IsOff   = isOff;
            }
            internal byte           Number  { get; private set; }
            internal Loop           Parent  { get; private set; }
            internal byte           DevZone { get; private set; }
            internal DeviceTypes    DevType { get; private set; }
            internal string         Text    { get; private set; }
            internal bool           IsOff   { get; private set; }
        }
    }
}
