/*
 * Column names for a table of group controllers: id, IP address, TCP port, type and what to send
 * on start.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    internal static class GroupControllersTable
    {
        internal const string ID = "id";
        internal const string IpAddress = "ipAddress";
        internal const string PortTCP = "portTCP";
        internal const string Type = "type";
        internal const string WhatSendOnStart = "whatSendOnStart";
    }
}
