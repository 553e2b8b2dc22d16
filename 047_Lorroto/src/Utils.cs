/*
 * Helpers that turn controller data into program values and back, map object types to their parent
 * and child types, and send state-change messages. InitOutputs and InitInputs send a request
 * through VertXDLL, wait two seconds, read the response count, then read responses until one
 * carries the request's ident, and pass the parsed fields to the interface. The hex helpers
 * convert between two-character or half-swapped four-character hex and integers, returning 0 on
 * bad input. The Set* methods compare an old value, which the caller passes by ref, with a new
 * one, send a message when it changed, then store the new value.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using static Lorroto.Intellect.ObjectTypes;
using static Lorroto.VertXUtils.IntellectMessageParams;

namespace Lorroto {
    internal class Utils {
        /// <summary>
        /// Splits the text on ':' into records of four space-separated fields. Records with any
        /// other field count, or for which GetInterface returns null, are dropped. Field 0 goes
        /// through int.Parse, so a non-numeric value throws; field 1 equal to "1" gives true.
        /// </summary>
        internal static List<VertX_Interface> ParseInterface(string interfaceData) {
			var result = new List<VertX_Interface>();

			string[] lines = interfaceData.Trim().Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries);

			foreach(string s in lines) {
				HidController.Log.Debug(s);
				string[] chunks = s.Trim().Split(' ');
				if(chunks.Length == 4) {
					VertX_Interface vxInterface = VertX_Interface.GetInterface(chunks[3], int.Parse(chunks[0]), (chunks[1] == "1"), chunks[2]);
					if(vxInterface != null) {
						result.Add(vxInterface);
					}
				}
			}

			return result;

		}
		/// <summary>
		/// Returns the first nonzero DLL code from the request or the count, or else the code of
		/// the last GetNextResponse call. Responses for other idents are read and discarded.
		/// </summary>
		internal static int InitOutputs(int ident, string mac, VertX_Interface intrf) {
			int result = VertXDLL.RspGetSavedOutputs(ident, mac, intrf.Address);

			if(result != 0) {
				return result;
			}

			var buffer = new byte[4117];
			int returnedIdent = 0;
			int responsesCount = 0;

			// The reply is collected from the response queue below, not from the request call, so
			// the wait sits between the two.
			Thread.Sleep(2000);

			result = VertXDLL.GetNumberResponse(ref responsesCount);
		
			if(result != 0) {
				return result;
			}

			// Stops when the response count is used up, or right after the response with this
			// ident has been handled.
			for(int i = 0; i < responsesCount && ident != returnedIdent; i++) {
				result = VertXDLL.GetNextResponse(ref returnedIdent, buffer, 4117);
				if(result != 0) {
					continue;
				}
				if(returnedIdent != ident) {
					continue;
				}
			
				// Everything after the third ';' is kept whole as the saved-output list, e.g.
				// "a;b;c;1,0;2,1" gives "1,0;2,1".
				string savedOutput = Encoding.ASCII.GetString(buffer).Trim();
				if(savedOutput.Split(';').Count() < 4) {
					continue;
				}
				string falshString = savedOutput.Split(new char[] { ';' }, 4)[3];
				intrf.InitializeOutputs(ParseSavedOutputs(falshString));	
			}

			return result;

		}
		/// <summary>
		/// Uses the same request, wait and read sequence as InitOutputs. The fifth ';' field of the
		/// matching response holds the input bytes.
		/// </summary>
		internal static int InitInputs(int ident, string mac, VertX_Interface intrf) {
			int result = VertXDLL.RspGetInputStatus2(ident, mac, intrf.Address);

			if(result != 0) {
				return result;
			}

			var buffer = new byte[4117];
			int returnedIdent = 0;
			int responsesCount = 0;

			Thread.Sleep(2000);

			result = VertXDLL.GetNumberResponse(ref responsesCount);

			if(result != 0) {
				return result;
			}

			for(int i = 0; i < responsesCount && ident != returnedIdent; i++) {
				result = VertXDLL.GetNextResponse(ref returnedIdent, buffer, 4117);
				if(result != 0) {
					continue;
				}

				if(returnedIdent != ident) {
					continue;
				}

				string[] inputs = Encoding.ASCII.GetString(buffer).Trim().Split(';');
				// Responses with fewer than five fields are skipped and reading goes on.
				// ParseInputState may still return null, and that null is passed on to
				// InitializeInputs.
				if(inputs.Length < 5) {
					continue;
				}
				string intputStates = inputs[4];
				intrf.InitializeInputs(ParseInputState(intputStates));
			}
			return result;

		}
		/// <summary>
		/// Collects every non-overlapping run of three colon-joined hex pairs. "AA:BB:CC DD:EE:FF"
		/// gives two items, and so does the full MAC "AA:BB:CC:DD:EE:FF", as its first and last
		/// halves.
		/// </summary>
		internal static List<string> ParseMACString(string mac) {
			var result = new List<string>();

			var regex = new Regex("[0-9a-fA-F]{2}(:[0-9a-fA-F]{2}){2}");
			for(Match m = regex.Match(mac); m.Success; m = m.NextMatch()) {
				result.Add(m.Value);
			}
			return result;		
		}
        /// <summary>
        /// Takes the first E, V or EH followed by three or four of the digits 1, 2, 4 and 0, and
        /// prefixes "HID_". "V2000" gives "HID_V2000", "EH400" is folded to "HID_E400", and no
        /// match gives just "HID_".
        /// </summary>
        internal static string ParseControllerType(string data) {
            var regE = new Regex("(E|V|EH)[1240]{3,4}");
            var controllerType = "HID_" + regE.Match(data).Value;
            if(controllerType.EndsWith("EH400")) {
                controllerType = "HID_E400";
            }
            return controllerType;
        }

        /// <summary>
        /// Reads "number,value" pairs separated by ';', e.g. "1,0;2,1" gives {1:0, 2:1}. Pairs
        /// without exactly one comma are skipped, a repeated number keeps its last value, and
        /// non-numeric parts make int.Parse throw.
        /// </summary>
        internal static Dictionary<int, int> ParseSavedOutputs(string data) {
			var result = new Dictionary<int, int>();
			string[] outputs = data.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
			foreach(string s in outputs) {
				string[] parts = s.Split(',');
				if(parts.Length != 2) {
					continue;
				}
				result[int.Parse(parts[0])] = int.Parse(parts[1]);
			}

			return result;

		}
        /// <summary>
        /// Expects six hex bytes separated by single spaces and returns 48 flags, with bit j of
        /// byte i stored at index i*8+j. "01 00 00 00 00 80" sets indexes 0 and 47. Any other token
        /// count, including one caused by a double space, returns null.
        /// </summary>
        internal static int[] ParseInputState(string inputStates) {

			string[] states = inputStates.Trim().Split(' ');
			if(states.Length != 6) {
				return null;
			}
			var intStates = states.Select(p => int.Parse(p, System.Globalization.NumberStyles.AllowHexSpecifier)).ToList();

			var result = new int[48];
			for(int i = 0; i < 6; i++) {
				for(int j = 0; j < 8; j++) {
					result[i * 8 + j] = ((intStates[i] & (1 << j)) == 0) ? 0 : 1;
				}
			
			}
			return result;

		}
		/// <summary>
		/// The separator set is the first ';', '*', '&amp;' or character in the range '#' to '.'
		/// (which also takes '$', '%', quote, '(', ')', '+', ',' and '-'), plus one optional
		/// following whitespace. So "a; b" splits on both ';' and ' ', which leaves an empty item
		/// between the two parts. With no match the set is empty and String.Split splits on
		/// whitespace.
		/// </summary>
		internal static string[] ParseEventMessageData(StringBuilder data) {
			var reg = new Regex("[;*&#-.]\\s{0,1}");
			string delimiter = reg.Match(data.ToString()).Value;
			return data.ToString().Trim().Split(delimiter.ToCharArray());
				
		}
		/// <summary>
		/// Returns short input unchanged. Otherwise it returns the last three pairs of the first
		/// full six-pair MAC in the text, e.g. "AA:BB:CC:DD:EE:FF" gives "DD:EE:FF", or an empty
		/// string when neither form is found.
		/// </summary>
		public static string GetShortMAC(string data) {
			if(IsShortMAC(data)) {
				return data;
			}
			var reg = new Regex("[0-9a-fA-F]{2}(:[0-9a-fA-F]{2}){5}");
			string mac = reg.Match(data.ToString().Trim()).Value;
			if(mac.Length == 17) {
				return mac.Substring(9, 8);
			}
			return string.Empty;
		}
		/// <summary>
		/// True only when the whole string equals the first three-pair match, so extra text before
		/// or after gives false.
		/// </summary>
		public static bool IsShortMAC(string mac) {
			var reg = new Regex("[0-9a-fA-F]{2}(:[0-9a-fA-F]{2}){2}");
			string res = reg.Match(mac).Value;
			return res == mac;
		}
		/// <summary>
		/// Takes exactly four hex digits, swaps the two halves and multiplies by 25: "2800" becomes
		/// "0028", which is 40, then 1000. Other lengths and bad hex give 0.
		/// </summary>
		internal static int ParseTimerData(string data) {
			int res = 0;
			if(data.Length == 4) {
				string hexString = data.Remove(0, 2) + data.Remove(2);
				try {
					res = int.Parse(hexString, System.Globalization.NumberStyles.HexNumber) * 25;
				} catch(Exception) {
					res = 0;
				}
			} else {
				return 0;
			}
			return res;
		}

		/// <summary>
		/// Inverse of ParseTimerData: 1000 / 25 = 40 gives "28", padded to "0028" and swapped to
		/// "2800". The division truncates, so 1010 also gives "2800".
		/// </summary>
		internal static string TimerDataToHexStr(int data) {
			string str = DecToHexStr(data / 25).PadLeft(4, '0');
			return str.Remove(0, 2) + str.Remove(2);
		}
		/// <summary>
		/// This and IntToDebounce divide by step and truncate toward zero, e.g. 25 with step 2.5
		/// gives 10, which is written here as "0A".
		/// </summary>
		internal static string DebounceToHexStr(int data, double step) {
			return DecToHexStr((int)(data / step));
		}
        internal static int IntToDebounce(int data, double step) {
            return (int)(data / step);
        }
        /// <summary>
        /// Trims the builder text and reads it as a two-digit hex byte.
        /// </summary>
        internal static int ParseA2DValue(StringBuilder memoryData) {
			return HexStringToDec(memoryData.ToString().Trim());
		}
		/// <summary>
		/// Uppercase hex padded to at least two digits: 5 gives "05", 256 gives "100".
		/// </summary>
		internal static string DecToHexStr(int data) {
			return data.ToString("X").PadLeft(2, '0');
		}
        /// <summary>
        /// Drops the first two characters before parsing as hex, so "0x1F" gives 31. Shorter or
        /// non-hex input gives 0.
        /// </summary>
        internal static int KeypadHexValueToDec(string hexValue) {
            try {
                return int.Parse(hexValue.Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
            } catch(Exception) {
                return 0;
            }
        }

		/// <summary>
		/// Only exactly two hex characters are parsed ("FF" gives 255); any other length or bad hex
		/// gives 0.
		/// </summary>
		internal static int HexStringToDec(string data) {
			int res = 0;
			if(data.Length == 2) {
				try {
					res = int.Parse(data, System.Globalization.NumberStyles.HexNumber);
				} catch(Exception) {
					res = 0;
				}
			} else {
				return 0;
			}
			return res;
		}
		/// <summary>
		/// For each card whose UniqueID is a key in the elevator's CardData, copies the stored pair
		/// into the in- and out-schedule groups, turning -1 into 0. A null elevator leaves the
		/// cards unchanged.
		/// </summary>
		internal static void InitCardsElevatorGroups(List<Card> cards, Elevator elevator) {
			if(elevator == null) {
				return;
			}
			foreach(var entry in cards.Where(p => elevator.CardData.ContainsKey(p.UniqueID))) {
				var accessTuple = elevator.CardData.FirstOrDefault(p => p.Key == entry.UniqueID);
				entry.InScheduleElevatorGroup = accessTuple.Value.Item1 == -1 ? 0 : accessTuple.Value.Item1;
				entry.OutScheduleElevatorGroup = accessTuple.Value.Item2 == -1 ? 0 : accessTuple.Value.Item2;
			}
		}
		/// <summary>
		/// Reads two hex characters and multiplies by step, truncating: "0A" with step 2.5 gives
		/// 25. Other lengths or bad hex give 0.
		/// </summary>
		internal static int ParseDebounceTime(string data, double step) {
            int res = 0;
            if(data.Length == 2) {
                try {
                    res = (int)(int.Parse(data, System.Globalization.NumberStyles.HexNumber) * step);
                } catch(Exception) {

                    res = 0;
                }
            } else {
                return 0;
            }
            return res;
		}
        /// <summary>
        /// State 1 picks msgOn, 0 picks msgOff, and any other value picks "STATE_UNKNOWN". The
        /// message is sent when the state changed or on the first read, unless its Action or
        /// SourceId is empty. The stored state is updated in every case, so the next call compares
        /// against it.
        /// </summary>
        internal static void SetOutputParams(ref int src, int dsc, string msgOn, string msgOff, string type, string id, VertX_Controller controller, bool isFirstRead) {
            var msg = new Msg(type, id, dsc == 1 ? msgOn : (dsc == 0 ? msgOff : "STATE_UNKNOWN"), string.Empty);
            if(src != dsc | isFirstRead) {
                if(!string.IsNullOrEmpty(msg.Action) && !string.IsNullOrEmpty(msg.SourceId)) {
                    controller.SendIntellectMessage(msg);
                }
            }
            src = dsc;
        }
        /// <summary>
        /// Same as the output version, but any nonzero state picks msg1, so there is no unknown
        /// state.
        /// </summary>
        internal static void SetInputParam(ref int src, int dsc, string msg1, string msg0, string type, string id, VertX_Controller controller, bool isFirstRead) {
            var msg = new Msg(type, id, dsc == 0 ? msg0 : msg1, string.Empty);
            if(src != dsc | isFirstRead) {
                if(!string.IsNullOrEmpty(msg.Action) && !string.IsNullOrEmpty(msg.SourceId)) {
                    controller.SendIntellectMessage(msg);
                }
            }
            src = dsc;
        }
        /// <summary>
        /// Tracks a state and an enable flag together; enable 1 picks msgDis and 0 picks msgEn. If
        /// both resolve to the same action, that one message is sent. Otherwise each message goes
        /// out only when its own value changed and is known, so on this branch a first read with
        /// nothing changed sends nothing.
        /// </summary>
        internal static void SetOutputParams(ref int srcState, int dscState, ref int srcEnable, int dscEnable, string msgOn, string msgOff, string msgEn, string msgDis, string type, string id, VertX_Controller controller, bool isFirstRead) {
            var msg = new Msg(type, id, dscState == 1 ? msgOn : (dscState == 0 ? msgOff : "STATE_UNKNOWN"), string.Empty);
            var msgCheckEnable = new Msg(type, id, dscEnable == 1 ? msgDis : (dscEnable == 0 ? msgEn : "STATE_UNKNOWN"), string.Empty);
            // '|' binds tighter than '||', but with these operands the test is still true when any
            // of the three parts is true.
            if(srcState != dscState || srcEnable != dscEnable | isFirstRead) {
                if(msgCheckEnable.Action == msg.Action) {
                    controller.SendIntellectMessage(msg);
                } else {
                    if(msgCheckEnable.Action != "STATE_UNKNOWN" && dscEnable != srcEnable && !string.IsNullOrEmpty(msgCheckEnable.SourceId)) {
                        controller.SendIntellectMessage(msgCheckEnable);
                    }
                    if(msg.Action != "STATE_UNKNOWN" && dscState != srcState && !string.IsNullOrEmpty(msg.SourceId)) {
                        controller.SendIntellectMessage(msg);
                    }
                }
            }
            srcEnable = dscEnable;
            srcState = dscState;
        }
        /// <summary>
        /// Tracks a state and an alarm flag. A nonzero state picks msgOffNorm and a nonzero alarm
        /// picks msgAlarm, and both fall back to msgNorm. When both resolve to the same action,
        /// that message is sent without the SourceId check. Otherwise each non-normal message is
        /// sent only if its own value changed.
        /// </summary>
        internal static void SetInputParam(ref int srcState, int dscState, ref int srcAlarm, int dscAlarm, string msgOffNorm, string msgAlarm, string msgNorm, string type, string id, VertX_Controller controller, bool isFirstRead) {
            var msg = new Msg(type, id, dscState == 0 ? msgNorm : msgOffNorm, string.Empty);
            var msgCheckAlarm = new Msg(type, id, dscAlarm == 0 ? msgNorm : msgAlarm, string.Empty);
            if(srcState != dscState || srcAlarm != dscAlarm | isFirstRead) {
                if(msgCheckAlarm.Action == msg.Action) {
                    controller.SendIntellectMessage(msg);
                } else {
                    if(msgCheckAlarm.Action != msgNorm && srcAlarm != dscAlarm && !string.IsNullOrEmpty(msgCheckAlarm.SourceId)) {
                        controller.SendIntellectMessage(msgCheckAlarm);
                    }
                    if(msg.Action != msgNorm && srcState != dscState && !string.IsNullOrEmpty(msg.SourceId)) {
                        controller.SendIntellectMessage(msg);
                    }
                }
            }
            srcAlarm = dscAlarm;
            srcState = dscState;
        }
        /// <summary>
        /// Asks the DLL for controller info in a 200-character buffer and returns its fourth ';'
        /// field. A nonzero DLL result or fewer than four fields gives an empty string.
        /// </summary>
        internal static string GetControllerInternalID(string MAC) {
            var sb = new StringBuilder(200);
            if(VertXDLL.ControllerInfo(MAC, sb, 200) == 0) {
                var lines = sb.ToString().Trim().Split(new char[] { ';' });
                if(lines.Length >= 4) {
                    return lines[3];
                }
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks up the interface by the first three dotted parts of the ID and by the interface
        /// type derived from the object type. SingleOrDefault gives null when nothing matches and
        /// throws when several interfaces match.
        /// </summary>
        internal static VertX_Interface GetParentInterface(List<VertX_Interface> interfaceList, string intellectID, string intellectType) {
            string parentDeviceId = GetIntellectId(intellectID, 3);
            string parentDeviceType = GetParentInterfaceType(intellectType);
            return interfaceList.SingleOrDefault(p => p.IntellectId == parentDeviceId && p.IntellectType == parentDeviceType);
        }

        internal static string GetIntellectId(string deviceId, int idLength) {
            string[] parts = deviceId.Split('.');
            if(parts.Length == idLength || idLength > parts.Length || idLength < 0) {
                return deviceId;
            }
            var res = new string[idLength];
            Array.Copy(parts, res, Math.Min(idLength, parts.Length));
            return string.Join(".", res);
        }

		/// <summary>
		/// Resolves an '@'-wrapped "type;id" reference by its type. It can give a fixed controller
		/// address, an interface address, a timer (its string form on the left-hand side, else its
		/// number), a reader address, schedule IDs or a message-priority class code. Most failed
		/// lookups return the input text as it was. A reader found in neither slot, and an unknown
		/// type, give an empty string.
		/// </summary>
		internal static string GetHidIOData(string intellectData, bool isLeftHandSide, VertX_Controller controller, List<Schedule> schedules) {
			string[] data = intellectData.Trim(new char[] {'@'}).Split(';');
			switch(data[0]) {
				case HID_V2000:
				case HID_E400:
					return (0).ToString();
				case HID_V1000:
					return (32).ToString();
				case HID_V1000_V200:
				case HID_V1000_V300:
				case HID_V1000_V100:
					var intrf = controller.GetInterface(data[1], data[0]);
					return intrf != null ? intrf.Address.ToString() : intellectData;
				case HID_V1000_TIMER:
				case HID_V2000_TIMER:
				case HID_E400_TIMER:
					var timer = controller.TimerList.SingleOrDefault(p => p.IntellectId == data[1]);
					return timer != null ? (isLeftHandSide ? timer.ToString() : timer.Number) : intellectData;
				case HID_E400_READER:
				case HID_V2000_READER:
				case HID_V1000_V100_READER:
					string parentInterfaceType = Utils.GetParentInterfaceType(data[0]);

					// The reader's interface is found by the first three parts of the reader's ID.
					// If it is missing, the break leads to the final return of the input text.
					string interfaceIntellectId = GetIntellectId(data[1], 3);
					var interf = controller.GetInterface(interfaceIntellectId, parentInterfaceType) as VertX_V100_Interface;
					if(interf == null) {
						break;
					}
					if(interf.Reader1.IntellectId == data[1]) {
						return interf.Reader1.Address;
					}
					if(interf.Reader2.IntellectId == data[1]) {
						return interf.Reader2.Address;
					}
					return string.Empty;
				case TIME_ZONE:
					// Each schedule with this ID becomes "S(hidId)", and these are joined by '|',
					// e.g. "S(3)|S(7)". No match gives an empty string.
					var result = schedules.Where(p => p.IntellectID == data[1]);
					return result == null ? intellectData : string.Join("|", result.Select(p => $"S({p.HidID})").ToArray());
				case MESSAGEPRIORITY:
					var mp = controller.MessagePriorityList.SingleOrDefault(p => p.Number == data[1]);
					return mp?.ClassCode ?? intellectData;
				default:
                    HidController.Log.Warn("No data[0] match found, deleting");
					return string.Empty;
			}
			return intellectData;
		}
		/// <summary>
		/// Only V2000 and V1000 parents have keypad types; any other parent gives an empty string.
		/// </summary>
		internal static string GetKeypadType(string parentType) {
			switch(parentType) {
				case "HID_V2000":
					return HID_V2000_KEYPAD;
				case "HID_V1000":
					return HID_V1000_KEYPAD;
				default:
					return "";
			}
		}
		/// <summary>
		/// Maps a controller, door or interface type to its relay type; types without relays give
		/// an empty string.
		/// </summary>
		internal static string GetRelayType(string parentType) {
			switch(parentType) {
				case HID_V1000:
					return HID_V1000_RELAY;
				case HID_E400:
					return HID_E400_RELAY;
				case HID_E400_DOOR:
					return HID_E400_DOOR_RELAY;
				case HID_V2000:
					return HID_V2000_RELAY;
				case HID_V2000_DOOR:
					return HID_V2000_DOOR_RELAY;
				case HID_V1000_V100:
					return HID_V1000_V100_RELAY;
				case HID_V1000_V100_DOOR:
					return HID_V1000_V100_DOOR_RELAY;
				case HID_V1000_V200:
					return HID_V1000_V200_RELAY;
				case HID_V1000_V300:
					return HID_V1000_V300_RELAY;
				default:
					return string.Empty;
			}
		}
		/// <summary>
		/// This method and the reader and elevator-reader mappings below cover only the parents
		/// they list. Any other parent gives an empty string.
		/// </summary>
		internal static string GetDoorType(string parentType) {
			switch(parentType) {
				case HID_V1000_V100:
					return HID_V1000_V100_DOOR;
				case HID_V2000:
					return HID_V2000_DOOR;
				case HID_E400:
					return HID_E400_DOOR;
				default:
					return string.Empty;
			}
		}
		internal static string GetReaderType(string parentType) {
			switch(parentType) {
				case HID_E400:
					return HID_E400_READER;
				case HID_V2000:
					return HID_V2000_READER;
				case HID_V1000_V100:
					return HID_V1000_V100_READER;
				default:
					return string.Empty;
			}
		}
		internal static string GetElevatorType(string parentType) {
			switch(parentType) {
				case HID_E400:
					return HID_E400_ELEVATORREADER;
				case HID_V1000:
					return HID_V1000_ELEVATORREADER;
				case HID_V2000:
					return HID_V2000_ELEVATORREADER;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Controller types map to themselves and every interface type maps to HID_V1000. Child
		/// types map by family, and anything else gives an empty string.
		/// </summary>
		internal static string GetParentControllerType(string objectType) {
			if(IsController(objectType)) {
				return objectType;
			}
			if(IsInterface(objectType)) {
				return HID_V1000;
			}
			switch(objectType) {
				case HID_E400_DOOR:
				case HID_E400_DOOR_RELAY:
				case HID_E400_READER:
				case HID_E400_RELAY:
				case HID_E400_OUTPUTGROUP:
				case HID_E400_TIMER:
				case HID_E400_ELEVATORREADER:
					return HID_E400;
				case HID_V1000_IN:
				case HID_V1000_RELAY:
				case HID_V1000_KEYPAD:
				case HID_V1000_V100_DOOR:
				case HID_V1000_V100_DOOR_RELAY:
				case HID_V1000_V100_READER:
				case HID_V1000_V100_RELAY:
				case HID_V1000_V200_IN:
				case HID_V1000_V200_RELAY:
				case HID_V1000_V300_IN:
				case HID_V1000_V300_RELAY:
				case HID_V1000_OUTPUTGROUP:
				case HID_V1000_TIMER:
				case HID_V1000_ELEVATORREADER:
					return HID_V1000;
				case HID_V2000_DOOR:
				case HID_V2000_DOOR_RELAY:
				case HID_V2000_READER:
				case HID_V2000_RELAY:
				case HID_V2000_KEYPAD:
				case HID_V2000_OUTPUTGROUP:
				case HID_V2000_TIMER:
				case HID_V2000_ELEVATORREADER:
					return HID_V2000;
				default:
					return string.Empty;
			}
		}
		/// <summary>
		/// Appends the object number as a new dotted part: "1.2" and 3 give "1.2.3".
		/// </summary>
		internal static string CreateIntellectID(string parentID, int objNumber) {
			return string.Format("{0}.{1}", parentID, objNumber);
		}
		/// <summary>
		/// A door relay's door ID is its own ID cut to three parts for E400 and V2000, or to four
		/// parts for V100 door relays. Other types give an empty string.
		/// </summary>
		internal static string GetParentDoorID(string objectType, string objectID) {
			switch(objectType) {
				case HID_E400_DOOR_RELAY:
					return GetIntellectId(objectID, 3);
				case HID_V2000_DOOR_RELAY:
					return GetIntellectId(objectID, 3);
				case HID_V1000_V100_DOOR_RELAY:
					return GetIntellectId(objectID, 4);
				default:
					return string.Empty;
			}
		}
		/// <summary>
		/// Interface types map to themselves, and V100, V200 and V300 children map to their
		/// interface type. Other types give an empty string.
		/// </summary>
		internal static string GetParentInterfaceType(string objectType) {
			if(IsInterface(objectType)) {
				return objectType;
			}
			switch(objectType) {
				case HID_V1000_V100_DOOR:
				case HID_V1000_V100_DOOR_RELAY:
				case HID_V1000_V100_READER:
				case HID_V1000_V100_RELAY:
					return HID_V1000_V100;
				case HID_V1000_V200_IN:
				case HID_V1000_V200_RELAY:
					return HID_V1000_V200;
				case HID_V1000_V300_IN:
				case HID_V1000_V300_RELAY:
					return HID_V1000_V300;
				default:
					return string.Empty;
			
			}
		}
        /// <summary>
        /// Maps a numeric task code to its start event name; non-numeric text or an unlisted code
        /// gives the generic "START_TASK". The restart and stop methods below use the same code set
        /// with RS_ and SP_ prefixes.
        /// </summary>
        internal static string GetStartTaskEventByTask(string taskCodeString) {
            int taskCode;
            if(!int.TryParse(taskCodeString, out taskCode)) {
                return "START_TASK";
            }
            switch(taskCode) {
                case 2:
                    return "ST_ACCESS";
                case 99:
                    return "ST_ALL";
                case 10:
                    return "ST_COMM";
                case 5:
                    return "ST_EVENT_LOGGER";
                case 1:
                    return "ST_IDENT";
                case 4:
                    return "ST_IO_LINKER";
                case 6:
                    return "ST_LOCAL_IO";
                case 7:
                    return "ST_MONITOR";
                case 9:
                    return "ST_P2P_RECEIVER";
                case 8:
                    return "ST_P2P_SENDES";
                case 101:
                    return "ST_POST_ACC_PROC";
                case 3:
                    return "ST_RS485";
                case 14:
                    return "ST_SMARTCARD_COM";
                default:
                    return "START_TASK";
            }
        }

        internal static string GetRestartTaskEventByTask(string taskCodeString) {
            int taskCode;
            if(!int.TryParse(taskCodeString, out taskCode)) {
                return "RESTART_TASK";
            }
            switch(taskCode) {
                case 2:
                    return "RS_ACCESS";
                case 99:
                    return "RS_ALL";
                case 10:
                    return "RS_COMM";
                case 5:
                    return "RS_EVENT_LOGGER";
                case 1:
                    return "RS_IDENT";
                case 4:
                    return "RS_IO_LINKER";
                case 6:
                    return "RS_LOCAL_IO";
                case 7:
                    return "RS_MONITOR";
                case 9:
                    return "RS_P2P_RECEIVER";
                case 8:
                    return "RS_P2P_SENDES";
                case 101:
                    return "RS_POST_ACC_PROC";
                case 3:
                    return "RS_RS485";
                case 14:
                    return "RS_SMARTCARD_COM";
                default:
                    return "RESTART_TASK";
            }
        }

        internal static string GetStopTaskEventByTask(string taskCodeString) {
            int taskCode;
            if(!int.TryParse(taskCodeString, out taskCode)) {
                return "STOP_TASK";
            }

            switch(taskCode) {
                case 2:
                    return "SP_ACCESS";
                case 99:
                    return "SP_ALL";
                case 10:
                    return "SP_COMM";
                case 5:
                    return "SP_EVENT_LOGGER";
                case 1:
                    return "SP_IDENT";
                case 4:
                    return "SP_IO_LINKER";
                case 6:
                    return "SP_LOCAL_IO";
                case 7:
                    return "SP_MONITOR";
                case 9:
                    return "SP_P2P_RECEIVER";
                case 8:
                    return "SP_P2P_SENDES";
                case 101:
                    return "SP_POST_ACC_PROC";
                case 3:
                    return "SP_RS485";
                case 14:
                    return "SP_SMARTCARD_COM";
                default:
                    return "STOP_TASK";
            }
        }
        /// <summary>
        /// Tries the two day-first patterns first, the second of which allows a one-digit hour,
        /// then falls back to DateTime.TryParse with the current culture's rules.
        /// </summary>
        internal static bool TryParseDate(string dateString, out DateTime date) {
            return DateTime.TryParseExact(dateString, new string[] { "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy H:mm:ss" }, null, System.Globalization.DateTimeStyles.None, out date)
                || DateTime.TryParse(dateString, out date);
        }
	}

}
