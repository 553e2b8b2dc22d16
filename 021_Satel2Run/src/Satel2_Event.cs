/*
 * Reads the panel's event log and sends new entries to the host as messages.
 * SatelEvents.ReadEvents fetches the newest record, compares its index with the last one handled,
 * and collects records back to that index or to an empty record. SendEventsToIntellect then sends
 * them oldest first and keeps the newest as the new mark. SatelEvent holds one raw record and its
 * text, decodes the packed bit fields, and maps the record to a child object. Both use the
 * gateway's transport, children and PanelModule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;
using Properties = Satel2Run.Satel2Run.Properties;

namespace Satel2Run
{
	partial class Satel
	{
		/// <summary>
		/// Холдер событий Satel2.
		/// </summary>
		private class SatelEvents
		{
			private readonly Satel _satel;
			/// <summary>
			/// Records gathered in one ReadEvents pass, newest first; cleared after sending or when
			/// a read fails halfway.
			/// </summary>
			private List<SatelEvent> _events;
			/// <summary>
			/// Newest record already handled. Null until the first successful read, which only sets
			/// this mark and sends nothing.
			/// </summary>
			private SatelEvent _lastEvent;

			/// <summary>
			/// Инициализация холдера.
			/// </summary>
			/// <param name="satel">Объект Satel2.</param>
			internal SatelEvents(Satel satel)
			{
				_satel = satel;
				_events = new List<SatelEvent>();
			}

			/// <summary>
			/// Чтение событий с панели.
			/// </summary>
			internal void ReadEvents()
			{
			    // Index FF FF FF asks for the newest record. Its text is fetched only once the
			    // record proves new, which saves a request on every idle poll.
			    SatelEvent firstEvent = new SatelEvent(_satel, SatelEvent.FirstEventIndex, false); //read text just when event is found
                if (firstEvent == null)
                {
                    Program.Log.Warn("Empty event!");
                    return;
                }

                //Безотказность и повтор должны быть внутри транспорта.
                if (!firstEvent.ReadOk)
                {
                    Program.Log.Error("Event not read OK!");
                    return;
                }

				// On the first poll after setMainParameters builds this holder, entries already in
				// the log count as seen and are not replayed.
				if (_lastEvent == null)
				{
					_lastEvent = firstEvent;
					Program.Log.Debug("Save first event.");
					return;
				}

			    // The same index as last time means nothing new has arrived.
			    if (firstEvent.EventIndex.SequenceEqual(_lastEvent.EventIndex))
			    {
			        return;
			    }
                //читаем текст нового события
                if (!firstEvent.ReadEventTextFromPanel())
                {
                    Program.Log.Error("Event text not read OK!");
                    return;
                }
			    DateTime goTime = DateTime.Now.AddSeconds(10);

                //Gather events or until you find the event that we have already handled.
			    while (!firstEvent.EventIndex.SequenceEqual(_lastEvent.EventIndex) && firstEvent.RecordNotEmpty)
				{
				    if (Program.Log.IsDebugEnabled)
				        Program.Log.Debug(firstEvent.ToString());
					_events.Add(firstEvent);
					firstEvent = new SatelEvent(_satel, firstEvent.EventIndex);
				    if (!firstEvent.ReadOk)
				    {
				        Program.Log.Error("(2) Event not read OK!");
				        // A failed read halfway drops everything gathered. _lastEvent is
				        // unchanged, so the next poll starts again from the newest record.
				        _events.Clear();
				        return;
				    }

                    // While a long backlog is read, a status message goes out after 10 s and then
                    // at most once a minute.
                    if (DateTime.Now > goTime)
				    {
                        Functions.SendMsgToIntellect(_satel.MessageSender, "SATEL2", _satel.Id, "SYS_MSG",
                            Properties.Resources.ReadingEvents);
				        goTime = DateTime.Now.AddMinutes(1);
				    }
				}
				SendEventsToIntellect();
			}

			/// <summary>
			/// Отправка накопившихся событий в Intellect.
			/// </summary>
			internal void SendEventsToIntellect()
			{
				// Counts down through the list, so events reach the host oldest first.
				for (int i = _events.Count - 1; i >= 0; i--)
				{
					string objectType;
					string objectId;
                    string info;
                    Dictionary<string, string> additionalParams;
					bool getting_success = _events[i].TryGetObjectTypeAndId(out objectType, out objectId, out info, out additionalParams);

					Msg msg = new Msg(objectType, objectId, Proto.GetEventNameByEventCode(_events[i].EventCode, _events[i].Restore));
                    foreach (var kvp in additionalParams)
                    {
                        msg.SetParam(kvp.Key, kvp.Value);
                    }
				    DateTime eventTime;
					// The panel stores only minutes. Events more than 120 s older than the newest
					// read use the panel time plus (Count - i - 1) ms; the others use the read
					// time minus i ms. Example with 3 events: index 2 gets +0 ms and index 0 gets
					// +2 ms, so order holds within one minute.
					if ((_events.First().TimeOfReading - _events[i].Time).TotalSeconds > 120)
					{
						eventTime = _events[i].Time.AddMilliseconds(_events.Count - i - 1);
					}
					else
					{
						eventTime = _events.First().TimeOfReading.AddMilliseconds(-i);
					}

				    string param0 = _events[i].EventText;
				    string person_id;
				    // A person id found among host users adds param1 and the user's text. Without
				    // a person id, any info text goes in brackets before the event text.
				    if (additionalParams.TryGetValue("person_id", out person_id))
                    {
                        User user;
                        if (SprParser.Get().IntellectUsers.TryGetValue(person_id, out user))
                        {
                            msg.SetParam("param1", person_id);
                            param0 += " " + user.ToNiceString();
                        }
                    }
                    else if (info != string.Empty) // add user info to event
				    {
				        param0 = string.Format("[{0}] {1}", info, param0);
				    }
				    msg.SetParam("param0", param0);
                    msg.SetParam("eventText", _events[i].EventText);
					msg.SetParam("date", eventTime.ToString("dd-MM-yy"));
					msg.SetParam("time", eventTime.ToString("HH:mm:ss"));
					msg.SetParam("fraction", eventTime.Millisecond.ToString());
                    msg.SetParam("time_of_reading", _events[i].TimeOfReading.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    msg.SetParam("getting_success", getting_success);
                    msg.SetParam("event_code", _events[i].EventCode);
                    msg.SetParam("event_source_number", _events[i].SourceNumber);
                    msg.SetParam("event_class", _events[i].GetEventClass);
                    msg.SetParam("event_restore", _events[i].Restore);
                    msg.SetParam("event_long_description", _events[i].LongDescription);
                    msg.SetParam("event_partition_number", _events[i].PartitionNumber);
                    Functions.SendMsgToIntellect(_satel.MessageSender, msg);
				}
				// The newest record becomes the mark for the next poll.
				_lastEvent = _events.First();
				_events.Clear();
			}
		}

		/// <summary>
		/// Холдер события Satel2.
		/// </summary>
		private class SatelEvent
		{
			/// <summary>
			/// Классы событий.
			/// </summary>
			internal enum EventClass : byte
			{
				ZONE_AND_TAMPER_ALARMS,
				PARTITION_AND_EXPANDER_ALARMS,
				ARMING_DISARMING_ALARM_CLEARING,
				ZONE_BYPASSES_AND_UNBYPASSES,
				ACCESS_CONTROL,
				TROUBLES,
				USER_FUNCTIONS,
				SYSTEM_EVENTS
			}

			private readonly Satel _satel;
			private List<byte> _event;
			private List<byte> _eventText;
			/// <summary>
			/// Local time just after the record was read; SendEventsToIntellect uses it as the
			/// reference when timestamping.
			/// </summary>
			private DateTime _eventReadTime;

			/// <summary>
			/// Конструктор.
			/// </summary>
			/// <param name="satel">ССылка на объект Satel2.</param>
			/// <param name="eventIndex">0xFF 0xFF 0xFF – Reads the last event.</param>
			public SatelEvent(Satel satel, List<byte> eventIndex, bool readText = true)
			{
				_satel = satel;
                // A failed record read skips the text request and leaves ReadOk false.
                ReadOk = ReadEvent(eventIndex);
			    _eventReadTime = DateTime.Now;
				if (ReadOk && readText)
				{
					ReadOk = ReadEventTextFromPanel();
				}
			}

			/// <summary>
            /// Чтение события с панели.
            /// </summary>
            /// <param name="eventIndex">0xFF 0xFF 0xFF – Reads the last event.</param>
            /// <returns>true, если данные прочитаны.</returns>
		    internal bool ReadEvent(List<byte> eventIndex)
		    {
		        SatelPacket response;
		        try
		        {
		            SatelPacket request = new SatelPacket(Proto.Commands.CMD_Read_event, eventIndex, false);
		            response = _satel._transport.DoCommandSync(_satel, request);
                    if (response == null)
                    {
                        Program.Log.Warn("No respsonse on CMD_Read_event request!");
                        return false;
                    }
                    if (response.Data == null)
                    {
                        Program.Log.Warn("response.Data is null!");
                        return false;
                    }
                    // Fewer than 14 bytes would leave the record (0–7), index (8–10) and
                    // called-index (11–13) ranges out of bounds.
                    if (response.Data.Count < 14)
                    {
                        Program.Log.WarnFormat("response.Data to short ({0}): {1}", response.Data.Count,
                            Proto.PrintBytesList(response.Data));
                        return false;
                    }
                    _event = response.Data;
                    return true;
                }
                catch (Exception e)
		        {
                    Program.Log.ErrorFormat("Reding event error: {0}", e.Message);
                    return false;
		        }
		    }

		    internal bool ReadEventTextFromPanel()
			{
                SatelPacket command = new SatelPacket(Proto.Commands.CMD_Get_event_text, CodeToTextDescription, false);
                SatelPacket response = _satel._transport.DoCommandSync(_satel, command);
                // At least 45 bytes are needed, because EventText reads bytes 5 to 44 and
                // LongDescription reads byte 2.
                if (response != null && response.Data != null && response.Data.Count >= 45)
                {
                    _eventText = response.Data;
                    return true;
                }
                else
                {
                    Program.Log.Info("No respsonse on CMD_Get_event_text request!");
                    return false;
                }
            }

			#region Properties
            /// <summary>
            /// Событие прочитано успешно.
            /// </summary>
            internal bool ReadOk { get; private set; }

            /// <summary>
			/// Запрашиваемый номер события.
			/// </summary>
			public static List<byte> FirstEventIndex
			{
				// Returns a new list on each read, so callers cannot change a shared value.
				get { return new List<byte>() { 0xff, 0xff, 0xff }; }
			}

			/// <summary>
			/// Номер, с которым было запрошено данное событие.
			/// </summary>
			internal List<byte> CalledEventIndex
			{
				get { return _event.GetRange(11, 3); }
			}

			/// <summary>
			/// Номер события.
			/// </summary>
			internal List<byte> EventIndex
			{
				get { return _event.GetRange(8, 3); }
			}

			/// <summary>
			/// Запись события.
			/// </summary>
			internal List<byte> EventRecord
			{
				get { return _event.GetRange(0, 8); }
			}

			/// <summary>
			/// Маркер года события.
			/// </summary>
			internal int YearMarker
			{
				// The top two bits of byte 0, a year value between 0 and 3 used by Year.
				get { return (EventRecord[0] >> 6) & 3; }
			}

			/// <summary>
			/// Рассчитанный год.
			/// </summary>
			internal int Year
			{
				get
				{
					// t is |q - marker|, with one special case. Example: q = 2 and marker 0 give t
					// = 2, two years back; q = 0 and marker 3 give one year back.
					int t, q = DateTime.Now.Year % 4;
					if (q == 0 && YearMarker == 3)
					{
						t = 1;
					}
					else
					{
						t = Math.Abs(q - YearMarker);
					}
					return DateTime.Now.Year - t;
				}
			}

			/// <summary>
			/// Зафиксировано ли событие.
			/// </summary>
			internal bool RecordNotEmpty
			{
				get
				{
					// Bit 5 of byte 0; ReadEvents stops collecting at a record where it is clear.
					if (((EventRecord[0] >> 5) & 1) != 1)
					{
						return false;
					}
					return true;
				}
			}

			/// <summary>
			/// Произошло ли событие.
			/// </summary>
			internal bool EventPresent
			{
				get
				{
					if (((EventRecord[0] >> 4) & 1) != 1)
					{
						return false;
					}
					return true;
				}
			}

			/// <summary>
			/// S1 не используется.
			/// </summary>
			internal int S1
			{
				get { return EventRecord[0] & 3; }
			}

			/// <summary>
			/// S2 не используется.
			/// </summary>
			internal int S2
			{
				get { return (EventRecord[0] >> 2) & 3; }
			}

			/// <summary>
			/// Класс события.
			/// </summary>
			internal EventClass GetEventClass
			{
				// The top three bits of byte 1, cast in enum order: 0 is ZONE_AND_TAMPER_ALARMS, 7
				// is SYSTEM_EVENTS.
				get { return (EventClass)((EventRecord[1] >> 5) & 7); }
			}

			/// <summary>
			/// День месяца, в который произошло событие.
			/// </summary>
			internal int DayOfMonth
			{
				get { return EventRecord[1] & 31; }
			}

			/// <summary>
			/// Месяц, в котором произошло событие.
			/// </summary>
			internal int Month
			{
				get { return (EventRecord[2] >> 4) & 15; }
			}

			/// <summary>
			/// Минута дня (час * 60 + минуты), в которую произошло событие.
			/// </summary>
			internal int Minutes
			{
				// Twelve bits: the low nibble of byte 2 as the high part and byte 3 as the low
				// part. Example: 0x35, 0x2A give month 3 and 5 * 256 + 42 = 1322 minutes, which is
				// 22:02.
				get { return (((EventRecord[2] & 15) << 8) + EventRecord[3]); }
			}

			/// <summary>
			/// Номер раздела (группа).
			/// </summary>
			internal int PartitionNumber
			{
				get { return (EventRecord[4] >> 3) & 31; }
			}

			/// <summary>
			/// Номер клавиатуры.
			/// </summary>
			internal int PartitionKeypad
			{
				// Bits 2 to 7 of byte 4, which overlap PartitionNumber and the Restore bit; only
				// ToString prints it.
				get { return (EventRecord[4] >> 2) & 63; }
			}

			/// <summary>
			/// Событие - восстановление/возвращение на исходный уровень.
			/// </summary>
			internal bool Restore
			{
				get
				{
					if (((EventRecord[4] >> 2) & 1) != 1)
					{
						return false;
					}
					return true;
				}
			}

			/// <summary>
			/// Код события. Значения представлены в спецификациях, в описании событий.
			/// </summary>
			internal int EventCode
			{
				// Ten bits: the low two bits of byte 4 above byte 5, so 0 to 1023.
				get { return (((EventRecord[4] & 3) << 8) + EventRecord[5]); }
			}
            /// <summary>
            /// Источник сообщения (номер зоны, пользователя,
            /// выхода, ID входа в сервисный режим, расширителя или иного источника события)
            /// </summary>
			internal int SourceNumber
			{
				get { return EventRecord[6]; }
			}

			/// <summary>
			/// Тип устройства. Для зон, выходов, пользователей - это номер устройства. 
			/// Для сервисного входа значение представляет собой номер топологии. 
			/// Если номер устройства не был идентифицирован или необходимо пояснить характер события, 
			/// используется предопределенные значения (это активная только для некоторых типов (классов) событий).
			/// </summary>
			internal int ObjectNumber
			{
				get { return (EventRecord[7] >> 5) & 7; }
			}

            /// <summary>
			/// Номер пользовательского кода. Это активный код пользователя при условии, если резервированное значение не используется.
			/// </summary>
			internal int UserControlNumber
			{
				get { return EventRecord[7] & 31; }
			}

			/// <summary>
			/// Код события для считывания текстового описания с панели.
			/// </summary>
			internal List<byte> CodeToTextDescription
			{
				// The first byte sets bit 7 and keeps the low three bits of byte 4, the two code
				// bits plus the restore bit; the second byte is byte 5.
				get { return new List<byte>() { (byte)(128 | (EventRecord[4] & 7)), EventRecord[5] }; }
			}

			/// <summary>
			/// Время, когда произошло событие.
			/// </summary>
			internal DateTime Time
			{
				// DateTime rejects a month or day of 0, so this needs a record that carries a real
				// date.
				get { return new DateTime(Year, Month, DayOfMonth, Minutes / 60, Minutes % 60, 0, 0); }
			}

			/// <summary>
			/// Время, когда были считаны данный события.
			/// </summary>
			internal DateTime TimeOfReading
			{
				get { return _eventReadTime; }
			}

			/// <summary>
			/// ПОДРОБНОЕ описание для события (если это возможно).
			/// </summary>
			internal byte LongDescription
			{
				get { return _eventText[2]; }
			}

			/// <summary>
			/// Строка, содержащая текстовое описание события.
			/// </summary>
			internal string EventText
			{
				get { return Proto.GetDataAsString(_eventText.GetRange(5, 40)); }
			}

			/// <summary>
			/// Fallback label by source number: 1–240 users, 241–248 masters, fixed labels for 249
			/// and 251–255; 0 and 250 give an empty string.
			/// </summary>
			internal string DefaultUserName
			{
				get
				{
					if (SourceNumber >= 1 && SourceNumber <= 240)
						return string.Format("{0} {1}", Properties.Resources.User, SourceNumber);

					if (SourceNumber >= 241 && SourceNumber <= 248)
						return string.Format("{0} {1}", Properties.Resources.Master, SourceNumber);

					if (SourceNumber == 249)
						return "INT_AV";

					if (SourceNumber == 251)
						return "SMS";

					if (SourceNumber == 252)
						return Properties.Resources.Timer;

					if (SourceNumber == 253)
						return Properties.Resources.Function_zone;

					if (SourceNumber == 254)
						return Properties.Resources.Quick_arm;

					if (SourceNumber == 255)
						return Properties.Resources.Service;

					return string.Empty;
				}
			}
			#endregion Properties

            void getUserName(out string userName, Dictionary<string, string> additionalParams)
		    {
                string userId;
                // Stored user numbers are searched first, then the panel is asked. An empty result
                // falls back to DefaultUserName, and a found person id goes into additionalParams.
                _satel.getUserName((ushort)SourceNumber, out userName, out userId);
                if (userName == string.Empty)
                {
                    userName = DefaultUserName;
                }
                if (!string.IsNullOrEmpty(userId))
                {
                    additionalParams["person_id"] = userId;
                }
            }
			
			/// <summary>
			/// Печать события в строку.
			/// </summary>
			public override string ToString()
			{
				var res = "\n{\n";
				res += string.Format("\tEvent index used to call the funcion: {0}\n", Proto.PrintBytesList(CalledEventIndex));
				res += string.Format("\tEvent index: {0}\n", Proto.PrintBytesList(EventIndex));
				res += string.Format("\tEvent record: {0}\n", Proto.PrintBytesList(EventRecord));
				res += string.Format("\tYear marker: {0}, YEAR: {1}\n", YearMarker, Year);
				res += string.Format("\tRecord not empty: {0}\n", RecordNotEmpty);
				res += string.Format("\tEvent present: {0}\n", EventPresent);
				res += string.Format("\tS1: {0}\n", S1);
				res += string.Format("\tS2: {0}\n", S2);
				res += string.Format("\tEventClass: {0}\n", GetEventClass);
				res += string.Format("\tDayOfMonth: {0}\n", DayOfMonth);
				res += string.Format("\tMonth: {0}\n", Month);
				res += string.Format("\tMinutes: {0} ({1}:{2})\n", Minutes, (Minutes / 60).ToString("00"), (Minutes % 60).ToString("00"));
				res += string.Format("\tPartitionNumber (Group): {0}\n", PartitionNumber);
				res += string.Format("\tRestore: {0}\n", Restore);
				res += string.Format("\tPPPPPR: {0}\n", PartitionKeypad);
				res += string.Format("\tEventCode: {0}\n", EventCode);
				res += string.Format("\tSourceNumber: {0}\n", SourceNumber);
				res += string.Format("\tObjectNumber: {0}\n", ObjectNumber);
				res += string.Format("\tUserControlNumber: {0}\n", UserControlNumber);
                // May send a panel request to fetch missing text; the text is printed only when
                // exactly 51 bytes are present.
                if ((_eventText == null ) || (_eventText.Count != 51))
                    ReadEventTextFromPanel();
                if (_eventText != null && _eventText.Count == 51)
				{
					res += string.Format("\tLongDescription: {0}\n", LongDescription);
					res += string.Format("\tEventText: {0}\n", EventText);
				}

				res += string.Format("\tTime: {0}\n", Time);
				res += "}";
				return res;
			}

            /// <summary>
            /// Попытка получить информацию об объекте, к которому относится данное событие.
            /// </summary>
            /// <param name="objectType">Тип объекта.</param>
            /// <param name="objectId">Идентификатор объекта.</param>
            /// <param name="info">Информация об объекте, в частности кем (чем) было вызвано событие.</param>
            /// <param name="additionalParams">Additional parameters to send with event.</param>
            /// <returns>true - если объект определен, false, если объект не найден.</returns>
			internal bool TryGetObjectTypeAndId(out string objectType, out string objectId, out string info, out Dictionary<string, string> additionalParams)
			{
                // The panel object is the default target, and LongDescription picks how the record
                // is mapped.
                additionalParams = new Dictionary<string, string>();
				objectType = "SATEL2";
				objectId = _satel.Id;
                info = string.Empty;
				int objectNo = -1;

				switch (LongDescription)
				{
					case (byte)Proto.Events.ARMING_USER:
                        objectType = (GetEventClass == EventClass.ACCESS_CONTROL) ? "SATEL2_EXPANDER" : "SATEL2_GROUP";
                        // Access-control arming maps to an expander numbered PartitionNumber;
                        // other arming maps to a group numbered PartitionNumber + 1.
                        objectNo = (GetEventClass == EventClass.ACCESS_CONTROL) ? PartitionNumber : PartitionNumber + 1;
                        getUserName(out info, additionalParams);
                        break;

					case (byte)Proto.Events.ZONE_ALARM:
					case (byte)Proto.Events.ZONE_VIOLATION:
						// Sources 1–128 are zones, plus 128 on Panel.PanelType.INTEGRA_256_PLUS
						// when UserControlNumber is 1; sources 129–192 are expanders counted from
						// 0; from 193 up are keypads, up to 196 or 200 depending on the panel
						// type.
						if (SourceNumber >= 1 && SourceNumber <= 128)
						{
							objectType = "SATEL2_ZONE";
							objectNo = SourceNumber;
							if (_satel.PanelModule.Type == Panel.PanelType.INTEGRA_256_PLUS && UserControlNumber == 1)
							{
								objectNo += 128;
							}
						}
						else if (SourceNumber >= 129 && SourceNumber <= 192)
						{
							objectType = "SATEL2_EXPANDER";
							objectNo = SourceNumber - 129;
						}
						else
						{
							switch (_satel.PanelModule.Type)
							{
								case Panel.PanelType.INTEGRA_24_PLUS:
								case Panel.PanelType.INTEGRA_32_PLUS:
								case Panel.PanelType.INTEGRA_64_PLUS:
								case Panel.PanelType.INTEGRA_128_PLUS:
								case Panel.PanelType.INTEGRA_128_WRL_SIM300:
									if (SourceNumber >= 193 && SourceNumber <= 196)
									{
										objectType = "SATEL2_LCD";
										objectNo = SourceNumber - 193;
									}
									break;
								default:
									if (SourceNumber >= 193 && SourceNumber <= 200)
									{
										objectType = "SATEL2_LCD";
										objectNo = SourceNumber - 193;
									}
									break;
							}
						}
						break;

					case (byte)Proto.Events.GROUP_ALARM:
					case (byte)Proto.Events.GROUP_VIOLATION:
					    objectType = "SATEL2_GROUP";
					    objectNo = PartitionNumber + 1;
					    getUserName(out info, additionalParams);
						break;

					case (byte)Proto.Events.LCD_KEYPAD_VIOLATE:
					case (byte)Proto.Events.LCD_KEYPAD_KEY_STATE:
					    objectType = "SATEL2_LCD";
                        objectNo = PartitionNumber;
                        getUserName(out info, additionalParams);
						break;

					case (byte)Proto.Events.SYSTEM_EVENT:
					case (byte)Proto.Events.FIRE_ALARM:
					    objectType = "SATEL2";
                        getUserName(out info, additionalParams);
					    break;

					case (byte)Proto.Events.ZONE_ALARM_RESET:
						objectType = "SATEL2_GROUP";
						objectNo = PartitionNumber + 1;
						info = SourceNumber.ToString();
						break;

					case (byte)Proto.Events.RELAY_SWITCHED_ON:
					case (byte)Proto.Events.RELAY_SWITCHED_OFF:
						if (SourceNumber >= 1 && SourceNumber <= 128)
						{
							objectType = "SATEL2_RELAY";
							objectNo = SourceNumber;
							if (_satel.PanelModule.Type == Panel.PanelType.INTEGRA_256_PLUS && UserControlNumber == 1)
							{
								objectNo += 128;
							}
						}
						else if (SourceNumber >= 129 && SourceNumber <= 192)
						{
							objectType = "SATEL2_EXPANDER";
							objectNo = SourceNumber - 129;
						}
						break;

					case (byte)Proto.Events.TIMER_COMMAND:
						objectType = "SATEL2_GROUP";
						objectNo = PartitionNumber + 1;
						info = string.Format("{0} {1}", Properties.Resources.Timer, SourceNumber);
						break;

					// Temperature events keep the gateway as target and objectNo at -1, so the
					// method returns false.
					case (byte)Proto.Events.High_temperature:
					case (byte)Proto.Events.Low_temperature:
						break;
				}

				if (objectType != "SATEL2")
				{
					// find object with the same number NoOffset
					string ot = objectType;
                    // Zones, groups and relays carry objectNo one higher than Child.Number, while
                    // expanders and keypads compare directly. Example: zone objectNo 5 matches the
                    // child with Number 4.
                    int NoOffset = 1;
					switch (ot)
                    {
                        case "SATEL2_EXPANDER":
                        case "SATEL2_LCD":
                            NoOffset = 0;
                            break;
                    }

                    Child ch =
						_satel._children.Where(c => c.Number + NoOffset == objectNo && c.Type() == ot).
							FirstOrDefault();
					// With no match the type stays the child type while the id stays the
					// gateway's, except keypads, which fall back to the gateway completely.
					if (ch != null)
					{
						objectId = ch.Id;
					}
					else if (ot == "SATEL2_LCD")
					{
						// if LCD was not found, the event belongs to the panel
						objectType = "SATEL2"; 
						objectId = _satel.Id;
					}
				}

				// The result only says a number was derived, not that a child was found.
				if (objectNo != -1) return true;
				return false;
			}
		}
	}
}
