/*
 * Turns rows read from a MySQL event table into Msg events for this controller. Each parse method
 * reads row columns such as kod_zdarzenia, adres_czytnika, numer, prefix, d1, d2, dane1 and dane2,
 * builds one or more Msg objects, stamps them through setDateAndTime and fills param0 with
 * readable text from Resources. Reader rows go through parseReaderAndCardEvent, which also updates
 * DoorWasCracked and the site-manager and suspicious-behavior trackers, and explains denials from
 * the matching user's access check. Group-elevator rows look up controller, DOP, COP and floor
 * objects in the KONE group settings from Storage and return an empty list when a lookup fails.
 * parseControllerEvent handles controller-level codes and, for 8511, queues resend messages on
 * _dataHolder.Reacts.
 */
using DRAREREX.Misc;
using DRAREREX.Objects.IDirection;
using log4net;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Net.Http;

namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
	public partial class MelsaNiaController
	{
		/// <summary>
		/// Returns an empty list when the reader is unknown, when the row is filtered by reader
		/// settings, or when the card is in _supress_cards. Otherwise the main Msg comes last,
		/// preceded by one USED_CARD_BY_LOCKED_PERSON copy for each blocked user who holds the card
		/// on codes 16 and 192. int.Parse throws when id, code or address is not an integer.
		/// </summary>
		private List<Msg> parseReaderAndCardEvent(MySqlDataReader sqlReader, bool addCardInfo)
		{
			ulong prefix;
			ulong card;
			int id = int.Parse(sqlReader["id"].ToString());
			int code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
			int readerAddress = int.Parse(sqlReader["adres_czytnika"].ToString());
			// A null result means no reader with this address is configured, so the row yields no
			// messages.
			var reader = findReaderByAddress(readerAddress);

			if (reader == null)
			{
				Program.Log.WarnFormat("Event from unknown reader was received. Id: {0} ReaderAddress: {1} Code: {2}", id, readerAddress, code);
				return new List<Msg>();
			}
			// Codes 217 and 244 are dropped only when the reader's _ignore_link_lost flag is set;
			// every other code continues.
			if (reader.Parameters.GetParamAsBool("_ignore_link_lost"))
			{
				if (code == 217 || code == 244)
				{
					Program.Log.DebugFormat("Ignoring event by reader setting. ReaderAddress: {0} Code: {1}", readerAddress, code);
					return new List<Msg>();
				}
			}

			// The message targets the reader's object. Codes listed in _accessInEventCodeToDescr
			// become ACCESS_IN, with their description in param0 and the code kept in
			// user_param_double; any other code becomes its own text, so code 200 gives action
			// "200".
			Msg m = new Msg(reader.IntellectType, reader.IntellectId, string.Empty);

			if (_accessInEventCodeToDescr.ContainsKey(code))
			{
				m.Action = "ACCESS_IN";
				m.SetParam("param0", _accessInEventCodeToDescr[code]);
				m.SetParam("user_param_double", code);
			}
			else
				m.Action = code.ToString();

			string numberFromController = sqlReader["numer"].ToString();
			string prefixFromController = sqlReader["prefix"].ToString();

			// The decoded numeric card and prefix are always computed, whatever addCardInfo is,
			// because the pass tracking and user-card matching below need them.
			SprParser.Get().CardConverter.FromController(numberFromController, prefixFromController, out card, out prefix);

			if (addCardInfo)
			{
				// param3 shows the raw column text, so prefix "12" and number "3456" give "(12)
				// 3456".
				SprParser.Get().CardConverter.FromControllerToEvent(numberFromController, prefixFromController, m);
				m.SetParam("param3", string.Format("({0}) {1}", prefixFromController, numberFromController));
			}


			// dt is the event time written into m, reused below so the suspicious-behavior check
			// sees the event's own time.
			DateTime dt = setDateAndTime(sqlReader, m);

			// Pass notifications go out only for ACCESS_IN, with the site manager getting the
			// reader's region_in parameter.
			if (m.Action == "ACCESS_IN")
			{
				ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value).OnPass(prefix, card, reader.Parameters.GetParam("region_in"));
				SuspiciousBehaviorChecker.Instance.OnPass(prefix, card, reader, dt);
			}

			// For codes 230–232, 8036 and 8037, sess_id names a user; a known user overwrites
			// param0 with "Name [Id]", replacing any ACCESS_IN description, while an unknown one
			// is only logged.
			if ((code >= 230 && code <= 232) || code == 8036 || code == 8037)
			{
				string sessionId = sqlReader["sess_id"].ToString();
				if (!string.IsNullOrEmpty(sessionId))
				{
					User u;
					if (SprParser.Get().IntellectUsers.TryGetValue(sessionId, out u))
					{
						m.SetParam("param0", string.Format("{1} [{0}]", u.Id, u.Name));
						m.SetParam("param1", u.Id);
					}
					else
						Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", sessionId);
				}
			}
			if (code == 207)
			{
				m.SetParam("param0", sqlReader["card_bits"].ToString());
			}
			if (code == 8032)
			{
				m.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
			}

			// DoorWasCracked is shared controller state: 262 sets it, 219, 254 and codes 1–15
			// clear it, and every other code leaves it unchanged.
			if (code == 262)
				DoorWasCracked = true;
			else if ((code == 219) || ((code > 0) && (code < 16)) || (code == 254))
				DoorWasCracked = false;

			var messages = new List<Msg>();


			if (code == 16 || code == 192)
			{
				// Filter entries are split on ';' after all spaces are removed, so "(12)3456;
				// (7)89" matches prefix 12 with number 3456. The match uses raw text with no
				// space, unlike param3. Returning here drops the event entirely.
				if (reader.Parameters.GetParam("_supress_cards").Replace(" ", "").Split(';').ToList().Contains(string.Format("({0}){1}", prefixFromController, numberFromController)))
				{
					Program.Log.InfoFormat("Skipped access denied event for card: ({0}){1} because of filter: {2}", prefixFromController, numberFromController,
						reader.Parameters.GetParam("_supress_cards"));
					return messages;
				}

				// Every user holding a card with this facility and code is processed, and each
				// pass starts from the param0 left by the previous one.
				foreach (var userInList in SprParser.Get().IntellectUsers)
				{
					if (userInList.Value.Cards.Any(c => c.Facility == prefix && c.Code == card))
					{
						if (userInList.Value.IsBlocked)
						{
							// The copy is taken from m's string form before denial reasons are
							// added, and it goes into the list ahead of m.
							Msg msgLocked = new Msg(m.ToString());
							msgLocked.Action = "USED_CARD_BY_LOCKED_PERSON";
							messages.Add(msgLocked);
						}

						var d1 = sqlReader["d1"].ToString();
						var sb = new List<string>();
						// When d1 is "1", the reason is NoRightsToDisarm and notAbsentPerson is
						// set; the access check is skipped, so accessState is not set.
						if (d1 == "1")
						{
							sb.Add(Resources.NoRightsToDisarm);
							m.SetParamInt("notAbsentPerson", 1);
						}
						else
						{
							// Access is evaluated for this reader; each listed state adds its
							// resource text, and any other state falls to default.
							var access = userInList.Value.CheckAccessStateCyrovexVersion(reader.IntellectId, reader.IntellectType, true, true);
							switch (access)
							{
								case AccessState.UserBlocked: sb.Add(Resources.AccessStateUserBlocked); break;
								case AccessState.DateHasNotCome: sb.Add(Resources.AccessStateDateHasNotCome); break;
								case AccessState.CardExpired: sb.Add(Resources.AccessStateCardExpired); break;
								case AccessState.WrongAccessPoint: sb.Add(Resources.AccessStateWrongAccessPoint); break;
								case AccessState.WrongTimezone: sb.Add(Resources.AccessStateWrongTimezone); break;
								case AccessState.NeverLevel: sb.Add(Resources.AccessStateNeverLevel); break;
								case AccessState.WrongLevel: sb.Add(Resources.AccessStateWrongLevel); break;
								case AccessState.Antipassback: sb.Add(Resources.AccessStateAntipassback); break;
								case AccessState.IsHolidayToday: sb.Add(Resources.AccessStateHoliday); break;
								default:
									// For code 192 the reason comes from the reader's
									// _onlineComEnable mode and dane1. Mode 0 adds nothing. Mode 1
									// maps 1 and 3, and sends any other or non-numeric value to
									// Antipassback. Mode 2 maps only 1 and 2, and any other mode
									// adds nothing. The break below skips
									// AccessStateUnknownReason, which therefore appears only for
									// code 16.
									if (code == 192)
									{
										int onlineComEnable = reader.Parameters.GetParamAsInt32("_onlineComEnable");
										switch (onlineComEnable)
										{
											case 0:
												break;
											case 1:
                                                int reason;
												if (int.TryParse(sqlReader["dane1"].ToString(), out reason))
												{
													switch (reason)
													{
														case 1: sb.Add(Resources.AccessStateSuspiciousBehavior); break;
														case 3: sb.Add(Resources.AccessStateAccessDeniedNoPin); break;
														default: sb.Add(Resources.AccessStateAntipassback); break;
													}
												}
												else
													sb.Add(Resources.AccessStateAntipassback);
												break;
											case 2:
												if (int.TryParse(sqlReader["dane1"].ToString(), out reason))
												{
													switch (reason)
													{
														case 1: sb.Add(Resources.AccessStateSuspiciousBehavior); break;
														case 2: sb.Add(Resources.RepeatedRequestCancelled); break;
													}
												}
												break;
										}
										break;
									}
									sb.Add(Resources.AccessStateUnknownReason);
									break;
							}
							m.SetParam("accessState", access);
						}

						// Any existing param0 text is appended after the computed reasons, so
						// reasons ["A"] with param0 "B" give "[A B]". param0 is untouched when the
						// list is empty.
						var onlineReason = m.GetParam("param0");
						if (!string.IsNullOrEmpty(onlineReason))
							sb.Add(onlineReason);
						if (sb.Count > 0)
							m.SetParam("param0", "[" + string.Join(" ", sb.ToArray()) + "]");
					}
				}
			}
			// With _accessAllowedForAllCards, every event from this reader gets the resource text
			// prefixed, as "[text] old"; the space stays even when param0 was empty.
			if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
			{
				m.SetParam("param0", string.Format("[{0}] {1}", Resources.AccessAllowedForAllCards, m.GetParam("param0")));
			}
			messages.Add(m);
			return messages;
		}

		/// <summary>
		/// The message targets the controller itself. The action is "&lt;name&gt;_&lt;code&gt;"
		/// when adres_czytnika parses and appears in _specialInputNumber2Name; otherwise it is the
		/// plain code.
		/// </summary>
		private Msg parseSpecialInputsEvents(MySqlDataReader sqlReader)
		{
			int.Parse(sqlReader["id"].ToString());
			int code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
			Msg m = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, code.ToString());
			int readerAddress;
			if (int.TryParse(sqlReader["adres_czytnika"].ToString(), out readerAddress))
			{
				if (_specialInputNumber2Name.ContainsKey(readerAddress))
					m.Action = string.Format("{0}_{1}", _specialInputNumber2Name[readerAddress], code);
			}

			setDateAndTime(sqlReader, m);
			return m;
		}

		/// <summary>
		/// Handles group-elevator close codes 8074 (DOP) and 8075 (COP). It needs the _kone_group
		/// settings, a group controller whose getControllerNumber matches d1, and dane2 split into
		/// exactly five '_' parts. Any failed lookup or other code returns an empty list.
		/// </summary>
		private List<Msg> parseCloseDopCopEvent(MySqlDataReader sqlReader)
		{
			var reactArray = new List<Msg>();

			var koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));

			if (koneGroupSettings == null)
				return reactArray;

			int code = int.Parse(sqlReader["kod_zdarzenia"].ToString());

			var controllerNumberStr = sqlReader["d1"].ToString();
			Msg koneGroupController =
				koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(kc => getControllerNumber(kc.SourceId).ToString() == controllerNumberStr);
			if (koneGroupController == null)
				return reactArray;

			string controllerStr = $"[{koneGroupController.GetParam("objname")}]";

			// Part 1 is the DOP terminal or COP elevator id, part 3 the close type and part 0 the
			// floor id; so "5_12_0_1_0" means device 12, type 1, floor 5.
			var deviceFloorCodeParts = sqlReader["dane2"].ToString().Split('_');
			if (deviceFloorCodeParts.Length != 5)
				return reactArray;
			string destType;
			string destId;

			if (code == 8074)
			{
				destType = "MELSANIA_KONE_GROUP_DOP";
				var dop = koneGroupSettings["MELSANIA_KONE_GROUP_DOP"].Find(d => d.GetParam("_terminal_id") == deviceFloorCodeParts[1]);
				if (dop == null)
					return reactArray;
				destId = dop.SourceId;
			}
			else if (code == 8075)
			{
				destType = "MELSANIA_KONE_GROUP_COP";
				var cop = koneGroupSettings["MELSANIA_KONE_GROUP_COP"].Find(c => c.GetParam("_elevator_id") == deviceFloorCodeParts[1]);
				if (cop == null)
					return reactArray;
				destId = cop.SourceId;
			}
			else
				return reactArray;


			string action;
			string deviceFloorCode = deviceFloorCodeParts[3];
			// Close types 0, 1 and 2 map to actions; any other value yields no message.
			switch (deviceFloorCode)
			{
				case "0":
					action = "ACCESS_CLOSE";
					break;
				case "1":
					action = "ACCESS_CLOSE_TIMEOUT";
					break;
				case "2":
					action = "ACCESS_CLOSE_DENIED";
					break;
				default:
					return reactArray;
			}

			string param0;
			// A timeout shows only the bracketed controller name. The other actions prepend the
			// floor's objname, or the raw floor id when the floor is not configured, as "5
			// [Ctrl]".
			if (action == "ACCESS_CLOSE_TIMEOUT")
				param0 = controllerStr;
			else
			{
				var floorStr = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == deviceFloorCodeParts[0]);
				if (floorStr == null)
					param0 = $"{deviceFloorCodeParts[0]} {controllerStr}";
				else
				{
					string accessTypeDescription = string.Empty;
					param0 = $"{floorStr.GetParam("objname")}{accessTypeDescription} {controllerStr}";
				}
			}


			var cardNumber = sqlReader["numer"].ToString();
			var cardPrefix = sqlReader["prefix"].ToString();


			Msg react = new Msg(destType, destId, action);
			setDateAndTime(sqlReader, react);
			react.SetParam("param0", param0);
			// Card fields are added only when both the number and prefix columns are non-empty.
			if (cardNumber != string.Empty && cardPrefix != string.Empty)
				SprParser.Get().CardConverter.FromControllerToEvent(cardNumber, cardPrefix, react);

			reactArray.Add(react);
			return reactArray;
		}

		/// <summary>
		/// Reports RCGIF results on the DOP terminal object. d1 selects the group controller and
		/// dane1 is split on '_': part 0 is the terminal id and part 2 the result code; on success,
		/// part 3 is the cabin, part 8 the destination floor and part 9 the side.
		/// </summary>
		private List<Msg> parseTransportRcgifEvent(MySqlDataReader sqlReader)
		{
			var reactArray = new List<Msg>();

			string evriDorId = sqlReader["d1"].ToString();

			var koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));

			if (koneGroupSettings == null)
				return reactArray;

			Msg koneGroupController =
				koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId).ToString() == evriDorId);
			if (koneGroupController == null)
				return reactArray;

			string controllerStr = $"{koneGroupController.GetParam("objname")}";


			var parts = sqlReader["dane1"].ToString().Split('_');
			var dopTermId = parts[0];
			Msg koneGroupDop = koneGroupSettings["MELSANIA_KONE_GROUP_DOP"].Find(d => d.GetParam("_terminal_id") == dopTermId);
			if (koneGroupDop == null)
				return reactArray;

			if (!int.TryParse(parts[2], out var operationResult))
				return reactArray;

			string action;
			string param0;

			// Result 0 gives RCGIF_OK with param0 "<floor><side>, Elevator: <cabin>
			// [<controller>]". The floor name is empty when the floor is not configured, so side
			// "1" and cabin 2 give " <RearSide>, Elevator: 2 [Ctrl]".
			if (operationResult == 0)
			{
				action = $"RCGIF_OK";

				string cabinId = parts[3];

				var destFloorId = parts[8];
				var destFloor = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == destFloorId);
				string destFloorName = string.Empty;
				if (destFloor != null)
					destFloorName = destFloor.GetParam("objname");

				string floorSide = parts[9];
				string floorSideStr;
				switch (floorSide)
				{
					case "0":
						floorSideStr = $" {Resources.RCGIF_FrontSide}";
						break;
					case "1":
						floorSideStr = $" {Resources.RCGIF_RearSide}";
						break;
					case "255":
						floorSideStr = $" {Resources.RCGIF_Undefined}";
						break;
					default:
						floorSideStr = string.Empty;
						break;
				}

				string controlResult = string.Empty;

				param0 = $"{destFloorName}{controlResult}{floorSideStr}, Elevator: {cabinId} [{controllerStr}]";
			}
			else
			{
				action = $"RCGIF_ERROR";

				// Each listed code has its own text. Code 9 drops the event, and any unlisted code
				// is formatted into the RCGIF_ERROR template with its number.
				switch (operationResult)
				{
					case 1:
						param0 = Resources.RCGIF_ERROR1;
						break;
					case 2:
						param0 = Resources.RCGIF_ERROR2;
						break;
					case 3:
						param0 = Resources.RCGIF_ERROR3;
						break;
					case 4:
						param0 = Resources.RCGIF_ERROR4;
						break;
					case 5:
						param0 = Resources.RCGIF_ERROR5;
						break;
					case 6:
						param0 = Resources.RCGIF_ERROR6;
						break;
					case 7:
						param0 = Resources.RCGIF_ERROR7;
						break;
					case 8:
						param0 = Resources.RCGIF_ERROR8;
						break;
					case 9:
						return reactArray;
					case 50:
						param0 = Resources.RCGIF_ERROR50;
						break;
					case 51:
						param0 = Resources.RCGIF_ERROR51;
						break;
					case 52:
						param0 = Resources.RCGIF_ERROR52;
						break;
					case 53:
						param0 = Resources.RCGIF_ERROR53;
						break;
					case 54:
						param0 = Resources.RCGIF_ERROR54;
						break;
					case 55:
						param0 = Resources.RCGIF_ERROR55;
						break;
					case 56:
						param0 = Resources.RCGIF_ERROR56;
						break;
					case 57:
						param0 = Resources.RCGIF_ERROR57;
						break;
					case 58:
						param0 = Resources.RCGIF_ERROR58;
						break;
					default:
						param0 = string.Format(Resources.RCGIF_ERROR, operationResult);
						break;
				}
			}


			var cardNumber = sqlReader["numer"].ToString();
			var cardPrefix = sqlReader["prefix"].ToString();

			Msg react = new Msg(koneGroupDop.SourceType, koneGroupDop.SourceId, action);
			setDateAndTime(sqlReader, react);
			react.SetParam("param0", param0);
			if (cardNumber != string.Empty && cardPrefix != string.Empty)
				SprParser.Get().CardConverter.FromControllerToEvent(cardNumber, cardPrefix, react);

			reactArray.Add(react);
			return reactArray;
		}

		/// <summary>
		/// Builds one controller-level message whose action is the code text. param0 starts as raw
		/// dane1, and per-code branches rewrite or extend it.
		/// </summary>
		private Msg parseControllerEvent(MySqlDataReader sqlReader, bool addCardInfo = false)
		{
			int.Parse(sqlReader["id"].ToString());
			int code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
			Msg m = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, code.ToString());
			m.SetParam("param0", sqlReader["dane1"].ToString());

			setDateAndTime(sqlReader, m);

			if (addCardInfo)
			{
				// Unlike reader events, param3 here shows the decoded numeric prefix and card.
				var numberFromController = sqlReader["numer"].ToString();
				var prefixFromController = sqlReader["prefix"].ToString();

				ulong card;
				ulong prefix;
				SprParser.Get().CardConverter.FromController(numberFromController, prefixFromController, out card, out prefix);

				SprParser.Get().CardConverter.SetFacilityAndCardToMsg(m, prefix, card);

				m.SetParam("param3", string.Format("({0}) {1}", prefix, card));
			}

			switch (code)
			{
				case 215: //Напряжение питания
				case 216:
					// dane1 holds tenths of a volt: 123 becomes 12.3 and "12.3V". Convert.ToUInt32
					// throws on non-numeric text.
					float vpower = (float)Convert.ToUInt32(sqlReader["dane1"].ToString()) / 10;
					m.SetParam("param0", vpower.ToString("0.0") + "V");
					break;
				case 8033:
					m.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
					break;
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
					{
						// A non-numeric d1 returns m at once with raw dane1, skipping both the
						// group lookups and the suffix handling further down, such as the 8059
						// restart reason.
						if (!int.TryParse(sqlReader["d1"].ToString(), out var groupControllerId))
							return m;
						var koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
						if (koneGroupSettings != null)
						{
							// For these codes, d2 identifies a COP (8065 and 8066, by
							// _elevator_id) or a DOP (the rest, by _terminal_id); when found,
							// param0 becomes its objname.
							if (code == 8061 || code == 8062 || code == 8065 || code == 8066 || code == 8067 || code == 8068)
							{
								var destType = code == 8065 || code == 8066 ? "MELSANIA_KONE_GROUP_COP" : "MELSANIA_KONE_GROUP_DOP";
								var paramName = code == 8065 || code == 8066 ? "_elevator_id" : "_terminal_id";

								string dopCopId = sqlReader["d2"].ToString();

								var dopCop = koneGroupSettings[destType].Find(dc => dc.GetParam(paramName) == dopCopId);
								if (dopCop != null)
								{
									m.SetParam("param0", dopCop.GetParam("objname"));
								}
							}

							// When the group controller is found, 8073 shows "ip:port" and 8059
							// clears param0; then the bracketed controller name is appended,
							// giving "text [Ctrl]" or just "[Ctrl]" when param0 is blank.
							var koneGroupController = koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"]
								.Find(c1 => getControllerNumber(c1.SourceId) == groupControllerId);
							if (koneGroupController != null)
							{
								if (code == 8073)
								{
									m.SetParam("param0", $"{koneGroupController.GetParam("_ip")}:{koneGroupController.GetParam("_port")}");
								}
								if (code == 8059)
								{
									m.SetParam("param0", string.Empty);
								}

								m.SetParam("param0", (m.GetParam("param0").Trim() == string.Empty ? "" : m.GetParam("param0") + " ") +
								                     $"[{koneGroupController.GetParam("objname")}]");
							}
						}

						break;
					}
				case 8511:
					m.SetParam("param0", sqlReader["dane1"].ToString());

					// Queues SEND_CFG, SEND_ACCOUNTS and SEND_CFG in that order on Reacts; the
					// event message is still returned.
					Program.Log.Info("Force update configuration and send accounts after DB recovery");
					_dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG"));
					_dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_ACCOUNTS"));
					_dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG"));
					break;
				default:
					m.SetParam("param0", sqlReader["dane1"].ToString());
					break;
			}
			// These suffixes run after the group-controller text. For 8059, restart reasons 2–9
			// from dane1 are appended, as "[Ctrl] <reason>"; other values add nothing.
			if (code == 8059)
			{
				if (int.TryParse(sqlReader["dane1"].ToString(), out var restartReason))
				{
					string restartReasonStr = string.Empty;
					switch (restartReason)
					{
						case 2:
							restartReasonStr = Resources.EVENT8059_2;
							break;
						case 3:
							restartReasonStr = Resources.EVENT8059_3;
							break;
						case 4:
							restartReasonStr = Resources.EVENT8059_4;
							break;
						case 5:
							restartReasonStr = Resources.EVENT8059_5;
							break;
						case 6:
							restartReasonStr = Resources.EVENT8059_6;
							break;
						case 7:
							restartReasonStr = Resources.EVENT8059_7;
							break;
						case 8:
							restartReasonStr = Resources.EVENT8059_8;
							break;
						case 9:
							restartReasonStr = Resources.EVENT8059_9;
							break;
					}
					if (restartReasonStr != string.Empty)
						m.SetParam("param0", m.GetParam("param0") + " " + restartReasonStr);
				}
			}
			else if (code == 8054 || code == 8055)
			{
				// For 8054 and 8055, level codes 0–7 from d2 are appended to param0.
				string lvlStr = string.Empty;
				if (int.TryParse(sqlReader["d2"].ToString(), out var lvlCode))
				{
					switch (lvlCode)
					{
						case 0:
							lvlStr = Resources.EVENT8054_0;
							break;
						case 1:
							lvlStr = Resources.EVENT8054_1;
							break;
						case 2:
							lvlStr = Resources.EVENT8054_2;
							break;
						case 3:
							lvlStr = Resources.EVENT8054_3;
							break;
						case 4:
							lvlStr = Resources.EVENT8054_4;
							break;
						case 5:
							lvlStr = Resources.EVENT8054_5;
							break;
						case 6:
							lvlStr = Resources.EVENT8054_6;
							break;
						case 7:
							lvlStr = Resources.EVENT8054_7;
							break;
					}
					if (lvlStr != string.Empty)
						m.SetParam("param0", m.GetParam("param0") + " " + lvlStr);
				}
			}
			else if (code == 8077)
			{
				// For 8077, codes 1–10 from dane2 are placed before param0 rather than after it.
				string vdStr = string.Empty;
				if (int.TryParse(sqlReader["dane2"].ToString(), out var vdCode))
				{
					switch (vdCode)
					{
						case 1:
							vdStr = Resources.EVENT8077_1;
							break;
						case 2:
							vdStr = Resources.EVENT8077_2;
							break;
						case 3:
							vdStr = Resources.EVENT8077_3;
							break;
						case 4:
							vdStr = Resources.EVENT8077_4;
							break;
						case 5:
							vdStr = Resources.EVENT8077_5;
							break;
						case 6:
							vdStr = Resources.EVENT8077_6;
							break;
						case 7:
							vdStr = Resources.EVENT8077_7;
							break;
						case 8:
							vdStr = Resources.EVENT8077_8;
							break;
						case 9:
							vdStr = Resources.EVENT8077_9;
							break;
						case 10:
							vdStr = Resources.EVENT8077_10;
							break;
					}
					if (vdStr != string.Empty)
						m.SetParam("param0", vdStr + " " + m.GetParam("param0"));
				}
			}


			return m;
		}
	}
}
