/*
 * Five field names. Each value starts lowercase even where the identifier doesn't.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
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
