/*
 * Turns rows from the controller's MySQL event tables into Msg events and carries out queued user,
 * timezone, level and holiday commands and distributed arm or disarm commands against the
 * controller database. Transport and controller event rows are parsed into Msg objects whose
 * param0 text is filled from resource strings and from the group settings named by the
 * "_kone_group" parameter. Both parsers stamp date and time through setDateAndTime, which can also
 * set the _fake_hw_reset flag. React handlers keep virtual readers under their parent IoxWinda and
 * write reader commands into the kdVirtualReaders table. The command loops drain shared queues on
 * _dataHolder and report failures as CMD_FAIL events.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using MelsaNia.MelsaNiaRun.UsersStorage.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Returns a list of zero or one event: it stays empty when the group settings, the
        /// controller whose number matches column d1, or the terminal matching the first dane1
        /// field can't be found, when the third field is not an integer, or when the error code is
        /// 9.
        /// </summary>
        private List<Msg> parseTransportRcgifEvent(MySqlDataReader sqlReader)
        {
            var rcgifEventMoveMsgs = new List<Msg>();

            // Compared as text with getControllerNumber of each controller's SourceId, so "07"
            // would not match controller 7.
            string evriDorId = sqlReader["d1"].ToString();
            var koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (koneGroupSettings == null)
            {
                return rcgifEventMoveMsgs;
            }

            var evriDor = koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c1 =>
                getControllerNumber(c1.SourceId).ToString() == evriDorId);
            if (evriDor == null)
            {
                return rcgifEventMoveMsgs;
            }

            string evriDorName = evriDor.GetParam("objname");

            // The success path reads fields 0, 2, 3, 8 and 9 of this underscore-split value, so it
            // needs at least ten fields; the error path reads only fields 0 and 2.
            string[] koneData = sqlReader["dane1"].ToString().Split('_');

            // The event is later raised with this terminal's SourceType and SourceId, not the
            // controller's, so it shows up on the terminal object.
            DRAREREX.Misc.Msg evriDorDOP = koneGroupSettings["MELSANIA_KONE_GROUP_DOP"].Find(
                d1 => d1.GetParam("_terminal_id") == koneData[0]);
            if (evriDorDOP == null)
            {
                return rcgifEventMoveMsgs;
            }

            int errorCode;
            if (!int.TryParse(koneData[2], out errorCode))
            {
                return rcgifEventMoveMsgs;
            }

            string eventCodeString, eventDataParam0, cardNumberString, cardPrefixString;
            // Error code 0 means the call succeeded and param0 describes where the elevator goes;
            // any other code yields an RCGIF_ERROR event with resource text.
            if (errorCode == 0)
            {
                eventCodeString = "RCGIF_OK";
                string koneDestElevatorOrderNumber = koneData[3];
                string koneDestFloorId = koneData[8];
                // A floor id with no matching floor leaves the name empty, and the text then
                // starts with the side text or with the comma.
                DRAREREX.Misc.Msg koneDestFloor = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(
                    f1 => f1.GetParam("_floor_id") == koneDestFloorId);
                string koneDestFloorName = String.Empty;
                if (koneDestFloor != null)
                {
                    koneDestFloorName = koneDestFloor.GetParam("objname");
                }

                string koneDestFloorSide = koneData[9];
                string koneDestFloorSideString;
                // Side "0", "1" and "255" each give a space plus a resource word; any other value
                // adds nothing.
                switch (koneDestFloorSide)
                {
                    case "0":
                        koneDestFloorSideString = string.Format(" {0}", Properties.Resources.RCGIF_FrontSide);
                        break;
                    case "1":
                        koneDestFloorSideString = string.Format(" {0}", Properties.Resources.RCGIF_RearSide);
                        break;
                    case "255":
                        koneDestFloorSideString = string.Format(" {0}", Properties.Resources.RCGIF_Undefined);
                        break;
                    default:
                        koneDestFloorSideString = string.Empty;
                        break;
                }

                // Builds floor name, then side text, then ", Elevator: " with the order number and
                // the controller name in brackets; for floor "L5", side "7", order "2" and
                // controller "G1" this gives "L5, Elevator: 2 [G1]". Argument {3} is always empty.
                string eventMoveParam0 = string.Format("{2}{3}{4}, Elevator: {0} [{1}]", koneDestElevatorOrderNumber, evriDorName,
                    koneDestFloorName, string.Empty, koneDestFloorSideString);
                eventDataParam0 = eventMoveParam0;
            }
            else
            {
                eventCodeString = "RCGIF_ERROR";
                switch (errorCode)
                {// see page 17, table 3 of A1120_L Relay Controller Interface Description documentation
                    case 1:
                        eventDataParam0 = Resources.RCGIF_ERROR1;
                        break;
                    case 2:
                        eventDataParam0 = Resources.RCGIF_ERROR2;
                        break;
                    case 3:
                        eventDataParam0 = Resources.RCGIF_ERROR3;
                        break;
                    case 4:
                        eventDataParam0 = Resources.RCGIF_ERROR4;
                        break;
                    case 5:
                        eventDataParam0 = Resources.RCGIF_ERROR5;
                        break;
                    case 6:
                        eventDataParam0 = Resources.RCGIF_ERROR6;
                        break;
                    case 7:
                        eventDataParam0 = Resources.RCGIF_ERROR7;
                        break;
                    case 8:
                        eventDataParam0 = Resources.RCGIF_ERROR8;
                        break;
                    case 9:
                        // Code 9 produces no event at all, unlike codes with no own resource,
                        // which reach the default branch.
                        return rcgifEventMoveMsgs;
                    case 50:
                        eventDataParam0 = Resources.RCGIF_ERROR50;
                        break;
                    case 51:
                        eventDataParam0 = Resources.RCGIF_ERROR51;
                        break;
                    case 52:
                        eventDataParam0 = Resources.RCGIF_ERROR52;
                        break;
                    case 53:
                        eventDataParam0 = Resources.RCGIF_ERROR53;
                        break;
                    case 54:
                        eventDataParam0 = Resources.RCGIF_ERROR54;
                        break;
                    case 55:
                        eventDataParam0 = Resources.RCGIF_ERROR55;
                        break;
                    case 56:
                        eventDataParam0 = Resources.RCGIF_ERROR56;
                        break;
                    case 57:
                        eventDataParam0 = Resources.RCGIF_ERROR57;
                        break;
                    case 58:
                        eventDataParam0 = Resources.RCGIF_ERROR58;
                        break;
                    default:
                        // Codes without a dedicated resource, such as 12, are formatted into the
                        // generic RCGIF_ERROR text with the number filled in.
                        eventDataParam0 = string.Format(Resources.RCGIF_ERROR, errorCode);
                        break;
                }
            }

            // Card columns are read for both outcomes; the converter runs only when both number
            // and prefix are non-empty.
            cardNumberString = sqlReader["numer"].ToString();
            cardPrefixString = sqlReader["prefix"].ToString();
            var eventMsg = new Msg(evriDorDOP.SourceType, evriDorDOP.SourceId, eventCodeString);
            // Must run before param0 is set; it also fills the date and time params and may raise
            // the reset flag.
            setDateAndTime(sqlReader, eventMsg);
            eventMsg.SetParam("param0", eventDataParam0);

            // correct card info in event
            if (cardNumberString != string.Empty && cardPrefixString != string.Empty)
            {
                SprParser.Get().CardConverter.FromControllerToEvent(cardNumberString, cardPrefixString, eventMsg);
            }

            rcgifEventMoveMsgs.Add(eventMsg);

            return rcgifEventMoveMsgs;
        }

        /// <summary>
        /// Builds one event from a controller event row, with kod_zdarzenia as the action and
        /// param0 taken from dane1 by default. Some codes reshape param0: battery codes, virtual
        /// reader lists, group events and code 8100, which also queues reacts.
        /// </summary>
        private Msg parseControllerEvent(MySqlDataReader sqlReader, bool addCardInfo = false)
        {
            // Both columns go through int.Parse, so a non-numeric value throws out of this method
            // instead of yielding a default.
            int eventId = int.Parse(sqlReader["id"].ToString());
            int eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());

            var eventMsg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, eventCode.ToString());
            eventMsg.SetParam("param0", sqlReader["dane1"].ToString());
            setDateAndTime(sqlReader, eventMsg);

            // Card number and facility code come from the converter, while param3 keeps the raw
            // prefix and number as "(prefix) number".
            if (addCardInfo)
            {
                string cardNumberString = sqlReader["numer"].ToString();
                string cardPrefixString = sqlReader["prefix"].ToString();
                ulong cardNumber;
                ulong cardFacilityCode;
                SprParser.Get().CardConverter.FromController(cardNumberString, cardPrefixString, out cardNumber, out cardFacilityCode);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(eventMsg, cardFacilityCode, cardNumber);

                // this is how currently card ID is encoded in live
                eventMsg.SetParam("param3", string.Format("({0}) {1}", cardPrefixString, cardNumberString));
            }

            // dane1 holds tenths of a volt for codes 215 and 216: "124" becomes 12.4f and is shown
            // as "12.4V". A non-numeric or negative value makes Convert.ToUInt32 throw.
            if (eventCode == 215 || eventCode == 216)
            {
                float battVoltage = (float)Convert.ToUInt32(sqlReader["dane1"].ToString()) / 10.0f;
                eventMsg.SetParam("param0", battVoltage.ToString("0.0") + "V");
            }
            else if (eventCode == 8033)
            {
                // Replaces the raw underscore list in dane1 with readable names, capped at 225
                // characters.
                eventMsg.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
            }
            else if ((eventCode >= 8053 && eventCode <= 8073) || eventCode == 8077)
            {
                // When d1 isn't an integer the event keeps the raw dane1 text, and none of the
                // lookups or reason texts below are applied.
                int groupControllerId;
                if (!int.TryParse(sqlReader["d1"].ToString(), out groupControllerId))
                {
                    return eventMsg;
                }
                Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
                if (koneGroupSettings != null)
                {
                    // For codes 8061, 8062, 8067 and 8068 the d2 id is matched against DOP
                    // terminals by _terminal_id; for 8065 and 8066 it is matched against COP
                    // entries by _elevator_id. A match replaces param0 with that object's name.
                    if (eventCode == 8061 || eventCode == 8062 || eventCode == 8065 || eventCode == 8066
                        || eventCode == 8067 || eventCode == 8068)
                    {
                        string dopCopType = (eventCode == 8065 || eventCode == 8066)
                            ? "MELSANIA_KONE_GROUP_COP" : "MELSANIA_KONE_GROUP_DOP";

                        string paramName = (eventCode == 8065 || eventCode == 8066)
                            ? "_elevator_id" : "_terminal_id";
                        string dopCopId = sqlReader["d2"].ToString();
                        var dopcopController = koneGroupSettings[dopCopType].Find(dc => dc.GetParam(paramName) == dopCopId);
                        if (dopcopController != null)
                        {
                            string dopcopControllerName = dopcopController.GetParam("objname");
                            eventMsg.SetParam("param0", dopcopControllerName);
                        }
                    }

                    // Same number matching as the transport parser, but done as integers here, so
                    // the string form of d1 doesn't matter.
                    var evriDor = koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"]
                        .Find(c1 => getControllerNumber(c1.SourceId) == groupControllerId);

                    if (evriDor != null)
                    {
                        // 8073 shows the controller's address as "ip:port"; 8059 clears param0 so
                        // the reason text appended below follows only the controller name.
                        if (eventCode == 8073)
                        {
                            eventMsg.SetParam("param0", String.Format("{0}:{1}", evriDor.GetParam("_ip"), evriDor.GetParam("_port")));
                        }

                        if (eventCode == 8059)
                        {
                            eventMsg.SetParam("param0", String.Empty);
                        }

                        // Appends the controller name in brackets, after a space unless param0 is
                        // blank: param0 "DOP 3" with controller "G1" gives "DOP 3 [G1]", and a
                        // blank param0 gives just "[G1]".
                        eventMsg.SetParam("param0", (eventMsg.GetParam("param0").Trim() == string.Empty ? "" : eventMsg.GetParam("param0") + " ") +
                                                            string.Format("[{0}]", evriDor.GetParam("objname")));
                    }
                }

                // The reason and trouble texts are added even when the group settings or the
                // controller were not found; then they follow the raw dane1 text.
                if (eventCode == 8059)
                {
                    int reasonCode;

                    // For 8059 the reason code comes from dane1; only codes 2 to 9 add text, and
                    // any other value leaves param0 as it is.
                    if (int.TryParse(sqlReader["dane1"].ToString(), out reasonCode))
                    {
                        string reasonString = string.Empty;
                        switch (reasonCode)
                        {
                            case 2:
                                reasonString = Properties.Resources.EVENT8059_2; break;
                            case 3:
                                reasonString = Properties.Resources.EVENT8059_3; break;
                            case 4:
                                reasonString = Properties.Resources.EVENT8059_4; break;
                            case 5:
                                reasonString = Properties.Resources.EVENT8059_5; break;
                            case 6:
                                reasonString = Properties.Resources.EVENT8059_6; break;
                            case 7:
                                reasonString = Properties.Resources.EVENT8059_7; break;
                            case 8:
                                reasonString = Properties.Resources.EVENT8059_8; break;
                            case 9:
                                reasonString = Properties.Resources.EVENT8059_9; break;
                        }

                        if (reasonString != string.Empty)
                        {
                            eventMsg.SetParam("param0", eventMsg.GetParam("param0") + " " + reasonString);
                        }
                    }
                }
                else if (eventCode == 8054 || eventCode == 8055)
                {
                    string reasonString = string.Empty;
                    int reasonCode;

                    // For 8054 and 8055 the reason code is read from d2, not dane1; only codes 0
                    // to 7 add text.
                    if (int.TryParse(sqlReader["d2"].ToString(), out reasonCode))
                    {
                        switch (reasonCode)
                        {
                            case 0:
                                reasonString = Properties.Resources.EVENT8054_0; break;
                            case 1:
                                reasonString = Properties.Resources.EVENT8054_1; break;
                            case 2:
                                reasonString = Properties.Resources.EVENT8054_2; break;
                            case 3:
                                reasonString = Properties.Resources.EVENT8054_3; break;
                            case 4:
                                reasonString = Properties.Resources.EVENT8054_4; break;
                            case 5:
                                reasonString = Properties.Resources.EVENT8054_5; break;
                            case 6:
                                reasonString = Properties.Resources.EVENT8054_6; break;
                            case 7:
                                reasonString = Properties.Resources.EVENT8054_7; break;
                        }

                        if (reasonString != string.Empty)
                        {
                            eventMsg.SetParam("param0", eventMsg.GetParam("param0") + " " + reasonString);
                        }
                    }
                }

                if (eventCode == 8077)
                {
                    string troubleString = string.Empty;
                    int troubleCode;

                    // Trouble code 8077 reads dane2, and codes 1 to 10 put their text in front of
                    // param0 rather than after it.
                    if (int.TryParse(sqlReader["dane2"].ToString(), out troubleCode))
                    {
                        switch (troubleCode)
                        {
                            case 1:
                                troubleString = Properties.Resources.EVENT8077_1; break;
                            case 2:
                                troubleString = Properties.Resources.EVENT8077_2; break;
                            case 3:
                                troubleString = Properties.Resources.EVENT8077_3; break;
                            case 4:
                                troubleString = Properties.Resources.EVENT8077_4; break;
                            case 5:
                                troubleString = Properties.Resources.EVENT8077_5; break;
                            case 6:
                                troubleString = Properties.Resources.EVENT8077_6; break;
                            case 7:
                                troubleString = Properties.Resources.EVENT8077_7; break;
                            case 8:
                                troubleString = Properties.Resources.EVENT8077_8; break;
                            case 9:
                                troubleString = Properties.Resources.EVENT8077_9; break;
                            case 10:
                                troubleString = Properties.Resources.EVENT8077_10; break;
                        }

                        if (troubleString != string.Empty)
                        {
                            eventMsg.SetParam("param0", troubleString + " " + eventMsg.GetParam("param0"));
                        }
                    }
                }
            }
            else if (eventCode == 8100)
            {
                string forcedOldUpdatePath = @"C:\Program Files (x86)\Obvetix PSIM\Firmware-Cyrovex\1319_update_live-2_1706210032";
                Program.Log.InfoFormat("DEV_LAST_UPDATE_ID={0}, updatePathExist={1}",
                    _dataHolder.Params.Value.GetParamAsInt32("_devLastUpdateId"), Directory.Exists(forcedOldUpdatePath));
                // When _devLastUpdateId equals exactly 900 and the fixed update directory exists,
                // a single UPDATE_FIRMWARE react with a "path<...>" parameter is queued instead of
                // the usual resend sequence.
                if (_dataHolder.Params.Value.GetParamAsInt32("_devLastUpdateId") == 900 &&
                    Directory.Exists(forcedOldUpdatePath))
                {
                    eventMsg.SetParam("param0", "Bypass settings by forcing update to 1319...");
                    Program.Log.Info("Force update to 1319...");
                    string param = string.Format("path<{0}>", forcedOldUpdatePath);
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "UPDATE_FIRMWARE", param));
                }
                else
                {
                    eventMsg.SetParam("param0", sqlReader["dane1"].ToString());
                    Program.Log.Info("Force update configuration and send accounts after DB recovery");
                    // Builds the parameter "__dont_skip_react_if_link_lost<1>", which is attached
                    // to both SEND_CFG reacts and to SEND_ACCOUNTS.
                    string param = string.Format("{0}<1>", "__dont_skip_react_if_link_lost");
                    // Reacts are queued in this order: configuration, a forced state update,
                    // accounts, then configuration again.
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG", param));
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "FORCE_UPDATE_STATES"));
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_ACCOUNTS", param));
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG", param));
                }
            }
            else
            {
                // Every code not handled above keeps dane1 unchanged as param0.
                eventMsg.SetParam("param0", sqlReader["dane1"].ToString());
            }

            return eventMsg;
        }

        /// <summary>
        /// Turns an underscore-separated list of virtual reader tokens into display names joined by
        /// ", ", cut at 225 characters with a "(...)" marker.
        /// </summary>
        private string getVirtualReadersNames(string str)
        {
            // Empty entries are dropped, so "F3__C2_" yields the two tokens F3 and C2.
            var virtualReaders = str.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            // Floors and controllers are sorted by their number, not as text: "F10_C2_F3_7" is
            // ordered F3, F10, C2, 7, and other tokens keep their input order. A token such as
            // "Fx" makes int.Parse throw.
            var vrFloors = virtualReaders.Where(x => x[0] == 'F').Select(x => int.Parse(x.Replace("F", String.Empty))).ToList();
            vrFloors.Sort();
            var sortedVRFloors = vrFloors.Select(x => "F" + x).ToList();

            var vrControllers = virtualReaders.Where(x => x[0] == 'C').Select(x => int.Parse(x.Replace("C", String.Empty))).ToList();
            vrControllers.Sort();
            var sortedCVControllers = vrControllers.Select(x => "C" + x);

            var vrOthers = virtualReaders.Where(x => x[0] != 'C' && x[0] != 'F').ToList();

            sortedVRFloors.AddRange(sortedCVControllers);
            sortedVRFloors.AddRange(vrOthers);

            var sb = new StringBuilder();
            var allVirtualReaders = findAllVirtualReaders();
            int appendStart = 0;
            // Without group settings, floor and controller tokens are shown as they are, for
            // example "F3".
            var koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            foreach (var vrName in sortedVRFloors)
            {
                string letter;

                if (vrName[0] == 'F') // case floor
                {
                    if (koneGroupSettings == null)
                    {
                        letter = vrName;
                    }
                    else
                    {
                        string floorId = vrName.Substring(1);
                        string floorIdString = String.Empty;

                        var floor = koneGroupSettings["MELSANIA_KONE_GROUP_FLOOR"].Find(f1 => f1.GetParam("_floor_id") == floorId);
                        if (floor == null)
                        {
                            letter = vrName;
                        }
                        else
                        {
                            letter = floor.GetParam("objname") + floorIdString;
                        }
                    }
                }
                else if (vrName[0] == 'C') // case controller
                {
                    if (koneGroupSettings == null)
                    {
                        letter = vrName;
                    }
                    else
                    {
                        string ctId = vrName.Substring(1);
                        string ctIdString = String.Empty;
                        // A controller token is matched first against _number and, only if none
                        // matches, against _number_bypass.
                        var ctController = koneGroupSettings["MELSANIA_KONE_GROUP_CT"].Find(ct1 => ct1.GetParam("_number") == ctId);
                        if (ctController == null)
                        {
                            ctController = koneGroupSettings["MELSANIA_KONE_GROUP_CT"].Find(ct1 => ct1.GetParam("_number_bypass") == ctId);
                        }

                        if (ctController == null)
                        {
                            letter = vrName;
                        }
                        else
                        {
                            letter = ctController.GetParam("objname") + ctIdString;
                        }
                    }
                }
                else
                {
                    // Other tokens are looked up as reader numbers among all virtual readers; a
                    // non-numeric token or an unknown number is shown raw.
                    int vrNumber;
                    if (int.TryParse(vrName, out vrNumber))
                    {
                        var vr = allVirtualReaders.FirstOrDefault(_vr => _vr.Number.HasValue && _vr.Number.Value == vrNumber);
                        if (vr == null)
                        {
                            letter = vrName;
                        }
                        else
                        {
                            letter = vr.Parameters.GetParam("name");
                        }
                    }
                    else
                    {
                        letter = vrName;
                    }
                }

                int VRNamesMaxSize = 225;
                // The first name may use all 225 characters; each later one also needs room for
                // the two-character separator. With 200 characters built, a 23-character name fits
                // (200+2+23=225) but a 24-character one does not.
                if ((sb.Length == 0 && letter.Length <= VRNamesMaxSize) || sb.Length + letter.Length + 2 <= VRNamesMaxSize)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }

                    // appendStart marks where the last name begins, after its separator, so that
                    // name alone can be removed when the marker won't fit.
                    appendStart = sb.Length;
                    sb.Append(letter);
                }
                else
                {
                    // If "(...)" would push the text past 225, the last name is dropped first and
                    // its ", " stays; at 222 characters the marker follows that separator. An
                    // oversized first name returns just "(...)".
                    if (sb.Length + 5 > VRNamesMaxSize)
                    {
                        sb.Remove(appendStart, sb.Length - appendStart);
                    }
                    return sb.Append("(...)").ToString();
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reads the czas column and writes it as "dd-MM-yy" into date and "HH:mm:ss" into time; a
        /// value DateTime.Parse can't read throws.
        /// </summary>
        private DateTime setDateAndTime(MySqlDataReader sqlReader, Msg msg)
        {
            DateTime eventDateTime = DateTime.Parse(sqlReader["czas"].ToString());
            msg.SetParam("date", eventDateTime.ToString("dd-MM-yy"));
            msg.SetParam("time", eventDateTime.ToString("HH:mm:ss"));

            // hack to reset hardware if it's event date time is newer than controller date time
            if (eventDateTime > DateTime.Now.AddSeconds(10) && _dataHolder.Params.Value.GetParamAsInt32("_devLastUpdateId") > 900)
            {
                // Only set here, for an event more than 10 seconds ahead of local time when
                // _devLastUpdateId is above 900.
                _fake_hw_reset = true;
            }

            return eventDateTime;
        }

        #region reacts processing

        /// <summary>
        /// Keeps the parent IoxWinda's virtual reader collection in step with INIT, SET_PARAMS,
        /// DELETE and DISABLE_OBJ reacts, and passes door commands to the database.
        /// </summary>
        private void handleVirtualReaderReact(Msg react)
        {
            string parentId = react.GetParam("cyrovex_parent_id");
            IoxWinda parentIoxWinda = this.findChild<IoxWinda>(parentId);
            // Without a parent the method returns before any command result is sent, even for
            // reacts that are not silent.
            if (parentIoxWinda == null)
            {
                Program.Log.ErrorFormat("Failed to handle react. IoxWinda was not found. Msg: {0}", react.ToString());
                return;
            }

            // Stays null for INIT, SET_PARAMS, DELETE, DISABLE_OBJ and unlisted actions; only door
            // commands set true or false.
            bool? reactResult = null;
            switch (react.Action)
            {
                case "INIT":
                {
                    parentIoxWinda.VirtualReaders.Add(react.SourceId, new VirtualReader(react, _eventSender, parentIoxWinda.LinkState));
                    break;
                }
                case "SET_PARAMS":
                {
                    if (parentIoxWinda.VirtualReaders.ContainsKey(react.SourceId))
                    {
                        // SET_PARAMS for a reader that was never initialized is ignored instead of
                        // creating one.
                        parentIoxWinda.VirtualReaders[react.SourceId].Parameters = react;
                    }

                    break;
                }
                case "DELETE":
                case "DISABLE_OBJ":
                {
                    if (parentIoxWinda.VirtualReaders.ContainsKey(react.SourceId))
                    {
                        parentIoxWinda.VirtualReaders.Remove(react.SourceId);
                    }

                    break;
                }
                case "OPEN_FOR_TIME":
                case "OPEN":
                case "CLOSE":
                case "LOCK":
                case "UNLOCK":
                    {
                        reactResult = sendVirtualReaderCommand(react);
                        break;
                    }
            }
            if (!IsSilentReact(react))
            {
                _dataHolder.SendCommandResult(react, reactResult);
            }
        }

        /// <summary>
        /// Queues a door command for one virtual reader by writing its code and the user id into
        /// the reader's kdVirtualReaders row. It returns false when the reader is unknown,
        /// unnumbered or the write throws.
        /// </summary>
        private bool? sendVirtualReaderCommand(Msg msg)
        {
            VirtualReader vr = findVirtualReader(msg.SourceId);
            if (vr == null)
            {
                return false;
            }

            if (!vr.Number.HasValue)
            {//device was not yet initialized or failed to initialize
                return false;
            }

            try
            {
                using (MySqlCommand cmd = _dbConnection.CreateCommand())
                {
                    // The row is chosen by the reader's controller number, and the command code is
                    // looked up from the react action in READER_REACT_TO_CODE.
                    cmd.CommandText = string.Format("UPDATE {0} SET {1} = {2}, {3} = {4} WHERE {5} = {6}",
                        "kdVirtualReaders", "commandRdr", READER_REACT_TO_CODE[msg.Action],
                        "commandRdrId", msg.GetParamAsInt32("user_id"), "numVirtualRdr", vr.Number.Value);
                    DbUtils.ExecuteNonQueryAndLog(cmd);
                }
                // Only after the reader row is written is the kdReaders field of kdUpdateConf set
                // to 3; that call's result becomes the react result.
                return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
            }
            catch (Exception e)
            {
                // Only the exception message is logged, and the caller sees false.
                Program.Log.ErrorFormat("Failed to execute command. Exception: {0}", e.Message);
                return false;
            }
        }

        private void handleIoxWindaReact(Msg msg)
        {
            // Base child handling runs first; when it reports false nothing else happens for this
            // react.
            if (!handleBaseChildReact<IoxWinda>(msg))
            {
                return;
            }

            if (msg.Action != "SET_PARAMS")
            {
                return;
            }
        }    

        #endregion


        #region MelsaNiaControllerSpecific

        /// <summary>
        /// Drains the queued user, timezone, level and holiday commands one at a time while the
        /// link is up. It stops early on shutdown, on an unknown command type, or as soon as reacts
        /// are waiting.
        /// </summary>
        void IVersionSpecific.ExecuteSprCommands()
        {
            // The second argument is true only when more than four commands are queued; state and
            // extra info are passed through unchanged.
            _dataHolder.UpdateState(_dataHolder.State, _dataHolder.SprCommands.Count > 4, _dataHolder.AddInfo);

            BaseSprCommand sprCommand;
            while (_dataHolder.SprCommands.TryDequeue(out sprCommand))
            {
                // While the link is not LINK_SET each command is still dequeued, logged and
                // dropped, so the whole queue empties; CMD_FAIL goes out only if
                // SendCmdFailForUserUpdate is on.
                if (_dataHolder.State != LinkState.LINK_SET)
                {
                    Program.Log.ErrorFormat("Failed to execute spr command. {0}", buildParam0ForSprCommand(sprCommand));
                    if (GlobalOptions.SendCmdFailForUserUpdate)
                    {
                        sendCommandFailForSprCommand(sprCommand);
                    }
                    continue;
                }

                // The command just dequeued is lost on shutdown, which is why the logged count
                // adds one.
                if (_dataHolder.StopThread)
                {
                    Program.Log.WarnFormat("ExecuteSprcommands aborted. {0} commands left in queue", _dataHolder.SprCommands.Count + 1);
                    return;
                }

                try
                {
                    delayDissconnection(20, true);
                    if (sprCommand is UserSprCommand)
                    {
                        var command = sprCommand as UserSprCommand;
                        onUserDynamic(command.OldUser, command.NewUser, false, _dataHolder.Params.Value.GetParamAsBool("_generate_update_person_event"));
                    }
                    else if (sprCommand is TimezoneSprCommand)
                    {
                        var command = sprCommand as TimezoneSprCommand;
                        onTimeZoneDynamic(command.OldTimezone, command.NewTimezone);
                    }
                    else if (sprCommand is LevelSprCommand)
                    {
                        var command = sprCommand as LevelSprCommand;
                        onLevelDynamic(command.OldLevel, command.NewLevel);
                    }
                    else if (sprCommand is HolidaySprCommand)
                    {
                        var command = sprCommand as HolidaySprCommand;
                        onHolidaysDynamic(command.Holidays);
                    }
                    else
                    {
                        Program.Log.WarnFormat("Unknown SprCommand: {0}", sprCommand.ToString());
                        // An unrecognised command ends the loop, leaving the rest queued for a
                        // later call.
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Program.Log.ErrorFormat("Failed to execute spr command. {0} Exception: {1}", buildParam0ForSprCommand(sprCommand), ex.Message);
                    // Unlike the link-down case, a thrown command always sends CMD_FAIL, whatever
                    // the global option says.
                    sendCommandFailForSprCommand(sprCommand);
                }

                // check if new reacts arrived
                if (_dataHolder.Reacts.Count > 0)
                {
                    // One command is done per pass while reacts are pending; the rest stay queued
                    // for the next call.
                    return;
                }
            }
        }

        /// <summary>
        /// Runs every distributed command the server holds for this controller's SourceId. Only arm
        /// and disarm zone commands are acted on, and other types are skipped without a log entry.
        /// </summary>
        void IVersionSpecific.ExecuteDistibutedCommands()
        {
            var commands = Server.Intstance.GetCommands(_dataHolder.Params.Value.SourceId);

            foreach (BaseDistributedCommand command in commands)
            {
                try
                {
                    if (command is ArmDisarmZoneDistributedCommand)
                    {
                        var dCommand = command as ArmDisarmZoneDistributedCommand;
                        handleDistributedArmDisarmCommand(dCommand);
                    }
                }
                catch (Exception ex)
                {
                    // A failing command logs its full exception and sends a failure event, and the
                    // loop goes on with the next command.
                    Program.Log.ErrorFormat("Failed to execute distributed command. {0} Exception: {1}", command.GetNiceDescription(), ex.ToString());
                    sendCommandFailForDistributedCommand(command);
                }
            }
        }

        /// <summary>
        /// Raises a CMD_FAIL event from this controller whose param0 describes the failed command.
        /// </summary>
        private void sendCommandFailForSprCommand(BaseSprCommand sprCommand)
        {
            var failMsg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CMD_FAIL");

            string param0 = buildParam0ForSprCommand(sprCommand);
            failMsg.SetParam("param0", param0);
            _dataHolder.SendEvent(failMsg);
        }

        private string buildParam0ForSprCommand(BaseSprCommand sprCommand)
        {
            if (sprCommand is UserSprCommand)
            {
                var command = sprCommand as UserSprCommand;
                // Prefers the new user and falls back to the old one; the same rule holds for
                // timezones below.
                return (command.NewUser ?? command.OldUser).ToNiceString();
            }

            if (sprCommand is TimezoneSprCommand)
            {
                var command = sprCommand as TimezoneSprCommand;
                return (command.NewTimezone ?? command.OldTimezone).ToNiceString();
            }

            // Level and holiday commands get an empty description.
            return string.Empty;
        }

        /// <summary>
        /// Queues an arm or disarm request for a zone as a row in the kolejka table, with the
        /// zone's _number in dane1 and the user id in dane2.
        /// </summary>
        private void handleDistributedArmDisarmCommand(ArmDisarmZoneDistributedCommand command)
        {
            const String OCPP_COMMAND = "5019";
            // Only actions 5000, 5001 and 5019 are accepted; any other action is logged as a
            // warning and nothing is written.
            if (command.Action != "5000" && command.Action != "5001" && command.Action != OCPP_COMMAND)
            {
                Program.Log.WarnFormat("Unknown action for ArmDisarmZoneDistributedCommand. Action: {0}", command.Action);
                return;
            }

            // 5019 is stored as 5001, so it reaches the controller as the same order as a plain
            // 5001.
            String action = command.Action == OCPP_COMMAND ? "5001" : command.Action;

            string koneZoneId = command.ZoneSettings.GetParam("_number");
            using (MySqlCommand cmd = _dbConnection.CreateCommand())
            {
                // The action is written into the statement text and can only be one of the two
                // values left after the check above, while zone and user go in as parameters.
                cmd.CommandText = string.Format("INSERT INTO kolejka(rozkaz, dane1, dane2) VALUES({0}, @dane1, @dane2)",
                    action);
                cmd.Parameters.AddWithValue("@dane1", koneZoneId);
                cmd.Parameters.AddWithValue("@dane2", command.User.Id);
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
        }
        #endregion
    }
}
