/*
 * Holds five string keys for group controller records: id, IP address, TCP port, type and what to
 * send on start.
 */
using static System.Net.Mime.MediaTypeNames;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class GroupControllersTable
	{
		public const string ID = "id";
		public const string IpAddress = "ipAddress";
		public const string PortTCP = "portTCP";
		public const string Type = "type";
		public const string WhatSendOnStart = "whatSendOnStart";
	}
}
