/*
 * Holds five name constants: ID's text is lowercase "id", and PortTCP's text keeps the uppercase
 * TCP.
 */
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	static class GroupControllersTable
	{
		internal const string ID = "id";
		internal const string IpAddress = "ipAddress";
		internal const string PortTCP = "portTCP";
		internal const string Type = "type";
		internal const string WhatSendOnStart = "whatSendOnStart";

	}
}
