/*
 * Holds private helper types for the Version38 controller. LevelSql and TimezoneSql carry SQL text
 * lists and an UpdateHashCode string that starts empty. UpdateAndWaitResult is a three-way outcome
 * type. TimezoneSql's InsertIntervals starts null, but LevelSql's lists start empty.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.Version38.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.Properties;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		private partial class TimezoneSql
		{
			internal List<string> InsertIntervals { get; set; }

			internal string UpdateHashCode { get; set; } = "";
		}

		private class LevelSql
		{
			internal LevelSql()
			{
			}

			internal int Number { get; set; }

			internal List<string> InsertAccessLevelItems { get; set; } = new List<string>();

			internal List<string> InsertAccessLevelKoneItems { get; set; } = new List<string>();

			internal string UpdateHashCode { get; set; } = "";
		}

		private enum UpdateAndWaitResult
		{
			Timeout,
			Success,
			Failure
		}
	}
}
