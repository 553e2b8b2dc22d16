/*
 * Reconfigures a controller's access masks and updates its firmware, and declares small data
 * holders used elsewhere in the class. Each mask step writes a request code into the extOpt field
 * of kdUpdateConf through updateFieldAndWaitUntilChanged, and treats any result other than Success
 * as failure, logging only the result value. sendCopSpecMask empties keCopSpecificAccessMask and
 * rebuilds it from the stored group settings. It then requests the mask update and the apply, in
 * that order. updateFirmware uploads the first package it finds by FTP and then drops the
 * connections and waits for the device; with no package it installs individual files over a
 * database connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using JaldeRen;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Objects.Version46.Packets;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		private enum CheckUserZoneRightsResult
		{
			ZONE_ACTION_ALLOWED,
			ONLY_ACCESS_ALLOWED,
			NO_ACCESS_AT_ALL
		}

		/// <summary>
		/// Every caller in this file handles Timeout and Failure the same way: it logs the value
		/// and returns false.
		/// </summary>
		private enum UpdateAndWaitResult
		{
			Timeout,
			Success,
			Failure
		}

		/// <summary>
		/// Returns false with no controller request when _kone_group is empty or has no stored
		/// settings. By then the table has already been emptied.
		/// </summary>
		private bool sendCopSpecMask()
		{
			using(var cmd = this._dbConnection.CreateCommand())
			{
				// Deleting first means each run rebuilds the table from the current group settings
				// instead of adding to old rows.
				cmd.CommandText = String.Format("DELETE FROM {0}", "keCopSpecificAccessMask");
				cmd.ExecuteNonQueryAndLog();
			}

		    var copGroupName = _dataHolder.Params.Value.GetParam("_kone_group");
		    if (String.IsNullOrEmpty(copGroupName))
		    {
		        return false;
		    }
		    var copGroupSettings = Storage.Inst.GetKoneGroupSettings(copGroupName);
		    if(copGroupSettings == null)
		    {
		        return false;
		    }
		    // The dictionary indexer throws KeyNotFoundException if the settings lack
		    // MELSANIA_KONE_GROUP_COP. Each group entry is written twice, once with 1 and once
		    // with 2.
		    var copGroups = copGroupSettings["MELSANIA_KONE_GROUP_COP"];
			foreach (var copGroup in copGroups)
			{
				this.writeCopSpecMask(copGroup, copGroupSettings, 1);
				this.writeCopSpecMask(copGroup, copGroupSettings, 2);
			}

			// The apply request is only sent after the update request succeeds, so a timeout here
			// leaves the new mask written but not applied.
			UpdateAndWaitResult result = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				(int)EExtOpt.eUpdateCopSpecifMask, APPLY_TIMEOUT); //обновляем маску
			if (result != UpdateAndWaitResult.Success)
			{
				Program.Log.InfoFormat("{0}", result);
				return false;
			}

			result = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				(int)EExtOpt.eApplyCopSpecifMask, APPLY_TIMEOUT); //включаем маску
			if (result != UpdateAndWaitResult.Success)
			{
				Program.Log.InfoFormat("{0}", result);
				return false;
			}

			return true;
		}

		private bool clearDopGlobalMask(DRAREREX.Misc.Msg react)
		{
			UpdateAndWaitResult result = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				(int)EExtOpt.eDeinitializeDopGlobalMask, APPLY_TIMEOUT);
			if (result != UpdateAndWaitResult.Success)
			{
				Program.Log.InfoFormat("{0}", result);
				return false;
			}

			return true;
		}

		private bool clearCopGlobalMask(DRAREREX.Misc.Msg react)
		{
			UpdateAndWaitResult result = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				(int)EExtOpt.eDeinitializeCopGlobalMask, APPLY_TIMEOUT);
			if (result != UpdateAndWaitResult.Success)
			{
				Program.Log.InfoFormat("{0}", result);
				return false;
			}

			return true;
		}

		private bool disconnectWithEvriDors(DRAREREX.Misc.Msg react)
		{
			// Settings are looked up by the message's SourceId, whereas sendCopSpecMask looks them
			// up by the _kone_group parameter.
			Dictionary<string, List<DRAREREX.Misc.Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(react.SourceId);
			if(koneGroupSettings == null)
			{
				return false;
			}
            // Only the first MELSANIA_KONE_GROUP entry is read. A missing key or an empty list
            // throws here instead of returning false.
            byte timeOfReconnection = koneGroupSettings["MELSANIA_KONE_GROUP"][0].GetParamAsByte ("_time_of_reconnection");
			// A null reply from executeCommand closes every connection with a link-lost event
			// before false is returned.
			if(this.executeCommand(new DisconnectWithControllersPacket(1, timeOfReconnection), 3, _dataHolder.IsAllLogLevel) == null)
			{
				this.safeCloseAllConnectionsAndGenerateLinkLost(true);
				return false;
			}
			return true;
		}

		private bool clearDopSpecMask()
		{
			UpdateAndWaitResult result = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				(int)EExtOpt.eDeinitializeDopSpecMask, APPLY_TIMEOUT);
			if (result != UpdateAndWaitResult.Success)
			{
				Program.Log.InfoFormat("{0}", result);
				return false;
			}

			return true;
		}

		private bool clearCopSpecMask()
		{
			UpdateAndWaitResult result = this.updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt",
				(int)EExtOpt.eDeinitializeCopSpecMask, APPLY_TIMEOUT);
			if (result != UpdateAndWaitResult.Success)
			{
				Program.Log.InfoFormat("{0}", result);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Trial starts at 0 in the constructor; all other fields are left at their defaults for
		/// the caller to fill.
		/// </summary>
		private class AccessRequestStruct
		{
			internal byte[] EventId;
			internal Reader Reader;
			internal JaldeRen.User User;
			internal int Trial;
			internal ulong Card;
			internal byte[] CardBytes;
			internal ulong FacilityCode;
			internal byte PinReaderNumber;
			internal byte OtherReaderNumber;
			internal bool SuspeciousBehavior;
			internal SiteManager.SecondAuthFactor SecondAuthenticationFactor;
			internal bool isAccessCode;

			internal AccessRequestStruct()
			{
				this.Trial = 0;
			}
		}

		private class OnlineModeZoneRequest
		{
			/// <summary>
			/// Set once at construction from local time, so it records when the request object was
			/// created, not when it is handled.
			/// </summary>
			internal readonly DateTime DateTime;
			internal Reader Reader;
			internal ulong Card;
			internal ulong FacilityCode;

			internal OnlineModeZoneRequest()
			{
				this.DateTime = DateTime.Now;
			}
		}

		private class OnlineModeZoneRequestToOperator
		{
			internal readonly DateTime DateTime;
			internal byte[] EventId;
			internal bool ToArm;
			internal int ZoneNumber;
			internal Reader Reader;
			internal JaldeRen.User User;
			internal ulong Card;
			internal ulong FacilityCode;

			internal OnlineModeZoneRequestToOperator()
			{
				this.DateTime = DateTime.Now;
			}
		}

		/// <summary>
		/// Both lists are created empty, so callers can Add without null checks. The list
		/// properties of TimezoneSql and LevelSql stay null until assigned.
		/// </summary>
		class UserSql
		{
			internal UserSql()
			{
				this.InsertKdCards = new List<string>();
				this.InsertAxxPersonToAccessLevel = new List<string>();
			}

			internal string DeleteId { get; set; }

			internal string InsertAxxPerson { get; set; }

			internal List<string> InsertKdCards { get; private set; }

			internal List<string> InsertAxxPersonToAccessLevel { get; private set; }
		}

		private class TimezoneSql
		{
			internal TimezoneSql()
			{

			}

            internal int Number { get; set; }

			internal List<string> InsertIntervals { get; set; }

			internal string UpdateHashCode { get; set; }
		}

		private class LevelSql
		{
			internal LevelSql()
			{

			}

			internal int Number { get; set; }

			internal List<string> InsertAccessLevelItems { get; set; }

			internal List<string> InsertAccessLevelKoneItems { get; set; }

			internal string UpdateHashCode { get; set; }
		}

		/// <summary>
		/// Returns the first character only when it is '1' or '2'. For example, "2.05" gives "2"
		/// and "3.1" gives "". The result prefixes PICfw.hex, so an empty result selects plain
		/// PICfw.hex.
		/// </summary>
		internal string GetPicVersion()
		{
			if (this._dataHolder.Params.Value == null)
			{
				Program.Log.Warn("Missing controller parameters!");
				return "";
			}
			var picVersion = this._dataHolder.Params.Value.GetParam("_devFwVersion");
			if (picVersion.Length == 0)
			{
				Program.Log.Warn("Missing version of PIC in controller parameters!");
				return "";
			}
			char ch = picVersion[0];
			if (ch == '1' || ch == '2')
			{
				return ch.ToString();
			}
			return "";
		}

		private void updateFirmware(DRAREREX.Misc.Msg react)
		{
			//Запрещаем удаление контроллера - между откатом в старую прошивку и последующим конфигурированием в нем, отключение от сервера
			//совершенно не нужно
			this.delayDissconnection(120, true);
			List<string> addInfo = new List<string>();
			this._dataHolder.SendCmdStartEvent(react);
			var result = false;
			var path = react.GetParam("path");
			// The unprotect time is only added when _use_firewall is set. For example, a value of
			// 60 gives (240 + 60) * 1000 = 300000 ms for the auto and 4reboot waits.
			int time = this._dataHolder.Params.Value.GetParamAsBool("_use_firewall") ? 
                this._dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") : 0;
			//указали минимально возможное время unprotect + время обновления
			int sendTime = (240 + time) * 1000;
			//по умолчанию миллисекунды - при этом время ограничено сверху числом~2billion 
			//пересчитаем в реальное время
			if (File.Exists(Path.Combine(path, "update_auto.tar.cpt")))
			{

				// Packages are checked in the order auto, simple, 4reboot, and only the first one
				// present is used.
				result = this.updateFirmwareInternalByOnePack(react, addInfo, "update_auto.tar.cpt");
				if (result)
				{
					this._dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
					this.safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);
					this._dataHolder.WaitingForUpdate(sendTime);
				}
			}
			else if (File.Exists(Path.Combine(path, "update_simple.tar.cpt")))
			{
				result = this.updateFirmwareInternalByOnePack(react, addInfo, "update_simple.tar.cpt");
				if(result)
				{
					this._dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
					this.safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);

					// The simple package waits a fixed 10000 ms instead of sendTime.
					this._dataHolder.WaitingForUpdate(10000);
				}
			}
			else if (File.Exists(Path.Combine(path, "update_4reboot.tar.cpt")))
			{
				result = this.updateFirmwareInternalByOnePack(react, addInfo, "update_4reboot.tar.cpt");
				if(result)
				{
					// The restart outcome replaces the upload outcome, so this branch reports
					// whether the restart succeeded.
					result = this.handleRestartReact(new DRAREREX.Misc.Msg(react.SourceType, react.SourceId, "RESTART_FULL"), Resources.OnDemand);
					this._dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
					this.safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);

					this._dataHolder.WaitingForUpdate(sendTime);
				}
			}
			else
			{
				// Without a package, the connections are closed without generating link-lost and a
				// database connection is opened. If that connection fails, the failure is reported
				// here and the method returns before the final report.
				this.safeCloseAllConnectionsAndGenerateLinkLost(false, Resources.ByUpdater);
				if (this.connectDb())
				{
					this._dataHolder.SendInfoMessage(Resources.DBConnectedUpdating);
				}
				else
				{
					this._dataHolder.SendCommandResult(react, false, null, Resources.ConnectionFaild);
					this.safeCloseSSHTunnel();
					return;
				}
				// The SSH tunnel is closed after the install whether or not the install succeeded.
				result = this.updateFirmwareInternal(react, ref addInfo);
				this.safeCloseSSHTunnel();
			}
			// addInfo names what was installed, for example "(kdApp, 2PICfw.hex)", or "()" when
			// nothing was.
			this._dataHolder.SendCommandResult(react, result, String.Format("({0})", String.Join(", ", addInfo.ToArray())));
		}

		private bool updateFirmwareInternal(DRAREREX.Misc.Msg react, ref List<string> addInfo)
		{
			var path = react.GetParam("path");
			// A null result skips that file and a false result aborts with false. If both files
			// give null, the method still returns true with nothing installed.
			var result = this._dataHolder.CopyFileAndWaitUntilInstalled(this._dbConnection, path, "kdApp", 1);
			if (result.HasValue)
			{
				if (result.Value)
				{
					addInfo.Add("kdApp");
				}
				else
				{
					return false;
				}
			}
			// The same version-prefixed name is used as the FTP upload in
			// updateFirmwareInternalByOnePack.
			string picVerAndExtention = this.GetPicVersion() + "PICfw.hex";
			result = this._dataHolder.CopyFileAndWaitUntilInstalled(this._dbConnection, path, picVerAndExtention, 5);
			if (result.HasValue)
			{
				if (result.Value)
				{
					addInfo.Add(picVerAndExtention);
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		private bool updateFirmwareInternalByOnePack(DRAREREX.Misc.Msg react, List<string> addInfo, string packFileName)
		{
		    var sourcePath = react.GetParam("path");
		    var ip = this._dataHolder.Params.Value.GetParam("_ip");
		    // Tunneling is used only when _use_ssh is exactly 1. The key is decoded only when it
		    // tests as Base64 and is otherwise passed as stored.
		    var sshTunnel = this._dataHolder.Params.Value.GetParamAsInt32("_use_ssh") == 1;
		    var sshPrivateKey = this._dataHolder.Params.Value.GetParam("_ssh_private_key");
		    if (Base64.IsBase64(sshPrivateKey))
		    {
		        sshPrivateKey = Base64.DecodeFrom64(sshPrivateKey);
		    }

            BaseFtpUtils ftpUtils = BaseFtpUtils.Create(ip, sshTunnel, "NDRintll", sshPrivateKey);

            // The PIC and kdApp uploads are best effort: a failed copy only suppresses the info
            // message and does not stop the update.
            ftpUtils.DeleteFileOnFtpServer("PICfw.hex");
		    if (ftpUtils.CopyFileToFtp(this.GetPicVersion() + "PICfw.hex", sourcePath))
			{
				_dataHolder.SendInfoMessage(String.Format(Resources.FileUploadedSuccessfully, Path.Combine(sourcePath, this.GetPicVersion() + "PICfw.hex")));
		    }

		    ftpUtils.DeleteFileOnFtpServer("kdApp.cpt");
		    if (ftpUtils.CopyFileToFtp("kdApp.cpt", sourcePath))
		    {
				_dataHolder.SendInfoMessage(String.Format(Resources.FileUploadedSuccessfully, Path.Combine(sourcePath, "kdApp.cpt")));
		    }

			// checksum.md5 is optional, but if the local file exists, a failed upload aborts the
			// update.
			var md5Path = Path.Combine(sourcePath, "checksum.md5");
		    if (File.Exists(md5Path))
		    {
				if (!ftpUtils.CopyFileToFtp("checksum.md5", sourcePath))
				{
					return false;
				}
				_dataHolder.SendInfoMessage(String.Format(Resources.FileUploadedSuccessfully, md5Path));
			}

            // The package itself must upload; on failure false is returned without touching
            // addInfo or rights synchronization.
            if (!ftpUtils.CopyFileToFtp(packFileName, sourcePath))
		    {
		        return false;
		    }
		    _dataHolder.SendInfoMessage(String.Format(Resources.FileUploadedSuccessfully, Path.Combine(sourcePath, packFileName)));
			addInfo.Add(packFileName);
			// Rights synchronization after reconnection is disabled only once the package has
			// uploaded.
			this.DisableRightsSynchronizationAfterConnection(true);
			return true;
		}
	}
}
