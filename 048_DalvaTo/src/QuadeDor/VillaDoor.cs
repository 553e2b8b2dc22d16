/*
 * Intercom device object that creates an IntercomTransport and subscribes to its intercom event,
 * alarm and device SDK event callbacks. Each callback builds a Msg with date and time parameters
 * and sends it through TreeBase. Card numbers found in events are resolved to facility and code
 * through _cardConverter and to users through User.GetUserByCard. Employee numbers and 12-digit
 * biometric ids are matched against the SprParser user list. The custom message OPEN enqueues a
 * gateway open action, and UPDATE_INFO pushes ability text and the serial number to the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using DalvaTo;
using DRAREREX.Misc;
using QuadeDor.veldedor_run.Properties;
using JaldeRen;
using Trace = System.Diagnostics.Trace;

namespace QuadeDor
{
	internal class VillaDoor : HikDevBase
	{
		internal VillaDoor(Msg prms)
			: base(prms)
		{

		}

        internal override string DoorType { get { return "VELDEDOR_KVX"; } }
        protected override bool authPassPossible => false;

        protected override TransportBase createTransport(string ip, ushort port, string login, string pass)
		{
			// The handlers are attached when the transport is created, so every transport made
			// here reports into this object.
			var transport = new IntercomTransport(ip, port, login, pass);
			transport.OnIntercomEvent += onIntercomEvent;
			transport.OnIntercomAlarm += onIntercomAlarm;
			transport.OnDeviceEvent += onDeviceSDKEvent;
			return transport;
		}

		// =========================================================================================
		protected override void onCustomMessage(Msg message)
		{
			// открыть через комнату
			if (message.Action == "OPEN")
			{
				NET_DVR_CONTROL_GATEWAY data;
				MarshalUtils.GetSizedStruct(out data);
				data.byCommand = ByteToOpenCloseEnum.OPEN;
				data.dwGatewayIndex = 1;   // parent unit id?
				data.wLockID = 0;
				data.byPassword = Enumerable.Repeat((byte)0, 16).ToArray(); // all zeros on remove lock pass
				data.byLockType = IComLockTypes.NORMAL;
				data.byControlType = ControlDoorTypes.CALLING;
				// The operator name from the resources is written into a fixed byte field of SDK
				// NAME_LEN length.
				data.byControlSrc = Resources.VISOpenOperator.StringToByteArray(SDKConsts.NAME_LEN);
				// enqueue action
				GetTransport().EnqueueAction(new IComGatewayControlAction(this, ref data, string.Format(Resources.ActionGatewayOpen, data.dwGatewayIndex)));
				return;
			}

			// This is a separate check, not an else; any other action is ignored.
			if (message.Action == "UPDATE_INFO")
			{
				UpdateObject(new Dictionary<string, object>
				{
					{"info_text", GetTransport().GetAbilitiesReadableInfo()},
					{"info_serial", Utils.ByteArrayToString(GetTransport().GetDeviceConfig().sSerialNumber)}
				});
			}
		}

		private void appendMessageByCard(Msg eventMessage, string cardNoString)
		{
			// A blank string or an unconvertible card adds nothing, and param1 is set only when a
			// user owns the card.
			if (!string.IsNullOrWhiteSpace(cardNoString))
			{
				// When _cardConverter is null, no card parameters are added.
				var card = _cardConverter?.ConvertFrom(cardNoString);
				if (card != null)
				{
					eventMessage.SetParam("facility_code", card.Facility);
					eventMessage.SetParam("card", card.Code);
					var user = User.GetUserByCard(card);
					if (user != null)
					{
						eventMessage.SetParam("param1", user.Id);
					}
				}
			}
		}

		private void onIntercomEvent(object sender, IntercomEventArgs e)
		{
		    var devNumberstr = Utils.ByteArrayToString(e.EventInfo.byDevNumber);

			// common things
			Msg eventMessage = new Msg(CoreType, CoreId, $"EVENT{(byte)e.EventInfo.byEventType:X2}");
			var dateTime = e.EventInfo.struTime.GetDateTime();

			eventMessage.SetParam("date", dateTime.ToString("dd-MM-yy"));
			eventMessage.SetParam("time", dateTime.ToString("HH:mm:ss"));
            
			// The action set above is EVENT plus the type in two hex digits, so type 10 gives
			// EVENT0A; only ICOM_UNLOCK replaces it with ACCESS_IN.
			switch (e.EventInfo.byEventType)
			{
				case SDKIComEventTypesEnum.ICOM_UNLOCK:
					eventMessage.Action = "ACCESS_IN";
					// For an unlock, the event union is read as an unlock record, and its
					// byControlSrc text is looked up as a card.
					var unlockInfo = MarshalUtils.GetStructure<NET_DVR_UNLOCK_RECORD_INFO>(e.EventInfo.uEventInfo);

					appendMessageByCard(eventMessage, Utils.ByteArrayToString(unlockInfo.byControlSrc));
					// The card cases jump to the shared send below.
					goto case SDKIComEventTypesEnum.ICOM_RECEIPT;

				case SDKIComEventTypesEnum.ILLEGAL_CARD:
				case SDKIComEventTypesEnum.ISSUED_CARD_LOG:
					var illegalCardInfo = MarshalUtils.GetStructure<NET_DVR_SEND_CARD_INFO>(e.EventInfo.uEventInfo);
					appendMessageByCard(eventMessage, Utils.ByteArrayToString(illegalCardInfo.byCardNo));

					goto case SDKIComEventTypesEnum.ICOM_RECEIPT;

				case SDKIComEventTypesEnum.ICOM_RECEIPT:
				case SDKIComEventTypesEnum.ICOM_AUTH_INFO:
				case SDKIComEventTypesEnum.ICOM_PLATE_INFO:
					TreeBase.SendMessage(eventMessage);
					break;

				// Unlisted types are only traced and send nothing.
				default:
					Trace.WriteLine($"obvetix_hik: Wrong intercom event type {(byte)e.EventInfo.byEventType}");
			    	return;
			}
			
		}

		private void onIntercomAlarm(object sender, IntercomAlarmArgs e)
		{
			Msg eventMessage = new Msg(CoreType, CoreId, $"ALARM{(byte)e.AlarmInfo.byAlarmType:X2}");
			var dateTime = e.AlarmInfo.struTime.GetDateTime();

			eventMessage.SetParam("date", dateTime.ToString("dd-MM-yy"));
			eventMessage.SetParam("time", dateTime.ToString("HH:mm:ss"));

			var alarmType = e.AlarmInfo.byAlarmType;
			if (alarmType == SDKIComAlarmTypesEnum.ZONE_ALARM)
			{
				NET_DVR_ZONE_ALARM_INFO zoneAlarmInfo = MarshalUtils.GetStructure<NET_DVR_ZONE_ALARM_INFO>(e.AlarmInfo.uAlarmInfo);
			}
			else
			{
				NET_DVR_LOCK_ALARM_INFO lockAlarmInfo = MarshalUtils.GetStructure<NET_DVR_LOCK_ALARM_INFO>(e.AlarmInfo.uAlarmInfo);
			}

			// The message carries only the ALARM action with the type in hex, plus the date and
			// time.
			TreeBase.SendMessage(eventMessage);
		}

		private void onDeviceSDKEvent(object sender, DeviceEventArgs e)
		{
			// try to get major and minor event types
            if (!tryGetMinorEventType(e.EventInfo.dwMajor, e.EventInfo.dwMinor, out Enum minorEvent))
            {
                // An unknown major type is traced inside tryGetMinorEventType and the event is
                // dropped.
                return;
            }
            
			var hikObj = (HikTreeBase)this;

			var cardInfo = getCardTypeInfo(e.EventInfo.struAcsEventInfo.byCardType);

			// The cast in tryGetMinorEventType accepts any number, so IsDefined decides whether
			// the parameter shows the member name or "not defined!".
			var minorIsDefined = Enum.IsDefined(minorEvent.GetType(), e.EventInfo.dwMinor);

			// create event message and send it
			var eventMessage = new Msg(hikObj.CoreType, hikObj.CoreId, $"EVENT{(uint)e.EventInfo.dwMajor:X4}{e.EventInfo.dwMinor:X4}");
			// The action above is EVENT plus major and minor as four hex digits each; for example,
			// major 5 and minor 0x4B give EVENT0005004B.
			eventMessage.SetParam("sdk_event_major_type", e.EventInfo.dwMajor.ToString());
			eventMessage.SetParam("sdk_event_minor_type", minorIsDefined ? minorEvent.ToString() : "not defined!");

			var dateTime = e.EventInfo.struTime.GetDateTime();
			// An empty card type adds no param0, so checkEventUser may start param0 itself.
			if (!string.IsNullOrWhiteSpace(cardInfo))
				eventMessage.SetParam("param0", cardInfo);
			
			// This may add param0, param1, facility_code and card to the event, or send a separate
			// CARD_READED message, before the event itself is sent.
			checkEventUser(eventMessage, hikObj, e.EventInfo.dwMajor, minorEvent, Utils.ByteArrayToString(e.EventInfo.struAcsEventInfo.byCardNo), e.EventInfo.struAcsEventInfo.dwEmployeeNo);

			// parameters are not send in the events they just can be retrieved from whole event info
			eventMessage.SetParam("date", dateTime.ToString("dd-MM-yy"));
			eventMessage.SetParam("time", dateTime.ToString("HH:mm:ss"));
			TreeBase.SendMessage(eventMessage);
		}

		/// <summary>
		/// Each supported major type selects which minor enum the raw number is read as.
		/// </summary>
		private static bool tryGetMinorEventType(SDKLogMajorTypesEnum major, uint minor, out Enum minorEnum)
		{
			switch (major)
			{
				case SDKLogMajorTypesEnum.MAJOR_ALARM:
					minorEnum = (AlarmMinorEventEnum)minor;
					return true;
				case SDKLogMajorTypesEnum.MAJOR_EVENT:
					minorEnum = (EventMinorEventEnum)minor;
					return true;
				case SDKLogMajorTypesEnum.MAJOR_EXCEPTION:
					minorEnum = (ExceptionMinorEventEnum)minor;
					return true;
				case SDKLogMajorTypesEnum.MAJOR_OPERATION:
					minorEnum = (OperationMinorEventEnum)minor;
					return true;
				case SDKLogMajorTypesEnum.MAJOR_INFORMATION:
					minorEnum = (InformationMinorEventEnum)minor;
					return true;
				default:
					// A placeholder value; the caller discards it because false is returned.
					minorEnum = AlarmMinorEventEnum.STRESS_ALARM;
					Trace.WriteLine($"obvetix_hik: Wrong major event type {(int)major}");
                    return false;
			}
		}

		/// <summary>
		/// Unlisted card types give an empty string, which the caller skips.
		/// </summary>
		private static string getCardTypeInfo(CardTypesEnum cardType)
		{
			switch (cardType)
			{
				case CardTypesEnum.PATROL_CARD:
					return Resources.CardTypePatrolCard;
				case CardTypesEnum.CLIENT_CARD:
					return Resources.CardTypeClientCard;
				case CardTypesEnum.DISABLE_CARD:
					return Resources.CardTypeDisabledCard;
				case CardTypesEnum.STRESS_CARD:
					return Resources.CardTypeStressCard;
				case CardTypesEnum.SUPER_CARD:
					return Resources.CardTypeSuperCard;
                default:
                    return string.Empty;
			}
		}

		/// <summary>
		/// Resolves who caused an event and writes the result into eventMessage in place.
		/// </summary>
		private void checkEventUser(Msg eventMessage, HikTreeBase eventObject, SDKLogMajorTypesEnum major, Enum minor, string cardNumber, uint employee)
		{
			// a little bit dirty, but we have not any time now!
		    if (eventMessage == null)
		    {
                throw new ArgumentNullException(nameof(eventMessage));
		    }
            if (eventObject == null)
            {
                throw new ArgumentNullException(nameof(eventObject));
            }
		    if (minor == null)
		    {
                throw new ArgumentNullException(nameof(minor));
		    }

            if (string.IsNullOrWhiteSpace(cardNumber))
            {
                // With no card number, an employee number of 0 means nothing to look up; otherwise
                // the user whose key is the number in decimal text, such as "42", is used.
                if (employee == 0)
                    return;

                try
                {
                    var user = SprParser.Get().IntellectUsers.FirstOrDefault(u => u.Key == employee.ToString()).Value;
                    if (user != null)
                    {
                        injectUserData(eventMessage, user);
                    }
                }
                catch (Exception e)
                {
                    // A lookup failure is only traced, and the event is still sent without a user.
                    Trace.WriteLine(e.Message);
                }
                return;
            }

			// special codes processing
			if ("18446744073709551613" == cardNumber)
			{
				// Each of the two fixed card strings gets its resource text as param0 and skips
				// user lookup.
				eventMessage.SetParam("param0", Resources.SuperpasswordCode);
				return;
			}
			if ("18446744073709551614" == cardNumber)
			{
				eventMessage.SetParam("param0", Resources.DuressCode);
				return;
			}

			User user1;
			// A 12-character number is treated as a biometric id. For example, 549755813930
			// shifted right by 32 is 128, its low 32 bits give "42", and that matches a user key
			// such as "00042".
			if (12 == cardNumber.Length)
			{
				// КОСТЫЛЬ ДЛЯ OBVETIX
				ulong bio_id;
				if (ulong.TryParse(cardNumber, out bio_id) && (bio_id >> 32) == 128ul)
				{
					// little trick for intellect - remove leading zeros
					string idWithoutLeadingZeros = ((uint)(bio_id & uint.MaxValue)).ToString();
					user1 = SprParser.Get().IntellectUsers.AsParallel().FirstOrDefault(u => u.Key.TrimStart('0') == idWithoutLeadingZeros).Value;
				}
				else
				{
					// Any other 12-character value gets neither a user nor card parameters.
					user1 = null;
				}
			}
			else
			{
				// The card parameters are set whenever conversion succeeds, even if no user
				// matches.
				var card = _cardConverter?.ConvertFrom(cardNumber);
				if (card != null)
				{
					eventMessage.SetParam("facility_code", card.Facility);
					eventMessage.SetParam("card", card.Code);
				}
				user1 = User.GetUserByCard(card);
			}

			if (user1 != null)
			{
				// A matched user sets param1 and appends the user's name to param0, ending the
				// method.
				injectUserData(eventMessage, user1);
				return;
			}

			// Only an unmatched card on an INVALID_CARD event goes further; the cast is valid
			// because MAJOR_EVENT minors were read as EventMinorEventEnum.
			if (major == SDKLogMajorTypesEnum.MAJOR_EVENT && (EventMinorEventEnum)minor == EventMinorEventEnum.INVALID_CARD)
			{
				var card = _cardConverter?.ConvertFrom(cardNumber);
				// With control_reader set to "1", a separate CARD_READED message carries the card,
				// or "Unrecognized. " plus the number, and the event is left unchanged.
				if (eventObject.DrarerexParams.GetParam("control_reader") == "1")
				{
					var cardInfoMessage = new Msg(CoreType, CoreId, "CARD_READED");
					if (card == null)
					{
						cardInfoMessage.SetParam("param0", "Unrecognized. " + cardNumber);
					}
					else
					{
						cardInfoMessage.SetParam("facility_code", card.Facility);
						cardInfoMessage.SetParam("card", card.Code);
					}
					SendMessage(cardInfoMessage);
				}
				else
				{
					// Otherwise the card is appended to param0; for example, param0 "X" with
					// facility 12 and code 345 becomes "X, (12)345", and an empty param0 becomes
					// "(12)345".
					string[] data = { eventMessage.GetParam("param0"), card == null ? cardNumber : "(" + card.Facility + ")" + card.Code };
					eventMessage.SetParam("param0", string.Join(", ", data.Where(s => !string.IsNullOrEmpty(s))));
				}
			}
		}

        /// <summary>
        /// Builds the name, then adds surname and patronymic when each is non-blank, and appends
        /// that caption to any existing param0 after ", ".
        /// </summary>
        private static void injectUserData(Msg message, User user)
        {
            message.SetParam("param1", user.Id);
            var current = message.GetParam("param0");
            string userCaption = user.Name;
            if (!string.IsNullOrWhiteSpace(user.ExtendedParams["surname"]))
                userCaption = userCaption + ' ' + user.ExtendedParams["surname"];
            if (!string.IsNullOrWhiteSpace(user.ExtendedParams["patronymic"]))
                userCaption = userCaption + ' ' + user.ExtendedParams["patronymic"];
            message.SetParam("param0", string.IsNullOrWhiteSpace(current) ? userCaption : current + ", " + userCaption);
        }
    }
}
