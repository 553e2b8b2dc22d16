using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using TorlaRel.DeviceSDK;
using TorlaRel.UniPass2Params;

namespace QuadeDor
{
	/// <summary>
	/// Card and fingerprint terminal (BSVEINS_BS4): identification by the server (BS4_IDENT_CARD),
	/// network settings and an IO table ("IO.*.N") like its ProxE readers.
	/// </summary>
	internal class BS4 : Controller
	{
		public BS4(Msg prms) : base(prms) { }

		/// <summary>Only the user and template limits are read here; the network part is added by the controller.</summary>
		internal static Dictionary<string, object> GetUpdateParamsDictionary(List<DSDK_SYS_PARAMETER> sysParams)
		{
			return new Dictionary<string, object>
			{
				{ "users_max", sysParams.Find(x => x.id == (uint)SystemParametersKeys.SYS_KEY_USER_MAX).value },
				{ "palms_max", sysParams.Find(x => x.id == (uint)SystemParametersKeys.SYS_KEY_TEMPLATE_MAX).value },
				{ "system_mode", sysParams.Find(x => x.id == (uint)SystemParametersKeys.SYS_KEY_IDENT_MODE).value }
			};
		}

		internal override Dictionary<string, object> GetUpdateParamsDictionaryNative(List<DSDK_SYS_PARAMETER> sysParams)
		{
			return GetUpdateParamsDictionary(sysParams);
		}

		/// <summary>Writes the identification mode when it differs from the device's; null (nothing to write) otherwise.</summary>
		protected override List<DSDK_SYS_PARAMETER> getCfgNative(List<DSDK_SYS_PARAMETER> currentParams)
		{
			var mode = (uint)DrarerexParams.GetParamAsInt32("system_mode");
			var index = currentParams.FindIndex(p => p.id == (uint)SystemParametersKeys.SYS_KEY_IDENT_MODE);
			if (index >= 0 && currentParams[index].value == mode)
			{
				SendSysMessage(bsveins_run.Properties.Resources.UniPassConfigWriteRejectedFullMatchWithCurrentConfig);
				return null;
			}
			return new List<DSDK_SYS_PARAMETER> { new DSDK_SYS_PARAMETER { id = (uint)SystemParametersKeys.SYS_KEY_IDENT_MODE, value = mode } };
		}

		protected override List<DSDK_IO_EVENT> getIoEventNative()
		{
			return IoTable.Read(DrarerexParams);
		}

		protected override void setIoEvents(List<DSDK_IO_EVENT> ioEventList, ref Dictionary<string, object> paramList)
		{
			IoTable.Write(ioEventList, paramList);
		}
	}

	/// <summary>Palm-vein and fingerprint terminal (BSVEINS_BS5M), set up as BS4.</summary>
	internal class BS5M : BS4
	{
		public BS5M(Msg prms) : base(prms) { }
	}

	/// <summary>Controller of ProxE readers (BSVEINS_PROXE), set up as BS4; its readers are found by SEARCH_RDR.</summary>
	internal class ProxE : BS4
	{
		public ProxE(Msg prms) : base(prms) { }

		internal override FindReaderResults FindReader(uint serial)
		{
			if (_subTerminalSerials.Contains(serial))
				return FindReaderResults.ExternalFirst;
			return base.FindReader(serial);
		}
	}

	/// <summary>The IO table of a terminal as the core keeps it: rows "IO.event/out/delay/count/active_lvl.N", "IO.out.count" rows.</summary>
	internal static class IoTable
	{
		internal static List<DSDK_IO_EVENT> Read(Msg prms)
		{
			var list = new List<DSDK_IO_EVENT>();
			int count = prms.GetParamAsInt32("IO.out.count");
			for (int i = 0; i < count; i++)
				list.Add(new DSDK_IO_EVENT
				{
					event_code = (ushort)prms.GetParamAsInt32($"IO.event.{i}"),
					out_code = (ushort)prms.GetParamAsInt32($"IO.out.{i}"),
					period = (ushort)prms.GetParamAsInt32($"IO.delay.{i}"),
					count = (ushort)prms.GetParamAsInt32($"IO.count.{i}"),
					start_value = (ushort)prms.GetParamAsInt32($"IO.active_lvl.{i}")
				});
			return list;
		}

		internal static void Write(List<DSDK_IO_EVENT> rows, Dictionary<string, object> paramList)
		{
			for (int i = 0; i < rows.Count; i++)
			{
				paramList[$"IO.event.{i}"] = rows[i].event_code;
				paramList[$"IO.out.{i}"] = rows[i].out_code;
				paramList[$"IO.delay.{i}"] = rows[i].period;
				paramList[$"IO.count.{i}"] = rows[i].count;
				paramList[$"IO.active_lvl.{i}"] = rows[i].start_value;
			}
			foreach (var column in new[] { "event", "out", "delay", "count", "active_lvl" })
				paramList[$"IO.{column}.count"] = rows.Count;
		}
	}
}
