/*
 * Converts controller event rows read from MySQL into Msg events, forwards virtual reader reacts
 * and queued directory and distributed commands to the controller database, and reports failures
 * as CMD_FAIL events. parseControllerEvent fills in date, time and optional card data, then
 * rewrites param0 per event code, using group settings, resource texts and the list of virtual
 * readers to replace raw ids with object names. Reacts and commands are turned into UPDATE or
 * INSERT statements on _dbConnection. State is shared through _dataHolder: its Params, its link
 * State, the Reacts queue, which receives follow-up reacts here and also stops the command loop
 * early, and the SprCommands queue, which ExecuteSprCommands drains.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        #region Private

        #region parseControllerEvent

        /// <summary>
        /// Builds one Msg whose action is the event code as text. param0 starts as dane1, the date
        /// and time come from czas, and card data is added when asked for. The switch on the code
        /// may then replace param0. Any exception thrown while reading or parsing a column goes
        /// back to the caller, and no Msg is returned.
        /// </summary>
        private DRAREREX.Misc.Msg parseControllerEvent(MySqlDataReader sqlReader, bool addCardInfo = false)
        {
            var id = int.Parse(sqlReader["id"].ToString());
            // int.Parse throws if kod_zdarzenia is not an integer, so such a row gives no Msg at
            // all.
            var nEvent = int.Parse(sqlReader["kod_zdarzenia"].ToString());

            var msg = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, nEvent.ToString());

            // This default keeps dane1 for every code that the switch below does not rewrite.
            msg.SetParam("param0", sqlReader["dane1"].ToString());

            // Besides writing date, time and fraction, this call may set _fake_hw_reset when the
            // event time lies ahead of the local clock.
            setDateAndTime(sqlReader, msg);
            if (addCardInfo)
            {
                var cardNum = sqlReader["numer"].ToString();
                string cardPrefix = sqlReader["prefix"].ToString();

                ulong cardValue;
                ulong facility;
                // CardConverter splits the stored number and prefix into a card value and a
                // facility, which are then written to the Msg in its own format. param3 keeps the
                // raw pair, for example prefix 12 and number 3456 give "(12) 3456".
                SprParser.Get().CardConverter.FromController(cardNum, cardPrefix, out cardValue, out facility);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facility, cardValue);
                msg.SetParam("param3", string.Format("({0}) {1}", cardPrefix, cardNum));
            }

            switch (nEvent)
            {
                // dane1 holds tenths, so "123" becomes 12.3f and then "12.3V". Convert.ToUInt32
                // throws on negative or non-numeric text.
                case 215:
                case 216:
                    {
                        // показание напряжения переводим из int в показание
                        var nParam = Convert.ToUInt32(sqlReader["dane1"].ToString());
                        float vParam = (float)nParam / 10;
                        msg.SetParam("param0", vParam.ToString("0.0") + "V");
                        break;
                    }
                case 8033:
                    {
                        // dane1 holds an underscore-separated list of virtual reader tokens, which
                        // is replaced by readable names.
                        msg.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
                        break;
                    }
                // These codes pass dane1 through unchanged, exactly like the default case.
                case 8034:
                case 8035:
                case 8036:
                case 8037:
                case 8038:
                case 8039:
                case 8040:
                case 8041:
                case 8042:
                case 8043:
                case 8044:
                case 8045:
                case 8046:
                case 8047:
                case 8048:
                case 8049:
                case 8050:
                case 8051:
                case 8052:
                case 8074:
                case 8075:
                case 8076:
                    {
                        msg.SetParam("param0", sqlReader["dane1"].ToString());
                        break;
                    }
                case 8100: // CL_EV_DB_CONNECTED
                    {
                        msg.SetParam("param0", sqlReader["dane1"].ToString());

                        // После потери связи с БД заново обновляем конфигурацию и доступы
                        Program.Log.Info("Force update configuration and send accounts after DB recovery");
                        // The same parameter string, with that flag set to 1, is given to both
                        // SEND_CFG reacts and to SEND_ACCOUNTS. FORCE_UPDATE_STATES is queued
                        // without parameters.
                        var reactParams = string.Format("{0}<1>", "__dont_skip_react_if_link_lost");
                        // The four reacts are queued in this order: configuration, states,
                        // accounts and configuration again. Only their order in Reacts is set
                        // here.
                        _dataHolder.Reacts.Enqueue(new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG", reactParams));
                        _dataHolder.Reacts.Enqueue(new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "FORCE_UPDATE_STATES"));
                        _dataHolder.Reacts.Enqueue(new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_ACCOUNTS", reactParams));
                        _dataHolder.Reacts.Enqueue(new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG", reactParams));
                        break;
                    }
                // Group-controller events. If d1 is not an integer, the case breaks at once, so
                // param0 stays the raw dane1 and no name or description is added.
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
                        if (!int.TryParse(sqlReader["d1"].ToString(), out groupControllerId))
                        {
                            break;
                        }

                        // The group is chosen by the _kone_group parameter. When it resolves to
                        // null, the name lookups are skipped, but the description steps below
                        // still run.
                        var groupSettings = KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));

                        if (groupSettings != null)
                        {
                            // For these six codes d2 identifies a group member. For 8065 and 8066
                            // it is a COP matched by _elevator_id, and otherwise a DOP matched by
                            // _terminal_id. A match replaces param0 with that object's name, while
                            // no match leaves dane1 in place.
                            if (nEvent == 8061 || nEvent == 8062 || nEvent == 8065 || nEvent == 8066 || nEvent == 8067 || nEvent == 8068)
                            {
                                string groupType = (nEvent == 8065 || nEvent == 8066) ? "MELSANIA_KONE_GROUP_COP" : "MELSANIA_KONE_GROUP_DOP";
                                string paramName = (nEvent == 8065 || nEvent == 8066) ? "_elevator_id" : "_terminal_id";
                                string dopCopId = sqlReader["d2"].ToString();

                                var groupObject = groupSettings[groupType].Find(dc => dc.GetParam(paramName) == dopCopId);
                                if (groupObject != null)
                                {
                                    msg.SetParam("param0", groupObject.GetParam("objname"));
                                }
                            }

                            // The group controller is found by comparing the controller number
                            // taken from its SourceId with d1.
                            var groupControllerNumberFound = groupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c1 => getControllerNumber(c1.SourceId) == groupControllerId);
                            if (groupControllerNumberFound != null)
                            {
                                if (nEvent == 8073)
                                {
                                    // For 8073, param0 becomes the controller's address as
                                    // "ip:port" before the bracketed name is appended.
                                    msg.SetParam("param0", string.Format("{0}:{1}", groupControllerNumberFound.GetParam("_ip"),
                                                                                    groupControllerNumberFound.GetParam("_port")));
                                }

                                if (nEvent == 8059)
                                {
                                    // For 8059, param0 is cleared so that only the bracketed name
                                    // remains, followed by the description added below.
                                    msg.SetParam("param0", string.Empty);
                                }
                                // Appends the controller name in brackets, with a space only if
                                // param0 is not blank. For example, "Hall" and controller "GC1"
                                // give "Hall [GC1]", while an empty or whitespace-only param0
                                // gives just "[GC1]".
                                msg.SetParam("param0", string.Concat(msg.GetParam("param0").Trim() == string.Empty ? "" : msg.GetParam("param0") + " ", string.Format("[{0}]", groupControllerNumberFound.GetParam("objname"))));
                            }
                        }

                        int intResult;
                        string description;

                        if (nEvent == 8059)
                        {
                            // For 8059, dane1 values 2 to 9 each add a resource text after a
                            // space. Any other value, or non-numeric text, leaves param0
                            // unchanged.
                            if (int.TryParse(sqlReader["dane1"].ToString(), out intResult))
                            {
                                description = string.Empty;

                                switch (intResult)
                                {
                                    case 2:
                                        description = Resources.EVENT8059_2;
                                        break;
                                    case 3:
                                        description = Resources.EVENT8059_3;
                                        break;
                                    case 4:
                                        description = Resources.EVENT8059_4;
                                        break;
                                    case 5:
                                        description = Resources.EVENT8059_5;
                                        break;
                                    case 6:
                                        description = Resources.EVENT8059_6;
                                        break;
                                    case 7:
                                        description = Resources.EVENT8059_7;
                                        break;
                                    case 8:
                                        description = Resources.EVENT8059_8;
                                        break;
                                    case 9:
                                        description = Resources.EVENT8059_9;
                                        break;
                                }

                                if (description != string.Empty)
                                {
                                    msg.SetParam("param0", msg.GetParam("param0") + " " + description);
                                }
                            }
                        }
                        else if (nEvent == 8054 || nEvent == 8055)
                        {
                            description = string.Empty;

                            // For 8054 and 8055 the description is chosen by d2, for values 0 to
                            // 7, and is appended after a space in the same way.
                            if (int.TryParse(sqlReader["d2"].ToString(), out intResult))
                            {
                                switch (intResult)
                                {
                                    case 0:
                                        description = Resources.EVENT8054_0;
                                        break;
                                    case 1:
                                        description = Resources.EVENT8054_1;
                                        break;
                                    case 2:
                                        description = Resources.EVENT8054_2;
                                        break;
                                    case 3:
                                        description = Resources.EVENT8054_3;
                                        break;
                                    case 4:
                                        description = Resources.EVENT8054_4;
                                        break;
                                    case 5:
                                        description = Resources.EVENT8054_5;
                                        break;
                                    case 6:
                                        description = Resources.EVENT8054_6;
                                        break;
                                    case 7:
                                        description = Resources.EVENT8054_7;
                                        break;
                                }

                                if (description != string.Empty)
                                {
                                    msg.SetParam("param0", msg.GetParam("param0") + " " + description);
                                }
                            }
                        }

                        // For 8077, dane2 values 1 to 10 choose an error text. Unlike the
                        // descriptions above, it is placed in front of param0.
                        if (nEvent == 8077)
                        {
                            string errMsg = string.Empty;
                            if (int.TryParse(sqlReader["dane2"].ToString(), out intResult))
                            {
                                switch (intResult)
                                {
                                    case 1:
                                        errMsg = Resources.EVENT8077_1;
                                        break;
                                    case 2:
                                        errMsg = Resources.EVENT8077_2;
                                        break;
                                    case 3:
                                        errMsg = Resources.EVENT8077_3;
                                        break;
                                    case 4:
                                        errMsg = Resources.EVENT8077_4;
                                        break;
                                    case 5:
                                        errMsg = Resources.EVENT8077_5;
                                        break;
                                    case 6:
                                        errMsg = Resources.EVENT8077_6;
                                        break;
                                    case 7:
                                        errMsg = Resources.EVENT8077_7;
                                        break;
                                    case 8:
                                        errMsg = Resources.EVENT8077_8;
                                        break;
                                    case 9:
                                        errMsg = Resources.EVENT8077_9;
                                        break;
                                    case 10:
                                        errMsg = Resources.EVENT8077_10;
                                        break;
                                }
                            }

                            if (errMsg != string.Empty)
                            {
                                msg.SetParam("param0", errMsg + " " + msg.GetParam("param0"));
                            }
                        }
                        break;
                    }
                default:
                    {
                        // Every unlisted code keeps dane1 as param0, the same as the value set
                        // before the switch.
                        msg.SetParam("param0", sqlReader["dane1"].ToString());
                        break;
                    }
            }

            return msg;
        }

        /// <summary>
        /// Возвращает имена виртуальных считывателей (этажи F, кабины C и номера считывателей) для события 8033
        /// </summary>
        /// <param name="str">строка из БД (kdKonsole, column 'dane1')</param>
        private string getVirtualReadersNames(string str)
        {
            // Splits on '_' and drops empty parts. For example, "F3_C2_F1_17" gives F3, C2, F1 and
            // 17. Floors and cabins are sorted numerically, which gives F1, F3 and C2, and the
            // other tokens keep their order. The final order is floors, then cabins, then the
            // rest. int.Parse throws if an F or C token has a non-numeric tail.
            var ls = str.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var floorsNumbers = ls.Where(x => x[0] == 'F').Select(x => int.Parse(x.Replace("F", String.Empty))).ToList();
            floorsNumbers.Sort();
            // Rebuilding each floor token from its int removes leading zeros, so "F03" is looked
            // up as floor id "3".
            var floors = floorsNumbers.Select(x => "F" + x).ToList();
            var cabinetsNumbers = ls.Where(x => x[0] == 'C').Select(x => int.Parse(x.Replace("C", String.Empty))).ToList();
            cabinetsNumbers.Sort();
            var cabinets = cabinetsNumbers.Select(x => "C" + x);
            var readers = ls.Where(x => x[0] != 'C' && x[0] != 'F').ToList();

            floors.AddRange(cabinets);
            floors.AddRange(readers);

            var result = new StringBuilder();

            // The configured virtual readers are fetched once here and searched by number for each
            // token that is neither a floor nor a cabin.
            var virtualReaders = findAllVirtualReaders();

            int prevLen = 0;
            var koneGroup = KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            foreach (var floorStr in floors)
            {
                string floorNiceName;
                // A floor token is shown as the objname of the group floor whose _floor_id equals
                // the digits after F. Without a group, or without a match, the token itself is
                // shown.
                if (floorStr[0] == 'F')
                {
                    // this virtual reader is floor
                    if (koneGroup == null)
                    {
                        floorNiceName = floorStr;
                    }
                    else
                    {
                        string floorId = floorStr.Substring(1);
                        const string postfix = "";

                        var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f1 => f1.GetParam("_floor_id") == floorId);

                        if (floor == null)
                        {
                            floorNiceName = floorStr;
                        }
                        else
                        {
                            floorNiceName = floor.GetParam("objname") + postfix;
                        }
                    }
                }
                else if (floorStr[0] == 'C')
                {
                    // this virtual reader is ct
                    if (koneGroup == null)
                    {
                        floorNiceName = floorStr;
                    }
                    else
                    {
                        string ctId = floorStr.Substring(1);
                        const string postfix = "";

                        // A cabin is matched first by _number and only then by _number_bypass. If
                        // neither matches, the token is shown as it is.
                        var ct = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct1 => ct1.GetParam("_number") == ctId);

                        if (ct == null)
                        {
                            ct = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct1 => ct1.GetParam("_number_bypass") == ctId);
                        }

                        if (ct == null)
                        {
                            floorNiceName = floorStr;
                        }
                        else
                        {
                            floorNiceName = ct.GetParam("objname") + postfix;
                        }
                    }
                }
                else
                {
                    int vrNumber;

                    // A plain numeric token is matched against VirtualReader.Number and shown by
                    // its name parameter. Readers without a number are never matched, and
                    // non-numeric tokens are shown as they are.
                    if (int.TryParse(floorStr, out vrNumber))
                    {
                        var vr = virtualReaders.FirstOrDefault(_vr => _vr.Number.HasValue && _vr.Number.Value == vrNumber);

                        if (vr == null)
                        {
                            floorNiceName = floorStr;
                        }
                        else
                        {
                            floorNiceName = vr.Parameters.GetParam("name");
                        }
                    }
                    else
                    {
                        floorNiceName = floorStr;
                    }
                }

                // Caps the joined text at 225 characters, including the ", " separators.
                const int maxLen = 225;

                // The first name is taken if it fits on its own. Each later name needs its length
                // plus 2 for the separator to fit within the limit.
                if ((result.Length == 0 && floorNiceName.Length <= maxLen)
                    || result.Length + floorNiceName.Length + 2 <= maxLen)
                {
                    if (result.Length > 0)
                    {
                        result.Append(", ");
                    }
                    // prevLen marks where the last name starts, after its separator, so that the
                    // name can be removed on overflow.
                    prevLen = result.Length;
                    result.Append(floorNiceName);
                }
                else
                {
                    // On overflow, "(...)" is added and the loop ends. If those 5 characters would
                    // not fit, the last name is removed first. For example, "A, B" near the limit
                    // becomes "A, (...)". A first name over 225 characters gives just "(...)".
                    if (result.Length + 5 > maxLen)
                    {
                        result.Remove(prevLen, result.Length - prevLen);
                    }
                    return result.Append("(...)").ToString();
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Устанавливает дату и время в DRAREREX.Misc.Msg
        /// </summary>
        /// <param name="sqlReader">нод-событие из БД</param>
        /// <param name="msg">DRAREREX-событие в подготовительную очередь</param>
        private DateTime setDateAndTime(MySqlDataReader sqlReader, DRAREREX.Misc.Msg msg)
        {
            // czas is read as a DateTime and split into dd-MM-yy, HH:mm:ss and its milliseconds as
            // fraction.
            var d = sqlReader.GetDateTime("czas");
            msg.SetParam("date", d.ToString("dd-MM-yy"));
            msg.SetParam("time", d.ToString("HH:mm:ss"));
            msg.SetParam("fraction", d.Millisecond);

            // если время события больше текущего времени, то возможен сбой аппаратуры
            if (d > DateTime.Now.AddSeconds(10) && _dataHolder.Params.Value.GetParamAsInt32("_devLastUpdateId") > 900)
                _fake_hw_reset = true;

            return d;
        }

        #endregion

        #region VirtualReader

        /// <summary>
        /// Finds the parent IoxWinda by cyrovex_parent_id, then changes its VirtualReaders map or
        /// sends a reader command. The outcome is reported through SendCommandResult unless the
        /// react is silent. If the parent is missing, the error is logged and no result is sent.
        /// </summary>
        private void handleVirtualReaderReact(DRAREREX.Misc.Msg react)
        {
            var iox_winda_id = react.GetParam("cyrovex_parent_id");
            var parent = findChild<IoxWinda>(iox_winda_id);
            if (parent == null)
            {
                Program.Log.ErrorFormat("Failed to handle react. IoxWinda was not found. Msg: {0}", react);
                return;
            }

            // Stays null for INIT, SET_PARAMS, DELETE, DISABLE_OBJ and unknown actions, so only
            // door commands report true or false.
            bool? ret = null;
            switch (react.Action)
            {
                case "INIT":
                    // The new reader takes the parent's current LinkState and the event sender. It
                    // is keyed by the react's SourceId.
                    parent.VirtualReaders.Add(react.SourceId, new VirtualReader(react, _eventSender, parent.LinkState));
                    break;
                case "SET_PARAMS":
                    if (parent.VirtualReaders.ContainsKey(react.SourceId))
                    {
                        // SET_PARAMS and removal act only on readers already in the map. Unknown
                        // ids are ignored.
                        parent.VirtualReaders[react.SourceId].Parameters = react;
                    }
                    break;
                case "DELETE":
                case "DISABLE_OBJ":
                    if (parent.VirtualReaders.ContainsKey(react.SourceId))
                    {
                        parent.VirtualReaders.Remove(react.SourceId);
                    }
                    break;
                case "OPEN_FOR_TIME":
                case "OPEN":
                case "CLOSE":
                case "LOCK":
                    ret = sendVirtualReaderCommand(react);
                    break;
            }

            if (IsSilentReact(react)) return;

            _dataHolder.SendCommandResult(react, ret);
        }

        /// <summary>
        /// Returns false when the reader is unknown or has no Number, since the database row is
        /// addressed by that number. Otherwise the result of flagging kdUpdateConf is returned.
        /// </summary>
        private bool? sendVirtualReaderCommand(DRAREREX.Misc.Msg msg)
        {
            VirtualReader vr = findVirtualReader(msg.SourceId);
            if (vr == null)
                return false;

            if (!vr.Number.HasValue)
                return false;

            try
            {
                using (var cmd = _dbConnection.CreateCommand())
                {
                    // Sets commandRdr to the code mapped from the action and commandRdrId to the
                    // requesting user_id, on the kdVirtualReaders row whose numVirtualRdr equals
                    // the reader's number.
                    cmd.CommandText = string.Format("UPDATE {0} SET {1} = {2}, {3} = {4} WHERE {5} = {6}",
                                                "kdVirtualReaders", // 0
                                                "commandRdr", // 1
                                                READER_REACT_TO_CODE[msg.Action], // 2
                                                "commandRdrId", // 3
                                                msg.GetParamAsInt32("user_id"), // 4
                                                "numVirtualRdr", // 5
                                                vr.Number.Value); // 6

                    DbUtils.ExecuteNonQueryAndLog(cmd);
                }
                // Runs only after the UPDATE has executed, and raises the kdReaders field of
                // kdUpdateConf to value 3. Its boolean result becomes the command result.
                return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
            }
            catch (Exception err)
            {
                // Any failure, in either the UPDATE or the flag step, is logged and reported as
                // false.
                Program.Log.ErrorFormat("Failed to execute command. Exception: {0}", err.Message);
                return false;
            }
        }
        #endregion

        #region IoxWinda

        private void handleIoxWindaReact(DRAREREX.Misc.Msg msg)
        {
            if (handleBaseChildReact<IoxWinda>(msg))
            {
                return;
            }
        }

        #endregion

        #region spr, dist commands

        void IVersionSpecific.ExecuteSprCommands()
        {
            // Publishes the current state together with a flag that is true when more than 4
            // commands are queued, so 5 queued commands set it.
            _dataHolder.UpdateState(_dataHolder.State, _dataHolder.SprCommands.Count > 4, _dataHolder.AddInfo);

            BaseSprCommand baseSprCommand;
            while (_dataHolder.SprCommands.TryDequeue(out baseSprCommand))
            {
                // While the link is down, each dequeued command is logged and dropped. A CMD_FAIL
                // event is sent for it only when SendCmdFailForUserUpdate is on. The loop goes on,
                // so the whole queue can be emptied this way.
                if (_dataHolder.State != LinkState.LINK_SET)
                {
                    Program.Log.ErrorFormat("Failed to execute spr command. {0}", buildParam0ForSprCommand(baseSprCommand));
                    if (GlobalOptions.SendCmdFailForUserUpdate)
                    {
                        sendCommandFailForSprCommand(baseSprCommand);
                    }

                    continue;
                }

                if (_dataHolder.StopThread)
                {
                    // The +1 counts the command that was already dequeued and is now left
                    // unexecuted.
                    Program.Log.WarnFormat("ExecuteSprcommands aborted. {0} commands left in queue", _dataHolder.SprCommands.Count + 1);
                    break;
                }

                try
                {
                    if (baseSprCommand is UserSprCommand)
                    {
                        var userSprCommand = baseSprCommand as UserSprCommand;

                        // The user change is applied with its old and new values. The last
                        // argument comes from _generate_update_person_event.
                        onUserDynamic(userSprCommand.OldUser, userSprCommand.NewUser, false, _dataHolder.Params.Value.GetParamAsBool("_generate_update_person_event"));
                    }
                    else if (baseSprCommand is TimezoneSprCommand)
                    {
                        // Timezone, level and holiday changes each call delayDissconnection(20,
                        // true) before they are applied.
                        delayDissconnection(20, true);

                        var timezoneSprСommand = baseSprCommand as TimezoneSprCommand;

                        onTimeZoneDynamic(timezoneSprСommand.OldTimezone, timezoneSprСommand.NewTimezone);
                    }
                    else if (baseSprCommand is LevelSprCommand)
                    {
                        delayDissconnection(20, true);

                        var levelSprCommand = baseSprCommand as LevelSprCommand;

                        onLevelDynamic(levelSprCommand.OldLevel, levelSprCommand.NewLevel);
                    }
                    else if (baseSprCommand is HolidaySprCommand)
                    {
                        delayDissconnection(20, true);

                        var holidaySprCommand = baseSprCommand as HolidaySprCommand;

                        onHolidaysDynamic(holidaySprCommand.Holidays);
                    }
                    else
                    {
                        // An unrecognised command type is logged and ends the loop, and that
                        // command is not executed.
                        Program.Log.WarnFormat("Unknown SprCommand: {0}", baseSprCommand);
                        break;
                    }
                }
                catch (Exception er)
                {
                    // Unlike the link-down path, an exception always produces a CMD_FAIL event,
                    // whatever the global option says.
                    Program.Log.ErrorFormat("Failed to execute spr command. {0} Exception: {1}", buildParam0ForSprCommand(baseSprCommand), er.Message);
                    sendCommandFailForSprCommand(baseSprCommand);
                }

                // Once any react is queued, the loop stops after the current command, and the
                // remaining commands wait for a later call.
                if (_dataHolder.Reacts.Count > 0)
                    break;
            }
        }

        void IVersionSpecific.ExecuteDistibutedCommands()
        {
            // Only commands of type ArmDisarmZoneDistributedCommand are acted on. Any other
            // command type is skipped without logging or a CMD_FAIL event.
            foreach (var command in MelsaNia.MelsaNiaRun.Objects.DistributedCommands.Server.Intstance.GetCommands(_dataHolder.Params.Value.SourceId))
            {
                try
                {
                    if (command is MelsaNia.MelsaNiaRun.Objects.DistributedCommands.ArmDisarmZoneDistributedCommand)
                    {
                        var cmd = command as MelsaNia.MelsaNiaRun.Objects.DistributedCommands.ArmDisarmZoneDistributedCommand;
                        handleDistributedArmDisarmCommand(cmd);
                    }
                }
                catch (Exception er)
                {
                    // The full exception text is logged here, not only its message, and a CMD_FAIL
                    // event then names the failed command.
                    Program.Log.ErrorFormat("Failed to execute distributed command. {0} Exception: {1}", command.GetNiceDescription(), er.ToString());
                    sendCommandFailForDistributedCommand(command);
                }
            }
        }

        /// <summary>
        /// Sends a CMD_FAIL event from this controller, with the command's description in param0.
        /// </summary>
        private void sendCommandFailForSprCommand(BaseSprCommand sprCommand)
        {
            var msg = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CMD_FAIL");
            var param0 = buildParam0ForSprCommand(sprCommand);
            msg.SetParam("param0", param0);

            _dataHolder.SendEvent(msg);
        }

        private string buildParam0ForSprCommand(BaseSprCommand sprCommand)
        {
            if (sprCommand is UserSprCommand)
            {
                var userSprCommand = sprCommand as UserSprCommand;
                // Describes the new object when one is present, and otherwise the old one, so
                // deletions are still named. Level and holiday commands give an empty string.
                return (userSprCommand.NewUser ?? userSprCommand.OldUser).ToNiceString();
            }
            if (sprCommand is TimezoneSprCommand)
            {
                var timezoneSprCommand = sprCommand as TimezoneSprCommand;
                return (timezoneSprCommand.NewTimezone ?? timezoneSprCommand.OldTimezone).ToNiceString();
            }
            return string.Empty;
        }

        private void handleDistributedArmDisarmCommand(ArmDisarmZoneDistributedCommand command)
        {
            // Only 5000, 5001 and 5019 are accepted. Code 5019 is written as 5001, and any other
            // action is logged and ignored.
            var QUEUE_COMMAND_ARM_ZONE = "5019";

            if (command.Action != "5000" && command.Action != "5001" && command.Action != QUEUE_COMMAND_ARM_ZONE)
            {
                Program.Log.WarnFormat("Unknown action for ArmDisarmZoneDistributedCommand. Action: {0}", command.Action);
                return;
            }

            var commandAction = command.Action == QUEUE_COMMAND_ARM_ZONE ? "5001" : command.Action;
            var zoneNumber = command.ZoneSettings.GetParam("_number");

            using (var cmd = _dbConnection.CreateCommand())
            {
                // The action is placed in the SQL text only after the check above has limited it
                // to 5000 or 5001. The zone _number and the user id go in as parameters.
                cmd.CommandText = string.Format("INSERT INTO kolejka(rozkaz, dane1, dane2) VALUES({0}, @dane1, @dane2)", commandAction);
                cmd.Parameters.AddWithValue("@dane1", zoneNumber);
                cmd.Parameters.AddWithValue("@dane2", command.User.Id);
                DbUtils.ExecuteNonQueryAndLog(cmd);
            }
        }

        private void sendCommandFailForDistributedCommand(BaseDistributedCommand command)
        {
            // Same CMD_FAIL event form as for directory commands, with the distributed command's
            // description in param0.
            var msg = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CMD_FAIL");
            msg.SetParam("param0", command.GetNiceDescription());

            _dataHolder.SendEvent(msg);
        }

        #endregion
        #endregion // Private
    }
}
