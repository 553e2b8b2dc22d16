/*
 * Handles the controller's access decisions and the bulk sync of its accounts. Replies to written
 * packets are found by polling the channel for a matching sequence number. Any 0x58 or 0x59 event
 * packets seen during that wait are collected and then passed to the card-read and PIN-read
 * handlers. Those handlers share _pinWaitingList and _accessRequestList: a card read that needs a
 * PIN parks an entry in the first list, and the PIN read consumes it. Offline-mode requests are
 * kept in the second list. Lookup helpers filter _children by type and number, and the database
 * handlers apply level, timezone, holiday and person changes, with sendAccounts rebuilding
 * everything in a fixed order.
 */
using DRAREREX.Exceptions;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.Version33.Packets;
using MelsaNia.MelsaNiaRun.Objects.Version33.Settings;
using MelsaNia.MelsaNiaRun.Objects.Version33.StaticHelpers;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace MelsaNia.MelsaNiaRun.Objects.Version33
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		/// <summary>
		/// Waits for the reply to request, then handles every event packet that arrived during the
		/// wait, in arrival order. Handlers run only after the wait has finished, whether it got a
		/// reply or timed out with null. Unknown command bytes are only logged.
		/// </summary>
		private Packet readResponse(Packet request, int readResponseTimeout, int readPacketTimeout)
		{
			List<Packet> newEvents;
			var ret = readResponseInternal(request, readResponseTimeout, readPacketTimeout, out newEvents);
			foreach (var ne in newEvents)
			{
				switch (ne.Command[0])
				{
					case 0x58:
						parseEvent0x58(ne);
						break;
					case 0x59:
						parseEvent0x59(ne);
						break;
					default:
						Program.Log.WarnFormat("Unknown event {0}", ne.Command[0]);
						break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Handles a PIN entered at a reader. Command[1] is the reader number, matched against
		/// PinReaderNumber of a waiting entry, and bytes 2..9 hold the PIN. A wrong PIN is asked
		/// for again while Trial stays below 3. For example, wrong attempts at Trial 1 and 2 send
		/// AskForPinPacket again, and a wrong attempt at Trial 3 removes the entry and denies. A
		/// final result is answered to the controller in online mode (_onlineComEnable 1) and
		/// reported to the event sender otherwise.
		/// </summary>
		private void parseEvent0x59(Packet ne)
		{
			var readerNumber = ne.Command[0 + 1];
			var pinWaiting = _pinWaitingList.Find(_pw => _pw.PinReaderNumber ==  readerNumber);
			if (null == pinWaiting)
			{
				Program.Log.InfoFormat("Unexpected PIN was read. Unknown reader. ReaderNumber: {0}", readerNumber);
				return;
			}

			var readPin = ByteUtils.ConvertArrayToUInt64(ne.Command, 0 + 1 + 1, 0 + 8);

			bool isPinMatched = false;
			ulong pin;
			// For reader number 13, the entered value is compared with the card number held in the
			// waiting entry instead of the user's PIN code.
			if (13 == readerNumber)
			{
				isPinMatched = readPin == pinWaiting.Card;
			}
			else
			{
				// A PIN code that does not parse as ulong returns before Trial is incremented, so
				// the entry stays waiting.
				if (!ulong.TryParse(pinWaiting.User.PinCode, out pin))
				{
					Program.Log.InfoFormat("No pin code. Rare case. User: {0}", pinWaiting.User.Id);
					return;
				}
				isPinMatched = readPin == pin;
			}

			// Trial counts every checked attempt, matched or not, but only the wrong-PIN branch
			// reads it.
			pinWaiting.Trial++;
			if (false == isPinMatched)
			{
				Program.Log.InfoFormat("Wrong PIN ({2}). UserId: {0} Trial: {1}", pinWaiting.User.Id, pinWaiting.Trial, readPin);
				//ошибка, попробуйте снова
				Msg msg = new Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "144");
				// Reports the wrong attempt with card and facility code; the timestamp is set one
				// second before now.
				SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
				msg.SetParamAsDateTime(DateTime.Now.AddSeconds(-1d), "date", "time");
				_eventSender.SendEvent(msg);

				// Returning here keeps the entry in _pinWaitingList, so the next 0x59 event for
				// this reader can match it again.
				if (pinWaiting.Trial < 3)
				{
					var rePacket = new AskForPinPacket(0x01, pinWaiting.EventId, 20); //errorMsgCode 20 - correct fields
					CommandExecuter.WritePacket(_comChannel, rePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
					return;
				}
			}

			// From here the attempt is final: either the PIN matched, or it was wrong on the third
			// try.
			_pinWaitingList.Remove(pinWaiting);
			Program.Log.InfoFormat("Is pin matched? {0} UserId: {1}", isPinMatched, pinWaiting.User.Id);

			var onlineCheckMode = pinWaiting.Reader.Parameters.GetParamAsInt32("_onlineComEnable");
			if (1 == onlineCheckMode)
			{
				if (isPinMatched)
				{
					sendPositiveAccessRequestResponsePacket(pinWaiting);
				}
				else
				{
					// A failed PIN in online mode is denied with all four trailing response bytes
					// set to 0xFF.
					sendNegativeAccessRequestResponsePacket(pinWaiting, 0xFF, 0xFF, 0xFF, 0xFF);
				}
			}
			else
			{
				//offline mode PIN
				var messageType = isPinMatched ? SiteManager.CanPassResult.AccessAllowed : SiteManager.CanPassResult.PinRequired_Failed;
				Msg msg = new Msg(pinWaiting.Reader.IntellectType, pinWaiting.Reader.IntellectId, "AR_" + messageType);
				msg.SetParam("param1", pinWaiting.User.Id);
				SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, pinWaiting.FacilityCode, pinWaiting.Card);
				msg.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(pinWaiting.EventId, 0, 4));
				_eventSender.SendEvent(msg);

				// Any earlier request from the same user on the same reader is replaced, so this
				// path keeps at most one entry per reader/user pair. The new entry carries only
				// reader, user and event id.
				_accessRequestList.RemoveAll(ar_ => (ar_.Reader.IntellectId == pinWaiting.Reader.IntellectId &&
					ar_.User.Id == pinWaiting.User.Id));
				_accessRequestList.Add(new AccessRequestStruct()
				{
					Reader = pinWaiting.Reader,
					User = pinWaiting.User,
					EventId = pinWaiting.EventId
				});
			}
		}

		/// <summary>
		/// Writes a positive response for the stored event id and reader, then waits for the
		/// controller's reply. A missing reply is only logged and nothing is retried.
		/// </summary>
		private void sendPositiveAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte userAuthenticatedNumber = 1)
		{
			var rePacket = new PositiveAccessRequestResponsePacket(0x01, pinWaiting.EventId, pinWaiting.Reader, userAuthenticatedNumber);
			CommandExecuter.WritePacket(_comChannel, rePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
			if (null == readResponse(rePacket))
			{
				Program.Log.Warn("Failed to send positive access request response");
			}
			else
			{
				Program.Log.Info("Positive access request response is executed");
			}
		}

		/// <summary>
		/// Splits dane1 into four bytes and passes them to the byte overload in reverse index
		/// order, bytes[3] first. The byte order inside the array is whatever
		/// ConvertInt32ToByteArray produces.
		/// </summary>
		private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, int dane1)
		{
			var bytes = ByteUtils.ConvertInt32ToByteArray(dane1);
			sendNegativeAccessRequestResponsePacket(pinWaiting, bytes[(4 - 1)], bytes[(4 - 2)], bytes[(4 - 3)], bytes[(4 - 4)]);
		}

		/// <summary>
		/// Writes a negative response whose last four bytes are b23..b26, then waits for the reply;
		/// a failure is only logged.
		/// </summary>
		private void sendNegativeAccessRequestResponsePacket(AccessRequestStruct pinWaiting, byte b23, byte b24, byte b25, byte b26)
		{
			var rePacket = new NegativeAccessRequestResponsePacket(0x01, pinWaiting.EventId, pinWaiting.Reader, b23, b24, b25, b26);
			CommandExecuter.WritePacket(_comChannel, rePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
			if (null == readResponse(rePacket))
			{
				Program.Log.Warn("Failed to send negative access request response");
			}
			else
			{
				Program.Log.Info("Negative access request response is executed");
			}
		}

		/// <summary>
		/// Handles a card read laid out as Command[1..4] event number, Command[5] reader address,
		/// Command[6..13] card and Command[14..17] facility code. The site manager decides the
		/// outcome. When a PIN is required, the request is parked and a PIN is asked for. Otherwise
		/// the reader's _onlineComEnable chooses between answering the controller directly (1) and
		/// reporting to the event sender while keeping the request (2). Any other value sends
		/// nothing.
		/// </summary>
		private void parseEvent0x58(Packet ne)
		{
			SiteManager siteManager = (SiteManager)ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
			// Without a site manager for this controller, the event is dropped and no response is
			// written.
			if (null == siteManager)
			{
				return;//no site manager
			}

			var eventNumber = new byte[] { ne.Command[0 + 1], ne.Command[0 + 1 + 1], ne.Command[0 + 1 + 1 + 1], ne.Command[0 + 1 + 1 + 1 + 1] };
			var readerAddress = ne.Command[0 + 1 + 1 + 1 + 1 + 1];
			// A new card read on a reader cancels any PIN still awaited there, removing the
			// controller session with RemoveSessionPacket before this read is processed. This
			// match uses Reader.Number, whereas PIN events match on PinReaderNumber.
			var pinWaitingItem = _pinWaitingList.Find(pw1 => pw1.Reader.Number.HasValue && pw1.Reader.Number.Value == readerAddress);
			if (null != pinWaitingItem)
			{
				var removePin = new RemoveSessionPacket(0x01, pinWaitingItem.EventId);
				CommandExecuter.WritePacket(_comChannel, removePin, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
				_pinWaitingList.Remove(pinWaitingItem);
				Program.Log.InfoFormat("Previous PIN waiting request was removed. ReaderAddress: {0}", readerAddress);
			}

			// Physical readers are searched before virtual ones. A result that is not a Reader
			// becomes null and ends handling.
			var reader = findReaderByAddress(readerAddress) as Reader;
			if (null == reader)
			{
				return; //no reader
			}

			// Card bytes are reversed before BitConverter, so on a little-endian host the eight
			// bytes are read most significant first. The facility code below is read the same way.
			var bytes = new byte[8];
			Array.Copy(ne.Command, 0 + 1 + 1 + 1 + 1 + 1 + 1, bytes, 0, bytes.Length);
			Array.Reverse(bytes);
			var card = BitConverter.ToUInt64(bytes, 0);

			bytes = new byte[4];
			Array.Copy(ne.Command, 0 + 1 + 1 + 1 + 1 + 1 + 1 + 8, bytes, 0, bytes.Length);
			Array.Reverse(bytes);
			var facilityCode = BitConverter.ToUInt32(bytes, 0);

			User user;
			SiteManager.SecondAuthFactor secondAuthFactor;
			var canPass = siteManager.CanPass(facilityCode, card, reader, reader.Parameters.GetParam("region_out"), false, out user, out secondAuthFactor);
			bool suspiciousBehavior = false;
			// Suspicious behaviour can only be checked when CanPass identified a user.
			if (null != user)
			{
				suspiciousBehavior = SuspiciousBehaviorChecker.Instance.IsBehaviorSuspecious(user.Id, reader);
			}

			// Only an allowed, non-suspicious access with a PIN factor waits for a PIN. A
			// suspicious one falls through to the switch below and is denied in online mode.
			if (SiteManager.CanPassResult.AccessAllowed == canPass &&
				SiteManager.SecondAuthFactor.RequirePIN == secondAuthFactor &&
				false == suspiciousBehavior)
			{
				var pinReader = reader;
				var pinReaderNumber = pinReader.Parameters.GetParamAsInt32("_pinOnOtherReader");
				// A _pinOnOtherReader of 0 means the PIN is expected on the same reader that read
				// the card.
				if (0 == pinReaderNumber)
				{
					pinReaderNumber = readerAddress;
				}
				var pw = new AccessRequestStruct()
				{
					EventId = eventNumber,
					Reader = reader,
					PinReaderNumber = pinReaderNumber,
					User = user,
					Card = card,
					FacilityCode = facilityCode,
					SuspeciousBehavior = suspiciousBehavior
				};

				// Replaces any earlier waiting entry for the same reader number, so at most one
				// stays per card reader.
				_pinWaitingList.RemoveAll(pw_ => pw_.Reader.Number.Value == pinReader.Number.Value);
				_pinWaitingList.Add(pw);

				//send request pin packet
				var pinPacket = new AskForPinPacket(0x01, eventNumber, 20); //errorMsgCode 20 - correct fields
				CommandExecuter.WritePacket(_comChannel, pinPacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);
				return;
			}

			switch (reader.Parameters.GetParamAsInt32("_onlineComEnable"))
			{
				case 1:

					Packet rePacket;
					// The checks run in this order, so suspicious behaviour denies with value 1
					// even when CanPass allowed access. Missing-PIN or wrong-config denials use
					// value 3, and any other denial uses all zeros.
					if (suspiciousBehavior)
					{
						//подозрительное поведение
						var dane1 = 1;
						var bytes1 = ByteUtils.ConvertInt32ToByteArray(dane1);
						rePacket = new NegativeAccessRequestResponsePacket(0x01, eventNumber, reader, bytes1[(4 - 1)], bytes1[(4 - 2)], bytes1[(4 - 3)], bytes1[(4 - 4)]);
					}
					else if (canPass == SiteManager.CanPassResult.AccessDeniedNoPin ||
						canPass == SiteManager.CanPassResult.AccessDeniedWrongConfig)
					{
						var dane1 = 3;
						var bytes1 = ByteUtils.ConvertInt32ToByteArray(dane1);
						rePacket = new NegativeAccessRequestResponsePacket(0x01, eventNumber, reader, bytes1[(4 - 1)], bytes1[(4 - 2)], bytes1[(4 - 3)], bytes1[(4 - 4)]);
					}
					else if (canPass != SiteManager.CanPassResult.AccessAllowed)
					{
						rePacket = new NegativeAccessRequestResponsePacket(0x01, eventNumber, reader, 0x00, 0x00, 0x00, 0x00);
					}
					else
					{
						rePacket = new PositiveAccessRequestResponsePacket(0x01, eventNumber, reader);
					}

					CommandExecuter.WritePacket(_comChannel, rePacket, ref _dataHolder._seq, true, _dataHolder.IsAllLogLevel);

					if (null == readResponse(rePacket))
					{
						Program.Log.Warn("Failed to send access request response");
					}
					else
					{
						Program.Log.Info("Access request response is executed");
					}
					break;
				// Mode 2 defers the decision. Every still-open request for the same reader, card
				// and facility code is first closed with a negative response of value 2. It is
				// then replaced by this request, which is reported as an AR_ event carrying the
				// event id.
				case 2:
					//get answer from intellect
					foreach (var it in _accessRequestList.FindAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId &&
						ar_.Card == card && ar_.FacilityCode == facilityCode))
					{
						//2 - offline access request response
						sendNegativeAccessRequestResponsePacket(it, 2);
					}

					// Removes the requests just answered, so only the current event id remains for
					// this card on this reader.
					_accessRequestList.RemoveAll(ar_ => ar_.Reader.IntellectId == reader.IntellectId &&
						ar_.Card == card && ar_.FacilityCode == facilityCode);
					_accessRequestList.Add(new AccessRequestStruct() { EventId = eventNumber, Reader = reader, User = user, Card = card, FacilityCode = facilityCode, SuspeciousBehavior = suspiciousBehavior });
					var msg1 = new Msg(reader.IntellectType, reader.IntellectId, string.Empty);
					// An allowed but suspicious access is reported as AR_SuspiciousBehavior. In
					// every other case the action is AR_ followed by the CanPass result name.
					if (SiteManager.CanPassResult.AccessAllowed == canPass && suspiciousBehavior)
					{
						msg1.Action = "AR_SuspiciousBehavior";
					}
					else
					{
						msg1.Action = "AR_" + canPass.ToString();
					}

					if (null != user)
					{
						msg1.SetParam("param1", user.Id);
					}
					SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg1, facilityCode, card);
					msg1.SetParam("event_id", ByteUtils.ConvertArrayToUInt32(eventNumber, 0, 4));
					_eventSender.SendEvent(msg1);
					break;
			}
		}

		/// <summary>
		/// Polls the channel until a packet with the request's Seq arrives, returning null if
		/// readResponseTimeout milliseconds pass first. Event packets with command 0x58 or 0x59 are
		/// set aside in newEvents whatever their Seq, and they are returned even on timeout. The
		/// timeout is checked only at the top of each pass, so a slow ReadPackets can stretch the
		/// wait by up to readPacketTimeout.
		/// </summary>
		private Packet readResponseInternal(Packet request, int readResponseTimeout, int readPacketTimeout, out List<Packet> newEvents)
		{
			newEvents = new List<Packet>();
			// A lambda cannot capture an out parameter, so the list is reached through this local
			// copy.
			var newEventsTmp = newEvents;

			var now = DateTime.Now;
			while (true)
			{
				if ((DateTime.Now - now).TotalMilliseconds > readResponseTimeout)
				{
					Program.Log.WarnFormat("Failed to read response. Timeout. Request address: {0} Seq: {1}", request.Address, request.Seq);
					return null;
				}
				var allPackets = CommandExecuter.ReadPackets(readPacketTimeout, _comChannel, _dataHolder.IsAllLogLevel);
				if (allPackets.Count == 0)
				{
					Thread.Sleep(1);
					continue;
				}

				Packet t1 = null;
				allPackets.ForEach(packet =>
				{
					// Packets with an empty command skip the event check and are matched on Seq
					// alone.
					if (packet.Command.Count() != 0)
					{
						if (packet.Command[0] == 0x58 || packet.Command[0] == 0x59)
						{
							newEventsTmp.Add(packet);
							return;
						}
					}

					// If several packets in one batch share the Seq, the last one wins.
					if (packet.Seq == request.Seq)
					{
						t1 = packet;
					}
				});

				if (null != t1)
				{
					return t1;
				}

				Thread.Sleep(1);
			}
		}

		#region private helpers

		/// <summary>
		/// Collects the virtual readers of every numbered IO16 child, casting each such child to
		/// IoxWinda.
		/// </summary>
		private IEnumerable<BaseChild> findAllVirtualReaders()
		{
			var ret = new List<BaseChild>();
			var tmp = findAllIoxWindas();
			foreach (var iox in tmp)
			{
				ret.AddRange(((IoxWinda)iox).VirtualReaders.Values);
			}

			return ret;
		}

		private IEnumerable<BaseChild> findAllReaders()
		{
			return findAllObjects("MELSANIA_READER");
		}

		private IEnumerable<BaseChild> findReadersWithBadConfig()
		{
			return findObjectsWithBadConfig("MELSANIA_READER");
		}

		private IEnumerable<BaseChild> findInputsWithBadConfig()
		{
			return findObjectsWithBadConfig("MELSANIA_INPUT");
		}

		private IEnumerable<BaseChild> findAllInputs()
		{
			return findAllObjects("MELSANIA_INPUT");
		}

		private IEnumerable<BaseChild> findAllIoxWindas()
		{
			return findAllObjects("MELSANIA_IO16");
		}

		private IEnumerable<BaseChild> findAllOutputs()
		{
			return findAllObjects("MELSANIA_OUTPUT");
		}

		/// <summary>
		/// Returns only children that have a Number; findObjectsWithBadConfig returns the rest of
		/// the same type.
		/// </summary>
		private IEnumerable<BaseChild> findAllObjects(string objectType)
		{
			return _children.Where(child => child.IntellectType == objectType && child.Number != null);
		}

		private IEnumerable<BaseChild> findObjectsWithBadConfig(string objectType)
		{
			return _children.Where(child => child.IntellectType == objectType && child.Number == null);
		}

		/// <summary>
		/// Returns the first child of type T with this IntellectId, or null when none matches.
		/// </summary>
		private T findChild<T>(string intellectId) where T : BaseChild
		{
			return (T)_children.Find(ch => ch is T && ch.IntellectId == intellectId);
		}

		private Input findInputByAddress(int address)
		{
			return findObjectByAddress<Input>(address);
		}

		/// <summary>
		/// Tries numbered physical readers first and falls back to virtual readers under the IO16
		/// children. A physical reader therefore wins if both share an address.
		/// </summary>
		private BaseReader findReaderByAddress(int address)
		{
			var b1 = findObjectByAddress<Reader>(address);
			if (null != b1)
			{
				return b1;
			}

			return findVirtualReaderByAddress(address);
		}

		private VirtualReader findVirtualReaderByAddress(int address)
		{
			var tmp = findAllIoxWindas();
			foreach (var iox in tmp)
			{
				foreach (var vr in ((IoxWinda)iox).VirtualReaders.Values)
				{
					if (vr.Number == address)
					{
						return vr;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the first child of type T whose Number equals address, or null.
		/// </summary>
		private T findObjectByAddress<T>(int address) where T : BaseChild
		{
			return _children.Find(ch => ch is T && ch.Number != null && ch.Number == address) as T;
		}

		/// <summary>
		/// Searches virtual readers by IntellectId in the order of the IO16 children and returns
		/// the first match.
		/// </summary>
		private VirtualReader findVirtualReader(string intellectId)
		{
			var tmp = findAllIoxWindas();
			foreach (var iox in tmp)
			{
				foreach (var vr in ((IoxWinda)iox).VirtualReaders.Values)
				{
					if (vr.IntellectId == intellectId)
					{
						return vr;
					}
				}
			}

			return null;
		}

		#endregion

		#region Db object getters

		/// <summary>
		/// Failures are logged and reported through SendErrorMessage, not rethrown. The other
		/// dynamic handlers below do the same.
		/// </summary>
		private void onHolidaysDynamic(List<DateTime> newHolidays)
		{
			try
			{
				dbUpdateHolidays(newHolidays);
			}
			catch (Exception e1)
			{
				Program.Log.ErrorFormat("Failed to update access holidays. Exception: {0}", e1.ToString());
				_dataHolder.SendErrorMessage(Resources.UpdateHolidayError);
			}
		}

		/// <summary>
		/// A null oldObj means the level was created, so it is inserted. A null newObj means it was
		/// removed, so it is deleted by Number; otherwise it is updated.
		/// </summary>
		private void onLevelDynamic(Level oldObj, Level newObj)
		{
			try
			{
				if (null == oldObj)
				{
					dbInsertLevel(newObj);
				}
				else if (null == newObj)
				{
					dbDeleteLevel(oldObj.Number);
				}
				else
				{
					dbUpdateLevel(newObj);
				}
			}
			catch (Exception e1)
			{
				var o1 = newObj ?? oldObj;
				Program.Log.ErrorFormat("Failed to update access level {0}. Exception: {1}", o1.Number, e1.ToString());
				_dataHolder.SendErrorMessage(Resources.UpdateLevelError);
			}
		}

		/// <summary>
		/// Makes the same insert/delete/update choice as for levels, then adjusts readers. Any
		/// exception from that adjustment is caught by the same handler.
		/// </summary>
		private void onTimeZoneDynamic(Timezone objOld, Timezone objNew)
		{
			try
			{
				if (null == objOld)
				{
					dbInsertTimezone(objNew);
				}
				else if (null == objNew)
				{
					dbDeleteTimezone(objOld.Number);
				}
				else
				{
					dbUpdateTimezone(objNew);
				}

				updateReaders(objOld, objNew);
			}
			catch (Exception e1)
			{
				var o1 = objNew ?? objOld;
				Program.Log.ErrorFormat("Failed to update TZ {0}. Exception: {1}", o1.Number, e1.ToString());
				_dataHolder.SendErrorMessage(string.Format("{0} ({1})", Resources.UpdateTimezoneError, o1.ToNiceString()));
			}
		}

		/// <summary>
		/// After a timezone is removed, each numbered reader whose _blockTimezoneId or
		/// _unBlockTimezoneId points to it gets that parameter cleared through an update message.
		/// After an insert or update, the first reader that refers to the timezone causes a single
		/// kdUpdateConf write and the loop stops.
		/// </summary>
		private void updateReaders(Timezone objOld, Timezone objNew)
		{
			if (null == objNew)
			{
				//removed timezone
				foreach (var reader in findAllReaders())
				{
					if (reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objOld.Number)
					{
						var msg = CoreMessageHelper.GetUpdateObjectMessage(
							reader.IntellectType, reader.IntellectId,
							new Dictionary<string, object>() { { "_blockTimezoneId", string.Empty } });
						_eventSender.SendEvent(msg);
					}

					if (reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objOld.Number)
					{
						var msg = CoreMessageHelper.GetUpdateObjectMessage(
							reader.IntellectType, reader.IntellectId,
							new Dictionary<string, object>() { { "_unBlockTimezoneId", string.Empty } });
						_eventSender.SendEvent(msg);
					}
				}
			}
			else
			{
				//updated timezone
				foreach (var reader in findAllReaders())
				{
					var changed = (
						reader.Parameters.GetParamAsInt32("_blockTimezoneId") == objNew.Number ||
						reader.Parameters.GetParamAsInt32("_unBlockTimezoneId") == objNew.Number);
					if (true == changed)
					{
						DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "extOpt", 2001);
						return;
					}
				}
			}
		}

		/// <summary>
		/// A null objNew deletes the person. Otherwise the person is written unless _fake_dynamic
		/// is set and forceWrite is false. Errors are logged, and reported only when
		/// GlobalOptions.SendCmdFailForUserUpdate is set; the elapsed time is logged in every case.
		/// </summary>
		private void onUserDynamic(User objOld, User objNew, bool forceWrite, bool generatePersonUpdateEvent)
		{
			var currObj = objNew ?? objOld;
			var nowDateTime = DateTime.Now;
			try
			{
				if (null == objNew)
				{
					dbDeletePerson(objOld);
					if (generatePersonUpdateEvent)
					{
						_dataHolder.SendInfoMessage(string.Format(Resources.PersonRemove, objOld.Name, objOld.Id));
					}
				}
				else
				{
					// An update is done as delete then insert. When _fake_dynamic is nonzero and
					// no write is forced, the person is left as it is.
					if (forceWrite ||
						_dataHolder.SystemSettings.Value.GetParamAsInt32("_fake_dynamic") == 0)
					{
						dbDeletePerson(objNew);
						dbInsertPerson(objNew);
						if (generatePersonUpdateEvent)
						{
							_dataHolder.SendInfoMessage(string.Format(null == objOld ? Resources.PersonCreate : Resources.PersonUpdate, currObj.Name, currObj.Id));
						}
					}
				}
			}
			catch (Exception e1)
			{
				Program.Log.ErrorFormat("Failed to update user. User: {0}. Exception: {1}", currObj.ToNiceString(), e1.ToString());
				if (GlobalOptions.SendCmdFailForUserUpdate)
				{
					_dataHolder.SendErrorMessage(string.Format("{0}: {1}", Resources.FailUpdatePerson, currObj.ToNiceString()));
				}
			}

			Program.Log.DebugFormat("onUserDynamic took {0}ms", (DateTime.Now - nowDateTime).TotalMilliseconds);
		}

		/// <summary>
		/// Rebuilds all controller data in order: holidays, clearing timezones and levels, the
		/// always/never entries, all timezones, all levels, clearing persons, then writing persons.
		/// Duplicate cards stop it before anything changes. lastReadEventsTime is passed by ref
		/// through every step, so all steps share one value. Any exception returns false without
		/// undoing steps already done; otherwise the result comes from updatePersons.
		/// </summary>
		private bool sendAccounts()
		{
			if (!checkDuplicateCards())
			{
				return false;
			}

			var nowDateTime = DateTime.Now;
			DateTime lastReadEventsTime = DateTime.Now;
			try
			{
				dbUpdateHolidays(SprParser.Get().IntellectHolidays);
				dbDeleteAllTimezones(ref lastReadEventsTime);
				dbDeleteAllLevels(ref lastReadEventsTime);
				dbInsertAlwaysNeverTimezonesAndLevels(ref lastReadEventsTime);

				Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - nowDateTime).TotalSeconds);

				insertAllTimezones(ref lastReadEventsTime);
				Program.Log.InfoFormat("Finished timezones inserting in {0} seconds", (DateTime.Now - nowDateTime).TotalSeconds);
				insertAllLevels(ref lastReadEventsTime);
				Program.Log.InfoFormat("Finished levels inserting in {0} seconds", (DateTime.Now - nowDateTime).TotalSeconds);

				dbDeleteAllPersons(ref lastReadEventsTime);
				checkEvents(ref lastReadEventsTime);
				Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - nowDateTime).TotalSeconds);

				return updatePersons();
			}
			catch (Exception e1)
			{
				Program.Log.WarnFormat("Failed to sendAccounts. Exception: {0}", e1.ToString());
				return false;
			}
			finally
			{
				Program.Log.InfoFormat("full sendAccounts took: {0} seconds", (DateTime.Now - nowDateTime).TotalSeconds);
			}
		}

		/// <summary>
		/// Clears the same data as sendAccounts without inserting anything back, and returns true
		/// unless a step throws.
		/// </summary>
		private bool clearAccounts()
		{
			DateTime nowDateTime = DateTime.Now;
			DateTime lastReadEventsTime = DateTime.Now;
			try
			{
				dbDeleteHolidays();
				dbDeleteAllTimezones(ref lastReadEventsTime);
				dbDeleteAllLevels(ref lastReadEventsTime);

				Program.Log.InfoFormat("Finished holidays, ALs and TZs cleaning in {0} seconds", (DateTime.Now - nowDateTime).TotalSeconds);

				checkEvents(ref lastReadEventsTime);

				dbDeleteAllPersons(ref lastReadEventsTime);
				checkEvents(ref lastReadEventsTime);
				Program.Log.InfoFormat("Finished removing all persons in {0} seconds", (DateTime.Now - nowDateTime).TotalSeconds);
				return true;
			}
			catch (Exception e1)
			{
				Program.Log.WarnFormat("Failed to clearAccounts. Exception: {0}", e1.ToString());
				return false;
			}
			finally
			{
				Program.Log.InfoFormat("full clearAccounts took: {0} seconds", (DateTime.Now - nowDateTime).TotalSeconds);
			}
		}

		/// <summary>
		/// Turns the timezones into three batched statements: a multi-row INSERT of ids into
		/// axxTimezone, one of all intervals into axxWeekScheduleItem, and an upsert that stores
		/// the hash code in tag. For example, timezone 5 with two intervals yields (5), two
		/// interval rows starting with 5, and (5,'',hash). A timezone without a cached hash code is
		/// skipped entirely, including its intervals.
		/// </summary>
		private void insertAllTimezones(ref DateTime lastReadEventsTime)
		{
			var allTimezones = new List<TimezoneSql>();
			foreach (var timezone in SprParser.Get().IntellectTimeZones.Values)
			{
				int hashCode;
				if (!HashCodesCache.Get().GetHashCodeForTimezone(timezone, out hashCode))
				{
					 Program.Log.WarnFormat("Cannot get hash code for timezone. Timezone: {0}", timezone.Number);
					 continue;
				}

				var timezoneSql = new TimezoneSql
				{
					Number = timezone.Number,
					InsertIntervals = new List<string>()
				};

				foreach (var ti in timezone.Intervals)
				{
					timezoneSql.InsertIntervals.Add(string.Format("({0} , {1} , {2} , {3})",
						timezone.Number, timeToString(ti.BeginTime), timeToString(ti.EndTime), ti.Day));
				}

				timezoneSql.UpdateHashCode = string.Format("({0},'',{1})", timezone.Number, hashCode);
				allTimezones.Add(timezoneSql);
			}

			var sqlName = new StringBuilder();
			var sqlIntervals = new StringBuilder();
			var sqlUpdateHashCode = new StringBuilder();
			foreach (var tz in allTimezones)
			{
				sqlName.AppendFormat("({0})", tz.Number).Append(",");
				foreach (var ti in tz.InsertIntervals)
				{
					sqlIntervals.Append(ti).Append(",");
				}

				sqlUpdateHashCode.Append(tz.UpdateHashCode).Append(",");
			}

			checkEvents(ref lastReadEventsTime);

			// Each builder ends with a comma, which is dropped by shortening Length. An empty
			// builder means no statement is run.
			if (sqlName.Length > 0)
			{
				--sqlName.Length;
				dbExecNonQuery(string.Format("INSERT INTO {0} ({1}) VALUES {2}", "axxTimezone", "Id", sqlName.ToString()));
				checkEvents(ref lastReadEventsTime);
			}

			if (sqlIntervals.Length > 0)
			{
				--sqlIntervals.Length;
				dbExecNonQuery(string.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES {5}", "axxWeekScheduleItem", "TimezoneId", "Begin", "End", "Days", sqlIntervals.ToString()));
				checkEvents(ref lastReadEventsTime);
			}

			if (sqlUpdateHashCode.Length > 0)
			{
				--sqlUpdateHashCode.Length;
				// The ids already exist from the first insert, so ON DUPLICATE KEY only updates
				// tag.
				dbExecNonQuery(string.Format("INSERT INTO axxTimezone (id,name,tag) VALUES {0} ON DUPLICATE KEY UPDATE tag = VALUES(tag)", sqlUpdateHashCode.ToString()));
				checkEvents(ref lastReadEventsTime);
			}
		}
		#endregion
	}
}
