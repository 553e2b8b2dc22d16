/*
 * Turns rows from the controller's MySQL event table into Msg events and handles reacts and queued
 * commands for one controller. parseControllerEvent fills param0 with decoded data: voltages,
 * virtual reader names, KONE group object names and localized resource text. Reacts for virtual
 * readers and IO16 inputs update collections held by a parent IoxWinda found by cyrovex_parent_id.
 * SPR and distributed commands are drained from queues and written as database updates or inserts.
 * Everything shares _dataHolder for parameters, link state, the react and command queues and the
 * outgoing events, and failures become CMD_FAIL events.
 */
using DebugForm;
using log4net;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using JaldeRen;
using SprUser = JaldeRen.User;
using SprTimezone = JaldeRen.Timezone;
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;
using System.Web;
using MySql.Data.MySqlClient;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Properties;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		/// <summary>
		/// Builds a Msg whose action is the numeric event code, with param0 defaulting to dane1.
		/// Most codes return straight from the switch. Only the KONE group codes break out of it
		/// and reach the resource-text post-processing at the end. int.Parse throws if id or
		/// kod_zdarzenia is not numeric.
		/// </summary>
		private DRAREREX.Misc.Msg parseControllerEvent(MySqlDataReader sqlReader, bool addCardInfo = false)
		{
			int id = int.Parse(sqlReader["id"].ToString());
			int code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
			DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, code.ToString());
			msg.SetParam("param0", sqlReader["dane1"].ToString());
			setDateAndTime(sqlReader, msg);
			// The card columns are converted to facility and card values by the shared converter,
			// and the raw form "(prefix) number" is kept in param3.
			if (addCardInfo)
			{
				string cardNumber = sqlReader["numer"].ToString();
				string cardPrefix = sqlReader["prefix"].ToString();
				ulong cardConv;
				ulong facilityConv;
				SprParser.Get().CardConverter.FromController(cardNumber, cardPrefix, out cardConv, out facilityConv);

				SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facilityConv, cardConv);
				msg.SetParam("param3", string.Format("({0}) {1}", cardPrefix, cardNumber));
			}

			switch (code)
			{
				case 215:
				case 216:
					{
						// dane1 holds tenths of a volt, so "123" becomes 12.3 and param0 becomes
						// "12.3V". Convert.ToUInt32 throws on a negative or non-numeric value.
						float voltLog = Convert.ToUInt32(sqlReader["dane1"].ToString()) / 10.0f;

						msg.SetParam("param0", voltLog.ToString("0.0") + "V");
					}
					return msg;
				case 8033:
					// For this code dane1 is an underscore-separated list of virtual reader ids,
					// which is replaced by readable names.
					msg.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
					return msg;
				case 8053:
				case 8054:
				case 8055:
				case 8056:
				case 8057:
				case 8058:
				case 8059:
				case 8060:
				case 8061:
				case 8062:
				case 8063:
				case 8064:
				case 8065:
				case 8066:
				case 8067:
				case 8068:
				case 8069:
				case 8070:
				case 8071:
				case 8072:
				case 8073:
				case 8077:
					int groupControllerId;
					// d1 carries the group controller number. If it does not parse, the msg is
					// returned with param0 still set to dane1 and without the resource text added
					// below.
					if (!int.TryParse(sqlReader["d1"].ToString(), out groupControllerId))
					{
						return msg;
					}
					Dictionary<string, List<DRAREREX.Misc.Msg>> koneGroupSettings = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
					// With no KONE group settings, all name lookups are skipped, but control still
					// falls through to the resource text after the switch.
					if (koneGroupSettings != null)
					{
						// For these six codes d2 identifies a DOP or COP. Codes 8065 and 8066
						// search COP entries by _elevator_id, and the others search DOP entries by
						// _terminal_id. The indexer throws if the settings lack that category key.
						if (code == 8061 ||
							code == 8062 ||
							code == 8065 ||
							code == 8066 ||
							code == 8067 ||
							code == 8068)
						{
							string elVrKey = (code == 8065 ||
								code == 8066) ?
								"MELSANIA_KONE_GROUP_COP" : "MELSANIA_KONE_GROUP_DOP";
							string paramName = (code == 8065 ||
								code == 8066) ?
								"_elevator_id" : "_terminal_id";
							string dopCopId = sqlReader["d2"].ToString();
							DRAREREX.Misc.Msg dcElvToApend = koneGroupSettings[elVrKey].Find(dc => { return dc.GetParam(paramName) == dopCopId; });
							if (dcElvToApend != null)
							{
								msg.SetParam("param0", dcElvToApend.GetParam("objname"));
							}
						}

						// The group controller is matched by the controller number derived from
						// each entry's SourceId, compared with d1.
						DRAREREX.Misc.Msg controllerKoneGroup = koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find((c1) => { return getControllerNumber(c1.SourceId) == groupControllerId; });
						if (controllerKoneGroup != null)
						{
							if (code == 8073)
							{
								// For 8073, param0 becomes "ip:port" of the group controller
								// before its name is appended.
								msg.SetParam("param0", string.Format("{0}:{1}", controllerKoneGroup.GetParam("_ip"), controllerKoneGroup.GetParam("_port")));
							}
							if (code == 8059)
							{
								// Clearing param0 for 8059 leaves only the bracketed name. The
								// 8059 text added later is parsed from dane1 in the reader, not
								// from param0.
								msg.SetParam("param0", string.Empty);
							}
							// Appends the group controller name in brackets. For example, param0
							// "3" with controller name "G1" gives "3 [G1]", while an empty or
							// whitespace param0 gives "[G1]".
							msg.SetParam("param0", (msg.GetParam("param0").Trim() == string.Empty ? "" : msg.GetParam("param0") + " ") +
								string.Format("[{0}]", controllerKoneGroup.GetParam("objname")));
						}
					}
					break;
				case 8100:
					msg.SetParam("param0", sqlReader["dane1"].ToString());

					// The same argument string "__dont_skip_react_if_link_lost<1>" is attached to
					// the SEND_CFG and SEND_ACCOUNTS reacts. The queue order is config, forced
					// state update, accounts, then config again.
					string reactIds = string.Format("{0}<1>", @"__dont_skip_react_if_link_lost");

					_dataHolder.Reacts.Enqueue(new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG", reactIds));
					_dataHolder.Reacts.Enqueue(new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "FORCE_UPDATE_STATES"));
					_dataHolder.Reacts.Enqueue(new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_ACCOUNTS", reactIds));
					_dataHolder.Reacts.Enqueue(new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG", reactIds));
					return msg;
				default:
					msg.SetParam("param0", sqlReader["dane1"].ToString());
					return msg;
			}

			int eventN;
			// Only the KONE group codes that broke out of the switch get here, so these branches
			// add text to KONE events only.
			if (code == 8059)
			{
				// dane1 values 2 to 9 append a resource text after param0, separated by a space.
				// Any other value adds nothing.
				if (int.TryParse(sqlReader["dane1"].ToString(), out eventN))
				{
					string strAdd = string.Empty;
					switch (eventN)
					{
						case 2:
							strAdd = Resources.EVENT8059_2;
							break;
						case 3:
							strAdd = Resources.EVENT8059_3;
							break;
						case 4:
							strAdd = Resources.EVENT8059_4;
							break;
						case 5:
							strAdd = Resources.EVENT8059_5;
							break;
						case 6:
							strAdd = Resources.EVENT8059_6;
							break;
						case 7:
							strAdd = Resources.EVENT8059_7;
							break;
						case 8:
							strAdd = Resources.EVENT8059_8;
							break;
						case 9:
							strAdd = Resources.EVENT8059_9;
							break;
					}
					if (strAdd != string.Empty)
					{
						msg.SetParam("param0", msg.GetParam("param0") + " " + strAdd);
					}
				}
			}
			else if (code == 8054 || code == 8055)
			{
				string strAdd = string.Empty;
				// For 8054 and 8055 the detail comes from d2, where values 0 to 7 append a text.
				if (int.TryParse(sqlReader["d2"].ToString(), out eventN))
				{
					switch (eventN)
					{
						case 0:
							strAdd = Resources.EVENT8054_0;
							break;
						case 1:
							strAdd = Resources.EVENT8054_1;
							break;
						case 2:
							strAdd = Resources.EVENT8054_2;
							break;
						case 3:
							strAdd = Resources.EVENT8054_3;
							break;
						case 4:
							strAdd = Resources.EVENT8054_4;
							break;
						case 5:
							strAdd = Resources.EVENT8054_5;
							break;
						case 6:
							strAdd = Resources.EVENT8054_6;
							break;
						case 7:
							strAdd = Resources.EVENT8054_7;
							break;
					}
					if (strAdd != string.Empty)
					{
						msg.SetParam("param0", msg.GetParam("param0") + " " + strAdd);
					}
				}
			}

			// For 8077 the detail comes from dane2, with values 1 to 10. Unlike the other codes,
			// the text is put before param0.
			if (code == 8077)
			{
				string strAdd = string.Empty;
				if (int.TryParse(sqlReader["dane2"].ToString(), out eventN))
				{
					switch (eventN)
					{
						case 1:
							strAdd = Resources.EVENT8077_1;
							break;
						case 2:
							strAdd = Resources.EVENT8077_2;
							break;
						case 3:
							strAdd = Resources.EVENT8077_3;
							break;
						case 4:
							strAdd = Resources.EVENT8077_4;
							break;
						case 5:
							strAdd = Resources.EVENT8077_5;
							break;
						case 6:
							strAdd = Resources.EVENT8077_6;
							break;
						case 7:
							strAdd = Resources.EVENT8077_7;
							break;
						case 8:
							strAdd = Resources.EVENT8077_8;
							break;
						case 9:
							strAdd = Resources.EVENT8077_9;
							break;
						case 10:
							strAdd = Resources.EVENT8077_10;
							break;
					}
				}

				if (strAdd != string.Empty)
				{
					msg.SetParam("param0", strAdd + " " + msg.GetParam("param0"));
				}
			}

			return msg;
		}

		/// <summary>
		/// Splits the id list on '_'. Floor ids starting with F come first in numeric order, then C
		/// ids in numeric order, then all other ids in their original order. Each id is mapped to a
		/// display name, and the names are joined with ", " within about 225 characters. For
		/// example, "12_F10_C2_F2" is processed as F2, F10, C2, 12. int.Parse throws if an F or C
		/// id has a non-numeric tail.
		/// </summary>
		private string getVirtualReadersNames(string str)
		{
			List<string> vrIds = str.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries).ToList();

			//F
			List<int> floorIds = (from x in vrIds where x[0] == 'F' select int.Parse(x.Replace("F", string.Empty))).ToList();
			floorIds.Sort();
			// The ids are sorted as numbers and the prefix is added back afterwards, so F10
			// follows F2 instead of preceding it as a string sort would.
			List<string> floorIdsStr = floorIds.Select((x) => { return "F" + x; }).ToList();
			//C
			List<int> ctIds = (from x in vrIds where x[0] == 'C' select int.Parse(x.Replace("C", string.Empty))).ToList();
			ctIds.Sort();
			IEnumerable<string> ctIdsStr = ctIds.Select((x) => { return "C" + x; });

			//other
			List<string> otherVrIds = vrIds.Where((x) => { return x[0] != 'C' && !(x[0] == 'F'); }).ToList();
			//add all
			floorIdsStr.AddRange(ctIdsStr);
			floorIdsStr.AddRange(otherVrIds);

			StringBuilder resBuilded = new StringBuilder();
			IEnumerable<BaseChild> allVr = findAllVirtualReaders();
			// Holds the builder length just before the latest name, so that name can be cut off if
			// the "(...)" marker would not fit.
			int prevResCount = 0;

			Dictionary<string, List<DRAREREX.Misc.Msg>> koneGroupSettings = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));

			foreach (string id in floorIdsStr)
			{
				int vrNumber;
				string curString;
				if (id[0] == 'F')
				{
					// A floor id takes the objname of the FLOOR entry whose _floor_id equals the
					// digits after F. Without settings or a match, the raw id is kept.
					if (koneGroupSettings == null)
					{
						curString = id;
					}
					else
					{
						string floorId = id.Substring(1);
						string xTxet = string.Empty;
						DRAREREX.Misc.Msg floorObj = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find((f1) => { return f1.GetParam("_floor_id") == floorId; });

						if (floorObj == null)
						{
							curString = id;
						}
						else
						{
							curString = floorObj.GetParam("objname") + xTxet;
						}
					}
				}
				else if (id[0] == 'C')
				{
					if (koneGroupSettings == null)
					{
						curString = id;
					}
					else
					{
						string ctId = id.Substring(1);
						string xTxet = string.Empty;

						// A CT entry is searched by _number first and then by _number_bypass, so
						// either numbering resolves to the same name.
						DRAREREX.Misc.Msg ctObj = koneGroupSettings["MELSANIA_KONE_GROUP_CT"].Find((ct1) => { return ct1.GetParam("_number") == ctId; });
						if (ctObj == null)
							ctObj = koneGroupSettings["MELSANIA_KONE_GROUP_CT"].Find((ct1) => { return ct1.GetParam("_number_bypass") == ctId; });

						if (ctObj == null)
						{
							curString = id;
						}
						else
						{
							curString = ctObj.GetParam("objname") + xTxet;
						}
					}
				}
				else if (int.TryParse(id, out vrNumber))
				{
					// A plain numeric id is matched against the Number of any virtual reader under
					// this controller, and that reader's "name" parameter is used.
					BaseChild vr = allVr.FirstOrDefault((_vr) => { return _vr.Number != null && _vr.Number == vrNumber; });

					if (vr == null)
					{
						curString = id;
					}
					else
					{
						curString = vr.Parameters.GetParam("name");
					}
				}
				else
				{
					curString = id;
				}
				// Stops when adding ", " plus the next name would exceed 225, or when the first
				// name alone is longer than 225. With length 200 and a 30-character name, 232 >
				// 225 and 205 fits, so the result is the builder plus "(...)". With length 223,
				// the marker would overflow, so the last name is removed back to prevResCount,
				// leaving a trailing ", (...)". A first name of 300 characters gives just "(...)".
				if ((resBuilded.Length > 0 || curString.Length > 225) && resBuilded.Length + curString.Length + 2 > 225)
				{
					if (resBuilded.Length + 5 > 225)
					{
						resBuilded.Remove(prevResCount, resBuilded.Length - prevResCount);
					}
					return resBuilded.Append("(...)").ToString();
				}
				if (resBuilded.Length > 0)
				{
					resBuilded.Append(", ");
				}
				prevResCount = resBuilded.Length;
				resBuilded.Append(curString);
			}

			return resBuilded.ToString();
		}

		/// <summary>
		/// Writes the event timestamp as date dd-MM-yy, time HH:mm:ss and milliseconds, and returns
		/// it. An event more than 10 seconds ahead of the local clock, with _devLastUpdateId above
		/// 900, sets _fake_hw_reset, which this method never clears.
		/// </summary>
		private DateTime setDateAndTime(MySqlDataReader sqlReader, DRAREREX.Misc.Msg msg)
		{
			DateTime localDateTime = sqlReader.GetDateTime("czas");

			msg.SetParam("date", localDateTime.ToString("dd-MM-yy"));
			msg.SetParam("time", localDateTime.ToString("HH:mm:ss"));
			msg.SetParam<int>("fraction", localDateTime.Millisecond);

			if (localDateTime > DateTime.Now.AddSeconds(10.0d) &&
				_dataHolder.Params.Value.GetParamAsInt32("_devLastUpdateId") > 900)
			{
				_fake_hw_reset = true;
			}

			return localDateTime;
		}

		/// <summary>
		/// The action decides the change: INIT registers a VirtualReader keyed by SourceId,
		/// SET_PARAMS swaps its parameters, and DELETE or DISABLE_OBJ removes it. Only the four
		/// door commands produce a true or false result, so every other action reports null. Silent
		/// reacts get no result at all.
		/// </summary>
		private void handleVirtualReaderReact(DRAREREX.Misc.Msg react)
		{
			string parentId = react.GetParam("cyrovex_parent_id");
			IoxWinda parent = this.findChild<IoxWinda>(parentId);
			if (parent == null)
			{
				Program.Log.ErrorFormat("Failed to handle react. IoxWinda was not found. Msg: {0}", react.ToString());
				return;
			}

			bool? reactResult = null;
			switch (react.Action)
			{
				case "INIT":
					parent.VirtualReaders.Add(react.SourceId, new VirtualReader(react, _eventSender, parent.LinkState));
					break;

				case "SET_PARAMS":
					if (parent.VirtualReaders.ContainsKey(react.SourceId))
					{
						parent.VirtualReaders[react.SourceId].Parameters = react;
					}
					break;

				case "DELETE":
				case "DISABLE_OBJ":
					if (parent.VirtualReaders.ContainsKey(react.SourceId))
						parent.VirtualReaders.Remove(react.SourceId);
					break;

				case "OPEN_FOR_TIME":
				case "OPEN":
				case "CLOSE":
				case "LOCK":
					reactResult = sendVirtualReaderCommand(react);
					break;
			}

			if (IsSilentReact(react))
			{
				return;
			}

			_dataHolder.SendCommandResult(react, reactResult);
		}
		/// <summary>
		/// Mirrors the virtual reader handling for IO16 inputs. With no command actions,
		/// reactResult stays null whenever a result is sent.
		/// </summary>
		private void handleIO16InputReact(DRAREREX.Misc.Msg react)
		{
			string parentId = react.GetParam("cyrovex_parent_id");
			IoxWinda parent = this.findChild<IoxWinda>(parentId);
			if (parent == null)
			{
				Program.Log.ErrorFormat("Failed to handle react. IoxWinda was not found. Msg: {0}", react.ToString());
				return;
			}

			bool? reactResult = null;
			switch (react.Action)
			{
				case "INIT":
					parent.IO16Inputs.Add(react.SourceId, new IO16Input(react, _eventSender));
					break;

				case "SET_PARAMS":
					if (parent.IO16Inputs.ContainsKey(react.SourceId))
					{
						parent.IO16Inputs[react.SourceId].Parameters = react;
					}
					break;

				case "DELETE":
				case "DISABLE_OBJ":
					if (parent.IO16Inputs.ContainsKey(react.SourceId))
						parent.IO16Inputs.Remove(react.SourceId);
					break;
			}

			if (IsSilentReact(react))
			{
				return;
			}
			_dataHolder.SendCommandResult(react, reactResult);
		}

		/// <summary>
		/// Returns false when the reader is unknown, has no Number, or the database work throws.
		/// Otherwise it writes the command code mapped from the action and the user_id into that
		/// reader's kdVirtualReaders row. It then returns the outcome of setting kdReaders in
		/// kdUpdateConf to 3. READER_REACT_TO_CODE is indexed only with the four actions routed
		/// here.
		/// </summary>
		private bool? sendVirtualReaderCommand(DRAREREX.Misc.Msg msg)
		{
			VirtualReader vr = findVirtualReader(msg.SourceId);
			if (vr == null) return false;
			if (!vr.Number.HasValue) return false;

			try
			{
				using (MySqlCommand cmd = _dbConnection.CreateCommand())
				{
					cmd.CommandText = string.Format("UPDATE {0} SET {1} = {2}, {3} = {4} WHERE {5} = {6}",
						"kdVirtualReaders", "commandRdr", READER_REACT_TO_CODE[msg.Action],
						"commandRdrId", msg.GetParamAsInt32("user_id"), "numVirtualRdr", vr.Number.Value);
					DbUtils.ExecuteNonQueryAndLog(cmd);
				}

				return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
			}
			catch (Exception e)
			{
				Program.Log.ErrorFormat("Failed to execute command. Exception: {0}", e.Message);
				return false;
			}
		}

		/// <summary>
		/// The generic child handling runs first and ends the call when it takes the react. The
		/// firmware update time is captured before updateIo16Firmware runs and is passed with the
		/// result.
		/// </summary>
		private void handleIoxWindaReact(DRAREREX.Misc.Msg react)
		{
			if (handleBaseChildReact<IoxWinda>(react)) return;

			bool? reactResult = null;
			switch (react.Action)
			{
				case "UPDATE_IO16_FIRMWARE":
					DateTime? dt = DateTime.Now;
					reactResult = updateIo16Firmware(react);
					_dataHolder.SendCommandResult(react, reactResult, null, null, dt);
					break;
			}
		}


		/// <summary>
		/// The flag passed to UpdateState is true when more than four commands are waiting. While
		/// the link is not LINK_SET, each dequeued command is dropped with a log entry and an
		/// optional CMD_FAIL.
		/// </summary>
		void IVersionSpecific.ExecuteSprCommands()
		{
			_dataHolder.UpdateState(_dataHolder.State, _dataHolder.SprCommands.Count > 4, _dataHolder.AddInfo);
			BaseSprCommand sprCommand;
			while (_dataHolder.SprCommands.TryDequeue(out sprCommand))
			{
				if (_dataHolder.State != LinkState.LINK_SET)
				{
					Program.Log.ErrorFormat("Failed to execute spr command. {0}", buildParam0ForSprCommand(sprCommand));
					if (GlobalOptions.SendCmdFailForUserUpdate) sendCommandFailForSprCommand(sprCommand);
				}
				else
				{
					if (_dataHolder.StopThread)
					{
						// The +1 counts the command already dequeued, which is not put back.
						Program.Log.WarnFormat("ExecuteSprcommands aborted. {0} commands left in queue", _dataHolder.SprCommands.Count + 1);
						return;
					}
					try
					{
						if (sprCommand is UserSprCommand)
						{
							UserSprCommand userCmd = sprCommand as UserSprCommand;
							onUserDynamic(userCmd.OldUser, userCmd.NewUser, false, _dataHolder.Params.Value.GetParamAsBool("_generate_update_person_event"));
						}
						else if (sprCommand is TimezoneSprCommand)
						{
							// Timezone, level and holiday updates first delay disconnection with a
							// value of 20, while user updates do not.
							delayDissconnection(20, true);
							TimezoneSprCommand tzCommand = sprCommand as TimezoneSprCommand;
							onTimeZoneDynamic(tzCommand.OldTimezone, tzCommand.NewTimezone);
						}
						else if (sprCommand is LevelSprCommand)
						{
							delayDissconnection(20, true);
							LevelSprCommand lvlCommand = sprCommand as LevelSprCommand;
							onLevelDynamic(lvlCommand.OldLevel, lvlCommand.NewLevel);
						}
						else if (sprCommand is HolidaySprCommand)
						{
							delayDissconnection(20, true);
							HolidaySprCommand holCommand = sprCommand as HolidaySprCommand;
							onHolidaysDynamic(holCommand.Holidays);
						}
						else
						{
							Program.Log.WarnFormat("Unknown SprCommand: {0}", sprCommand.ToString());
							// An unknown command type ends the loop, leaving later commands queued
							// for the next call.
							break;
						}
					}
					catch (System.Exception e)
					{
						Program.Log.ErrorFormat("Failed to execute spr command. {0} Exception: {1}", buildParam0ForSprCommand(sprCommand), e.Message);
						sendCommandFailForSprCommand(sprCommand);
					}
					// Pending reacts end the loop after each processed command, so they are served
					// before the rest of the queue.
					if (_dataHolder.Reacts.Count > 0) return;
				}
			}
		}

		/// <summary>
		/// Only ArmDisarmZoneDistributedCommand is executed, and other command types are skipped
		/// without a message. An exception in one command sends CMD_FAIL for it and moves on to the
		/// next.
		/// </summary>
		void IVersionSpecific.ExecuteDistibutedCommands()
		{
			foreach (BaseDistributedCommand cmd in Server.Intstance.GetCommands(_dataHolder.Params.Value.SourceId))
			{
				try
				{
					if (cmd is ArmDisarmZoneDistributedCommand)
					{
						ArmDisarmZoneDistributedCommand armDisarmCmd = cmd as ArmDisarmZoneDistributedCommand;
						handleDistributedArmDisarmCommand(armDisarmCmd);
					}
				}
				catch (Exception e)
				{
					Program.Log.ErrorFormat("Failed to execute distributed command. {0} Exception: {1}", cmd.GetNiceDescription(), e.ToString());
					sendCommandFailForDistributedCommand(cmd);
				}
			}
		}

		private void sendCommandFailForSprCommand(BaseSprCommand sprCommand)
		{
			DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CMD_FAIL");
			string param0 = buildParam0ForSprCommand(sprCommand);
			msg.SetParam("param0", param0);
			_dataHolder.SendEvent(msg);
		}

		/// <summary>
		/// Prefers the new user or timezone over the old one for the description, and returns an
		/// empty string for other command types.
		/// </summary>
		private string buildParam0ForSprCommand(BaseSprCommand sprCommand)
		{
			if (sprCommand is UserSprCommand)
			{
				UserSprCommand userCmd = sprCommand as UserSprCommand;
				SprUser user = userCmd.NewUser != null ? userCmd.NewUser : userCmd.OldUser;
				return user.ToNiceString();
			}
			else if (sprCommand is TimezoneSprCommand)
			{
				TimezoneSprCommand tzCmd = sprCommand as TimezoneSprCommand;
				SprTimezone tz = tzCmd.NewTimezone != null ? tzCmd.NewTimezone : tzCmd.OldTimezone;
				return tz.ToNiceString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Accepts only actions 5000, 5001 and 5019, and 5019 is queued as 5001. The action is put
		/// into the SQL text only after it matches one of these literals. The zone _number and user
		/// id are bound as parameters into the kolejka row.
		/// </summary>
		private void handleDistributedArmDisarmCommand(MelsaNia.MelsaNiaRun.Objects.DistributedCommands.ArmDisarmZoneDistributedCommand command)
		{
			if (command.Action != "5000" &&
				command.Action != "5001" &&
				command.Action != "5019")
			{
				Program.Log.WarnFormat("Unknown action for ArmDisarmZoneDistributedCommand. Action: {0}", command.Action);
				return;
			}
			string minDuferAction = command.Action == "5019" ? "5001" : command.Action;

			string zoneId = command.ZoneSettings.GetParam("_number");
			using (MySqlCommand cmd = _dbConnection.CreateCommand())
			{
				cmd.CommandText = string.Format("INSERT INTO kolejka(rozkaz, dane1, dane2) VALUES({0}, @dane1, @dane2)", minDuferAction);
				cmd.Parameters.AddWithValue("@dane1", zoneId);
				cmd.Parameters.AddWithValue("@dane2", command.User.Id);
				DbUtils.ExecuteNonQueryAndLog(cmd);
			}
		}

		/// <summary>
		/// Reports a failed distributed command as a CMD_FAIL event carrying the command's readable
		/// description.
		/// </summary>
		private void sendCommandFailForDistributedCommand(BaseDistributedCommand command)
		{
			DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CMD_FAIL");
			msg.SetParam("param0", command.GetNiceDescription());
			_dataHolder.SendEvent(msg);
		}
	}
}
