/*
 * Turns rows read from the controller's MySQL event table into Msg events for the event system.
 * parseReaderAndCardEvent finds the reader by address and identifies the person from osoba_id, an
 * access code or a converted card. It then enriches the message by event code with denial reasons,
 * extra lock messages and side effects such as pass tracking, person locking and firmware queries.
 * parseSpecialInputsEvents builds a controller-level message that may be renamed through the
 * configured input map. The two KONE group parsers look up controller, terminal, elevator and
 * floor parts from group settings and decode underscore-separated coordinate strings. When a
 * lookup or field check fails, those two parsers return an empty list, so no event is produced.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		

		#region event parsing

		/// <summary>
		/// Returns the messages for one reader event row, with the main message last. An extra
		/// LOCKED_BY_WRONG_PIN or USED_CARD_BY_LOCKED_PERSON message comes before it when that
		/// applies. addCardInfo only controls whether facility, card and the raw prefix and number
		/// are written on the card path. int.Parse throws if id, code or address is not numeric.
		/// </summary>
		private List<Msg> parseReaderAndCardEvent(MySqlDataReader sqlReader, bool addCardInfo)
		{
			var id = int.Parse(sqlReader["id"].ToString());
			var eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
			var readerAddress = int.Parse(sqlReader["adres_czytnika"].ToString());
			// d3 equal to "1" marks a transaction made with an access code instead of a card;
			// event code 8089 also forces this path further down.
			var isCodesTransaction = sqlReader["d3"].ToString() == "1";

			var reader = findReaderByAddress(readerAddress);
			// With no known reader, no reader-specific processing is possible, so a generated
			// unknown-object event is returned instead.
			if (reader == null)
			{
				Program.Log.WarnFormat("Event from unknown reader was received. Id: {0} ReaderAddress: {1} Code: {2}", id, readerAddress, eventCode);
				return GenerateUnknownObjectEvent("MELSANIA_READER", readerAddress, eventCode.ToString(), string.Empty);
			}

			// With _ignore_link_lost set, codes 217 and 244 from this reader are dropped
			// completely, so the firmware request tied to 244 below is skipped as well.
			if (reader.Parameters.GetParamAsBool("_ignore_link_lost"))
			{
				if (eventCode == 217 || eventCode == 244)
				{
					Program.Log.DebugFormat("Ignoring event by reader setting. ReaderAddress: {0} Code: {1}", readerAddress, eventCode);
					return new List<Msg>();
				}
			}

			// The action starts out as the numeric event code; later branches may replace it.
			var result = new Msg(reader.IntellectType, reader.IntellectId, eventCode.ToString());

			// Codes found in the access-in map become ACCESS_IN with their description in param0,
			// and the numeric code is kept in user_param_double.
			if (_accessInEventCodeToDescr.ContainsKey(eventCode))
			{
				result.Action = "ACCESS_IN";
				result.SetParam("param0", _accessInEventCodeToDescr[eventCode]);
				result.SetParam("user_param_double", eventCode);
			}
			else if (eventCode == 8089)
			{
				isCodesTransaction = true;
			}

			// The returned time is used later by the suspicious behavior check.
			var dateAndTime = setDateAndTime(sqlReader, result);

			User user = null;

			var messages = new List<Msg>();

			//если пришел userId - то проверяем и используем его вместо карточки - так как косвенно это тоже идентификатор
			var sprUserIdString = sqlReader["osoba_id"].ToString();
			// A known osoba_id wins over any card or access-code lookup. An unknown id leaves user
			// null, so the later lookups still run; for 8089 no warning is logged.
			if (!string.IsNullOrWhiteSpace(sprUserIdString))
			{
				if (!SprParser.Get().IntellectUsers.TryGetValue(sprUserIdString, out user))
				{
					if (eventCode != 8089)
					{
						Program.Log.WarnFormat("Unknown user id was received for transaction by card or access code. UserId: {0}", sprUserIdString);
					}
				}
				else if (user != null)
				{
					Program.Log.DebugFormat("Event code: {0}. User found by osoba_id: {1}", eventCode, user.ToNiceString());
				}
			}

			// Access-code path: the number column holds the entered code, and dane1 is passed on
			// as the online-mode reason.
			if (isCodesTransaction)
			{
				result.SetParam<int>("transaction_by_access_code", 1);
				result.SetParam<int>("original_event_code", eventCode);
				//d1
				result.SetParam("reason_if_online_mode", sqlReader["dane1"].ToString());
	
				var accessCode = sqlReader["numer"].ToString();

				// For 8089 the event becomes a denial. If _pin is not 8, the action is
				// ACCESS_CODE_NOT_ALLOWED and eventCode stays 8089. Otherwise it becomes 16 for
				// NotUsed or OfflineScript and 192 for any other mode, so the 16/192 handling
				// below applies to it.
				if (eventCode == 8089)
				{
					//номер карты нам передан в виде access code
					result.SetParam("access_code", accessCode); //для того чтобы этот код был вычислен по карте
					
					var onlineMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");

					//"Ёмкость" режима ПИН
					if (reader.Parameters.GetParamAsInt32("_pin") != 8)
					{
						result.Action = "ACCESS_CODE_NOT_ALLOWED";
					}
					else
					{
						switch (onlineMode)
						{
							case OnlineMode.NotUsed:
							case OnlineMode.OfflineScript:
								eventCode = 16;
								break;
							default:
								eventCode = 192;
								break;
						}
						result.Action = eventCode.ToString();
					}
				}

				// If osoba_id gave no user, the code is looked up as an unsigned number. A
				// non-numeric code leaves user null, and the unknown-access-code text ends up in
				// param0.
				if (user == null)
				{
					ulong accCode;
					if (ulong.TryParse(accessCode, out accCode))
					{
						user = accCode.findPersonByAccessCode();
					}
					else
					{
						Program.Log.WarnFormat("Can't parse access code: {0}", accessCode);
					}
				}

				if (user != null)
				{
					userEventForTransactionByAccessCode(result, user);
				}
				else
				{
					result.SetParam("param0", string.Format(Resources.UnknownAccessCode, accessCode));
				}
			}
			else
			{
				// Card path: the controller's number and prefix are converted into card and
				// facility values for lookup and display.
				var controllerCard = sqlReader["numer"].ToString();
				var controllerPrefix = sqlReader["prefix"].ToString();
				ulong card, facility;
				SprParser.Get().CardConverter.FromController(controllerCard, controllerPrefix, out card, out facility);

				// For denial codes 16 and 192, no message at all is produced for cards listed in
				// _supress_cards. The list is separated by semicolons, has its spaces removed and
				// uses the form (facility)card. Example: "(12)3456; (1)7" gives entries "(12)3456"
				// and "(1)7".
				if (eventCode == 16 || eventCode == 192)
				{
					var supressCards = reader.Parameters.GetParam("_supress_cards").Replace(" ", "").Split(';').ToList();
					if (supressCards.Contains(string.Format("({0}){1}", facility, card)))
					{
						Program.Log.InfoFormat("Skipped access denied event for card: ({0}){1} because of filter: {2}", facility, card, reader.Parameters.GetParam("_supress_cards"));
						return messages;
					}
				}

				if (user == null)
				{
					Program.Log.DebugFormat("Event code: {0}. Param osoba_id was empty! Try to find user by card ({1}){2}", result.Action, facility, card);
					user = SprParser.Get().FindUserByCard(facility, card);
				}

				// param3 keeps the raw controller form "(prefix) number" next to the converted
				// facility and card.
				if (addCardInfo)
				{
					SprParser.Get().CardConverter.SetFacilityAndCardToMsg(result, facility, card);
					result.SetParam("param3", string.Format("({0}) {1}", controllerPrefix, controllerCard));
				}
			}

			// Only ACCESS_IN events with a known person are reported. They go to the site-manager
			// list for this controller, using the reader's region_in, and to the suspicious
			// behavior checker.
			if (result.Action == "ACCESS_IN" && user != null)
			{
				ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value).OnPass(user, reader.Parameters.GetParam("region_in"));
				SuspiciousBehaviorChecker.Instance.OnPass(user, reader, dateAndTime);
			}

			// For 8041, when the counter's Increase returns true, the person is updated with
			// is_locked and the lock details. A LOCKED_BY_WRONG_PIN message is then built from the
			// text form of result at this point. Note that the time format uses dashes between
			// hours, minutes and seconds.
			if (eventCode == 8041 && user != null)
			{
				if (((IEvent8041Counter)BlockedPersonsCache.Inst).Increase(reader.IntellectId, user.Id))
				{
					var fields = new Dictionary<string, object>
						{
							{"is_locked", 1},
							{"cyrovex_locked_time", DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")},
							{"cyrovex_locked_by_reader", reader.IntellectId}
						};

					_eventSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage("PERSON", user.Id, fields));

					var msg = new Msg(result.ToString());
					msg.Action = "LOCKED_BY_WRONG_PIN";
					messages.Add(msg);
				}
			}
			else if (
				(eventCode >= 230 && eventCode <= 232) //PinCodesTransactionByConfCard
				|| eventCode == 8036 //TransactionByConfCard
				|| eventCode == 8037 //TransactionByConfCardDenied
				)
			{
				// For confirmation-card codes 230–232, 8036 and 8037, sess_id names the system
				// user who confirmed. The lookup overwrites user (null when unknown), and a match
				// writes that user into param0 and param1.
				var systemUserIdString = sqlReader["sess_id"].ToString();
				if (!string.IsNullOrWhiteSpace(systemUserIdString))
				{
					if (!SprParser.Get().IntellectUsers.TryGetValue(systemUserIdString, out user))
					{
						Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", systemUserIdString);
					}
					else if (user != null)
					{
						result.SetParam("param0", user.ToNiceString());
						result.SetParam("param1", user.Id);
					}
				}
			}
			else if (eventCode == 207)
			{
				// Code 207 carries the system type in card_bits.
				result.SetParam("param0", sqlReader["card_bits"].ToString()); // system type
			}
			else if (eventCode == 8032) // DynObjAlarm
			{
				// Code 8032 lists the virtual readers encoded in dane1.
				result.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
			}
			else if (eventCode == 262)
			{
				// Code 262 only sets the controller flag; the message itself is still returned
				// unchanged.
				DoorWasCracked = true;
			}
			else if(eventCode == 244 && _autoReaderFwVersionUpdate)
			{
				// Code 244, with automatic firmware updating enabled, queues a
				// GET_READER_FIRMWARE_INFO react addressed to this controller.
				_dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "GET_READER_FIRMWARE_INFO"));
			}
			else if (eventCode == 16 || eventCode == 192)
			{
				// For denials with a known person, reason texts are collected and later written in
				// front of param0. A blocked person also gets a separate
				// USED_CARD_BY_LOCKED_PERSON message placed before result.
				if (user != null)
				{
					var param0 = new List<string>();
					if (user.IsBlocked)
					{
						var blockedError = new Msg(result.ToString());
						blockedError.Action = "USED_CARD_BY_LOCKED_PERSON";
						messages.Add(blockedError);
					}

					var isAbsent = sqlReader["d1"].ToString();

					// When d1 is "1", a no-rights-to-disarm reason and notAbsentPerson=1 are
					// recorded, and the local access check is skipped, so accessState is not set.
					if (isAbsent == "1")
					{
						param0.Add(Resources.NoRightsToDisarm);
						result.SetParamInt("notAbsentPerson", 1);
					}
					else
					{
						// Access is re-evaluated locally against this reader. Each recognised
						// state maps to its own resource text, and any other state falls through
						// to default.
						var accessState = user.CheckAccessStateCyrovexVersion(reader.IntellectId, reader.IntellectType, true, true, "");
						switch (accessState)
						{
							case AccessState.UserBlocked:
								param0.Add(Resources.AccessStateUserBlocked);
								break;
							case AccessState.DateHasNotCome:
								param0.Add(Resources.AccessStateDateHasNotCome);
								break;
							case AccessState.CardExpired:
								param0.Add(Resources.AccessStateCardExpired);
								break;
							case AccessState.WrongAccessPoint:
								param0.Add(Resources.AccessStateWrongAccessPoint);
								break;
							case AccessState.WrongTimezone:
								param0.Add(Resources.AccessStateWrongTimezone);
								break;
							case AccessState.NeverLevel:
								param0.Add(Resources.AccessStateNeverLevel);
								break;
							case AccessState.WrongLevel:
								param0.Add(Resources.AccessStateWrongLevel);
								break;
							case AccessState.Antipassback:
								param0.Add(Resources.AccessStateAntipassback);
								break;
							case AccessState.IsHolidayToday:
								param0.Add(Resources.AccessStateHoliday);
								break;
							default:
								// For 192 the reason depends on _onlineComEnable. Modes 1 and 3
								// decode dane1: 1, 3 and 20 have their own texts, another number
								// gives antipassback with the raw value in brackets, and
								// non-numeric gives plain antipassback. Modes 2 and 4 only
								// recognise 1 and 2. Other modes add nothing. Example: mode 3 with
								// dane1 "7" gives "<antipassback> [7]".
								if (eventCode == 192) //DenyPass
								{

									var reverseReason = reader.Parameters.GetParamAsInt32("_onlineComEnable");
									switch (reverseReason)
									{
										case 1:
										case 3:
											uint parsedReverseReason;
											if (uint.TryParse(sqlReader["dane1"].ToString(), out parsedReverseReason))
											{
												switch (parsedReverseReason)
												{
													case 1:
														param0.Add(Resources.AccessStateSuspiciousBehavior);
														break;
													case 3:
														param0.Add(Resources.AccessStateAccessDeniedNoPin);
														break;
													case 20:
														param0.Add(Resources.AccessStateAccessCodeNotAllowed);
														break;
													default:
														param0.Add(Resources.AccessStateAntipassback + " [" + sqlReader["dane1"] + "]");
														break;
												}
											}
											else
											{
												param0.Add(Resources.AccessStateAntipassback);
											}
											break;

										case 2:
										case 4:
											uint parsedReverseReasonEx;
											if (!uint.TryParse(sqlReader["dane1"].ToString(), out parsedReverseReasonEx))
											{
												break;
											}
											switch (parsedReverseReasonEx)
											{
												case 1:
													param0.Add(Resources.AccessStateSuspiciousBehavior);
													break;
												case 2:
													param0.Add(Resources.RepeatedRequestCancelled);
													break;
											}
											break;
									}

								}
								else
								{
									// Code 16 with an unrecognised state gets the unknown-reason
									// text.
									param0.Add(Resources.AccessStateUnknownReason);
								}
								break;
						}
						result.SetParam("accessState", accessState);
					}

					if (param0.Count != 0)
					{
						// Reasons are joined with spaces inside one pair of brackets, and any
						// existing param0 follows. Example: reasons A and B with param0 "John"
						// give "[A B] John".
						var customReasonParam0 = string.Format("[{0}]", string.Join(" ", param0.ToArray()));
						if (!string.IsNullOrWhiteSpace(result.GetParam("param0")))
						{
							customReasonParam0 += " " + result.GetParam("param0");
						}
						result.SetParam("param0", customReasonParam0);
					}
				}
			}

			// A pending param2 text keyed by reader id and person id is attached once. TryRemove
			// deletes it, so only the first matching pass or denial for that pair gets it.
			if (_readerAndUserActionToParam2.Count() > 0)
			{
				if (eventCode == 16 || eventCode == 192 || result.Action == "ACCESS_IN")
				{
					if (user != null)
					{
						var key = GetParam2Key(result.SourceId, user.Id);
						string param2;
						if (_readerAndUserActionToParam2.ContainsKey(key) && _readerAndUserActionToParam2.TryRemove(key, out param2))
						{
							result.SetParam("param2", param2);
						}
					}
				}
			}

			// The notice goes in front of param0. When param0 is empty, the result is "[notice] "
			// with a trailing space.
			if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
			{
				result.SetParam("param0", string.Format("[{0}] {1}", Resources.AccessAllowedForAllCards, result.GetParam("param0")));
			}
			
			messages.Add(result);
			return messages;
		}

		/// <summary>
		/// Marks a message as an access-code transaction. The person's name is appended to any
		/// existing param0, otherwise it becomes param0. The card is cleared, and facility and
		/// param3 show the access-code label.
		/// </summary>
		private static void userEventForTransactionByAccessCode(Msg result, User user)
		{
			if (string.IsNullOrWhiteSpace(result.GetParam("param0")))
			{
				result.SetParam("param0", user.GetNameAndSurname());
			}
			else
			{
				result.SetParam("param0", string.Format("{0} {1}", result.GetParam("param0"), user.GetNameAndSurname()));
			}

			result.SetParam("param1", user.Id);
			result.SetParam("card", string.Empty);
			result.SetParam("facility_code", Resources.AccessCode);
			result.SetParam("param3", string.Format("({0})", Resources.AccessCode));
		}

		/// <summary>
		/// Builds a controller-level message for a special input, whose number is in
		/// adres_czytnika. A mapped input renames the action to name_code, for example an input
		/// mapped to X with code 120 gives X_120. An unmapped or non-numeric input keeps the plain
		/// code.
		/// </summary>
		private Msg parseSpecialInputsEvents(MySqlDataReader sqlReader)
		{
			var id = int.Parse(sqlReader["id"].ToString());
			var eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());

			var result = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, eventCode.ToString());

			//override action name
			int inputNumber;
			if (int.TryParse(sqlReader["adres_czytnika"].ToString(), out inputNumber) && _specialInputNumber2Name.ContainsKey(inputNumber))
			{
				result.Action = string.Format("{0}_{1}", _specialInputNumber2Name[inputNumber], eventCode);
			}

			setDateAndTime(sqlReader, result);

			return result;
		}

		/// <summary>
		/// Handles KONE close events from DOP or COP terminals. d1 is matched against each group
		/// controller's number. dane2 must have exactly five underscore-separated fields: field 0
		/// is the floor id, field 1 the terminal or elevator id, and field 3 the result.
		/// </summary>
		private List<Msg> parseCloseDopCopEvent(MySqlDataReader sqlReader)
		{
			var messages = new List<Msg>();

			var koneGroupParts = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
			if (koneGroupParts == null)
			{
				return messages;
			}

			var eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
			var evriDorId = sqlReader["d1"].ToString();
			var genericControllerPart = koneGroupParts["MELSANIA_KONE_GROUP_CONTROLLER"].Find(kc => getControllerNumber(kc.SourceId).ToString() == evriDorId);
			if (genericControllerPart == null)
			{
				return messages;
			}
			var controllerName = string.Format("[{0}]", genericControllerPart.GetParam("objname"));
			var eventCoordinates = sqlReader["dane2"].ToString();
			var parts = eventCoordinates.Split('_');
			if (parts.Length != 5)
			{
				return messages;
			}

			string intellectType, intellectId;
			DRAREREX.Misc.Msg part;
			// 8074 is resolved to a DOP part by _terminal_id and 8075 to a COP part by
			// _elevator_id; any other code produces nothing.
			if (eventCode == 8074)
			{
				intellectType = "MELSANIA_KONE_GROUP_DOP";
				part = koneGroupParts["MELSANIA_KONE_GROUP_DOP"].Find(d => d.GetParam("_terminal_id") == parts[1]);
				if (part == null)
				{
					return messages;
				}
				intellectId = part.SourceId;
			}
			else if (eventCode == 8075)
			{
				intellectType = "MELSANIA_KONE_GROUP_COP";
				part = koneGroupParts["MELSANIA_KONE_GROUP_COP"].Find(c => c.GetParam("_elevator_id") == parts[1]);
				if (part == null)
				{
					return messages;
				}
				intellectId = part.SourceId;
			}
			else
			{
				return messages;
			}

			string action;
			var withFloor = true;
			// Result 0 is a close, 2 a denied close and 1 a timeout, which omits the floor; other
			// values produce nothing. Example: "4_12_x_1_y" gives ACCESS_CLOSE_TIMEOUT with only
			// the bracketed controller name.
			switch (parts[3])
			{
				case "0":
				case "2":
					action = parts[3] == "0" ? "ACCESS_CLOSE" : "ACCESS_CLOSE_DENIED";
					break;
				case "1":
					action = "ACCESS_CLOSE_TIMEOUT";
					withFloor = false;
					break;

				default:
					return messages;
			}

			string description = controllerName;
			// A floor part with a matching _floor_id supplies its objname; without one, the raw
			// floor id is shown before the controller name.
			if (withFloor)
			{
				var floorPart = koneGroupParts["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == parts[0]);
				if (floorPart == null)
				{
					description = string.Format("{0} {1}", parts[0], controllerName);
				}
				else
				{
					var floorDescr = string.Empty;
					description = string.Format("{0}{1} {2}", floorPart.GetParam("objname"), floorDescr, controllerName);
				}
			}

			var card = sqlReader["numer"].ToString();
			var prefix = sqlReader["prefix"].ToString();

			var msg = new Msg(intellectType, intellectId, action);
			setDateAndTime(sqlReader, msg);
			msg.SetParam("param0", description);
			// Card details are added only when both number and prefix are present, because the
			// conversion needs both.
			if (card != string.Empty && prefix != string.Empty)
			{
				SprParser.Get().CardConverter.FromControllerToEvent(card, prefix, msg);
			}
			messages.Add(msg);
			return messages;
		}

		/// <summary>
		/// Reports the result of a destination call sent from a DOP, addressed to that DOP part.
		/// dane1 is split on underscores: field 0 is the terminal id and field 2 the send result.
		/// On success, field 3 is the elevator, field 8 the destination floor id and field 9 the
		/// door side.
		/// </summary>
		private List<Msg> parseTransportRcgifEvent(MySqlDataReader sqlReader)
		{
			var messages = new List<Msg>();

			var evriDorId = sqlReader["d1"].ToString();
			var parts = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
			
			if (parts == null)
			{
				return messages;
			}

			var genericControllerPart = parts["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId).ToString() == evriDorId);
			if (genericControllerPart == null)
			{
				return messages;
			}
			var controllerName = genericControllerPart.GetParam("objname");
			
			var eventCoords = sqlReader["dane1"].ToString();
			var coordParts = eventCoords.Split('_');
			var dopTermId = coordParts[0];
			var dopPart = parts["MELSANIA_KONE_GROUP_DOP"].Find(d => d.GetParam("_terminal_id") == dopTermId);
			if (dopPart == null)
			{
				return messages;
			}

			int sendResult;
			if (!int.TryParse(coordParts[2], out sendResult))
			{
				return messages;
			}

			string action, description;
			// On success the description reads floor name, door side, then ", Elevator: id
			// [controller]". Example: floor "Lobby", side "0", elevator "B" and controller "Main"
			// give "Lobby <front>, Elevator: B [Main]". An unknown floor leaves its name empty.
			if (sendResult == 0)
			{
				action = "RCGIF_OK";
				var elevatorId = coordParts[3];
				var destFloorId = coordParts[8];
				var destFloorPart = parts["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == destFloorId);
				var destFloorName = string.Empty;
				if (destFloorPart != null)
				{
					destFloorName = destFloorPart.GetParam("objname");
				}

				var doorSideParam = coordParts[9];
				string doorSide;
				switch (doorSideParam)
				{
					case "0":
						doorSide = string.Format(" {0}", Resources.RCGIF_FrontSide);
						break;
					case "1":
						doorSide = string.Format(" {0}", Resources.RCGIF_RearSide);
						break;
					case "255":
						doorSide = string.Format(" {0}", Resources.RCGIF_Undefined);
						break;
					default:
						doorSide = string.Empty;
						break;
				}

				var floorInfoDescr = string.Empty;
				description = string.Format("{2}{3}{4}, Elevator: {0} [{1}]", elevatorId, controllerName, destFloorName, floorInfoDescr, doorSide);
			}
			else
			{
				action = "RCGIF_ERROR";
				// Known error codes map to their own texts, result 9 produces no message, and any
				// other code uses the generic text with the number filled in.
				switch (sendResult)
				{
					case 1:
						description = Resources.RCGIF_ERROR1;
						break;
					case 2:
						description = Resources.RCGIF_ERROR2;
						break;
					case 3:
						description = Resources.RCGIF_ERROR3;
						break;
					case 4:
						description = Resources.RCGIF_ERROR4;
						break;
					case 5:
						description = Resources.RCGIF_ERROR5;
						break;
					case 6:
						description = Resources.RCGIF_ERROR6;
						break;
					case 7:
						description = Resources.RCGIF_ERROR7;
						break;
					case 8:
						description = Resources.RCGIF_ERROR8;
						break;
					case 9:
						return messages;
					case 50:
						description = Resources.RCGIF_ERROR50;
						break;
					case 51:
						description = Resources.RCGIF_ERROR51;
						break;
					case 52:
						description = Resources.RCGIF_ERROR52;
						break;
					case 53:
						description = Resources.RCGIF_ERROR53;
						break;
					case 54:
						description = Resources.RCGIF_ERROR54;
						break;
					case 55:
						description = Resources.RCGIF_ERROR55;
						break;
					case 56:
						description = Resources.RCGIF_ERROR56;
						break;
					case 57:
						description = Resources.RCGIF_ERROR57;
						break;
					case 58:
						description = Resources.RCGIF_ERROR58;
						break;
					default:
						description = string.Format(Resources.RCGIF_ERROR, sendResult);
						break;
				}
			}

			var card = sqlReader["numer"].ToString();
			var prefix = sqlReader["prefix"].ToString();

			var msg = new Msg(dopPart.SourceType, dopPart.SourceId, action);
			setDateAndTime(sqlReader, msg);
			msg.SetParam("param0", description);
			if (card != string.Empty && prefix != string.Empty)
			{
				SprParser.Get().CardConverter.FromControllerToEvent(card, prefix, msg);
			}
			messages.Add(msg);
			return messages;
		}

		#endregion

	}
}
