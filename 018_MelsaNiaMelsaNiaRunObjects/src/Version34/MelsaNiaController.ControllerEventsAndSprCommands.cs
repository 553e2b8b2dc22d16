/*
 * Turns rows from the controller's MySQL event table into Msg events, and carries commands from
 * the server to the controller. Each parse method reads the current MySqlDataReader row: the event
 * code kod_zdarzenia, the id columns d1/d2, the detail strings dane1/dane2, the card columns
 * numer/prefix and the timestamp czas. It matches ids against the KONE group settings fetched from
 * Storage by the "_kone_group" parameter to build a readable "param0" text. The react handlers
 * keep the virtual readers of an IoxWinda child in step with incoming messages and write reader
 * commands into the kdVirtualReaders table. ExecuteSprCommands drains the shared SprCommands queue
 * and reports a failure back for each command that cannot run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Parse methods for handle state from controller

        /// <summary>
        /// Builds one event for a special-input row, sourced from this controller, with the event
        /// code as its action text. When adres_czytnika parses to an address that
        /// _specialInputNumber2Name knows, the action becomes "&lt;name&gt;_&lt;code&gt;". For
        /// example, a name "X" and code 12 give "X_12". Otherwise the action stays the bare code,
        /// and an address that is not a number is skipped without error.
        /// </summary>
        private Msg parseSpecialInputsEvents(MySqlDataReader sqlReader)
        {
            var id = int.Parse(sqlReader["id"].ToString());
            var code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            var entry = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, code.ToString());
            int address;
            if (int.TryParse(sqlReader["adres_czytnika"].ToString(), out address) && _specialInputNumber2Name.ContainsKey(address))
            {
                entry.Action = string.Format("{0}_{1}", _specialInputNumber2Name[address], code);
            }
            setDateAndTime(sqlReader, entry);
            return entry;
        }

        /// <summary>
        /// Converts a DOP or COP close event into a list holding zero or one Msg. Every lookup that
        /// fails returns the empty list instead of throwing, so callers only need to iterate the
        /// result.
        /// </summary>
        private List<Msg> parseCloseDopCopEvent(MySqlDataReader sqlReader)
        {
            var entries = new List<Msg>();
            // Without KONE group settings none of the names can be resolved, so the row yields no
            // event.
            var koneGroup = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (koneGroup == null)
            {
                return entries;
            }
            var code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            var controllerNumber = sqlReader["d1"].ToString();
            // d1 holds the group controller number as text, so it is compared with the number
            // taken from each controller's SourceId after converting that number to a string.
            var controller = koneGroup["MELSANIA_KONE_GROUP_CONTROLLER"].Find(kc => getControllerNumber(kc.SourceId).ToString() == controllerNumber);
            if (controller == null)
            {
                return entries;
            }
            var controllerName = string.Format("[{0}]", controller.GetParam("objname"));
            var details = sqlReader["dane2"].ToString();
            // dane2 must split on '_' into exactly five fields. parts[0] is the floor id, parts[1]
            // the terminal or elevator id, and parts[3] the close kind.
            var parts = details.Split('_');
            if (parts.Length != 5)
            {
                return entries;
            }
            string sourceType;
            string sourceId;
            Msg category;
            // Code 8074 looks the id up among DOP objects by "_terminal_id". Code 8075 looks it up
            // among COP objects by "_elevator_id". Any other code yields no event.
            if (code == 8074)
            {
                sourceType = "MELSANIA_KONE_GROUP_DOP";
                category = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.GetParam("_terminal_id") == parts[1]);
                if (category == null)
                {
                    return entries;
                }
                sourceId = category.SourceId;
            }
            else if (code == 8075)
            {
                sourceType = "MELSANIA_KONE_GROUP_COP";
                category = koneGroup["MELSANIA_KONE_GROUP_COP"].Find(c => c.GetParam("_elevator_id") == parts[1]);
                if (category == null)
                {
                    return entries;
                }
                sourceId = category.SourceId;
            }
            else
            {
                return entries;
            }
            string eventType;
            string param0 = null;
            // parts[3] "0", "1" and "2" select the three close event types. Any other value drops
            // the row.
            switch (parts[3])
            {
                case "0":
                    eventType = "ACCESS_CLOSE";
                    break;
                case "1":
                    eventType = "ACCESS_CLOSE_TIMEOUT";
                    // A timeout carries only the bracketed controller name, and setting param0
                    // here skips the floor lookup below.
                    param0 = controllerName;
                    break;
                case "2":
                    eventType = "ACCESS_CLOSE_DENIED";
                    break;
                default:
                    return entries;
            }
            if (param0 == null)
            {
                // When the floor is found, param0 reads as the floor's objname followed by "
                // [controller]". Otherwise the raw floor id is used, e.g. "5 [Ctrl A]".
                var foundFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == parts[0]);
                if (foundFloor == null)
                {
                    param0 = string.Format("{0} {1}", parts[0], controllerName);
                }
                else
                {
                    var parametr2 = string.Empty;
                    param0 = string.Format("{0}{1} {2}", foundFloor.GetParam("objname"), parametr2, controllerName);
                }
            }
            var cardNumber = sqlReader["numer"].ToString();
            var cardPrefix = sqlReader["prefix"].ToString();
            var entry = new Msg(sourceType, sourceId, eventType);
            setDateAndTime(sqlReader, entry);
            entry.SetParam("param0", param0);
            // Card data is converted only when both the number and the prefix are non-empty, so
            // rows without a card still produce an event.
            if (cardNumber != string.Empty && cardPrefix != string.Empty)
            {
                SprParser.Get().CardConverter.FromControllerToEvent(cardNumber, cardPrefix, entry);
            }
            entries.Add(entry);
            return entries;
        }

        /// <summary>
        /// Converts a destination-call transport row into zero or one RCGIF event. The event is
        /// attributed to the DOP terminal named in dane1, not to this controller. d1 selects the
        /// group controller whose objname is shown in the text.
        /// </summary>
        private List<Msg> parseTransportRcgifEvent(MySqlDataReader sqlReader)
        {
            var entries = new List<Msg>();
            var evriDorId = sqlReader["d1"].ToString();
            var koneGroup = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (koneGroup == null)
            {
                return entries;
            }
            var controller = koneGroup["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId).ToString() == evriDorId);
            if (controller == null)
            {
                return entries;
            }
            var controllerName = controller.GetParam("objname");
            var details = sqlReader["dane1"].ToString();
            var parts = details.Split('_');
            // dane1 is '_'-separated. parts[0] is the DOP terminal id and parts[2] the numeric
            // result. On success, parts[3] is the group number, parts[8] the destination floor id
            // and parts[9] the deck.
            var dopTermId = parts[0];
            var dop = koneGroup["MELSANIA_KONE_GROUP_DOP"].Find(d => d.GetParam("_terminal_id") == dopTermId);
            if (dop == null)
            {
                return entries;
            }
            int result;
            // A non-numeric result field drops the row, because the event type depends on it.
            if (!int.TryParse(parts[2], out result))
            {
                return entries;
            }
            string eventType;
            string param0;
            if (result == 0) // OK
            {
                eventType = "RCGIF_OK";
                var groupNumber = parts[3];
                var destFloorId = parts[8];
                // An unknown destination floor leaves the floor name empty, but the event is still
                // reported.
                var destFloor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == destFloorId);
                var floorName = string.Empty;
                if (destFloor != null)
                {
                    floorName = destFloor.GetParam("objname");
                }
                var deck = parts[9];
                string deckText;
                const string deckFormat = " {0}";
                // Deck "0", "1" and "255" map to localized side texts with a leading space. Any
                // other value adds nothing.
                switch (deck)
                {
                    case "0":
                        deckText = string.Format(deckFormat, Properties.Resources.RCGIF_FrontSide);
                        break;
                    case "1":
                        deckText = string.Format(deckFormat, Properties.Resources.RCGIF_RearSide);
                        break;
                    case "255":
                        deckText = string.Format(deckFormat, Properties.Resources.RCGIF_Undefined);
                        break;
                    default:
                        deckText = string.Empty;
                        break;
                }
                var floorDirection = string.Empty;
                // Placeholders 2–4 come first. For example, floor "Lobby", deck "1" and group "2"
                // on controller "Ctrl" give "Lobby <rear side text>, Elevator: 2 [Ctrl]".
                param0 = string.Format(
                    "{2}{3}{4}, Elevator: {0} [{1}]",
                    groupNumber,
                    controllerName,
                    floorName,
                    floorDirection,
                    deckText);
            }
            else // ERROR
            {
                eventType = "RCGIF_ERROR";
                // Known result codes map to their own resource texts. Code 9 returns the empty
                // list, so no event is raised.
                switch (result)
                {
                    case 1:
                        param0 = Properties.Resources.RCGIF_ERROR1;
                        break;
                    case 2:
                        param0 = Properties.Resources.RCGIF_ERROR2;
                        break;
                    case 3:
                        param0 = Properties.Resources.RCGIF_ERROR3;
                        break;
                    case 4:
                        param0 = Properties.Resources.RCGIF_ERROR4;
                        break;
                    case 5:
                        param0 = Properties.Resources.RCGIF_ERROR5;
                        break;
                    case 6:
                        param0 = Properties.Resources.RCGIF_ERROR6;
                        break;
                    case 7:
                        param0 = Properties.Resources.RCGIF_ERROR7;
                        break;
                    case 8:
                        param0 = Properties.Resources.RCGIF_ERROR8;
                        break;
                    case 9: //reserved, no event
                        return entries;
                    case 50:
                        param0 = Properties.Resources.RCGIF_ERROR50;
                        break;
                    case 51:
                        param0 = Properties.Resources.RCGIF_ERROR51;
                        break;
                    case 52:
                        param0 = Properties.Resources.RCGIF_ERROR52;
                        break;
                    case 53:
                        param0 = Properties.Resources.RCGIF_ERROR53;
                        break;
                    case 54:
                        param0 = Properties.Resources.RCGIF_ERROR54;
                        break;
                    case 55:
                        param0 = Properties.Resources.RCGIF_ERROR55;
                        break;
                    case 56:
                        param0 = Properties.Resources.RCGIF_ERROR56;
                        break;
                    case 57:
                        param0 = Properties.Resources.RCGIF_ERROR57;
                        break;
                    case 58:
                        param0 = Properties.Resources.RCGIF_ERROR58;
                        break;
                    default:
                        // Unlisted result codes use the generic RCGIF_ERROR format with the
                        // numeric code inserted, so no result value is silently lost.
                        param0 = string.Format(Properties.Resources.RCGIF_ERROR, result);
                        break;
                }
            }
            var cardNumber = sqlReader["numer"].ToString();
            var cardPrefix = sqlReader["prefix"].ToString();
            // The Msg takes the DOP's own source type and id, so the event appears on the DOP
            // object.
            var entry = new Msg(dop.SourceType, dop.SourceId, eventType);
            setDateAndTime(sqlReader, entry);
            entry.SetParam("param0", param0);
            if (cardNumber != string.Empty && cardPrefix != string.Empty)
            {
                SprParser.Get().CardConverter.FromControllerToEvent(cardNumber, cardPrefix, entry);
            }
            entries.Add(entry);
            return entries;
        }

        /// <summary>
        /// Builds one event for a generic controller row, sourced from this controller, with the
        /// event code as its action. Most codes end with dane1 as "param0". The switch rewrites or
        /// extends "param0" for battery, virtual reader, KONE group and database-recovery codes.
        /// With addCardInfo, card data is always converted, even when the card columns are empty.
        /// </summary>
        private Msg parseControllerEvent(MySqlDataReader sqlReader, bool addCardInfo = false)
        {
            var id = int.Parse(sqlReader["id"].ToString());
            var code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            var event2report = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, code.ToString());
            // param0 is preset from dane1 so the group cases below can prepend or append text to
            // it.
            event2report.SetParam("param0", sqlReader["dane1"].ToString());
            setDateAndTime(sqlReader, event2report);
            if (addCardInfo)
            {
                var cardNumber = sqlReader["numer"].ToString();
                var cardPrefix = sqlReader["prefix"].ToString();
                SprParser.Get().CardConverter.FromControllerToEvent(cardNumber, cardPrefix, event2report);
                // param3 shows the raw card as "(prefix) number", for example "(12) 3456".
                event2report.SetParam("param3", string.Format("({0}) {1}", cardPrefix, cardNumber));
            }

            switch (code)
            {
                case 215:
                case 216: // Battery status
                    {
                        // dane1 holds tenths of a volt. A value of 124 becomes 12.4 and is shown
                        // as "12.4V". Convert.ToUInt32 throws on text that is not numeric.
                        var value = Convert.ToUInt32(sqlReader["dane1"].ToString());

                        float batteryPower = (float)value / 10.0f;

                        event2report.SetParam("param0", batteryPower.ToString("0.0") + "V");
                        break;
                    }
                case 8033:
                    {
                        // dane1 lists virtual reader tokens joined by '_', which
                        // getVirtualReadersNames turns into display names.
                        event2report.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
                        break;
                    }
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
                        int groupControllerId;
                        // When d1 is not a number, the case ends with param0 still equal to dane1
                        // and no name resolution.
                        if (!int.TryParse(sqlReader["d1"].ToString(), out groupControllerId))
                        {
                            break;
                        }
                        var koneGroup = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
                        if (koneGroup != null)
                        {
                            // For these six codes d2 identifies a DOP or COP. 8065 and 8066 search
                            // COPs by "_elevator_id"; the others search DOPs by "_terminal_id".
                            // The matching objname replaces param0.
                            if (code == 8061 || code == 8062 || code == 8065 || code == 8066 || code == 8067 || code == 8068)
                            {
                                var dopCopType = (code == 8065 || code == 8066) ? "MELSANIA_KONE_GROUP_COP" : "MELSANIA_KONE_GROUP_DOP";
                                var paramName = (code == 8065 || code == 8066) ? "_elevator_id" : "_terminal_id";
                                var dopCopId = sqlReader["d2"].ToString();
                                var dopCopObj = koneGroup[dopCopType].Find(dc => dc.GetParam(paramName) == dopCopId);
                                if (dopCopObj != null)
                                {
                                    event2report.SetParam("param0", dopCopObj.GetParam("objname"));
                                }
                            }
                            // Matching compares numbers here, unlike the string comparison used in
                            // the parse methods above.
                            var controllerMsg = koneGroup["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId) == groupControllerId);
                            if (controllerMsg != null)
                            {
                                if (code == 8073)
                                {
                                    // For 8073, param0 becomes the controller's "_ip:_port" before
                                    // the controller name is appended.
                                    event2report.SetParam("param0", string.Format("{0}:{1}", controllerMsg.GetParam("_ip"), controllerMsg.GetParam("_port")));
                                }
                                if (code == 8059) // Ogólna awaria KABINY
                                {
                                    event2report.SetParam("param0", string.Empty);
                                }

                                // Appends the bracketed controller name, adding a space only when
                                // param0 has visible text. For example, "DOP 1" becomes "DOP 1
                                // [Ctrl A]", while an empty or blank param0 becomes just "[Ctrl
                                // A]".
                                event2report.SetParam("param0", (event2report.GetParam("param0").Trim() == string.Empty ? "" : event2report.GetParam("param0") + " ") + string.Format("[{0}]", controllerMsg.GetParam("objname")));
                            }
                        }
                        if (code == 8059) // Ogólna awaria KABINY
                        {
                            int reasonCode;
                            // dane1 carries a reason code. Codes 2–9 append their localized reason
                            // after the text, and any other value leaves param0 unchanged.
                            if (int.TryParse(sqlReader["dane1"].ToString(), out reasonCode))
                            {
                                var reason = string.Empty;
                                switch (reasonCode)
                                {
                                    case 2:
                                        reason = Properties.Resources.EVENT8059_2;
                                        break;
                                    case 3:
                                        reason = Properties.Resources.EVENT8059_3;
                                        break;
                                    case 4:
                                        reason = Properties.Resources.EVENT8059_4;
                                        break;
                                    case 5:
                                        reason = Properties.Resources.EVENT8059_5;
                                        break;
                                    case 6:
                                        reason = Properties.Resources.EVENT8059_6;
                                        break;
                                    case 7:
                                        reason = Properties.Resources.EVENT8059_7;
                                        break;
                                    case 8:
                                        reason = Properties.Resources.EVENT8059_8;
                                        break;
                                    case 9:
                                        reason = Properties.Resources.EVENT8059_9;
                                        break;
                                }
                                if (reason != string.Empty)
                                {
                                    event2report.SetParam("param0", event2report.GetParam("param0") + " " + reason);
                                }
                            }
                        }
                        else if (code == 8054 || code == 8055) // Status urządzenia DOP/COP
                        {
                            // Status urządzenia DOP/COP 
                            var controllerState = string.Empty;
                            int dopCopState;
                            // For 8054 and 8055, d2 holds the device state. States 0–7 append a
                            // localized state text, and anything else adds nothing.
                            if (int.TryParse(sqlReader["d2"].ToString(), out dopCopState))
                            {
                                switch (dopCopState)
                                {
                                    case 0:
                                        // Bootloader active 
                                        controllerState = Properties.Resources.EVENT8054_0;
                                        break;
                                    case 1:
                                        // Initialization
                                        controllerState = Properties.Resources.EVENT8054_1;
                                        break;
                                    case 2:
                                        // Normal Operation 
                                        controllerState = Properties.Resources.EVENT8054_2;
                                        break;
                                    case 3:
                                        // Emergency operation 
                                        controllerState = Properties.Resources.EVENT8054_3;
                                        break;
                                    case 4:
                                        // Fire fighter 1 
                                        controllerState = Properties.Resources.EVENT8054_4;
                                        break;
                                    case 5:
                                        // Fire fighter 2 
                                        controllerState = Properties.Resources.EVENT8054_5;
                                        break;
                                    case 6:
                                        // Stretcher 
                                        controllerState = Properties.Resources.EVENT8054_6;
                                        break;
                                    case 7:
                                        // lockdown
                                        controllerState = Properties.Resources.EVENT8054_7;
                                        break;
                                }

                                if (controllerState != string.Empty)
                                {
                                    event2report.SetParam("param0", event2report.GetParam("param0") + " " + controllerState);
                                }
                            }
                        }

                        if (code == 8077)
                        {
                            var soundSetupErrorReport = string.Empty;
                            int errorCode;
                            // For 8077, dane2 holds a sound error code 1–10. Its text is placed
                            // before the existing param0 rather than after it.
                            if (int.TryParse(sqlReader["dane2"].ToString(), out errorCode))
                            {
                                switch (errorCode)
                                {
                                    case 1:
                                        // Sound not playing because settings has not been updated (suggest to perform a full MCL configuration)
                                        soundSetupErrorReport = Properties.Resources.EVENT8077_1;
                                        break;
                                    case 2:
                                        // Sound not playing because the sound file is corrupted (this is an unexpected error)
                                        soundSetupErrorReport = Properties.Resources.EVENT8077_2;
                                        break;
                                    case 3:
                                        // Sound not playing because the file losted format (this is an unexpected error)
                                        soundSetupErrorReport = Properties.Resources.EVENT8077_3;
                                        break;
                                    case 4:
                                        // Sound not playing because the hardware configuration indicates that no sound device is attached
                                        soundSetupErrorReport = Properties.Resources.EVENT8077_4;
                                        break;
                                    case 5:
                                        // Sound device error. The device detaches
                                        soundSetupErrorReport = Properties.Resources.EVENT8077_5;
                                        break;
                                    case 6:
                                        // Sound file update error 
                                        soundSetupErrorReport = Properties.Resources.EVENT8077_6;
                                        break;
                                    case 7:
                                        // The selected sound level is not available (settings updated with software previous than version 2.113)
                                        soundSetupErrorReport = Properties.Resources.EVENT8077_7;
                                        break;
                                    case 8:
                                        // The configured sound file is not in the system
                                        soundSetupErrorReport = Properties.Resources.EVENT8077_8;
                                        break;
                                    case 9:
                                        // configured language not available on the controller
                                        soundSetupErrorReport = Properties.Resources.EVENT8077_9;
                                        break;
                                    case 10:
                                        // CPU NOT READY (the controller is still initializing)	
                                        soundSetupErrorReport = Properties.Resources.EVENT8077_10;
                                        break;
                                }
                            }
                            if (soundSetupErrorReport != string.Empty)
                            {
                                event2report.SetParam("param0", soundSetupErrorReport + " " + event2report.GetParam("param0"));
                            }
                        }
                        break;
                    }
                case 8511:
                    {
                        event2report.SetParam("param0", sqlReader["dane1"].ToString());

                        // Force update configuration and send accounts after DB recovery
                        Program.Log.Info("Force update configuration and send accounts after DB recovery");
                        // A recovery event queues three reacts on this controller in order:
                        // configuration, accounts, then configuration again.
                        _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG"));
                        _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_ACCOUNTS"));
                        _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG"));
                        break;
                    }
                default:
                    event2report.SetParam("param0", sqlReader["dane1"].ToString());    // 8027,8028,8039,8040,8074,8075,8076, ... etc
                    break;
            }
            return event2report;
        }

        #endregion

        /// <summary>
        /// Turns a '_'-separated token list into a comma-separated list of display names that fits
        /// in 225 characters. "F&lt;n&gt;" tokens are floors, "C&lt;n&gt;" tokens are CT objects,
        /// plain numbers are virtual readers, and anything unresolved stays as written. Floors come
        /// first, sorted numerically, then CTs sorted numerically, then all other tokens in their
        /// original order.
        /// </summary>
        private string getVirtualReadersNames(string str)
        {
            var virtualReadersNames = str.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            // The numeric part is parsed with int.Parse, which throws on a token such as "Fx". For
            // example, "F10_C3_F2_7" orders as F2, F10, C3, 7.
            var floors = virtualReadersNames.Where(x => x[0] == 'F').Select(x => int.Parse(x.Replace("F", string.Empty))).ToList();
            floors.Sort();
            var sortedFloors = floors.Select(x => "F" + x).ToList();
            var cts = virtualReadersNames.Where(x => x[0] == 'C').Select(x => int.Parse(x.Replace("C", string.Empty))).ToList();
            cts.Sort();
            var sortedCts = cts.Select(x => "C" + x);
            var others = virtualReadersNames.Where(x => x[0] != 'C' && x[0] != 'F').ToList();

            // sortedFloors is reused as the combined output order once the CT and other tokens are
            // appended.
            sortedFloors.AddRange(sortedCts);
            sortedFloors.AddRange(others);
            var resultStr = new System.Text.StringBuilder();
            var virtualReaders = findAllVirtualReaders();
            var point = 0;
            var koneGroup = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            foreach (var vrName in sortedFloors)
            {
                int vrNumber;
                string newValue;
                if (vrName[0] == 'F')
                {
                    if (koneGroup == null)
                    {
                        newValue = vrName;
                    }
                    else
                    {
                        var floorId = vrName.Substring(1);
                        var floorNumber = string.Empty;
                        // Floor tokens match a floor's "_floor_id" and show its objname. Without
                        // KONE settings or a match, the raw token such as "F2" is kept.
                        var floorInfo = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f => f.GetParam("_floor_id") == floorId);
                        if (floorInfo == null)
                        {
                            newValue = vrName;
                        }
                        else
                        {
                            newValue = floorInfo.GetParam("objname") + floorNumber;
                        }
                    }
                }
                else if (vrName[0] == 'C')
                {
                    if (koneGroup == null)
                    {
                        newValue = vrName;
                    }
                    else
                    {
                        var ctId = vrName.Substring(1);
                        var ctNumber = string.Empty;
                        // A CT token is matched first on "_number" and only then on
                        // "_number_bypass", so a "_number" match takes precedence.
                        var ctInfo = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct => ct.GetParam("_number") == ctId);
                        if (ctInfo == null)
                        {
                            ctInfo = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct => ct.GetParam("_number_bypass") == ctId);
                        }
                        if (ctInfo == null)
                        {
                            newValue = vrName;
                        }
                        else
                        {
                            newValue = ctInfo.GetParam("objname") + ctNumber;
                        }
                    }
                }
                else if (int.TryParse(vrName, out vrNumber))
                {
                    // Numeric tokens are matched against virtual readers that have a number, and
                    // show their "name" parameter.
                    var vr = virtualReaders.FirstOrDefault(_vr => _vr.Number.HasValue && _vr.Number.Value == vrNumber);
                    if (vr == null)
                    {
                        newValue = vrName;
                    }
                    else
                    {
                        newValue = vr.Parameters.GetParam("name");
                    }
                }
                else
                {
                    newValue = vrName;
                }

                // The 225-character limit caps the joined text, and every name after the first
                // also costs two characters for ", ".
                const int maxLength = 255 - 30;

                // The first name needs only to fit by itself. Each later name also needs room for
                // its separator: at length 200, a 23-character name fits (200+23+2=225), but a
                // 24-character name does not.
                if ((resultStr.Length == 0 && newValue.Length <= maxLength) ||
                    (resultStr.Length + newValue.Length + 2 <= maxLength))
                {
                    if (resultStr.Length > 0)
                    {
                        resultStr.Append(", ");
                    }
                    // point remembers where the last accepted name starts, so that name can be cut
                    // off if the overflow marker needs its space.
                    point = resultStr.Length;
                    resultStr.Append(newValue);
                }
                else
                {
                    // When a name does not fit, "(...)" is appended and the loop ends. At length
                    // 220 the marker fits exactly (225). At length 223 the last accepted name is
                    // removed from point onward before the marker is added. A first name over 225
                    // characters yields just "(...)".
                    if (resultStr.Length + 5 > maxLength)
                    {
                        resultStr.Remove(point, resultStr.Length - point);
                    }

                    return resultStr.Append("(...)").ToString();
                }
            }

            return resultStr.ToString();
        }

        /// <summary>
        /// Copies the czas column into the message as "date" (dd-MM-yy) and "time" (HH:mm:ss)
        /// parameters and also returns the parsed value. DateTime.Parse throws if czas cannot be
        /// read as a date.
        /// </summary>
        private DateTime setDateAndTime(MySqlDataReader sqlReader, Msg msg)
        {
            var sqlDateTime = DateTime.Parse(sqlReader["czas"].ToString());
            msg.SetParam("date", sqlDateTime.ToString("dd-MM-yy"));
            msg.SetParam("time", sqlDateTime.ToString("HH:mm:ss"));
            return sqlDateTime;
        }

        #region Дополнительные функции

        #region Рассылка

        /// <summary>
        /// Applies a react aimed at a virtual reader of the IoxWinda child named by
        /// "cyrovex_parent_id". Lifecycle actions add, update or remove the reader's entry, and
        /// door actions are written to the database. A command result is then sent for every
        /// action, unless the parent child cannot be found.
        /// </summary>
        private void handleVirtualReaderReact(Msg msg)
        {
            var parentId = msg.GetParam("cyrovex_parent_id");
            var request = findChild<IoxWinda>(parentId);
            if (request == null)
            {
                Program.Log.ErrorFormat("Failed to handle react. IoxWinda was not found. Msg: {0}", msg.ToString());
                return;
            }
            // Lifecycle actions and unlisted actions leave result null, so only door actions
            // report true or false.
            bool? result = null;
            switch (msg.Action)
            {
                case "INIT":
                    // The new reader is created from the react message, the event sender and the
                    // parent's current link state.
                    request.VirtualReaders.Add(msg.SourceId, new VirtualReader(msg, _eventSender, request.LinkState));
                    break;
                case "SET_PARAMS":
                    // SET_PARAMS for a reader that was never initialised is ignored, and no entry
                    // is created.
                    if (!request.VirtualReaders.ContainsKey(msg.SourceId))
                    {
                        break;
                    }
                    request.VirtualReaders[msg.SourceId].Parameters = msg;
                    break;
                case "DELETE":
                case "DISABLE_OBJ":
                    if (request.VirtualReaders.ContainsKey(msg.SourceId))
                    {
                        request.VirtualReaders.Remove(msg.SourceId);
                    }
                    break;
                case "OPEN_FOR_TIME":
                case "OPEN":
                case "CLOSE":
                case "LOCK":
                case "UNLOCK":
                    result = sendVirtualReaderCommand(msg);
                    break;
            }
            _dataHolder.SendCommandResult(msg, result);
        }

        /// <summary>
        /// Writes a door command for a virtual reader into the controller database. It returns
        /// false when the reader is unknown, has no number, or any database step throws. Otherwise
        /// it returns the result of the configuration update flag.
        /// </summary>
        private bool? sendVirtualReaderCommand(Msg msg)
        {
            var vr = findVirtualReader(msg.SourceId);
            if (vr == null)
            {
                return false;
            }

            if (!vr.Number.HasValue)
            {
                return false;
            }

            try
            {
                using (var sqlCommand = _dbConnection.CreateCommand())
                {
                    // Produces "UPDATE kdVirtualReaders SET commandRdr = <code>, commandRdrId =
                    // <user id> WHERE numVirtualRdr = <reader number>". The code comes from
                    // READER_REACT_TO_CODE for the action, and the user id is the one who
                    // requested the command.
                    sqlCommand.CommandText = string.Format("UPDATE {0} SET {1} = {2}, {3} = {4} WHERE {5} = {6}",
                                                            "kdVirtualReaders",
                                                            "commandRdr",
                                                            READER_REACT_TO_CODE[msg.Action],
                                                            "commandRdrId",
                                                            msg.GetParamAsInt32("user_id"), // user id, who request to send command
                                                            "numVirtualRdr",
                                                            vr.Number.Value);
                    DbUtils.ExecuteNonQueryAndLog(sqlCommand);
                }

                // After the command row is written, kdReaders in kdUpdateConf is set to 3, and the
                // outcome of that step becomes the command result.
                return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to execute command. Exception: {0}", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Passes IoxWinda reacts to the shared child handler. Nothing else runs afterwards,
        /// whatever that handler returns.
        /// </summary>
        private void handleIoxWindaReact(Msg msg)
        {
            #region Обработка основных части объекта.

            if (handleBaseChildReact<IoxWinda>(msg))
            {
                return;
            }

            #endregion
        }

        #endregion

        #endregion

        /// <summary>
        /// Drains the SprCommands queue, applying each user, timezone, level or holiday change to
        /// the controller. Commands dequeued while the link is not LINK_SET are logged and reported
        /// as failed instead of run. A stop request ends the loop, leaving the rest queued. An
        /// exception fails only that command, and processing continues with the next one.
        /// </summary>
        void IVersionSpecific.ExecuteSprCommands()
        {
            // The state is re-reported unchanged, with a flag that is true when more than four
            // commands are waiting.
            _dataHolder.UpdateState(_dataHolder.State, _dataHolder.SprCommands.Count > 4);
            BaseSprCommand sprCommand;
            // checkTime is shared by reference with checkEvents across all iterations, so event
            // checks are interleaved with command execution.
            var checkTime = DateTime.Now;
            while (_dataHolder.SprCommands.TryDequeue(out sprCommand))
            {
                if (_dataHolder.State != LinkState.LINK_SET)
                {
                    Program.Log.ErrorFormat("Failed to execute spr command. {0}", buildParam0ForSprCommand(sprCommand));
                    sendCommandFailForSprCommand(sprCommand);
                    continue;
                }
                if (_dataHolder.StopThread)
                {
                    // The +1 counts the command already dequeued in this iteration, which is not
                    // executed.
                    Program.Log.WarnFormat("ExecuteSprcommands aborted. {0} commands left in queue", _dataHolder.SprCommands.Count + 1);
                    return;
                }
                try
                {
                    if (sprCommand is UserSprCommand)
                    {
                        var cmd = sprCommand as UserSprCommand;
                        // The user change is applied with its third argument false. The fourth
                        // argument is true only when the "_generate_update_person_event" parameter
                        // equals 1.
                        onUserDynamic(cmd.OldUser, cmd.NewUser, false, _dataHolder.Params.Value.GetParamAsInt32("_generate_update_person_event") == 1);
                    }
                    else if (sprCommand is TimezoneSprCommand)
                    {
                        var cmd = sprCommand as TimezoneSprCommand;
                        onTimeZoneDynamic(cmd.OldTimezone, cmd.NewTimezone);
                    }
                    else if (sprCommand is LevelSprCommand)
                    {
                        var cmd = sprCommand as LevelSprCommand;
                        onLevelDynamic(cmd.OldLevel, cmd.NewLevel);
                    }
                    else if (sprCommand is HolidaySprCommand)
                    {
                        var cmd = sprCommand as HolidaySprCommand;
                        onHolidaysDynamic(cmd.Holidays);
                    }
                    else
                    {
                        Program.Log.WarnFormat("Unknown SprCommand: {0}", sprCommand.ToString());
                        // отсылать сообщение о выполнении не нужно, так как есть вероятность вызова зацикливания
                        break;
                    }
                    checkEvents(ref checkTime);
                }
                catch (Exception ex)
                {
                    Program.Log.ErrorFormat("Failed to execute spr command. {0} Exception: {1}", buildParam0ForSprCommand(sprCommand), ex.Message);
                    sendCommandFailForSprCommand(sprCommand);
                    continue;
                }
                // Once any react is queued, the loop stops and the remaining commands stay in
                // SprCommands.
                if (_dataHolder.Reacts.Count > 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Requests pending distributed commands from the server for this controller's source id.
        /// </summary>
        void IVersionSpecific.ExecuteDistibutedCommands()
        {
            Server.Intstance.GetCommands(_dataHolder.Params.Value.SourceId);
        }
    }
}
