/*
 * Five field names as constants. The identifiers mix cases, but each value starts lowercase, for
 * example ipAddress.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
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
