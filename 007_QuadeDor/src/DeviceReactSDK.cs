/*
 * Carries one command for a biometric terminal controller, together with the object that issued
 * it, an echo string and at most one kind of payload. The payload is a schedule, a user record, a
 * user record with its templates, or an identification server address and port. Each constructor
 * fills the initiator, the command, the echo (empty by default) and only its own payload, leaving
 * the other properties at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net;
using JaldeRen;
using DRAREREX.Misc;
using static ExtensionLib.PVSWrapper;

namespace QuadeDor
{
	// Класс для задания действий контроллеру биометрического терминала
	internal class DeviceReactSDK
	{
		/// <summary>
		/// Fixed at construction; unlike the payload properties, it cannot be reassigned later.
		/// </summary>
		internal readonly DeviceCommands Command;

		/// <summary>
		/// Only the constructors set it.
		/// </summary>
		internal BsTreeBase Initiator { get; private set; }
		internal string Echo { get; set; }
		internal TorlaRel.DeviceSDK.DSDK_USER_DATA UserData { get; set; }
		internal List<TorlaRel.DeviceSDK.DSDK_USER_TEMPLATE> UserTemplates { get; set; }
		internal TorlaRel.DeviceSDK.DSDK_SCHEDULE_DATA ScheduleData { get; set; }
		internal IPAddress IdentServerIP { get; set; }
		internal UInt16 IdentSereverPort { get; set; }

		internal DeviceReactSDK( BsTreeBase initiator, DeviceCommands command, string echo = "" )
		{
			Initiator = initiator;
			Command = command;
			Echo = echo;
		}

		internal DeviceReactSDK( BsTreeBase initiator, DeviceCommands command, TorlaRel.DeviceSDK.DSDK_SCHEDULE_DATA schedule, string echo = "" )
		{
			Initiator = initiator;
			Command = command;
			ScheduleData = schedule;
			Echo = echo;
		}

		internal DeviceReactSDK( BsTreeBase initiator, DeviceCommands command, TorlaRel.DeviceSDK.DSDK_USER_DATA userData, string echo = "" )
		{
			Initiator = initiator;
			Command = command;
			UserData = userData;
			Echo = echo;
		}

		internal DeviceReactSDK( BsTreeBase initiator, DeviceCommands command, TorlaRel.DeviceSDK.DSDK_USER_DATA userData, List<TorlaRel.DeviceSDK.DSDK_USER_TEMPLATE> userTemplates, string echo = "" )
		{
			Initiator = initiator;
			Command = command;
			UserData = userData;
			UserTemplates = userTemplates;
			Echo = echo;
		}

		internal DeviceReactSDK( BsTreeBase initiator, DeviceCommands command, IPAddress identIP, UInt16 identPort, string echo = "" )
		{
			Initiator = initiator;
			Command = command;
			IdentServerIP = identIP;
			IdentSereverPort = identPort;
			Echo = echo;
		}
	}
}
