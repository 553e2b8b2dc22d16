/*
 * Holds the column keys for group controller rows: an id, an address and a TCP port, a type, and
 * whatSendOnStart.
 */
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    //groupControllers
    static class GroupControllersTable
    {
        internal const string ID = "id";
        internal const string IpAddress = "ipAddress";
        internal const string PortTCP = "portTCP";
        internal const string Type = "type";
        internal const string WhatSendOnStart = "whatSendOnStart";
    }
}
