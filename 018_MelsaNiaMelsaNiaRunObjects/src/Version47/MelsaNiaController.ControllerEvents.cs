/*
 * Turns rows of the controller's event table into Msg events and, for a few event codes, queues
 * follow-up reacts. parseControllerEvent reads one row and builds a Msg whose action is the event
 * code. setDateAndTime fills in the date and time, card data is added when asked for, and then
 * param0 is rewritten according to the code. Virtual reader lists go through
 * getVirtualReadersNames, and the elevator-group codes look up names in the KONE group settings
 * named by the controller's _kone_group parameter. setDateAndTime may set the shared
 * _fake_hw_reset flag, and code 8100 pushes reacts onto _dataHolder.Reacts, so parsing has side
 * effects beyond the returned message.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MyUtility;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController
    {
        /// <summary>
        /// Reads the current row of sqlReader, which must already be on a row holding id,
        /// kod_zdarzenia, dane1 and czas, plus d1, d2 and dane2 for the elevator-group codes.
        /// int.Parse throws on a non-numeric id or event code. param0 starts as the raw dane1 text,
        /// and each code branch below may replace, prefix or extend it.
        /// </summary>
        DRAREREX.Misc.Msg parseControllerEvent(MySqlDataReader sqlReader, bool addCardInfo = false)
        {
            int index = int.Parse(sqlReader["id"].ToString());               // id
            int code = int.Parse(sqlReader["kod_zdarzenia"].ToString());     // kod_zdarzenia
            DRAREREX.Misc.Msg msg = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, code.ToString());
            msg.SetParam(Msg.PARAM0, sqlReader["dane1"].ToString());
            setDateAndTime(sqlReader, msg);

            // Only when the caller asks for card data must the reader also carry numer and prefix.
            // The converter yields both the raw and the converted card number, and both go into
            // the message. param3 keeps the raw pair: prefix 12 and numer 3456 give "(12) 3456".
            if (addCardInfo)
            {
                string numer = sqlReader["numer"].ToString();
                string prefix = sqlReader["prefix"].ToString();
                UInt64 cardAsNumber;
                UInt64 cardAsNumberConverted;
                UsersStorage.SprParser.Get().CardConverter.FromController(
                    numer,
                    prefix,
                    out cardAsNumber, out cardAsNumberConverted);

                UsersStorage.SprParser.Get().CardConverter.SetFacilityAndCardToMsg(msg, cardAsNumberConverted, cardAsNumber);
                msg.SetParam("param3", string.Format("({0}) {1}", prefix, numer));
            }

            switch (code)
            {
                // Here dane1 is an underscore-separated list of virtual reader tokens, which is
                // replaced by their readable names.
                case 8033:
                    msg.SetParam(Msg.PARAM0, getVirtualReadersNames(sqlReader["dane1"].ToString()));
                    break;
                case 215:
                case 216:
                    // dane1 holds tenths of a volt, so "123" becomes 12.3f and param0 becomes
                    // "12.3V". Convert.ToUInt32 throws on a negative or non-numeric value.
                    float voltage = (float)Convert.ToUInt32(sqlReader["dane1"].ToString()) / 10.0f;
                    msg.SetParam("param0", voltage.ToString("0.0") + "V");
                    break;
                case 8053: case 8054: case 8055: case 8056: case 8057:
                case 8058: case 8059: case 8060: case 8061: case 8062:
                case 8063: case 8064: case 8065: case 8066: case 8067:
                case 8068: case 8069: case 8070: case 8071: case 8072:
                case 8073:
                case 8077:
                {
                    int groupControllerId;
                    // If d1 is not an integer, break leaves the whole group block, so param0 stays
                    // the raw dane1 and none of the reason texts below are added.
                    if (!int.TryParse(sqlReader["d1"].ToString(), out groupControllerId))
                        break;

                    // This is null when no group settings exist. In that case the name lookups are
                    // skipped, but the reason-code texts further down still apply.
                    Dictionary<string, List<DRAREREX.Misc.Msg>> koneGroup =
                        MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
                    if (koneGroup != null)
                    {
                        // For these codes d2 identifies a panel. Codes 8065 and 8066 match it
                        // against _elevator_id in the COP list, the others match it against
                        // _terminal_id in the DOP list, and a match replaces param0 with that
                        // panel's objname.
                        if (code == 8061 ||
                            code == 8062 ||
                            code == 8065 ||
                            code == 8066 ||
                            code == 8067 ||
                            code == 8068)
                        {
                            string settingsType;

                            if (code == 8065 ||
                                code == 8066)
                                settingsType = "MELSANIA_KONE_GROUP_COP";
                            else
                                settingsType = "MELSANIA_KONE_GROUP_DOP";

                            string paramName;
                            if (code == 8065 ||
                                code == 8066)
                                paramName = "_elevator_id";
                            else
                                paramName = "_terminal_id";

                            string dopCopId = sqlReader["d2"].ToString();
                            // The dictionary indexer throws KeyNotFoundException if the group has
                            // no entry of this type. Find returns null when no panel matches,
                            // which leaves param0 unchanged.
                            DRAREREX.Misc.Msg dopCopSettings = koneGroup[settingsType]
                                .Find(dc => dc.GetParam(paramName) == dopCopId);
                            if (dopCopSettings != null)
                                msg.SetParam("param0", dopCopSettings.GetParam("objname"));
                        }

                        // The controller entry is found by comparing the number derived from its
                        // SourceId with d1.
                        DRAREREX.Misc.Msg controllerSettings = koneGroup["MELSANIA_KONE_GROUP_CONTROLLER"]
                            .Find(c1 => getControllerNumber(c1.SourceId) == groupControllerId);
                        if (controllerSettings != null)
                        {
                            // For 8073, param0 becomes the controller's "ip:port" before the name
                            // is appended.
                            if (code == 8073)
                                msg.SetParam(Msg.PARAM0, string.Format("{0}:{1}",
                                    controllerSettings.GetParam("_ip"),
                                    controllerSettings.GetParam("_port")));

                            // For 8059, param0 is cleared so that the text starts with the
                            // bracketed name alone and the reason text follows it.
                            if (code == 8059)
                                msg.SetParam(Msg.PARAM0, string.Empty);

                            // Appends the controller name in brackets, with a separating space
                            // only when param0 is not blank: "X" becomes "X [Name]", and an empty
                            // or blank value becomes "[Name]".
                            msg.SetParam(Msg.PARAM0, (msg.GetParam(Msg.PARAM0).Trim() == string.Empty ? "" : msg.GetParam(Msg.PARAM0) + " ") +
                                string.Format("[{0}]", controllerSettings.GetParam("objname")));
                        }
                    }

                    if (code == 8059)
                    {
                        int reasonCode;
                        // dane1 carries a reason code here. Values 2 to 9 map to a resource text
                        // that is appended after a space, and any other value adds nothing.
                        if (int.TryParse(sqlReader["dane1"].ToString(), out reasonCode))
                        {
                            string readerActivatedDescription = string.Empty;
                            switch (reasonCode)
                            {
                                case 2: readerActivatedDescription = MelsaNiaRun.Properties.Resources.EVENT8059_2; break;
                                case 3: readerActivatedDescription = MelsaNiaRun.Properties.Resources.EVENT8059_3; break;
                                case 4: readerActivatedDescription = MelsaNiaRun.Properties.Resources.EVENT8059_4; break;
                                case 5: readerActivatedDescription = MelsaNiaRun.Properties.Resources.EVENT8059_5; break;
                                case 6: readerActivatedDescription = MelsaNiaRun.Properties.Resources.EVENT8059_6; break;
                                case 7: readerActivatedDescription = MelsaNiaRun.Properties.Resources.EVENT8059_7; break;
                                case 8: readerActivatedDescription = MelsaNiaRun.Properties.Resources.EVENT8059_8; break;
                                case 9: readerActivatedDescription = MelsaNiaRun.Properties.Resources.EVENT8059_9; break;
                            }

                            if (readerActivatedDescription != string.Empty)
                                msg.SetParam(Msg.PARAM0, msg.GetParam(Msg.PARAM0) + " " + readerActivatedDescription);
                        }
                    }
                    else if (code == 8054 || code == 8055)
                    {
                        string readerActivatedChangeDescription = string.Empty;
                        int reasonCode2;
                        // For 8054 and 8055 the reason comes from d2 instead, and values 0 to 7
                        // map to texts.
                        if (int.TryParse(sqlReader["d2"].ToString(), out reasonCode2))
                        {
                            switch (reasonCode2)
                            {
                                case 0: readerActivatedChangeDescription = MelsaNiaRun.Properties.Resources.EVENT8054_0; break;
                                case 1: readerActivatedChangeDescription = MelsaNiaRun.Properties.Resources.EVENT8054_1; break;
                                case 2: readerActivatedChangeDescription = MelsaNiaRun.Properties.Resources.EVENT8054_2; break;
                                case 3: readerActivatedChangeDescription = MelsaNiaRun.Properties.Resources.EVENT8054_3; break;
                                case 4: readerActivatedChangeDescription = MelsaNiaRun.Properties.Resources.EVENT8054_4; break;
                                case 5: readerActivatedChangeDescription = MelsaNiaRun.Properties.Resources.EVENT8054_5; break;
                                case 6: readerActivatedChangeDescription = MelsaNiaRun.Properties.Resources.EVENT8054_6; break;
                                case 7: readerActivatedChangeDescription = MelsaNiaRun.Properties.Resources.EVENT8054_7; break;
                            }

                            if (readerActivatedChangeDescription != string.Empty)
                                msg.SetParam(Msg.PARAM0, msg.GetParam(Msg.PARAM0) + " " + readerActivatedChangeDescription);
                        }
                    }

                    if (code == 8077)
                    {
                        string resultDescription = string.Empty;
                        int result;
                        // For 8077 the result code is read from dane2. Values 1 to 10 give a text
                        // that is put in front of param0, unlike the other codes, which append.
                        if (int.TryParse(sqlReader["dane2"].ToString(), out result))
                        {
                            switch (result)
                            {
                                case 1: resultDescription = MelsaNiaRun.Properties.Resources.EVENT8077_1; break;
                                case 2: resultDescription = MelsaNiaRun.Properties.Resources.EVENT8077_2; break;
                                case 3: resultDescription = MelsaNiaRun.Properties.Resources.EVENT8077_3; break;
                                case 4: resultDescription = MelsaNiaRun.Properties.Resources.EVENT8077_4; break;
                                case 5: resultDescription = MelsaNiaRun.Properties.Resources.EVENT8077_5; break;
                                case 6: resultDescription = MelsaNiaRun.Properties.Resources.EVENT8077_6; break;
                                case 7: resultDescription = MelsaNiaRun.Properties.Resources.EVENT8077_7; break;
                                case 8: resultDescription = MelsaNiaRun.Properties.Resources.EVENT8077_8; break;
                                case 9: resultDescription = MelsaNiaRun.Properties.Resources.EVENT8077_9; break;
                                case 10: resultDescription = MelsaNiaRun.Properties.Resources.EVENT8077_10; break;
                            }
                        }

                        if (resultDescription != string.Empty)
                            msg.SetParam(Msg.PARAM0, resultDescription + " " + msg.GetParam(Msg.PARAM0));
                    }
                }
                    break;
                // Besides setting param0, this code queues four reacts for this controller in this
                // order: SEND_CFG, FORCE_UPDATE_STATES, SEND_ACCOUNTS, then SEND_CFG again.
                case 8100:
                    msg.SetParam(Msg.PARAM0, sqlReader["dane1"].ToString());
                    // Builds the parameter text "__dont_skip_react_if_link_lost<1>", which is
                    // attached to the SEND_CFG and SEND_ACCOUNTS reacts. FORCE_UPDATE_STATES is
                    // queued without it.
                    string forceUpdateReact = string.Format("{0}<{1}>", "__dont_skip_react_if_link_lost", 1);
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG", forceUpdateReact));
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "FORCE_UPDATE_STATES"));
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_ACCOUNTS", forceUpdateReact));
                    _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "SEND_CFG", forceUpdateReact));
                    break;
                default:
                    msg.SetParam(Msg.PARAM0, sqlReader["dane1"].ToString());
                    break;

            }

            return msg;
        }

        /// <summary>
        /// Turns an underscore-separated token list into a comma-separated name list capped at 225
        /// characters. F tokens come first, sorted by number, then C tokens sorted by number, then
        /// the rest in their original order, so "C3_F10_7_F2" gives F2, F10, C3, 7. F and C tokens
        /// take names from the KONE group's floor and CT entries, and numeric tokens from the
        /// virtual reader whose Number matches. Any token without a match keeps its own text.
        /// </summary>
        private string getVirtualReadersNames(string str)
        {
            // RemoveEmptyEntries ensures every token has at least one character, which the x[0]
            // checks below rely on. An empty input yields no tokens and an empty result.
            List<string> vrsOriginal = (from string x in str.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries) select x).ToList();

            // A token starting with F or C whose remainder is not an integer makes int.Parse
            // throw.
            List<int> floorIds = (from string x in vrsOriginal where x[0] == 'F'
                                  select int.Parse(x.Replace("F", string.Empty))).ToList();
            floorIds.Sort();
            List<string> floorIdsVr = (from int x in floorIds select "F" + x).ToList();

            List<int> ctNumbers = (from string x in vrsOriginal where x[0] == 'C'
                                   select int.Parse(x.Replace("C", string.Empty))).ToList();
            ctNumbers.Sort();
            IEnumerable<string> ctVrsNames = from int x in ctNumbers select "C" + x;

            List<string> restVrs = (from string x in vrsOriginal where x[0] != 'C' && x[0] != 'F' select x).ToList();

            // vrs is the floor list itself, extended in place with the C tokens and then the
            // remaining tokens.
            List<string> vrs = floorIdsVr;
            vrs.AddRange(ctVrsNames);
            vrs.AddRange(restVrs);

            const int maxLength = 225;
            StringBuilder result = new StringBuilder();

            IEnumerable<BaseChild> allVirtualReaders = findAllVirtualReaders();
            // d records where the most recently appended name starts, so that name can be cut off
            // on overflow.
            int d = 0;

            var koneGroup = 
                MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));

            foreach (string vrNumberStr in vrs)
            {
                string vrName;

                int vrNumber;

                if (vrNumberStr[0] == 'F')
                {
                    if (koneGroup == null)
                    {
                        vrName = vrNumberStr;
                    }
                    else
                    {
                        string floorId = vrNumberStr.Substring(1);

                        string floorStr = string.Empty;
                        // Floors are matched on _floor_id against the token without its leading F.
                        // The indexer throws if the group has no floor list.
                        DRAREREX.Misc.Msg floorSettings = koneGroup["MELSANIA_KONE_GROUP_FLOOR"]
                            .Find(f1 => f1.GetParam("_floor_id") == floorId);

                        if (floorSettings == null)
                            vrName = vrNumberStr;
                        else
                            vrName = floorSettings.GetParam("objname") + floorStr;
                    }
                }
                else if (vrNumberStr[0] == 'C')
                {
                    if (koneGroup == null)
                    {
                        vrName = vrNumberStr;
                    }
                    else
                    {
                        string ctId = vrNumberStr.Substring(1);

                        string ctStr = string.Empty;
                        // A CT entry is matched first by _number and, failing that, by
                        // _number_bypass.
                        DRAREREX.Misc.Msg ctInfo = koneGroup["MELSANIA_KONE_GROUP_CT"]
                            .Find(ct1 => ct1.GetParam("_number") == ctId);
                        if (ctInfo == null)
                            ctInfo = koneGroup["MELSANIA_KONE_GROUP_CT"]
                                .Find(ct1 => ct1.GetParam("_number_bypass") == ctId);

                        if (ctInfo == null)
                            vrName = vrNumberStr;
                        else
                            vrName = ctInfo.GetParam("objname") + ctStr;
                    }
                }
                else if (int.TryParse(vrNumberStr, out vrNumber))
                {
                    // Only virtual readers that have a Number are considered. The first match
                    // wins, and its name parameter becomes the display name.
                    BaseChild vr = (from _vr in allVirtualReaders
                                    where _vr.Number.HasValue && _vr.Number.Value == vrNumber
                                    select _vr).FirstOrDefault();
                    if (vr == null)
                        vrName = vrNumberStr;
                    else
                        vrName = vr.Parameters.GetParam("name");
                }
                else
                    vrName = vrNumberStr;


                // A name is added when it is the first one and fits within 225 characters, or when
                // it fits together with the two-character ", " separator. For example, with 220
                // characters already written, a 3-character name reaches exactly 225 and fits, but
                // a 4-character name does not.
                if (result.Length == 0 && vrName.Length <= maxLength ||//po pierwsza wartosc
                    result.Length + vrName.Length + 2 <= maxLength)    //jesli zmiescimy sie to jeszcze wpisujemy
                {
                    if (result.Length > 0)
                        result.Append(@", ");

                    d = result.Length;

                    result.Append(vrName);
                }
                else
                {
                    // On overflow "(...)" is appended. If those five characters would pass the
                    // cap, the last name is removed from d onward but its preceding ", " stays,
                    // giving a result like "A, B, (...)". If the first name alone is too long, the
                    // result is just "(...)".
                    if (result.Length + 5 > maxLength)
                        result.Remove(d, result.Length - d);

                    return result.Append(@"(...)").ToString();
                }
            }
            return result.ToString();
        }


        /// <summary>
        /// Copies the row's czas into the date (dd-MM-yy), time (HH:mm:ss) and fraction
        /// (milliseconds) parameters and returns the timestamp.
        /// </summary>
        DateTime setDateAndTime(MySqlDataReader sqlReader, DRAREREX.Misc.Msg msg)
        {
            DateTime dt = sqlReader.GetDateTime("czas");
            msg.SetParam("date", dt.ToString("dd-MM-yy"));
            msg.SetParam("time", dt.ToString("HH:mm:ss"));
            msg.SetParam("fraction", dt.Millisecond);

            // An event time more than ten seconds ahead of the local clock sets _fake_hw_reset,
            // but only when _devLastUpdateId is above 900. This method only sets the flag and
            // never clears it.
            if (dt > DateTime.Now.AddSeconds(10) && _dataHolder.Params.Value.GetParamAsInt32("_devLastUpdateId") > 900)
                _fake_hw_reset = true;

            return dt;
        }
    }
}
