/*
 * Converts event rows read through a MySQL reader into Msg events for the controller, and executes
 * the reacts and queued SprCommands addressed to it. parseControllerEvent builds each event from
 * its code and data columns. It replaces raw ids with object names from the controller's KONE
 * group settings and with resource texts, and for one code it also queues reconfiguration reacts.
 * handleControllerReact and handleVirtualReaderReact turn incoming reacts into packets, database
 * updates or rebootBySSHCmd calls, and report the outcome through _dataHolder. _dataHolder also
 * holds the parameters, link state, react queue and SprCommands queue that these methods share,
 * and most controller commands run only while its State is LINK_SET.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using DRAREREX.Messages;
using DRAREREX.Misc;
using log4net;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version37.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;

namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
    /// <summary>
    /// Implements IVersionSpecific; the fields below hold the tunnel, database connection, shared
    /// holder and action table used by the event parser and react handlers.
    /// </summary>
    public class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Tunnel whose ports are reported by responseToGetSshPortsReact; when it is null or has no
        /// ports, only the _use_ssh flag is reported.
        /// </summary>
        private SshTunnel _sshTunnel;
        /// <summary>
        /// Connection used by sendVirtualReaderCommand to write reader commands into
        /// kdVirtualReaders and to flag kdUpdateConf.
        /// </summary>
        MySql.Data.MySqlClient.MySqlConnection _dbConnection;
        /// <summary>
        /// Shared with the rest of the controller: supplies Params, link State, StopThread, the
        /// Reacts and SprCommands queues, and the methods that send events and command results.
        /// </summary>
        private readonly MelsaNiaControllerDataHolder _dataHolder;
        private readonly MessageSenderWrapper _eventSender;
        /// <summary>
        /// Maps virtual reader react actions to the numeric command written to commandRdr; an
        /// action missing from it makes the indexer throw inside sendVirtualReaderCommand, where
        /// the exception is caught and reported as failure.
        /// </summary>
        private readonly Dictionary<string, int> READER_REACT_TO_CODE;

        /// <summary>
        /// Builds one event Msg from the current row of sqlReader: the event code becomes the
        /// action, dane1 the default param0, and czas the date and time params. Card columns are
        /// decoded only when addCardInfo is set, and the switch then reformats param0 per code. The
        /// id and event code columns must be numeric, or int.Parse throws to the caller.
        /// </summary>
        private Msg parseControllerEvent(MySqlDataReader sqlReader, bool addCardInfo = false)
        {
            int id = int.Parse(sqlReader["id"].ToString());
            int code = int.Parse(sqlReader["kod_zdarzenia"].ToString());
            // Source type and id come from the controller's own parameters, so every parsed event
            // is attributed to this controller.
            Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, code.ToString());
            msg.SetParam("param0", sqlReader["dane1"].ToString());
            setDateAndTime(sqlReader, msg);
            if (addCardInfo)
            {
                string numer = sqlReader["numer"].ToString();
                string prefix = sqlReader["prefix"].ToString();

                ulong card;
                ulong facilityCode;
                // numer and prefix are converted into a card and facility code, which are stored
                // on the message and also rendered into param3, e.g. facility 12 and card 3456
                // give "(12) 3456".
                SprParser.Get().CardConverter.FromController(numer, prefix, out card, out facilityCode);
                SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, facilityCode, card);
                msg.SetParam("param3", string.Format("({0}) {1}", facilityCode, card));
            }

            switch (code)
            {
                case 215:
                case 216:
                    // For these two codes dane1 holds tenths: "123" becomes 12.3 and param0
                    // "12.3V", formatted with the current culture's decimal separator. A negative
                    // or non-numeric dane1 makes Convert.ToUInt32 throw.
                    float valueFloat = (float)Convert.ToUInt32(sqlReader["dane1"].ToString()) / 10;
                    msg.SetParam("param0", valueFloat.ToString("0.0") + "V");
                    break;

                // Codes in this list share one path: param0 starts as dane1, may be rewritten with
                // KONE group object names, and then gets a code-specific text from resources.
                case 8053:
                case 8054:

                case 8055:

                case 8056:

                case 8057:

                case 8058:

                case 8059: // код 8059 - резерв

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
                    int groupControllerId; // если это событие для контроллера с группой
                    // d1 carries the group controller number; when it is not an integer the event
                    // keeps the raw dane1 in param0 and none of the text below is added.
                    if (int.TryParse(sqlReader["d1"].ToString(), out groupControllerId))
                    {
                        /*
                         * Если конфигурация успела обновится, то в kone_groups хранятся обновленные данные,
                         * поэтому используем их вместо _dataHolder.Params (с ними будут расхождения)
                         */

                        Dictionary<string, List<Msg>> group = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));

                        // A null result (no settings for the _kone_group value) skips the name
                        // lookups but still lets the code-specific text below be added.
                        if (group != null)
                        {
                            // Codes 8061, 8062, 8067 and 8068 look up a DOP by _terminal_id, while
                            // 8065 and 8066 look up a COP by _elevator_id; in both cases d2 holds
                            // the id, compared as text, and a match replaces param0 with the
                            // object name.
                            if ((code >= 8061 && code <= 8062) || (code >= 8065 && code <= 8068))
                            {
                                string objtype = code == 8065 || code == 8066 ? "MELSANIA_KONE_GROUP_COP" : "MELSANIA_KONE_GROUP_DOP";
                                string paramName = code == 8065 || code == 8066 ? "_elevator_id" : "_terminal_id";
                                string dopCopId = sqlReader["d2"].ToString();

                                // The indexer requires the group dictionary to contain the type
                                // key; a missing key throws KeyNotFoundException out of
                                // parseControllerEvent.
                                Msg dcCop = group[objtype]
                                    .Find(dc => dc.GetParam(paramName) == dopCopId);

                                if (dcCop != null)
                                {
                                    msg.SetParam("param0", dcCop.GetParam("objname"));
                                }
                            }

                            // The group controller is matched by comparing d1 with the number
                            // getControllerNumber derives from each entry's SourceId.
                            Msg controller = group["MELSANIA_KONE_GROUP_CONTROLLER"]
                                .Find(c1 => getControllerNumber(c1.SourceId) == groupControllerId);

                            if (controller != null)
                            {
                                if (code == 8073)
                                {
                                    // For 8073 param0 becomes the matched controller's _ip and
                                    // _port joined by a colon.
                                    msg.SetParam("param0", string.Format("{0}:{1}", controller.GetParam("_ip"), controller.GetParam("_port")));
                                }

                                if (code == 8059)
                                {
                                    // For 8059 param0 is cleared, so it ends up holding only the
                                    // bracketed controller name plus the reason text appended
                                    // below.
                                    msg.SetParam("param0", string.Empty);
                                }

                                // Appends the controller name in brackets, separated by a space
                                // unless param0 is blank: "Lift 3" with objname "Ctrl A" gives
                                // "Lift 3 [Ctrl A]", while an empty or whitespace-only param0
                                // gives just "[Ctrl A]".
                                msg.SetParam("param0", (msg.GetParam("param0").Trim() == string.Empty ? "" : msg.GetParam("param0") + " ") + string.Format("[{0}]", controller.GetParam("objname")));
                            }
                        }
                    }
                    else
                    {
                        break;
                    }

                    //8059 - (Резерв) Причина блокировки автомата управления.
                    int dState;
                    if (code == 8059)
                    {
                        // dane1 values 2 to 9 select a reason text appended after a space; any
                        // other value, or a non-numeric dane1, leaves param0 unchanged.
                        if (int.TryParse(sqlReader["dane1"].ToString(), out dState))
                        {
                            string strResult = string.Empty;
                            switch (dState)
                            {
                                case 2: strResult = Resources.EVENT8059_2; break;
                                case 3: strResult = Resources.EVENT8059_3; break;
                                case 4: strResult = Resources.EVENT8059_4; break;
                                case 5: strResult = Resources.EVENT8059_5; break;
                                case 6: strResult = Resources.EVENT8059_6; break;
                                case 7: strResult = Resources.EVENT8059_7; break;
                                case 8: strResult = Resources.EVENT8059_8; break;
                                case 9: strResult = Resources.EVENT8059_9; break;
                            }

                            if (strResult != string.Empty)
                            {
                                msg.SetParam("param0", msg.GetParam("param0") + " " + strResult);
                            }
                        }
                    }
                    else if (code == 8054 || code == 8055)
                    {
                        string strResult = string.Empty;
                        int dOut;
                        // For 8054 and 8055, d2 values 0 to 7 select the appended text; other or
                        // non-numeric values add nothing.
                        if (int.TryParse(sqlReader["d2"].ToString(), out dOut))
                        {
                            switch (dOut)
                            {
                                case 0: strResult = Resources.EVENT8054_0; break;
                                case 1: strResult = Resources.EVENT8054_1; break;
                                case 2: strResult = Resources.EVENT8054_2; break;
                                case 3: strResult = Resources.EVENT8054_3; break;
                                case 4: strResult = Resources.EVENT8054_4; break;
                                case 5: strResult = Resources.EVENT8054_5; break;
                                case 6: strResult = Resources.EVENT8054_6; break;
                                case 7: strResult = Resources.EVENT8054_7; break;
                            }

                            if (strResult != string.Empty)
                            {
                                msg.SetParam("param0", msg.GetParam("param0") + " " + strResult);
                            }
                        }
                    }
                    else if (code == 8077)
                    {//Нарушение автомата управления
                        string lineResult = string.Empty;
                        int lineId;
                        // For 8077 the text for dane2 values 1 to 10 is placed in front of param0
                        // rather than after it.
                        if (int.TryParse(sqlReader["dane2"].ToString(), out lineId))
                        {
                            switch (lineId)
                            {
                                case 1: lineResult = Resources.EVENT8077_1; break;
                                case 2: lineResult = Resources.EVENT8077_2; break;
                                case 3: lineResult = Resources.EVENT8077_3; break;
                                case 4: lineResult = Resources.EVENT8077_4; break;
                                case 5: lineResult = Resources.EVENT8077_5; break;
                                case 6: lineResult = Resources.EVENT8077_6; break;
                                case 7: lineResult = Resources.EVENT8077_7; break;
                                case 8: lineResult = Resources.EVENT8077_8; break;
                                case 9: lineResult = Resources.EVENT8077_9; break;
                                case 10: lineResult = Resources.EVENT8077_10; break;
                            }
                        }
                        if (lineResult != string.Empty)
                        {
                            msg.SetParam("param0", lineResult + " " + msg.GetParam("param0"));
                        }
                    }
                    break;

                case 8511:
                    msg.SetParam("param0", sqlReader["dane1"].ToString());
                    Program.Log.Info("Force update configuration and send accounts after DB recovery");
                    // Code 8511 makes the controller queue three reacts to itself, in this order:
                    // SEND_CFG, SEND_ACCOUNTS, SEND_CFG; they are only queued here, not executed.
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG"));
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_ACCOUNTS"));
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG"));
                    break;

                case 8033: // код 8033 - постановка/снятие с охраны виртуального считывателя
                    // dane1 is an underscore-separated list of ids, which getVirtualReadersNames
                    // turns into a comma-separated list of names.
                    msg.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
                    break;

                default:
                    msg.SetParam("param0", sqlReader["dane1"].ToString());
                    break;
            }

            return msg;
        }

        /// <summary>
        /// Turns a token list such as "5_F10_C2_F3" into display names. Tokens are reordered as
        /// floors by number (F3, F10), then CT keyboards by number (C2), then all other tokens in
        /// their original order (5). Each token is replaced by the matching object name, or kept as
        /// is when nothing matches, and the joined text is capped at 225 characters.
        /// </summary>
        private string getVirtualReadersNames(string str)
        {
            // F - этажи, C - клавиатуры CT, числа - номера виртуальных считывателей
            List<string> list = str.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            // A floor or keyboard token whose remainder is not an integer, e.g. "Fx", makes
            // int.Parse throw. Sorting is numeric, so F3 comes before F10, and the tokens are
            // rebuilt from the parsed number, so "F03" becomes "F3".
            List<int> idsRdr = list.Where(x => x[0] == 'F').Select(x => int.Parse(x.Replace("F", string.Empty))).ToList();
            idsRdr.Sort();

            List<string> idsFloor = idsRdr.Select(x => "F" + x).ToList();

            List<int> idsCt = list.Where(x => x[0] == 'C').Select(x => int.Parse(x.Replace("C", string.Empty))).ToList();
            idsCt.Sort();
            var idsCtStr = idsCt.Select(x => "C" + x);

            // Tokens that start with neither C nor F keep their input order and are placed last.
            var nonDigits = list.Where(x => x[0] != 'C' && x[0] != 'F').ToList();

            idsFloor.AddRange(idsCtStr);
            idsFloor.AddRange(nonDigits);

            StringBuilder sb = new StringBuilder();

            // Loaded once before the loop and searched for every numeric token.
            var curVirtualReaders = findAllVirtualReaders();
            // Start of the most recently appended name in sb, used to cut it off when the list has
            // to be truncated.
            int pos = 0;

            // все данные по КОНЕ группе
            Dictionary<string, List<Msg>> groupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));

            foreach (string idVr in idsFloor) // для каждого id виртуального считывателя получим наименование этого считывателя
            {  // если не получилось определить id, то будет записан id

                int vrNumber;
                string strName;

                if (idVr[0] == 'F')
                { // этаж
                    if (groupSettings == null)
                    {
                        strName = idVr;
                    }
                    else
                    {
                        // The floor id is the number after F as rebuilt from the parsed value, so
                        // an input "F03" is looked up against _floor_id "3".
                        string floorId = idVr.Substring(1);
                        string srtHb = string.Empty;
                        Msg floor = groupSettings["MELSANIA_KONE_GROUP_FLOOR"]
                            .Find(f1 => f1.GetParam("_floor_id") == floorId);

                        if (floor == null)
                        {
                            strName = idVr;
                        }
                        else
                        {
                            strName = floor.GetParam("objname") + srtHb;
                        }
                    }
                }
                else if (idVr[0] == 'C')
                { // Клавиатура CT
                    if (groupSettings == null)
                    {
                        strName = idVr;
                    }
                    else
                    {
                        // The keyboard is looked up first by _number and then by _number_bypass;
                        // only when both miss is the token itself shown.
                        string ctId = idVr.Substring(1);
                        string strType = string.Empty;

                        // могут прийти номера обхода
                        Msg ct = groupSettings["MELSANIA_KONE_GROUP_CT"]
                            .Find(ct1 => ct1.GetParam("_number") == ctId);

                        if (ct == null) // если не найден по обычному номеру, значит идет речь о номере обхода
                        {
                            ct = groupSettings["MELSANIA_KONE_GROUP_CT"]
                            .Find(ct1 => ct1.GetParam("_number_bypass") == ctId);
                        }

                        if (ct == null)
                        {
                            strName = idVr; // если пройденный id не является клавиатурой
                        }
                        else
                        {
                            strName = ct.GetParam("objname") + strType;
                        }
                    }
                }
                else if (int.TryParse(idVr, out vrNumber))
                { // id виртуального считывателя
                    // Numeric tokens name a virtual reader by its Number; readers without a number
                    // never match.
                    BaseChild vr = curVirtualReaders.FirstOrDefault(_vr => _vr.Number.HasValue && _vr.Number.Value == vrNumber);

                    if (vr == null)
                        strName = idVr;
                    else
                        strName = vr.Parameters.GetParam("name");
                }
                else
                {
                    strName = idVr;
                }

                int maxTotalLen = 225;

                // A name is added when it fits: the first one needs at most 225 characters, later
                // ones need room for the name plus the ", " separator. With 220 characters already
                // in sb, a 3-character name needs 225 and is added, but a 4-character one is not.
                if (((sb.Length == 0) && (strName.Length <= maxTotalLen)) || ((sb.Length + strName.Length + 2) <= maxTotalLen)) // если длина меньше допустимой
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }

                    pos = sb.Length;

                    sb.Append(strName);
                }
                else // если длина больше недопустимой
                {
                    // On overflow the marker "(...)" is added and the remaining tokens are
                    // ignored. If the marker would push sb past 225, the last appended name is
                    // removed first while its preceding ", " is kept, so "A, B" becomes "A,
                    // (...)". When even the first name was too long, the result is just "(...)".
                    if (sb.Length + 5 > maxTotalLen)
                    {
                        // удаляем предыдущее значение
                        sb.Remove(pos, sb.Length - pos);
                    }

                    return sb.Append("(...)").ToString(); // дальше не смотрим, лишние события нам не нужны
                }
            }
            return sb.ToString();
        }

        private DateTime setDateAndTime(MySqlDataReader sqlReader, Msg msg)
        {
            // czas is parsed with DateTime.Parse under the current culture; the event gets it as a
            // day-month date with a two-digit year and a 24-hour time with seconds.
            DateTime date = DateTime.Parse(sqlReader["czas"].ToString());
            msg.SetParam("date", date.ToString("dd-MM-yy"));
            msg.SetParam("time", date.ToString("HH:mm:ss"));
            return date;
        }

        /// <summary>
        /// Applies a react addressed to a virtual reader. INIT, SET_PARAMS, DELETE and DISABLE_OBJ
        /// change the reader collection of the parent IoxWinda and report a null result, while door
        /// commands go through sendVirtualReaderCommand. Once the parent is found, a result is sent
        /// for every action, including unknown ones.
        /// </summary>
        private void handleVirtualReaderReact(Msg msg)
        {
            string pid = msg.GetParam("cyrovex_parent_id");
            // Virtual readers live under their IoxWinda parent, which is found through
            // cyrovex_parent_id. Without that parent, no result is sent for the react.
            IoxWinda iox = findChild<IoxWinda>(pid);

            if (iox == null)
            {
                Program.Log.ErrorFormat("Failed to handle react. IoxWinda was not found. Msg: {0}", msg.ToString());
                return;
            }

            bool? res = null;

            switch (msg.Action)
            {
                case "INIT":
                    // The new reader gets the event sender and the parent's current link state.
                    iox.VirtualReaders.Add(msg.SourceId, new VirtualReader(msg, _eventSender, iox.LinkState));
                    break;
                case "SET_PARAMS":
                    if (iox.VirtualReaders.ContainsKey(msg.SourceId))
                    {
                        // SET_PARAMS for an unknown reader id changes nothing, but the result is
                        // still sent.
                        iox.VirtualReaders[msg.SourceId].Parameters = msg;
                    }
                    break;
                case "DELETE":
                case "DISABLE_OBJ":
                    if (iox.VirtualReaders.ContainsKey(msg.SourceId))
                    {
                        iox.VirtualReaders.Remove(msg.SourceId);
                    }
                    break;
                // отправка команд
                case "OPEN_FOR_TIME":
                case "OPEN":
                case "CLOSE":
                case "LOCK":
                case "UNLOCK":
                    res = sendVirtualReaderCommand(msg);
                    break;
            }

            _dataHolder.SendCommandResult(msg, res);
        }

        /// <summary>
        /// Writes the command for the reader into its kdVirtualReaders row, then flags the
        /// kdUpdateConf record, and returns the result of that flag update. It returns false when
        /// the reader is not found, has no number, or any step throws.
        /// </summary>
        private bool? sendVirtualReaderCommand(Msg msg)
        {
            VirtualReader vr = findVirtualReader(msg.SourceId);

            if (vr == null)
            {
                return false;
            }

            if (vr.Number == null)
            {
                return false;
            }

            try
            {
                using (MySqlCommand cmd = _dbConnection.CreateCommand())
                {

                    cmd.CommandText = "UPDATE kdVirtualReaders SET commandRdr = @commandRdr, commandRdrId = @commandRdrId WHERE numVirtualRdr = @numVirtualRdr";
                    // commandRdr gets the code for the action and commandRdrId the user id from
                    // the react; the row is selected by the reader's Number, not by its SourceId.
                    cmd.Parameters.AddWithValue("@commandRdr", READER_REACT_TO_CODE[msg.Action]);
                    cmd.Parameters.AddWithValue("@commandRdrId", msg.GetParamAsInt32("user_id"));
                    cmd.Parameters.AddWithValue("@numVirtualRdr", vr.Number.Value);

                    DbUtils.ExecuteNonQueryAndLog(cmd);
                }

                return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to execute command. Exception: {0}", ex.ToString());
                return false;
            }
        }

        private void handleIoxWindaReact(Msg msg)
        {
            handleBaseChildReact<IoxWinda>(msg);
        }

        /// <summary>
        /// Drains the SprCommands queue one command at a time, applying user, time zone, level and
        /// holiday changes. While the link is not LINK_SET, each dequeued command is logged and
        /// reported with a CMD_FAIL event, so the queue is emptied without applying anything. It
        /// stops early when StopThread is set, when an unknown command type is met, or when a react
        /// has been queued, leaving the rest for a later call.
        /// </summary>
        void IVersionSpecific.ExecuteSprCommands()
        {
            // The second argument is whether more than four commands are waiting when the method
            // starts.
            _dataHolder.UpdateState(_dataHolder.State, _dataHolder.SprCommands.Count > 4);

            BaseSprCommand sprCommand;
            while (_dataHolder.SprCommands.TryDequeue(out sprCommand))
            {
                if (_dataHolder.State != LinkState.LINK_SET)
                {
                    Program.Log.ErrorFormat("Failed to execute spr command. {0}", buildParam0ForSprCommand(sprCommand));
                    sendCommandFailForSprCommand(sprCommand);
                    continue;
                }

                // The link check runs before this one, so with a broken link commands keep failing
                // even while stopping; the logged count adds one for the command already dequeued.
                if (_dataHolder.StopThread)
                {
                    Program.Log.WarnFormat("ExecuteSprcommands aborted. {0} commands left in queue", _dataHolder.SprCommands.Count + 1);
                    return;
                }

                try
                {
                    if (sprCommand is UserSprCommand)
                    {
                        UserSprCommand userSprCommand = sprCommand as UserSprCommand;
                        // An update-person event is generated only when the
                        // _generate_update_person_event parameter is exactly 1.
                        onUserDynamic(userSprCommand.OldUser, userSprCommand.NewUser, false,
                            _dataHolder.Params.Value.GetParamAsInt32("_generate_update_person_event") == 1);
                    }
                    else if (sprCommand is TimezoneSprCommand)
                    {
                        TimezoneSprCommand timezoneSprCommand = sprCommand as TimezoneSprCommand;
                        onTimeZoneDynamic(timezoneSprCommand.OldTimezone, timezoneSprCommand.NewTimezone);
                    }
                    else if (sprCommand is LevelSprCommand)
                    {
                        LevelSprCommand levelSprCommand = sprCommand as LevelSprCommand;
                        onLevelDynamic(levelSprCommand.OldLevel, levelSprCommand.NewLevel);
                    }
                    else if (sprCommand is HolidaySprCommand)
                    {
                        HolidaySprCommand holidaySprCommand = sprCommand as HolidaySprCommand;
                        onHolidaysDynamic(holidaySprCommand.Holidays);
                    }
                    else
                    {
                        Program.Log.WarnFormat("Unknown SprCommand: {0}", sprCommand.ToString());
                        // An unknown type ends the loop without a CMD_FAIL event; that command is
                        // dropped and the rest stay queued.
                        break;
                    }

                    delayDissconnection(20);
                }
                catch (Exception ex)
                {
                    // A failed command is reported with CMD_FAIL and the loop goes on with the
                    // next one.
                    Program.Log.ErrorFormat("Failed to execute spr command. {0} Exception: {1}", buildParam0ForSprCommand(sprCommand), ex.Message);
                    sendCommandFailForSprCommand(sprCommand);
                }

                if (_dataHolder.Reacts.Count > 0)
                {
                    return;
                }
            }
        }

        void IVersionSpecific.ExecuteDistibutedCommands()
        {
            Server.Intstance.GetCommands(_dataHolder.Params.Value.SourceId);
        }

        private void sendCommandFailForSprCommand(BaseSprCommand sprCommand)
        {
            // The CMD_FAIL event is sent from this controller and carries the description from
            // buildParam0ForSprCommand, which is empty for level and holiday commands.
            Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CMD_FAIL");
            string param0 = buildParam0ForSprCommand(sprCommand);
            msg.SetParam("param0", param0);

            _dataHolder.SendEvent(msg);
        }

        private string buildParam0ForSprCommand(BaseSprCommand sprCommand)
        {
            if (sprCommand is UserSprCommand)
            {
                UserSprCommand userSprCommand = sprCommand as UserSprCommand;
                // The new object is described when present, otherwise the old one, so a command
                // whose new value is null still gets a description.
                return (userSprCommand.NewUser == null ? userSprCommand.OldUser : userSprCommand.NewUser).ToNiceString();
            }
            else if (sprCommand is TimezoneSprCommand)
            {
                TimezoneSprCommand timezoneSprCommand = sprCommand as TimezoneSprCommand;
                return (timezoneSprCommand.NewTimezone == null ? timezoneSprCommand.OldTimezone : timezoneSprCommand.NewTimezone).ToNiceString().ToString();
            }

            return String.Empty;
        }

        /// <summary>
        /// Executes a react addressed to the controller. The outer group of actions runs whatever
        /// the link state is; all others require LINK_SET and otherwise fail with the LinkLost
        /// text. Long operations send a start event first, and the outcome is reported through
        /// _dataHolder.SendCommandResult.
        /// </summary>
        private void handleControllerReact(Msg react)
        {
            bool? res = null;

            switch (react.Action)
            {
                case "UPDATE_FIRMWARE":
                    // No command result is sent here for UPDATE_FIRMWARE.
                    updateFirmware(react);
                    break;
                case "RESTART":
                    res = restartController();
                    _dataHolder.SendCommandResult(react, res);
                    break;
                case "CONFIRM_ALARM_RECEIPT":
                    _dataHolder.SendCommandResult(react, true);
                    break;
                case "UPDATE_PARAMS":
                    handleUpdateParams(react);
                    break;
                case "REBOOT_BY_SSH_CMD":
                    // Both SSH actions call rebootBySSHCmd with a different key parameter name;
                    // for the watchdog test, a success also carries the WaitForControllerReboot
                    // text.
                    res = rebootBySSHCmd("_cmd1_private_key");
                    _dataHolder.SendCommandResult(react, res);
                    break;
                case "WATCHDOG_TEST_BY_SSH_CMD":
                    res = rebootBySSHCmd("_cmd2_private_key");
                    string strResult = null;
                    if (res.HasValue && res.Value)
                    {
                        strResult = Resources.WaitForControllerReboot;
                    }
                    _dataHolder.SendCommandResult(react, res, strResult);
                    break;
                case "GET_SSH_PORTS":
                    // The answer goes out as an event from responseToGetSshPortsReact instead of a
                    // command result.
                    responseToGetSshPortsReact(react);
                    break;
                default:
                    if (_dataHolder.State != LinkState.LINK_SET)
                    {
                        _dataHolder.SendCommandResult(react, false, null, Resources.LinkLost);
                        break;
                    }

                    switch (react.Action)
                    {
                        case "SET_PARAMS":
                            sendControllerCfg();
                            res = true;
                            break;
                        case "SYNC":
                            _dataHolder.SendCmdStartEvent(react);
                            res = sync();
                            break;
                        case "SEND_CFG":
                            _dataHolder.SendCmdStartEvent(react);
                            res = sendCfg();
                            break;
                        case "SEND_ACCOUNTS":
                            _dataHolder.SendCmdStartEvent(react);
                            // These bulk operations call UpdateState with true before the work and
                            // with false after it, keeping the same State value.
                            _dataHolder.UpdateState(_dataHolder.State, true);
                            res = sendAccounts();
                            _dataHolder.UpdateState(_dataHolder.State, false);
                            // DisableRightsSynchronizationAfterConnection gets true when sending
                            // accounts failed; CLEAR_ACCOUNTS passes true only after it succeeds.
                            DisableRightsSynchronizationAfterConnection(!res.Value);
                            break;
                        case "CLEAR_ACCOUNTS":
                            _dataHolder.SendCmdStartEvent(react);
                            _dataHolder.UpdateState(_dataHolder.State, true);
                            res = clearAccounts();
                            _dataHolder.UpdateState(_dataHolder.State, false);
                            if (res.Value)
                            {
                                DisableRightsSynchronizationAfterConnection(true);
                            }
                            break;
                        case "SEND_TIME":
                            res = sendTime();
                            break;
                        case "RESTORE_FACTORY_SETTINGS":
                            _dataHolder.SendCmdStartEvent(react);
                            res = restoreFactorySettings();
                            break;
                        case "DEC_ON":
                        case "DEC_OFF":
                        case "DEC_IMPULSE":
                            res = handleDecReact(react);
                            break;

                        case "UPDATE_PERSONS":
                            _dataHolder.SendCmdStartEvent(react);
                            _dataHolder.UpdateState(_dataHolder.State, true);
                            res = updatePersons();
                            _dataHolder.UpdateState(_dataHolder.State, false);
                            break;
                        case "GET_FIRMWARE_INFO":
                            res = getFirmwareInfo();
                            break;
                        case "RESTART_KDAPP":
                        case "RESTART_FULL":
                            res = handleRestartReact(react);
                            break;
                        case "SYNC_IDS":
                            // SYNC_IDS leaves res null, so the result sent below carries no
                            // success value; a failure is reported through SendErrorMessage
                            // instead.
                            if (syncIds())
                            {
                                Program.Log.Info("Ids were synchronized");
                            }
                            else
                            {
                                _dataHolder.SendErrorMessage(Resources.FailSyncId);
                            }
                            break;
                        case "GENERATE_NEW_RSA_KEYS":
                            _dataHolder.SendCmdStartEvent(react);
                            res = generateNewRSAKeys();
                            break;
                        case "RESTART_CONNECTION":
                            safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.OnDemand);
                            _dataHolder.SendCommandResult(react, true);
                            break;
                    }

                    // Every action that reaches the inner switch gets this result, with res still
                    // null for actions not listed there.
                    _dataHolder.SendCommandResult(react, res);
                    break;
            }
        }

        private void responseToGetSshPortsReact(Msg react)
        {
            // The response starts as a copy of the react rebuilt from its string form, so it keeps
            // the source and parameters but gets a new action.
            Msg msg = new Msg(react.ToString());
            msg.Action = "GET_SSH_PORTS_RESPONSE";

            var useSsh = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");

            msg.SetParam("_use_ssh", useSsh);

            // Port numbers are added only when SSH is enabled and the tunnel has ports; otherwise
            // the reply just states _use_ssh.
            if (useSsh && _sshTunnel != null && _sshTunnel.SshPorts != null)
            {
                msg.SetParam<int>("_ssh_port_tcp", _sshTunnel.SshPorts.TcpPort);
                msg.SetParam<int>("_ssh_port_db", _sshTunnel.SshPorts.DbPort);
                msg.SetParam<int>("_ssh_port_web", _sshTunnel.SshPorts.WebPort);
            }

            _eventSender.SendEvent(msg);
        }

        private void handleUpdateParams(Msg react)
        {
            // The react is copied and readdressed to CORE as an UPDATE_OBJECT message whose
            // objtype and objid name the original object; the command is reported as successful as
            // soon as this is sent.
            Msg msg = new Msg(react.ToString());
            msg.SetParam("objtype", react.SourceType);
            msg.SetParam("objid", react.SourceId);
            msg.SourceType = "CORE";
            msg.SourceId = string.Empty;
            msg.Action = "UPDATE_OBJECT";
            _eventSender.SendEvent(msg);
            _dataHolder.SendCommandResult(react, true);
        }

        private bool handleDecReact(Msg react)
        {
            // All DEC packets are built for address 1.
            byte adr = 1;

            Packet packet;

            switch (react.Action)
            {
                case "DEC_ON":
                    packet = new DecOnPacket(adr);
                    break;
                case "DEC_OFF":
                    packet = new DecOffPacket(adr);
                    break;
                case "DEC_IMPULSE":
                    byte time = react.GetParamAsByte("time");
                    byte count = react.GetParamAsByte("count");
                    byte iParam = (byte)1;
                    // A time or count of 0 in the react means the configured _dec_time or
                    // _dec_count is used: time 0 with _dec_time 5 sends 5, while time 3 sends 3.
                    byte lastByte = time == 0 ? _dataHolder.Params.Value.GetParamAsByte("_dec_time") : time;
                    byte byte7 = count == 0 ? _dataHolder.Params.Value.GetParamAsByte("_dec_count") : count;
                    packet = new DecImpulsePacket(iParam, lastByte, byte7);
                    break;
                default:
                    Program.Log.WarnFormat("Unknown command. Action: {0}", react.Action);
                    return false;
            }

            Packet response = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);

            if (response == null)
            {
                Program.Log.Error("Failed to handle dec command. No response");
                return false;
            }

            // Success requires a response whose first command byte is 0x00; an empty command
            // counts as failure.
            if (response.Command.Length == 0 || response.Command[0] != 0x00)
            {
                Program.Log.ErrorFormat("Failed to handle dec react. Bad response was received.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends a restart packet and checks the first response byte against the value for the
        /// action: 1 for RESTART_KDAPP, 2 for RESTART_FULL. On success it closes all connections,
        /// generating link lost, and blocks the calling thread for ten seconds before returning
        /// true.
        /// </summary>
        private bool handleRestartReact(Msg react)
        {
            Packet packet;
            byte responseResult = 0;

            switch (react.Action)
            {
                case "RESTART_KDAPP":
                    packet = new RestartKdAppPacket(1);
                    responseResult = 1;
                    break;
                case "RESTART_FULL":
                    packet = new RestartFullPacket(1);
                    responseResult = 2;
                    break;
                default:
                    Program.Log.WarnFormat("Unknown command. Action: {0}", react.Action);
                    return false;
            }

            Packet response = executeCommand(packet, 3, _dataHolder.IsAllLogLevel);

            if (response == null)
            {
                Program.Log.Error("Failed to handle restart command. No response");
                return false;
            }

            if (response.Command.Length == 0 || response.Command[0] != responseResult)
            {
                Program.Log.ErrorFormat("Failed to handle restart react. Bad response was received.");
                return false;
            }

            safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.OnDemand);
            // задержка для корректной перезагрузки
            System.Threading.Thread.Sleep(10000);

            return true;
        }
    }
}
