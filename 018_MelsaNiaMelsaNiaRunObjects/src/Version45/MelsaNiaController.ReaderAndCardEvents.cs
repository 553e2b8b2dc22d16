/*
 * Turns rows read from a controller's MySQL event log into outgoing messages.
 * parseReaderAndCardEvent resolves the reader and the user for a card or access-code event, fills
 * the message according to the event code, and can put extra messages ahead of the main one.
 * userEventForTransactionByAccessCode fills in the person fields for access-code transactions.
 * parseSpecialInputsEvents gives names to special-input events. parseCloseDopCopEvent and
 * parseTransportRcgifEvent match underscore-separated log data against group settings that Storage
 * loads by the controller's "_kone_group" parameter. When one of their lookups finds nothing, they
 * return an empty list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using DebugForm;
using DRAREREX.Misc;
using Modbus.Device;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Config;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;
using JaldeRen.CommandLineUtils.Parameters;

namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		/// <summary>
		/// Builds the messages for one reader or card log row, with the main message always added
		/// last. addCardInfo decides whether card facility and number go into the message on the
		/// offline path. Returns an empty list when a reader filter drops the event.
		/// </summary>
		private List<Msg> parseReaderAndCardEvent(MySqlDataReader sqlReader, bool addCardInfo)
		{
			// int.Parse throws if the id, code or reader address column is not numeric.
			int eventId = int.Parse(sqlReader["id"].ToString());
			int code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
			int readerAddress = int.Parse(sqlReader["adres_czytnika"].ToString());
			// The online-mode flag comes from column "d3". Code 8089 also forces it below.
			bool isOnlineMode = sqlReader["d3"].ToString() == "1";
			BaseReader reader = findReaderByAddress(readerAddress);
			// An event from a reader that isn't configured becomes an unknown-object event, not a
			// reader message.
			if (reader == null)
			{
				Program.Log.WarnFormat("Event from unknown reader was received. Id: {0} ReaderAddress: {1} Code: {2}", eventId, readerAddress, code);
				return this.GenerateUnknownObjectEvent("MELSANIA_READER", readerAddress, code.ToString(), string.Empty);
			}
			// With this reader flag set, codes 217 and 244 produce no message at all. This also
			// means the firmware request for 244 further down can never fire for that reader.
			if (reader.Parameters.GetParamAsBool("_ignore_link_lost"))
			{
				if (code == 217 || code == 244)
				{
					Program.Log.DebugFormat("Ignoring event by reader setting. ReaderAddress: {0} Code: {1}", readerAddress, code);
					return new List<Msg>();
				}
			}
			// The action starts as the numeric code in text. Codes found in
			// _accessInEventCodeToDescr become ACCESS_IN, with the description in param0 and the
			// raw code in user_param_double.
			DRAREREX.Misc.Msg result = new DRAREREX.Misc.Msg(reader.IntellectType, reader.IntellectId, code.ToString());
			if (this._accessInEventCodeToDescr.ContainsKey(code))
			{
				result.Action = "ACCESS_IN";
				result.SetParam("param0", this._accessInEventCodeToDescr[code]);
				result.SetParam("user_param_double", code);
			}
			else
			{
				// Only reached when the code is not an access-in code, so 8089 always takes the
				// online path.
				if (code == 8089)
				{
					isOnlineMode = true;
				}
			}
			// eventTime is kept for the suspicious-behaviour check on ACCESS_IN.
			DateTime eventTime = setDateAndTime(sqlReader, result);
			User user = null;
			List<DRAREREX.Misc.Msg> msgsToSend = new List<DRAREREX.Misc.Msg>();
			string userOsobaId = sqlReader["osoba_id"].ToString();
			// Short-circuit: a blank osoba_id skips the lookup and leaves user null. A failed
			// TryGetValue also leaves user null, so the access-code or card fallback below can
			// still find the person. The warning is suppressed for 8089.
			if (!string.IsNullOrWhiteSpace(userOsobaId) && (!SprParser.Get().IntellectUsers.TryGetValue(userOsobaId, out user) && code != 8089))
			{
				Program.Log.WarnFormat("Unknown user id was received for transaction by card or access code. UserId: {0}", userOsobaId);
			}
			else
			{
				if (user != null)
				{
					Program.Log.DebugFormat("Event code: {0}. User found by osoba_id: {1}", code, user.ToNiceString());
				}
			}
			// On the online path the "numer" column is treated as an access code, not a card
			// number. original_event_code keeps the code before any rewrite below.
			if (isOnlineMode)
			{
				result.SetParam<int>("transaction_by_access_code", 1);
				result.SetParam<int>("original_event_code", code);
				result.SetParam("reason_if_online_mode", sqlReader["dane1"].ToString());
				string readerAndCardNumber = sqlReader["numer"].ToString();
				// For 8089 the message is rewritten. If the reader's _pin is not 8, the action
				// becomes ACCESS_CODE_NOT_ALLOWED. Otherwise code becomes 16 or 192, depending on
				// the reader's online mode, and is also used as the action. For example, _pin 8
				// with OfflineScript gives code 16 and action "16". Later branches then see the
				// rewritten code, including the 16/192 denial-reason branch and the param2 lookup.
				if (code == 8089)
				{
					result.SetParam("access_code", readerAndCardNumber);
					var readerMode = (OnlineMode)reader.Parameters.GetParamAsInt32("_onlineComEnable");
					if (reader.Parameters.GetParamAsInt32("_pin") != 8)
					{
						result.Action = "ACCESS_CODE_NOT_ALLOWED";
					}
					else
					{
						switch (readerMode)
						{
							case OnlineMode.NotUsed:
							case OnlineMode.OfflineScript:
								code = 16;
								break;
							default:
								code = 192;
								break;
						}
						result.Action = code.ToString();
					}
				}
				// Falls back to finding the person by the access code, which must parse as ulong.
				// A failed parse only logs and leaves user null.
				if (user == null)
				{
					ulong cardCode;
					if (ulong.TryParse(readerAndCardNumber, out cardCode))
					{
						user = SprParserObjectsExtentions.findPersonByAccessCode(cardCode);
					}
					else
					{
						Program.Log.WarnFormat("Can't parse access code: {0}", readerAndCardNumber);
					}
				}
				if (user != null)
				{
					userEventForTransactionByAccessCode(result, user);
				}
				else
				{
					// This replaces param0 rather than appending to it, so an ACCESS_IN
					// description is lost when the code matches nobody.
					result.SetParam("param0", string.Format(Resources.UnknownAccessCode, readerAndCardNumber));
				}
			}
			else
			{
				// On the offline path the controller's card number and prefix are converted into
				// the facility and card number that the user lookup and the filter use.
				string card = sqlReader["numer"].ToString();
				string cardPrefix = sqlReader["prefix"].ToString();
				ulong intellectCardNumber;
				ulong intellectCardFacility;
				SprParser.Get().CardConverter.FromController(card, cardPrefix, out intellectCardNumber, out intellectCardFacility);
				// Codes 16 and 192 are dropped when the card appears in "_supress_cards". Spaces
				// are removed and the list is split on ';', so "(12)345; (12)346" matches facility
				// 12, card 346. An empty list is returned.
				if (code == 16 || code == 192)
				{
					if (reader.Parameters.GetParam("_supress_cards").Replace(" ", "").Split(';').ToList().Contains(string.Format("({0}){1}", intellectCardFacility, intellectCardNumber)))
					{
						Program.Log.InfoFormat("Skipped access denied event for card: ({0}){1} because of filter: {2}", intellectCardFacility, intellectCardNumber, reader.Parameters.GetParam("_supress_cards"));
						return msgsToSend;
					}
				}
				// The card lookup is used only when osoba_id did not yield a user.
				if (user == null)
				{
					Program.Log.DebugFormat("Event code: {0}. Param osoba_id was empty! Try to find user by card ({1}){2}", result.Action, intellectCardFacility, intellectCardNumber);
					var controllerInUser = SprParser.Get().FindUserByCard(intellectCardFacility, intellectCardNumber);

					user = controllerInUser;
				}
				if (addCardInfo)
				{
					SprParser.Get().CardConverter.SetFacilityAndCardToMsg(result, intellectCardFacility, intellectCardNumber);
					// param3 shows the raw controller prefix and number, not the converted values.
					result.SetParam("param3", string.Format("({0}) {1}", cardPrefix, card));
				}
			}
			// Passes are reported to the site manager for this controller and to the
			// suspicious-behaviour checker only when access was granted to a known person.
			if (result.Action == "ACCESS_IN" && user != null)
			{
				ListOfSiteManagers.Instance.FindByControllerId(this._dataHolder.Params.Value).OnPass(user, reader.Parameters.GetParam("region_in"));
				SuspiciousBehaviorChecker.Instance.OnPass(user, reader, eventTime);
			}
			// For 8041, the first branch is taken whenever a user is known, even if the counter
			// does not trip. Only when Increase returns true is the PERSON object updated as
			// locked, with time and reader, and a LOCKED_BY_WRONG_PIN copy of the result queued
			// ahead of it. The copy is taken from result now, so later param2 or all-cards changes
			// are not in it.
			if (code == 8041 && user != null)
			{
				if (((IEvent8041Counter)BlockedPersonsCache.Inst).Increase(reader.IntellectId, user.Id))
				{
					this._eventSender.SendEvent(CoreMessageHelper.GetUpdateObjectMessage("PERSON", user.Id, new Dictionary<string, object>
					{
						{
							"is_locked",
							1
						},
						{
							"cyrovex_locked_time",
							DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")
						},
						{
							"cyrovex_locked_by_reader",
							reader.IntellectId
						}
					}));
					DRAREREX.Misc.Msg msgLockedBy8041Event = new DRAREREX.Misc.Msg(result.ToString());
					msgLockedBy8041Event.Action = "LOCKED_BY_WRONG_PIN";
					msgsToSend.Add(msgLockedBy8041Event);
				}
			}
			else
			{
				// For these codes the person comes from "sess_id" and replaces any user found
				// earlier. A failed lookup sets user to null, which also disables the param2
				// lookup below.
				if ((code >= 230 && code <= 232) || code == 8036 || code == 8037)
				{
					string userIdStr = sqlReader["sess_id"].ToString();
					if (!string.IsNullOrWhiteSpace(userIdStr))
					{
						if (!SprParser.Get().IntellectUsers.TryGetValue(userIdStr, out user))
						{
							Program.Log.WarnFormat("Unknown user id was received. UserId: {0}", userIdStr);
						}
						else
						{
							if (user != null)
							{
								result.SetParam("param0", user.ToNiceString());
								result.SetParam("param1", user.Id);
							}
						}
					}
				}
				else
				{
					if (code == 207)
					{
						result.SetParam("param0", sqlReader["card_bits"].ToString());
					}
					else
					{
						if (code == 8032)
						{
							// param0 holds the names that getVirtualReadersNames derives from
							// dane1.
							result.SetParam("param0", this.getVirtualReadersNames(sqlReader["dane1"].ToString()));
						}
						else
						{
							if (code == 262)
							{
								// Only sets the controller flag. The message itself is unchanged.
								DoorWasCracked = true;
							}
							else
							{
								if (code == 244 && this._autoReaderFwVersionUpdate)
								{
									// Queues a firmware-info request addressed to the controller
									// itself on the reacts queue, when automatic reader firmware
									// update is enabled.
									this._dataHolder.Reacts.Enqueue(new DRAREREX.Misc.Msg(this._dataHolder.Params.Value.SourceType, this._dataHolder.Params.Value.SourceId, "GET_READER_FIRMWARE_INFO"));
								}
								else
								{
									// Denial reasons are only added when the person is known. An
									// unknown card keeps whatever param0 already holds.
									if (code == 16 || code == 192)
									{
										if (user != null)
										{
											if (user.IsBlocked)
											{
												// The USED_CARD_BY_LOCKED_PERSON copy is made before
												// the denial reasons are written into param0, so it
												// does not carry them.
												DRAREREX.Misc.Msg msgBlockedPersonUsedCard = new DRAREREX.Misc.Msg(result.ToString());
												msgBlockedPersonUsedCard.Action = "USED_CARD_BY_LOCKED_PERSON";
												msgsToSend.Add(msgBlockedPersonUsedCard);
											}
											string notAbsentInThatRegion = sqlReader["d1"].ToString();
											List<string> accessDenyHumanReasons = new List<string>();
											// When d1 is "1", the NoRightsToDisarm reason is used
											// instead of an access-state check, so no accessState
											// parameter is set in that case.
											if (notAbsentInThatRegion == "1")
											{
												accessDenyHumanReasons.Add(Resources.NoRightsToDisarm);
												result.SetParamInt("notAbsentPerson", 1);
											}
											else
											{
												// Each recognised access state adds exactly one
												// reason. Any other state falls through to a reason
												// derived from the code and the reader's mode.
												AccessState accessState = user.CheckAccessStateCyrovexVersion(reader.IntellectId, reader.IntellectType, true, true, "");
												switch (accessState)
												{
													case AccessState.UserBlocked:
														accessDenyHumanReasons.Add(Resources.AccessStateUserBlocked);
														break;
													case AccessState.DateHasNotCome:
														accessDenyHumanReasons.Add(Resources.AccessStateDateHasNotCome);
														break;
													case AccessState.CardExpired:
														accessDenyHumanReasons.Add(Resources.AccessStateCardExpired);
														break;
													case AccessState.WrongAccessPoint:
														accessDenyHumanReasons.Add(Resources.AccessStateWrongAccessPoint);
														break;
													case AccessState.WrongTimezone:
														accessDenyHumanReasons.Add(Resources.AccessStateWrongTimezone);
														break;
													case AccessState.NeverLevel:
														accessDenyHumanReasons.Add(Resources.AccessStateNeverLevel);
														break;
													case AccessState.WrongLevel:
														accessDenyHumanReasons.Add(Resources.AccessStateWrongLevel);
														break;
													case AccessState.Antipassback:
														accessDenyHumanReasons.Add(Resources.AccessStateAntipassback);
														break;
													case AccessState.IsHolidayToday:
														accessDenyHumanReasons.Add(Resources.AccessStateHoliday);
														break;
													default:
														// For 192 the reason depends on the reader's
														// _onlineComEnable mode and dane1. For 16 the reason
														// is unknown.
														if (code == 192)
														{
															int mode = reader.Parameters.GetParamAsInt32("_onlineComEnable");
															switch (mode)
															{
																// Modes 1 and 3: dane1 values 1, 3 and 20 map to
																// fixed texts. Another number is appended in
																// brackets, so "7" gives the antipassback text
																// followed by " [7]". Non-numeric dane1 gives the
																// plain antipassback text.
																case 1:
																case 3:
																	uint flags;
																	if (uint.TryParse(sqlReader["dane1"].ToString(), out flags))
																	{
																		switch (flags)
																		{
																			case 1:
																				accessDenyHumanReasons.Add(Resources.AccessStateSuspiciousBehavior);
																				break;
																			case 3:
																				accessDenyHumanReasons.Add(Resources.AccessStateAccessDeniedNoPin);
																				break;
																			case 20:
																				accessDenyHumanReasons.Add(Resources.AccessStateAccessCodeNotAllowed);
																				break;
																			default:
																				accessDenyHumanReasons.Add(Resources.AccessStateAntipassback + " [" + sqlReader["dane1"].ToString() + "]");
																				break;
																		}
																	}
																	else
																	{
																		accessDenyHumanReasons.Add(Resources.AccessStateAntipassback);
																	}
																	break;
																// Modes 2 and 4: dane1 1 gives suspicious behaviour
																// and 2 gives repeated request cancelled. Any other
																// value, and any other mode, adds no reason.
																case 2:
																case 4:
																	uint subCommand;
																	if (!uint.TryParse(sqlReader["dane1"].ToString(), out subCommand))
																	{
																		break;
																	}
																	else
																	{
																		if (subCommand != 1)
																		{
																			if (subCommand != 2)
																			{
																				break;
																			}
																			else
																			{
																				accessDenyHumanReasons.Add(Resources.RepeatedRequestCancelled);
																				break;
																			}
																		}
																		else
																		{
																			accessDenyHumanReasons.Add(Resources.AccessStateSuspiciousBehavior);
																			break;
																		}
																	}
																default:
																	break;
															}
														}
														else
														{
															accessDenyHumanReasons.Add(Resources.AccessStateUnknownReason);
														}
														break;
												}
												// Stored for every state, including those with no
												// matching case.
												result.SetParam<AccessState>("accessState", accessState);
											}
											// Reasons are joined with spaces inside brackets and
											// placed before the existing param0. Reasons A and B
											// with param0 "X" give "[A B] X".
											if (accessDenyHumanReasons.Count > 0)
											{
												string accessInfo = string.Format("[{0}]", string.Join(" ", accessDenyHumanReasons.ToArray()));
												if (!string.IsNullOrWhiteSpace(result.GetParam("param0")))
												{
													accessInfo = accessInfo + " " + result.GetParam("param0");
												}
												result.SetParam("param0", accessInfo);
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// A param2 entry keyed by this reader's source id and the person's id is used at most
			// once, because TryRemove takes it out of the collection.
			if (this._readerAndUserActionToParam2.Count<KeyValuePair<string, string>>() > 0)
			{
				if (code == 16 || code == 192 || result.Action == "ACCESS_IN")
				{
					if (user != null)
					{
						string param2Key = this.GetParam2Key(result.SourceId, user.Id);
						string param2;
						if (this._readerAndUserActionToParam2.ContainsKey(param2Key) && this._readerAndUserActionToParam2.TryRemove(param2Key, out param2))
						{
							result.SetParam("param2", param2);
						}
					}
				}
			}
			// The all-cards text is put in front of param0. An empty param0 yields "[text] ".
			if (reader.Parameters.GetParamAsBool("_accessAllowedForAllCards"))
			{
				result.SetParam("param0", string.Format("[{0}] {1}", Resources.AccessAllowedForAllCards, result.GetParam("param0")));
			}
			msgsToSend.Add(result);
			return msgsToSend;
		}

		/// <summary>
		/// Appends the person's name to any existing param0, so "Desc" becomes "Desc Name Surname".
		/// Then it marks the card fields with the access-code label instead of a card.
		/// </summary>
		private static void userEventForTransactionByAccessCode(DRAREREX.Misc.Msg result, User user)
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
		/// Special-input events are attributed to the controller itself. The action is "&lt;input
		/// name&gt;_&lt;code&gt;" when adres_czytnika parses to a named input, otherwise the bare
		/// code.
		/// </summary>
		private DRAREREX.Misc.Msg parseSpecialInputsEvents(MySqlDataReader sqlReader)
		{
			int num = int.Parse(sqlReader["id"].ToString());
			int code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
			DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(this._dataHolder.Params.Value.SourceType, this._dataHolder.Params.Value.SourceId, code.ToString());
			int inputNumber;
			if (int.TryParse(sqlReader["adres_czytnika"].ToString(), out inputNumber) && this._specialInputNumber2Name.ContainsKey(inputNumber))
			{
				msg.Action = string.Format("{0}_{1}", _specialInputNumber2Name[inputNumber], code);
			}
			setDateAndTime(sqlReader, msg);
			return msg;
		}

		/// <summary>
		/// Builds at most one close message for a DOP or COP reader. d1 selects the controller
		/// entry, and dane2 must have five '_' parts: part 0 is the floor id, part 1 the terminal
		/// or elevator id, and part 3 the close kind.
		/// </summary>
		private List<DRAREREX.Misc.Msg> parseCloseDopCopEvent(MySqlDataReader sqlReader)
		{
			List<DRAREREX.Misc.Msg> results = new List<DRAREREX.Misc.Msg>();
			System.Collections.Generic.Dictionary<string, List<DRAREREX.Misc.Msg>> allSettingsByKoneGroup = Storage.Inst.GetKoneGroupSettings(this._dataHolder.Params.Value.GetParam("_kone_group"));
			if (allSettingsByKoneGroup == null)
			{
				return results;
			}
			int code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
			string evriDorId = sqlReader["d1"].ToString();
			// The controller entry is matched by comparing getControllerNumber of its SourceId, as
			// text, with d1.
			DRAREREX.Misc.Msg evriDorSettings = allSettingsByKoneGroup["MELSANIA_KONE_GROUP_CONTROLLER"].Find((DRAREREX.Misc.Msg kc) => { return getControllerNumber(kc.SourceId).ToString() == evriDorId; });
			if (evriDorSettings == null)
			{
				return results;
			}
			string evriDorAndReaderNames = string.Format("[{0}]", evriDorSettings.GetParam("objname"));
			string dataFromLog = sqlReader["dane2"].ToString();
			string[] parts = dataFromLog.Split('_');
			// Exactly five parts are required. For example, "3_7_x_1_y" gives floor "3", id "7"
			// and a timeout close.
			if (parts.Length != 5)
			{
				return results;
			}
			string eventType;
			string sourceId;
			// 8074 looks up the DOP by _terminal_id and 8075 looks up the COP by _elevator_id. Any
			// other code yields no message.
			if (code == 8074)
			{
				eventType = "MELSANIA_KONE_GROUP_DOP";
				DRAREREX.Misc.Msg dopReaderSettings = allSettingsByKoneGroup["MELSANIA_KONE_GROUP_DOP"].Find((DRAREREX.Misc.Msg d) => { return d.GetParam("_terminal_id") == parts[1]; });
				if (dopReaderSettings == null)
				{
					return results;
				}
				sourceId = dopReaderSettings.SourceId;
			}
			else
			{
				if (code == 8075)
				{
					eventType = "MELSANIA_KONE_GROUP_COP";
					DRAREREX.Misc.Msg copReaderSettings = allSettingsByKoneGroup["MELSANIA_KONE_GROUP_COP"].Find((DRAREREX.Misc.Msg c) => { return c.GetParam("_elevator_id") == parts[1]; });
					if (copReaderSettings == null)
					{
						return results;
					}
					sourceId = copReaderSettings.SourceId;
				}
				else
				{
					return results;
				}
			}
			string action;
			switch (parts[3])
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
					return results;
			}
			string location;
			// A timeout shows only the controller name. Other closes prefix the floor's objname,
			// or the raw floor id when no floor entry matches.
			if (action == "ACCESS_CLOSE_TIMEOUT")
			{
				location = evriDorAndReaderNames;
			}
			else
			{
				DRAREREX.Misc.Msg floorSettings = allSettingsByKoneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find((DRAREREX.Misc.Msg f1) => { return f1.GetParam("_floor_id") == parts[0]; });
				if (floorSettings == null)
				{
					location = string.Format("{0} {1}", parts[0], evriDorAndReaderNames);
				}
				else
				{
					string floorAlias = string.Empty;
					location = string.Format("{0}{1} {2}", floorSettings.GetParam("objname"), floorAlias, evriDorAndReaderNames);
				}
			}
			string ce_Card = sqlReader["numer"].ToString();
			string ce_CardType = sqlReader["prefix"].ToString();
			DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(eventType, sourceId, action);
			setDateAndTime(sqlReader, msg);
			msg.SetParam("param0", location);
			// Card parameters are added only when both number and prefix are non-empty.
			if (ce_Card != string.Empty && ce_CardType != string.Empty)
			{
				SprParser.Get().CardConverter.FromControllerToEvent(ce_Card, ce_CardType, msg);
			}
			results.Add(msg);
			return results;
		}

		/// <summary>
		/// Builds at most one RCGIF message for a DOP terminal. dane1 is split on '_': part 0 is
		/// the terminal id and part 2 the error code. On success, part 3 is the access level, part
		/// 8 the destination floor id and part 9 the door side.
		/// </summary>
		private List<DRAREREX.Misc.Msg> parseTransportRcgifEvent(MySqlDataReader sqlReader)
		{
			List<DRAREREX.Misc.Msg> results = new List<DRAREREX.Misc.Msg>();
			string evriDorId = sqlReader["d1"].ToString();
			System.Collections.Generic.Dictionary<string, List<DRAREREX.Misc.Msg>> allSettingsByKoneGroup = Storage.Inst.GetKoneGroupSettings(this._dataHolder.Params.Value.GetParam("_kone_group"));
			if (allSettingsByKoneGroup == null)
			{
				return results;
			}
			DRAREREX.Misc.Msg evriDorSettings = allSettingsByKoneGroup["MELSANIA_KONE_GROUP_CONTROLLER"].Find((DRAREREX.Misc.Msg c1) => { return getControllerNumber(c1.SourceId).ToString() == evriDorId; });
			if (evriDorSettings == null)
			{
				return results;
			}
			string elevatorName = evriDorSettings.GetParam("objname");
			string dataFromLog = sqlReader["dane1"].ToString();
			string[] partsFromLog = dataFromLog.Split('_');
			string koneDopTerminalControllerId = partsFromLog[0];
			DRAREREX.Misc.Msg dopReaderSettings = allSettingsByKoneGroup["MELSANIA_KONE_GROUP_DOP"].Find((DRAREREX.Misc.Msg d1) => { return d1.GetParam("_terminal_id") == koneDopTerminalControllerId; });
			if (dopReaderSettings == null)
			{
				return results;
			}
			int errorCode;
			// A non-numeric error code yields no message.
			if (!int.TryParse(partsFromLog[2], out errorCode))
			{
				return results;
			}
			string eventType;
			string location;
			// Error code 0 is success. With floor "Lobby", side "0", access level "5" and
			// controller "A", the location reads "Lobby <front side>, Elevator: 5 [A]".
			if (errorCode == 0)
			{
				eventType = "RCGIF_OK";
				string accessLevel = partsFromLog[3];
				string destFloorId = partsFromLog[8];
				DRAREREX.Misc.Msg floorSettings = allSettingsByKoneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find((DRAREREX.Misc.Msg f1) => { return f1.GetParam("_floor_id") == destFloorId; });
				string destFloorName = string.Empty;
				if (floorSettings != null)
				{
					destFloorName = floorSettings.GetParam("objname");
				}
				string destDoorSide;
				// Side texts carry a leading space. Unlisted values add nothing.
				switch (partsFromLog[9])
				{
					case "0":
						destDoorSide = string.Format(" {0}", Resources.RCGIF_FrontSide);
						break;
					case "1":
						destDoorSide = string.Format(" {0}", Resources.RCGIF_RearSide);
						break;
					case "255":
						destDoorSide = string.Format(" {0}", Resources.RCGIF_Undefined);
						break;
					default:
						destDoorSide = string.Empty;
						break;
				}
				string currentFloorId = string.Empty;
				location = string.Format("{2}{3}{4}, Elevator: {0} [{1}]", accessLevel, elevatorName, destFloorName, currentFloorId, destDoorSide);
			}
			else
			{
				eventType = "RCGIF_ERROR";
				// Listed error codes map to resource texts. Code 9 yields no message, and any
				// other code is formatted into the generic error text.
				switch (errorCode)
				{
					case 1:
						location = Resources.RCGIF_ERROR1;
						break;
					case 2:
						location = Resources.RCGIF_ERROR2;
						break;
					case 3:
						location = Resources.RCGIF_ERROR3;
						break;
					case 4:
						location = Resources.RCGIF_ERROR4;
						break;
					case 5:
						location = Resources.RCGIF_ERROR5;
						break;
					case 6:
						location = Resources.RCGIF_ERROR6;
						break;
					case 7:
						location = Resources.RCGIF_ERROR7;
						break;
					case 8:
						location = Resources.RCGIF_ERROR8;
						break;
					case 9:
						return results;
					case 50:
						location = Resources.RCGIF_ERROR50;
						break;
					case 51:
						location = Resources.RCGIF_ERROR51;
						break;
					case 52:
						location = Resources.RCGIF_ERROR52;
						break;
					case 53:
						location = Resources.RCGIF_ERROR53;
						break;
					case 54:
						location = Resources.RCGIF_ERROR54;
						break;
					case 55:
						location = Resources.RCGIF_ERROR55;
						break;
					case 56:
						location = Resources.RCGIF_ERROR56;
						break;
					case 57:
						location = Resources.RCGIF_ERROR57;
						break;
					case 58:
						location = Resources.RCGIF_ERROR58;
						break;
					default:
						location = string.Format(Resources.RCGIF_ERROR, errorCode);
						break;
				}
			}
			string ce_Card = sqlReader["numer"].ToString();
			string ce_CardType = sqlReader["prefix"].ToString();
			// The message is attributed to the matched DOP entry, not to the controller.
			DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(dopReaderSettings.SourceType, dopReaderSettings.SourceId, eventType);
			setDateAndTime(sqlReader, msg);
			msg.SetParam("param0", location);
			if (ce_Card != string.Empty && ce_CardType != string.Empty)
			{
				SprParser.Get().CardConverter.FromControllerToEvent(ce_Card, ce_CardType, msg);
			}
			results.Add(msg);
			return results;
		}
	}
}
