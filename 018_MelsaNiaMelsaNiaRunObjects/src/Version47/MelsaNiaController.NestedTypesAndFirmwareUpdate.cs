using System.Net.Sockets;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using MelsaNia.MelsaNiaRun.Common;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Dependency.SSH;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version47.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.SiteManager;
using MelsaNia.MelsaNiaRun.Tools;
using MelsaNia.MelsaNiaRun.UsersStorage;

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;

namespace MelsaNia.MelsaNiaRun.Objects.Version47 {
	public partial class MelsaNiaController : IVersionSpecific {
		#region functions and react for v4.7 only

		/// <summary>
		/// Обновление списка считывателей, использующих маску доступа контроллеров KONE. Основан на настройках KoneGroup
		/// </summary>
		private bool sendCopSpecMask() {
			// clear keCopSpecificAccessMask
			using (MySqlCommand cmd = _dbConnection.CreateCommand()) {
				// The table is emptied before the group checks, so a missing or unknown group
				// still leaves no specific-mask rows behind.
				cmd.CommandText = string.Format("DELETE FROM {0}", "keCopSpecificAccessMask");
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}
			// получаем список считывателей
			string groupNumber = _dataHolder.Params.Value.GetParam("_kone_group");
			// Returns false with the table already cleared when no _kone_group is set.
			if(string.IsNullOrEmpty(groupNumber)) {
				return false;
			}
			var koneParams = Storage.Inst.GetKoneGroupSettings(groupNumber);
			if(koneParams == null) {
				return false;
			}
			// список считывателей
			foreach(Msg react in koneParams["MELSANIA_KONE_GROUP_COP"]) {
				// Every reader in the group gets two writes, one with 1 and one with 2 as the last
				// argument.
				writeCopSpecMask(react, koneParams, 1);
				writeCopSpecMask(react, koneParams, 2);
			}
			// обязательно меняем команду - для того, чтобы обновилась маска контроллера
			UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2107, APPLY_TIMEOUT);
			// The two extOpt writes run in order. The second is skipped if the first times out or
			// fails, and only the result name is logged.
			if(result != UpdateAndWaitResult.Success) {
				Program.Log.InfoFormat("{0}", result);
				return false;
			}
			// This is reached only after the 2107 change is confirmed, so the field changes twice
			// in a row.
			result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2108, APPLY_TIMEOUT);
			if(result != UpdateAndWaitResult.Success) {
				Program.Log.InfoFormat("{0}", result);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Writes 2111 to kdUpdateConf.extOpt and waits for the change. Any result other than
		/// Success is logged and returns false.
		/// </summary>
		private bool clearDopGlobalMask(Msg react) {
			UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2111, APPLY_TIMEOUT);
			if(result != UpdateAndWaitResult.Success) {
				Program.Log.InfoFormat("{0}", result);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same as clearDopGlobalMask, but with 2113.
		/// </summary>
		private bool clearCopGlobalMask(Msg react) {
			UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2113, APPLY_TIMEOUT);
			if(result != UpdateAndWaitResult.Success) {
				Program.Log.InfoFormat("{0}", result);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Group settings are looked up by the command's SourceId, not by the _kone_group parameter
		/// that sendCopSpecMask uses.
		/// </summary>
		private bool disconnectWithEvriDors(Msg react) {
			Dictionary<string, List<Msg>> groupKone = Storage.Inst.GetKoneGroupSettings(react.SourceId);
			if(groupKone == null) {
				return false;
			}
			// The group needs at least one MELSANIA_KONE_GROUP entry. A missing key or an empty
			// list throws here.
			byte reconnectionTime = groupKone["MELSANIA_KONE_GROUP"][0].GetParamAsByte("_time_of_reconnection");
			var command = new DisconnectWithControllersPacket(1, reconnectionTime);
			var res = executeCommand(command, 3, _dataHolder.IsAllLogLevel);
			// A null reply closes the external connections and reports link lost before returning
			// false.
			if(res == null) {
				safeCloseAllConnectionsAndGenerateLinkLost(true, null);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same wait-and-log pattern, with 2112.
		/// </summary>
		private bool clearDopSpecMask() {
			UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2112, APPLY_TIMEOUT);
			if(result != UpdateAndWaitResult.Success) {
				Program.Log.InfoFormat("{0}", result);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same wait-and-log pattern, with 2114.
		/// </summary>
		private bool clearCopSpecMask() {
			UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("kdUpdateConf", "extOpt", 2114, APPLY_TIMEOUT);
			if(result != UpdateAndWaitResult.Success) {
				Program.Log.InfoFormat("{0}", result);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns "1" or "2" from the first character of _devFwVersion, and empty otherwise.
		/// Callers prefix it to PICfw.hex, giving "1PICfw.hex", "2PICfw.hex" or "PICfw.hex".
		/// </summary>
		internal String GetPicVersion() {
			if(_dataHolder.Params.Value == null) {
				Program.Log.Warn("Missing controller parameters!");
				return "";
			}
			string firmwareVersion = _dataHolder.Params.Value.GetParam("_devFwVersion");
			if(firmwareVersion.Length == 0) {
				Program.Log.Warn("Missing version of PIC in controller parameters!");
				return "";
			}
			char pc = firmwareVersion[0];
			return pc == '1' || pc == '2' ? pc.ToString() : "";
		}

		/// <summary>
		/// Uses the first pack found in this order: update_auto, update_simple, update_4reboot. If
		/// none is present, files are copied one at a time through the database.
		/// </summary>
		private void updateFirmware(Msg react) {
			delayDissconnection(120, true);

			List<String> addInfo = new List<String>();

			_dataHolder.SendCmdStartEvent(react);

			bool updateRes;

			String path = react.GetParam(@"path");
			// Unprotect time counts only when _use_firewall is set. For example, _unprotect_time
			// 60 gives (240 + 60) * 1000 = 300000 ms.
			int unprotectTime = _dataHolder.Params.Value.GetParamAsBool("_use_firewall") ? _dataHolder.Params.Value.GetParamAsInt32("_unprotect_time") : 0;
			int timeoutInMs = (240 + unprotectTime) * 1000;

			if(File.Exists(Path.Combine(path, "update_auto.tar.cpt"))) {
				updateRes = updateFirmwareInternalByOnePack(react, addInfo, "update_auto.tar.cpt");
				if(updateRes) {
					_dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
					safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);
					_dataHolder.WaitingForUpdate(timeoutInMs);
				}
			} else if(File.Exists(Path.Combine(path, "update_simple.tar.cpt"))) {
				updateRes = updateFirmwareInternalByOnePack(react, addInfo, "update_simple.tar.cpt");
				if(updateRes) {
					_dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
					safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);
					// The simple pack waits a fixed 10000 ms, whatever the firewall settings.
					_dataHolder.WaitingForUpdate(10000);
				}	
			} else if(File.Exists(Path.Combine(path, "update_4reboot.tar.cpt"))) {
				updateRes = updateFirmwareInternalByOnePack(react, addInfo, "update_4reboot.tar.cpt");
				if(updateRes) {
					// The restart result overwrites updateRes, so the reported outcome is the
					// restart's, not the upload's.
					updateRes = handleRestartReact(new Msg(react.SourceType, react.SourceId, "RESTART_FULL"), Resources.OnDemand);
					_dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
					safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.ByUpdater);
					_dataHolder.WaitingForUpdate(timeoutInMs);
				}	
			} else {
				// Unlike the pack branches, this closes all connections, not only the external
				// ones, before reconnecting to the database.
				safeCloseAllConnectionsAndGenerateLinkLost(onlyExternalConnection: false, description: Resources.ByUpdater);
				bool isDbConnected = connectDb();
				if(isDbConnected) {
					_dataHolder.SendInfoMessage(Resources.DBConnectedUpdating);
				} else {
					_dataHolder.SendCommandResult(react, false, null, Resources.ConnectionFaild);
					safeCloseSSHTunnel();
					return;
				}
				updateRes = updateFirmwareInternal(react, ref addInfo);
				safeCloseSSHTunnel();
			}
			// addInfo names the installed files, for example "(kdApp, 1PICfw.hex)".
			_dataHolder.SendCommandResult(react, updateRes, String.Format("({0})", string.Join(", ", addInfo.ToArray())));
		}

		/// <summary>
		/// A null copy result counts as neither success nor failure. The file is left out of
		/// addInfo and the next step still runs.
		/// </summary>
		private bool updateFirmwareInternal(Msg react, ref List<String> addInfo) {
			String path = react.GetParam("path");

			bool? copyResult = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, path, "kdApp", 1);
			if(copyResult.HasValue) {
				if(copyResult.Value) {
					addInfo.Add(@"kdApp");
				} else {
					return false;
				}
			}

			// The PIC file name depends on GetPicVersion, so an unknown version asks for plain
			// "PICfw.hex".
			String firmwareFileName = GetPicVersion() + @"PICfw.hex";
			copyResult = _dataHolder.CopyFileAndWaitUntilInstalled(_dbConnection, path, firmwareFileName, 5);
			if(copyResult.HasValue) {
				if(copyResult.Value) {
					addInfo.Add(firmwareFileName);
				} else {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Uploads of the PIC firmware and kdApp.cpt only decide whether an info message is sent.
		/// Failures of checksum.md5 or the pack abort with false.
		/// </summary>
		private bool updateFirmwareInternalByOnePack(Msg react, List<String> addInfo, string packFileName) {
			String path = react.GetParam("path");

			String ip = _dataHolder.Params.Value.GetParam("_ip");
			bool useSsh = _dataHolder.Params.Value.GetParamAsInt32("_use_ssh") == 1;
			String sshPrivateKey = _dataHolder.Params.Value.GetParam("_ssh_private_key");
			// A key that passes IsBase64 is decoded first. Any other key is used as given.
			if(Base64.IsBase64(sshPrivateKey)) {
				sshPrivateKey = Base64.DecodeFrom64(sshPrivateKey);
			}
			// This overload fixes the login to "ctrluser"; the FTP path keeps FtpUtils' default
			// password.
			BaseFtpUtils ftpUtils = BaseFtpUtils.Create(ip, useSsh, "ctrluser", sshPrivateKey);
			// Delete errors are handled inside DeleteFileOnFtpServer and never stop the upload
			// that follows.
			ftpUtils.DeleteFileOnFtpServer(@"PICfw.hex");
			if(ftpUtils.CopyFileToFtp(GetPicVersion() + @"PICfw.hex", path)) {
				_dataHolder.SendInfoMessage(String.Format(Resources.FileUploadedSuccessfully, Path.Combine(path, GetPicVersion() + @"PICfw.hex")));
			}
			ftpUtils.DeleteFileOnFtpServer(@"kdApp.cpt");
			if(ftpUtils.CopyFileToFtp(@"kdApp.cpt", path)) {
				_dataHolder.SendInfoMessage(String.Format(Resources.FileUploadedSuccessfully, Path.Combine(path, @"kdApp.cpt")));
			}

			string checksumPath = Path.Combine(path, @"checksum.md5");
			if(File.Exists(checksumPath)) {
				if(!ftpUtils.CopyFileToFtp(@"checksum.md5", path)) {
					return false;
				}
				_dataHolder.SendInfoMessage(String.Format(Resources.FileUploadedSuccessfully, checksumPath));
			}

			// The pack goes last, after the checksum file it may be checked against.
			if(!ftpUtils.CopyFileToFtp(packFileName, path)) {
				return false;
			}
			_dataHolder.SendInfoMessage(String.Format(Resources.FileUploadedSuccessfully, Path.Combine(path, packFileName)));

			addInfo.Add(packFileName);
			// Reached only when the pack upload succeeded.
			DisableRightsSynchronizationAfterConnection(true);

			return true;
		}

		#endregion functions and react for v4.7 only

		/// <summary>
		/// AccessRequest query data
		/// </summary>
		private class AccessRequestStruct {
			#region fields

			/// <summary>
			/// Комбинация данных контроллера (3 байта), времени (7 байт),  номера считывателя (1 байт) и порядкового номера запроса (1 байт), одинаковая для одного запроса на доступ
			/// </summary>
			internal Byte[] EventId;
			/// <summary>
			/// Считыватель по запросу доступа
			/// </summary>
			internal Reader Reader;
			/// <summary>
			/// Пользователь по запросу доступа
			/// </summary>
			internal User User;
			/// <summary>
			/// Кол-во неправильных попыток ввести код доступа/считать карту при ожидании кода доступа/карты
			/// </summary>
			internal int Trial;
			/// <summary>
			/// Считанный с карты номер берем из таблицы записей о считывании карт RECORD
			/// </summary>
			internal ulong Card;
			/// <summary>
			/// Изначальные биты карты
			/// </summary>
			internal byte[] CardBytes;
			/// <summary>
			/// Код ОУ. нужно для Weigand
			/// </summary>
			internal ulong FacilityCode;
			/// <summary>
			/// Считыватель, с которого нужно считать код доступа/карту
			/// </summary>
			internal byte PinReaderNumber;
			/// <summary>
			/// Считыватель на входе/выходе
			/// </summary>
			internal byte OtherReaderNumber;
			/// <summary>
			/// Флаг, указывающий является ли текущий запрос доступа подозрительным (фактор соучастия)
			/// </summary>
			internal bool SuspeciousBehavior;
			/// <summary>
			/// Также может содержать комбинацию
			/// </summary>
			internal SiteManager.SecondAuthFactor SecondAuthenticationFactor;
			/// <summary>
			/// Флаг, указывает на первый фактор доступа (false - карта; true - пин-код)
			/// </summary>
			internal bool isAccessCode;

			#endregion

			internal AccessRequestStruct() {
				Trial = 0;
			}
		}

		/// <summary>
		/// Online Mode Zone Request data
		/// </summary>
		private class OnlineModeZoneRequest {
			#region fields

			/// <summary>
			/// Set once from local DateTime.Now when the request object is created.
			/// </summary>
			internal readonly DateTime DateTime;
			/// <summary>
			/// Считыватель, на котором осуществлялся запрос
			/// </summary>
			internal Reader Reader;
			internal ulong Card;
			internal ulong FacilityCode;

			#endregion

			internal OnlineModeZoneRequest() {
				DateTime = DateTime.Now;
			}
		}

		/// <summary>
		/// Online Mode Zone Request To Operator data
		/// </summary>
		private class OnlineModeZoneRequestToOperator {
			#region fields

			internal readonly DateTime DateTime;
			/// <summary>
			/// Комбинация данных контроллера (3 байта), времени (7 байт),  номера считывателя (1 байт) и порядкового номера запроса (1 байт), одинаковая для одного запроса на доступ
			/// </summary>
			internal Byte[] EventId;
			/// <summary>
			/// Постановка на охрану. Значение false - снятие с охраны
			/// </summary>
			internal bool ToArm;
			/// <summary>
			/// Номер зоны (количество секунд для режима ТВ)
			/// </summary>
			internal int ZoneNumber; 
			/// <summary>
			/// Считыватель по запросу доступа
			/// </summary>
			internal Reader Reader;
			/// <summary>
			/// Пользователь по запросу
			/// </summary>
			internal User User;
			internal ulong Card;
			internal ulong FacilityCode;

			#endregion

			internal OnlineModeZoneRequestToOperator() {
				DateTime = DateTime.Now;
			}
		}

		/// <summary>
		/// The two lists are created in the constructor and have private setters, so they are never
		/// null. DeleteId and InsertAxxPerson stay null until set.
		/// </summary>
		private class UserSql {
			internal UserSql() {
				InsertKdCards = new List<String>();
				InsertAxxPersonToAccessLevel = new List<String>();
			}

			internal String DeleteId { get; set; }
			internal String InsertAxxPerson { get; set; }
			internal List<String> InsertKdCards { get; private set; }
			internal List<String> InsertAxxPersonToAccessLevel { get; private set; }
		}

		/// <summary>
		/// Unlike UserSql, InsertIntervals is not initialised and is null until assigned.
		/// </summary>
		private class TimezoneSql {
			internal TimezoneSql() {
			}
			/// <summary>
			/// Номер часового пояса
			/// </summary>
			internal int Number { get; set; }
			/// <summary>
			/// ИНСЕРТы для записей в timezoneinterval
			/// </summary>
			internal List<String> InsertIntervals { get; set; }
			/// <summary>
			/// Сумма хэш-кодов интервалов. Используется, чтобы поля обновлять только когда реально данные отличаются
			/// </summary>
			internal string UpdateHashCode { get; set; }
		}

		/// <summary>
		/// InsertAccessLevelItems and InsertAccessLevelKoneItems are null until assigned.
		/// </summary>
		private class LevelSql {
			internal LevelSql() {
			}
			/// <summary>
			/// Номер уровня доступа
			/// </summary>
			internal int Number { get; set; }
			/// <summary>
			/// ИНСЕРТы для записей в level
			/// </summary>
			internal List<String> InsertAccessLevelItems { get; set; }
			/// <summary>
			/// ИНСЕРТы для записей в level_kone
			/// </summary>
			internal List<String> InsertAccessLevelKoneItems { get; set; }
			/// <summary>
			/// Сумма хэш-кодов уровней. Используется, чтобы поля обновлять только когда реально данные отличались
			/// </summary>
			internal string UpdateHashCode { get; set; }
		}

		private enum CheckUserZoneRightsResult {
			// Зона для действия разрешена
			ZONE_ACTION_ALLOWED,
			// Доступ с проверкой зон. Сработает доступ с нарушением!
			ONLY_ACCESS_ALLOWED,
			// Нет доступа для этого пользователя, не сработает доступ с нарушением
			NO_ACCESS_AT_ALL
		}

		/// <summary>
		/// Callers treat anything but Success as failure and log the value's name.
		/// </summary>
		private enum UpdateAndWaitResult {
			Timeout,
			Success,
			Failure
		}
	}
}
