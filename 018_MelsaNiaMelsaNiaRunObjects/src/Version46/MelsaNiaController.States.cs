/*
 * Polls a door-controller device over a binary command channel and over its MySQL configuration
 * database, then turns the replies into states for outputs, inputs, readers, zones and group
 * controllers, and forwards log rows and script errors as events. executeCommand is the shared
 * path for every binary request: it writes a packet, reads the reply and retries, returning null
 * when all attempts fail, and callers turn that into a false result. Methods backed by the
 * database read a bounded batch, act on it, then delete the rows they read by id. Controller-wide
 * flags live in the _state struct, which callers copy, change and pass to updateMelsaNiaState.
 * safeCloseAllConnectionsAndGenerateLinkLost tears down the channel, the database and optionally
 * the tunnel before marking the link lost.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    using MelsaNia.MelsaNiaRun.Objects.IAS;
    using MelsaNia.MelsaNiaRun.Objects.KONE;
    using MelsaNia.MelsaNiaRun.Packets;
    using MelsaNia.MelsaNiaRun.Properties;
    using DRAREREX.Misc;
    using log4net;
    using MySql.Data.MySqlClient;
    using JaldeRen;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Controls MelsaNia controller.
    /// </summary>
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Check and remvoe expired debug raws from jsDebug table.
        /// </summary>   
        private bool checkExpiredFatalErrors()
        {
            // Stays true unless at least one script yields a non-empty batch smaller than
            // LIMIT_FOR_EXPIRED_DEBUG_RAWS, so a single partial batch for any script makes the
            // whole call return false.
            bool result = true;
            // Every known script id is processed in turn, and ids whose parameters are null are
            // skipped without touching the table.
            foreach (string scriptId in Scripts.Inst.GetScriptIds())
            {
                Script scriptParams = Scripts.Inst.GetParams(scriptId);
                if (scriptParams == null)
                {
                    continue;
                }

                // Each pass removes the oldest rows of this script only, by its own day threshold.
                int removeOlderThen = scriptParams.GetParamInt("_remove_older_than");
                MySqlCommand mySqlCommand = _dbConnection.CreateCommand();
                // Selects rows for this script whose age in whole days exceeds the threshold,
                // oldest first, capped at the limit. For example, with a threshold of 7, a row 8
                // days old qualifies and a row exactly 7 days old does not. The script id is bound
                // as a parameter, while the threshold and the limit are formatted into the text as
                // integers.
                mySqlCommand.CommandText = string.Format("SELECT * FROM {0} WHERE {4} = @scriptId AND TIMESTAMPDIFF(DAY, {1}, NOW()) > {2} ORDER BY {1} LIMIT {3}", "jsDebug", "time", removeOlderThen, LIMIT_FOR_EXPIRED_DEBUG_RAWS, "fileName");
                mySqlCommand.Parameters.AddWithValue("@scriptId", scriptId);
                // Declared outside the try, so rows read before an exception are still logged and
                // reported after the catch.
                List<Tuple<string, string, string, string, string>> expiredRaws = new List<Tuple<string, string, string, string, string>>();
                try
                {
                    // Only the ids are kept here, because the DELETE below matches rows by id and
                    // not by age again.
                    List<string> removedRaws = new List<string>();
                    int rawsForScript = 0;
                    using (MySqlDataReader mySqlDataReader = mySqlCommand.ExecuteReader())
                    {
                        while (mySqlDataReader.Read())
                        {
                            rawsForScript++;
                            expiredRaws.Add(new Tuple<string, string, string, string, string>(
                                mySqlDataReader["id"].ToString(),
                                mySqlDataReader["time"].ToString(),
                                mySqlDataReader["fileName"].ToString(),
                                mySqlDataReader["line"].ToString(),
                                mySqlDataReader["message"].ToString()));
                            removedRaws.Add(mySqlDataReader["id"].ToString());
                        }
                    }

                    // The DELETE runs only when at least one row was read.
                    if (removedRaws.Count > 0)
                    {
                        // The same command object is reused for the DELETE; its @scriptId
                        // parameter stays attached, but the new text matches only by id.
                        string whereClause = buildWhereClause("id", removedRaws);
                        mySqlCommand.CommandText = string.Format("DELETE FROM {0} {1}", "jsDebug", whereClause);
                        mySqlCommand.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and the loop goes on, so a failure for one script
                    // does not stop the checks for the others.
                    Program.Log.InfoFormat("Failed to check expired debug data. Ex: {0}", ex.ToString());
                }

                // Each collected row is logged on its own line with its five columns, in the order
                // read.
                expiredRaws.ForEach((item) =>
                {
                    Program.Log.InfoFormat("Expired raw from {0} was removed. Data: {1}|{2}|{3}|{4}|{5}",
                        "jsFatalErrors", item.Item1, item.Item2, item.Item3, item.Item4, item.Item5);
                });

                // One summary INFO event per script carries the row count and is sent under the
                // controller's own source type and id.
                if (expiredRaws.Count > 0)
                {
                    string eventMessage = string.Format(
                       "{0} raws from {1} related to script {2} were removed",
                       expiredRaws.Count,
                       "jsFatalErrors",
                       scriptId);

                    Msg removeEvent = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
                    removeEvent.SetParam("param0", eventMessage);
                    _eventSender.SendEvent(removeEvent);
                }

                // Example with a limit of 100: 0 rows or 100 rows leave the result unchanged,
                // while 37 rows set it to false.
                if (expiredRaws.Count != 0 && expiredRaws.Count != LIMIT_FOR_EXPIRED_DEBUG_RAWS)
                {
                    //we should return false to decrease delay of reading raws because there are no more expired raws
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Close connection with MelsaNia controller.
        /// </summary>
        private void safeCloseComChannel()
        {
            // Any exception from the notification, the pause or the close is logged and not
            // rethrown, so callers can go on with the rest of their teardown.
            try
            {
                ControllerCloseConnectionNotification();
                // The 600 ms pause blocks the calling thread and runs whether or not the
                // notification got a reply.
                System.Threading.Thread.Sleep(600);
                _comChannel.Close();
                Program.Log.Info("Controller disconnected (TCP).");
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Exception was thrown during safeCloseComChannel. Exception: {0}", e.Message);
            }
        }

        /// <summary>
        /// Sends a close-connection packet with up to three attempts. Success means a reply whose
        /// first command byte is 1; every other outcome is only logged, and the caller carries on
        /// either way.
        /// </summary>
        private void ControllerCloseConnectionNotification()
        {
            Packet commandPacket = new Version46.Packets.CloseConnectionPacket(1);
            Packet response = executeCommand(commandPacket, 3, _dataHolder.IsAllLogLevel);

            if (response == null)
            {
                Program.Log.Error("Failed to handle controller close connection notification. No response");
            }
            else if (response.Command.Length == 0 || response.Command[0] != 1)
            {
                Program.Log.Error("Failed to handle controller close connection notification. Bad response was received.");
            }
        }

        /// <summary>
        /// Update MelsaNiaState and notify Intellect about new state.
        /// </summary>
        /// <param name="newState">Specified state.</param>
        private void updateMelsaNiaState(MelsaNiaState newState)
        {
            // Comparing the whole state first means SendStateToIntellect runs only when at least
            // one field differs from the stored state.
            if (_state == newState)
            {
                return;
            }

            _state = newState;
            SendStateToIntellect();
        }

        /// <summary>
        /// Reads description from controller
        /// </summary>
        /// <returns>Successfullness of operation</returns>
        private bool readDescriptionFromController()
        {
            // Attribute names in configuration database - corresponding names in intellect database
            Dictionary<string, string> nameMatcher = new Dictionary<string, string>
            {
                { "devName",             "_devName" },
                { "devSN",               "_devSN" },
                { "devFwVersion",        "_devFwVersion" },
                { "devFwCompDate",       "_devFwCompDate" },
                { "devAppVersion",       "_devAppVersion" },
                { "devAppCompDate",      "_devAppComDate" },
                { "devGateway",          "_ip_gate" },
                { "devMask",             "_ip_mask" },
                { "lastUpdateUniqueId",  "_devLastUpdateId" },
                { "devMACeth0",          "_mac" },
            };

            try
            {
                using (MySqlCommand cmdRead = _dbConnection.CreateCommand())
                {
                    // The IN list is built from the ten keys of nameMatcher, joined with "','"
                    // inside the surrounding quotes, so only those parameter rows are read.
                    cmdRead.CommandText = string.Format("select paramName, paramValue, lastUpdate from {0} where paramName IN ('{1}')",
                         "devInfoConfig", string.Join("','", nameMatcher.Keys.Select(k => k).ToList()));
                    // Keys are the names on the right side of nameMatcher. Add throws if the table
                    // returns the same paramName twice, and the outer catch then turns that into a
                    // false result.
                    Dictionary<string, object> descriptionFromController = new Dictionary<string, object>(); ;
                    using (MySqlDataReader mysqlReader = cmdRead.ExecuteReader())
                    {
                        while (mysqlReader.Read())
                        {
                            string sPropName = mysqlReader["paramName"].ToString();
                            string sPropValue = mysqlReader["paramValue"].ToString();
                            // The two compilation dates are normalized by convertCompilationDate,
                            // the MAC address is uppercased, and every other value is stored as
                            // read.
                            if (sPropName == "devFwCompDate" || sPropName == "devAppCompDate")
                            {
                                descriptionFromController.Add(nameMatcher[sPropName], convertCompilationDate(sPropValue));
                            }
                            else if (sPropName == "devMACeth0")
                            {
                                descriptionFromController.Add(nameMatcher[sPropName], sPropValue.ToUpper());
                            }
                            else
                            {
                                descriptionFromController.Add(nameMatcher[sPropName], sPropValue);
                                if (sPropName == "lastUpdateUniqueId")
                                {
                                    // The lastUpdateUniqueId row also produces a derived
                                    // _devLastUpdateDate taken from its lastUpdate column. A value
                                    // there that is not a DateTime makes the cast throw into the
                                    // catch.
                                    DateTime lastUpdateDateTime = (DateTime)mysqlReader["lastUpdate"];
                                    descriptionFromController.Add("_devLastUpdateDate", lastUpdateDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                                }
                            }

                        }
                        object firmwareVersion;
                        // When a firmware version was read, _devName is replaced based on its
                        // first character: "1" and "2" map to fixed names, and anything else
                        // becomes "UNKNOWN". An empty version string makes Substring throw, which
                        // ends in the catch and a false result.
                        if (descriptionFromController.TryGetValue("_devFwVersion", out firmwareVersion))
                        {
                            // For example, a firmware version of "2.14.0" gives the type code "2".
                            string typecode = firmwareVersion.ToString().Substring(0, 1);
                            switch (typecode)
                            {
                                case "1":
                                    descriptionFromController["_devName"] = "MelsaNia";
                                    break;
                                case "2":
                                    descriptionFromController["_devName"] = "Cyrovex EWE4";
                                    break;
                                default:
                                    descriptionFromController["_devName"] = "UNKNOWN";
                                    break;
                            }
                        }

                        // At the first value that differs from the stored parameter, the whole
                        // dictionary is passed to UpdateParams once and the method returns. When
                        // nothing differs, it also returns true, but without updating.
                        foreach (KeyValuePair<string, object> prop in descriptionFromController)
                        {
                            string currentValue = _dataHolder.Params.Value.GetParam(prop.Key);
                            if (currentValue != prop.Value.ToString())
                            {
                                UpdateParams(descriptionFromController);
                                return true;
                            }
                        }
                        Program.Log.Debug("No need to update description of controller.");
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any database, cast or parsing exception in the block above is logged and leads
                // to the false result below.
                Program.Log.ErrorFormat("Failed to read description. Exception was thrown. {0}", ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Converts compilation date (if it's in oldformat) to the new one.
        /// </summary>
        /// <param name="val">Compilation date in oldformat</param>
        /// <returns>Compilation date in yyyy-MM-dd HH:mm:ss format</returns>
        private string convertCompilationDate(string val)
        {
            DateTime compilationDate;
            // The pattern expects a month abbreviation, day, year and time. Double spaces are
            // collapsed first, so a single-digit day padded with an extra space still parses, and
            // the en-US culture supplies the English month names.
            string datePattern = "MMM d yyyy HH:mm:ss";
            if (DateTime.TryParseExact(val.Replace("  ", " "), datePattern, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out compilationDate))
            {
                return compilationDate.ToString("yyyy-MM-dd HH:mm:ss");
            }

            Program.Log.WarnFormat("Failed to convert compilation date. Val: {0}", val);
            // On a parse failure the input comes back unchanged, so the caller still stores a
            // value instead of failing.
            return val;
        }

        /// <summary>
        /// Update state of outputs.
        /// </summary>
        /// <returns>True - if successfull update. Otherwise - false.</returns>
        private bool updateOutputsStates()
        {
            Version46.Packets.ReadOutputsStatus readOutputPacket = new Version46.Packets.ReadOutputsStatus(1);
            Packet response = executeCommand(readOutputPacket, 3, _dataHolder.IsAllLogLevel);
            // A reply must be exactly four bytes long; anything else, including no reply, makes
            // the method return false before any state changes.
            if (response == null || response.Command.Length != 4)
            {
                Program.Log.Error("Failed to update state of outputs");
                return false;
            }

            // Byte 3 equal to 1 sets the Dec flag. This happens before the check for outputs, so
            // the flag is updated even when no outputs are configured.
            updateDecState(response.Command[3] == 1);

            IEnumerable<BaseChild> allOutputs = findAllOutputs();
            if (allOutputs.Count() == 0)
            {
                return true;
            }

            // Bytes 1 and 2 form a 16-bit mask with byte 1 as the high part. Example: bytes 0x01
            // and 0x05 give 0x0105, so outputs 1, 3 and 9 are on and output 2 is off.
            int statesOfOutputs = (response.Command[1] << 8) + response.Command[2];

            foreach (BaseChild child in allOutputs)
            {
                // Outputs without a number are skipped. Output n reads bit n-1 of the mask, and
                // each child is cast to Output for the update.
                if (child.Number.HasValue)
                {
                    bool stateOfOut = ((statesOfOutputs >> (child.Number.Value - 1)) & 1) == 1;
                    (child as Output).UpdateState(stateOfOut);
                }
            }

            return true;
        }

        /// <summary>
        /// Update state of inputs.
        /// </summary>
        /// <returns>True - if successfull update. Otherwise - false.</returns>
        private bool updateInputsStates()
        {
            Version46.Packets.GetInputStatesPacket inputStates = new Version46.Packets.GetInputStatesPacket(1);
            Packet response = executeCommand(inputStates, 3, _dataHolder.IsAllLogLevel);
            // Only a missing reply is rejected here; the reply length is not checked before bytes
            // 0 to 2 are read.
            if (response == null)
            {
                Program.Log.Error("Failed to update states of inputs.");
                return false;
            }

            // Builds a 24-bit mask with byte 0 as the high part, byte 1 as the middle and byte 2
            // as the low part. Example: bytes 0x00, 0x01, 0x02 give 0x000102.
            int v = response.Command[2] + (response.Command[0x01] << 8) + (response.Command[0x00] << 0x10);
            foreach (BaseChild child in findAllInputs())
            {
                bool? blocked;
                // A cleared bit means true. With v = 0x000102, input 1 (bit 0 clear) gets true and
                // input 2 (bit 1 set) gets false. A null Number makes the lifted expression null,
                // and the comparison then yields false.
                bool state = (((v & (1 << (child.Number - 1)))) == 0) ? true : false;
                ((Input)child).UpdateState(state);

                blocked = ((Input)child).Blocked;

                // Inputs 21 to 24 that are not blocked (a null Blocked counts as not blocked) and
                // whose _mode is between 107 and 112 also drive the controller-wide Bat, Ac, Tmp
                // and Dr flags.
                if (child.Number >= 21 && child.Number <= 24 && !(blocked == true))
                {
                    int InputMode = ((Input)child).Parameters.GetParamAsInt32("_mode");

                    if (InputMode >= 107 && InputMode <= 112)
                    {

                        // Update main input state
                        int InputNo = child.Number.Value;
                        // The struct is copied before one field is changed. updateMelsaNiaState
                        // compares it with _state and notifies Intellect only when a field has
                        // actually changed.
                        MelsaNiaState inputsState = _state;
                        switch (InputNo)
                        {
                            case 21:
                                inputsState.Bat = state;
                                break;
                            case 22:
                                inputsState.Ac = state;
                                break;
                            case 23:
                                inputsState.Tmp = state;
                                break;
                            case 24:
                                inputsState.Dr = state;
                                break;
                        }
                        // Each qualifying input calls updateMelsaNiaState on its own, so several
                        // flag changes in one pass can send several notifications.
                        updateMelsaNiaState(inputsState);

                    }

                }
                // For an input with _blocked equal to 1 that still needs a refresh, konfWej is
                // read from the sensorsNas row whose id is the input number. A value of 0 passes
                // true to UpdateBlocked. If no row exists, reading column 0 throws and the catch
                // logs it.
                if (((Input)child).Parameters.GetParamAsInt32("_blocked") == 1 && ((Input)child).NeedToUpdateBlocked)
                {
                    MySqlCommand cmdRead = _dbConnection.CreateCommand();
                    cmdRead.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}",
                        "konfWej", "sensorsNas", "id", ((Input)child).Number);
                    try
                    {
                        using (MySqlDataReader mysqlReader = cmdRead.ExecuteReader())
                        {
                            mysqlReader.Read();

                            ((Input)child).UpdateBlocked(int.Parse(mysqlReader[0].ToString()) == 0);

                        }

                    }
                    catch (Exception ex)
                    {
                        Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", cmdRead.CommandText, ex.Message);
                    }

                }

                // Runs once per input inside the loop and passes the holder's current state and
                // Updating flag back to it.
                _dataHolder.UpdateState(_dataHolder.State, _dataHolder.Updating, null);
            }

            // Runs after the loop, so inputs with a bad configuration end as LinkState.UNKNOWN
            // whatever state was decoded for them above.
            IEnumerable<BaseChild> badConfigInputs = findInputsWithBadConfig();
            badConfigInputs.ToList().ForEach((baseChild) =>
            {
                baseChild.UpdateState(LinkState.UNKNOWN);
            });

            return true;
        }

        /// <summary>
        /// Update state of dec.
        /// </summary>
        /// <param name="newDecState"></param>
        private void updateDecState(bool newDecState)
        {
            // Copies the struct, changes only Dec and passes it on, so the notification fires only
            // when Dec itself changes.
            MelsaNiaState newState = _state;
            newState.Dec = newDecState;
            updateMelsaNiaState(newState);
        }

        /// <summary>
        /// Update state of readers.
        /// </summary>
        /// <returns>True - if successfull update. Otherwise - false.</returns>
        private bool updateReadersStates()
        {
            // Only readers whose Active state is UNKNOWN are queried, using aktywny from the
            // kdReaders row with the matching numRdr. The integer is cast to ActiveState, so once
            // a reader's state is known it is not read again.
            foreach (Reader reader in findAllReaders())
            {
                if (reader.Active != ActiveState.UNKNOWN)
                {
                    continue;
                }

                MySqlCommand cmdRead = _dbConnection.CreateCommand();
                cmdRead.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}",
                    "aktywny", "kdReaders", "numRdr", reader.Number);
                try
                {
                    using (MySqlDataReader mysqlReader = cmdRead.ExecuteReader())
                    {
                        mysqlReader.Read();
                        reader.UpdateState((ActiveState)int.Parse(mysqlReader[0].ToString()));
                    }
                }
                catch (Exception ex)
                {
                    Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", cmdRead.CommandText, ex.ToString());
                }
            }

            // This one reply feeds the readers, the IOX windas and the virtual readers below.
            Version46.Packets.GetReaderStatesPacket getReaderStatesCommand = new Version46.Packets.GetReaderStatesPacket(1);
            Packet response = executeCommand(getReaderStatesCommand, 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to update states of readers.");
                return false;
            }

            // A short reply is logged and the method returns true without changing any reader,
            // winda or virtual reader state.
            if (response.Command.Length < 104)
            {
                Program.Log.Error("Failed to update readers state. Wrong answer length. Maybe problem with firmware version");
                return true;
            }

            foreach (BaseChild child in findAllReaders())
            {
                List<ReaderState> states = new List<ReaderState>();
                // Reader n uses the byte pair at indexes 2n-2 and 2n-1. For example, reader 3
                // reads bytes 4 and 5.
                byte return1 = response.Command[((child.Number.Value - 1) * 2) + 0];
                byte return2 = response.Command[(child.Number.Value * 2) - 1];

                // Bit 7 of the first byte chooses between denied and granted, so every reader's
                // list holds exactly one of these two states.
                states.Add(BitUtils.GetBit(return1, 7) ? ReaderState.ACCESS_DENIED : ReaderState.ACCESS_GRANTED);
                if (BitUtils.GetBit(return1, 6))
                {
                    states.Add(ReaderState.SLUICE_LOCKED);
                }

                if (BitUtils.GetBit(return1, 5))
                {
                    states.Add(ReaderState.DOOR_LOCKED);
                }

                if (BitUtils.GetBit(return1, 3))
                {
                    states.Add(ReaderState.ALARM);
                }

                if (BitUtils.GetBit(return1, 1))
                {
                    states.Add(ReaderState.DOOR_OPEN);
                }

                if (BitUtils.GetBit(return1, 0))
                {
                    states.Add(ReaderState.EXIT_BUTTON);
                }

                // When relay bit 2 of the first byte and hold bit 3 of the second byte are both
                // set, one combined state is added; otherwise each set bit adds its own state.
                if (BitUtils.GetBit(return1, 2) && BitUtils.GetBit(return2, 3))
                {
                    states.Add(ReaderState.UNLOCKED_TO_LONG); // Replaces RELAY_UNLOCK and DOOR_HOLD
                }
                else
                {
                    if (BitUtils.GetBit(return1, 2))
                    {
                        states.Add(ReaderState.RELAY_UNLOCK);
                    }
                    if (BitUtils.GetBit(return2, 3))
                    {
                        states.Add(ReaderState.DOOR_HOLD);
                    }
                }

                if (BitUtils.GetBit(return2, 5))
                {
                    states.Add(ReaderState.EMERGENCY_BUTTON);
                }

                if (BitUtils.GetBit(return2, 4))
                {
                    states.Add(ReaderState.READER_TAMPER);
                }

                if (BitUtils.GetBit(return2, 2))
                {
                    states.Add(ReaderState.DOOR_CRACKED);
                }

                if (BitUtils.GetBit(return2, 6))
                {
                    states.Add(ReaderState.ZONE_ARMED);
                }

                if (BitUtils.GetBit(return2, 7))
                {
                    states.Add(ReaderState.DURESS);
                }

                ((Reader)child).UpdateReaderState(states);
            }

            // Applied after decoding, so readers with a bad configuration end as UNKNOWN.
            IEnumerable<BaseChild> badConfigReaders = findReadersWithBadConfig();
            badConfigReaders.ToList().ForEach((baseChild) =>
            {
                baseChild.UpdateState(LinkState.UNKNOWN);
            });

            foreach (var child in findAllIoxWindas())
            {
                if (child.Number != null)
                {
                    // Winda n takes its status from byte 35+n, so winda 1 reads byte 36. Exactly
                    // 0x80 means LINK_SET, and any other value means LINK_LOST.
                    bool isWindaValid = response.Command[35 + child.Number.Value] == 0x80;
                    child.UpdateState(isWindaValid ? LinkState.LINK_SET : LinkState.LINK_LOST);
                }
            }

            // A virtual reader numbered MIN_VIRTUAL_READER_NUMBER reads byte 40, the next number
            // reads byte 41, and so on. Readers without a number are set to UNKNOWN and get no
            // state list.
            var allVirtualReaders = findAllVirtualReaders();
            foreach (var virtualReader in allVirtualReaders)
            {
                // Check for valid virtual reader number
                if (virtualReader.Number == null)
                {
                    ((VirtualReader)virtualReader).UpdateState(LinkState.UNKNOWN);
                    continue;
                }

                // Create state list
                List<ReaderState> states = new List<ReaderState>();

                // Get relevant byte from controller response (based on virtual reader number)
                byte virtualReaderByte = response.Command[40 + virtualReader.Number.Value - MIN_VIRTUAL_READER_NUMBER];

                // Check if virtual reader is in "Unlock" mode
                if (BitUtils.GetBit(virtualReaderByte, 0))
                {
                    states.Add(ReaderState.RELAY_UNLOCK);
                }

                // Check if virtual reader is locked
                if (BitUtils.GetBit(virtualReaderByte, 1))
                {
                    states.Add(ReaderState.DOOR_LOCKED);
                }

                // Check if virtual reader was tied to a sensor (input)
                if (virtualReader.Parameters.GetParamAsInt32("_input") > 0)
                {
                    // Based on the value of bits 3/4 cyrovex can check the status of the virtual reader input (sensor)
                    int sensorTampering = (virtualReaderByte >> 2) & 3;
                    // The value comes from bits 2 and 3 of the byte and is only checked when
                    // _input is above zero. For example, 0b0000_0100 gives 1 (DOOR_OPEN),
                    // 0b0000_1100 gives 3 (DOOR_FAULT), and 2 adds nothing.
                    switch (sensorTampering)
                    {
                        // In case cyrovex cannot detect any communication with the sensor (on the 8-pin header) - generate Door Tamper event
                        case 0:
                            states.Add(ReaderState.DOOR_TAMPER);
                            break;
                        // When the sensor contact is closed - create a Door Open event
                        case 1:
                            states.Add(ReaderState.DOOR_OPEN);
                            break;
                        // If no communication is detected, and the electric lock is in "Unlock" state - Create a Door Fault event
                        case 3:
                            states.Add(ReaderState.DOOR_FAULT);
                            break;
                        // Do nothing in case the sensor is detected by cyrovex and the contact is open (Door Close)
                        default:
                            break;
                    }
                }


                // Update state of virtual reader
                ((VirtualReader)virtualReader).UpdateState(states);
            }

            // Returns true even when some database reads for Active states failed above, since
            // those are only logged.
            return true;
        }

        /// <summary>
        /// Update state of security zones
        /// </summary>
        private bool updateZonesStates()
        {
            var getIasStatusPacket = new Version46.Packets.GetIASStatusPacket(1, 0);

            Packet response = executeCommand(getIasStatusPacket, 3, _dataHolder.IsAllLogLevel);

            if (response == null)
            {
                Program.Log.Error("Failed to update zones of inputs.");
                return false;
            }

            // Byte 2 holds the zone count and the zone records start at offset 3. Each zone has a
            // 4-byte serial number, a type byte, a device count, and then 5 bytes per device (a
            // 4-byte address and a status byte). A zone with two devices therefore takes 4+1+1+10
            // = 16 bytes.
            int zonesCount = response.Command[2];
            int responseLength = 3;

            Dictionary<UInt32, Tuple<byte, bool, bool>> zonesTamperOn = new Dictionary<UInt32, Tuple<byte, bool, bool>>();

            for (int i = 0; i < zonesCount; i++)
            {
                UInt32 serialNumber = ByteUtils.ConvertArrayToUInt32LH(response.Command, responseLength, 4);
                responseLength += 4;
                byte type = response.Command[responseLength];
                responseLength++;
                int zoneDevicesCount = response.Command[responseLength];
                responseLength++;
                bool isZoneTampered = false;
                bool isDeviceInAlarm = false;
                for (int j = 0; j < zoneDevicesCount; j++)
                {
                    UInt32 deviceAddress = ByteUtils.ConvertArrayToUInt32LH(response.Command, responseLength, 4);
                    // The address is reduced modulo 10000 before the input lookup. For example,
                    // 1230045 becomes 45.
                    deviceAddress %= 10000;
                    responseLength += 4;
                    byte isDeviceConfigured = response.Command[responseLength];
                    responseLength++;
                    // Bit 0 of the zone type marks the zone as active. The value is the same for
                    // every device in the zone.
                    bool isZoneActive = (type & 1) > 0;
                    Input deviceInput = findObjectByAddress<Input>((int)deviceAddress);
                    // Devices with no matching input are skipped by the null-conditional call, but
                    // their status bytes still count toward tamper and alarm below.
                    deviceInput?.UpdateIASState(isDeviceConfigured, isZoneActive);
                    // The high bit of a device status marks tamper, and a single tampered device
                    // marks the whole zone.
                    if ((isDeviceConfigured & 0b1000_0000) > 0)
                    {
                        isZoneTampered = true;
                    }

                    // The low seven bits equal to 0x02, without the tamper bit, mark an alarm. For
                    // example, 0x02 is an alarm, while 0x82 only counts as tamper.
                    if (((isDeviceConfigured & 0b0111_1111) == 0x02) && ((isDeviceConfigured & 0b1000_0000) == 0))
                    {
                        isDeviceInAlarm = true;
                    }
                }
                // The indexer is used instead of Add, so a repeated serial number overwrites the
                // earlier zone instead of throwing.
                zonesTamperOn[serialNumber] = Tuple.Create(type, isZoneTampered, isDeviceInAlarm);
            }

            // The whole map goes to ZoneStorage in one event, tagged with this controller's source
            // id.
            ZoneStorage.Instance.OnNewEvent(new NewZoneStateReceivedEvent(_dataHolder.Params.Value.SourceId, zonesTamperOn));
            return true;
        }

        /// <summary>
        /// Update state of KONE controllers
        /// </summary>
        private bool updateEvriDorsStates()
        {
            // Settings are looked up by the "_kone_group" parameter. A null result returns true
            // without sending any command to the controller.
            Dictionary<string, List<Msg>> koneGroupSettings = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (null == koneGroupSettings)
            {
                // No links given
                return true;
            }

            Packet response = executeCommand(new Version46.Packets.GetEvriDorsStatesPacket(1), 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to get KONE state.");
                return false;
            }

            // Byte 0 holds the record count, and the 5-byte records start at offset 1: a 4-byte
            // controller number, then a state byte. For example, record 2 has its number at bytes
            // 11 to 14 and its state at byte 15.
            int responseControllersCount = response.Command[0];
            for (int i = 0; i < responseControllersCount; i++)
            {
                UInt32 controllerNumber = ByteUtils.ConvertArrayToUInt32LH(response.Command, i * 5 + 1, 4);
                // Records are matched to configured entries by getControllerNumber of their
                // SourceId, and unmatched records are skipped. A missing
                // "MELSANIA_KONE_GROUP_CONTROLLER" key throws, and nothing in this method catches
                // it.
                Msg controller = koneGroupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => getControllerNumber(c.SourceId) == controllerNumber);

                if (null != controller)
                {
                    // The stored object is looked up under the first "MELSANIA_KONE_GROUP" entry
                    // together with the matched controller's id.
                    KoneObject evriDor = Storage.Inst.GetEvriDor(koneGroupSettings["MELSANIA_KONE_GROUP"][0].SourceId, controller.SourceId);

                    byte controllerState = response.Command[i * 5 + 5];
                    // Events are raised only when the state byte changes, and the new byte is
                    // stored first. Example: 0x03 yields LINK_LOST and NO_HEARTBEAT, while 0x00
                    // yields only LINK_SET.
                    if (evriDor.State != controllerState)
                    {
                        evriDor.State = controllerState;
                        List<string> events = new List<string> { BitUtils.GetBit(controllerState, 0) ? "LINK_LOST" : "LINK_SET" };
                        if (BitUtils.GetBit(controllerState, 1))
                        {
                            events.Add("NO_HEARTBEAT");
                        }
                        StatesManager.Inst.UpdateState(controller.SourceType, controller.SourceId, events.ToArray());
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Reads all fatal errors from controller.
        /// Errors are sending as events.
        /// </summary>
        /// <returns>True if successfully updated. Otherwise, false</returns>
        private bool readFatalErrors(List<string> scriptIds)
        {
            // An empty list returns true without any query; a list containing "*" reads the rows
            // of every script.
            if (scriptIds.Count == 0)
            {
                return true;
            }

            string whereClause = buildWhereClause("fileName", scriptIds);

            MySqlCommand cmdReadFatalErrors = _dbConnection.CreateCommand();
            // Reads at most 50 rows per call, in id order, so later rows wait for the next call.
            cmdReadFatalErrors.CommandText = string.Format(
                "SELECT {0},{1},{2},{3},{4} FROM {5} {6} ORDER BY {7} LIMIT 50",
                "id",
                "time",
                "fileName",
                "line",
                "message",
                "jsFatalErrors",
                whereClause,
                "id");
            try
            {
                List<string> rowIdToDelete = new List<string>();
                using (MySqlDataReader mysqlReader = cmdReadFatalErrors.ExecuteReader())
                {
                    while (mysqlReader.Read())
                    {
                        rowIdToDelete.Add(mysqlReader["id"].ToString());

                        string msg = mysqlReader["message"].ToString();
                        string filename = mysqlReader["fileName"].ToString();
                        string line = mysqlReader["line"].ToString();
                        // Each row becomes a FATAL_ERRORS_ROW event. For a known script that is
                        // not in debug mode, the action becomes "SCIPT_FATAL_ERROR" and param0 is
                        // filled in from the resource format.
                        Msg fatalErrorEvent = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "FATAL_ERRORS_ROW");
                        fatalErrorEvent.SetParam("message", msg);
                        fatalErrorEvent.SetParam("filename_script_id", filename);
                        fatalErrorEvent.SetParam("line", line);
                        // The timestamp keeps milliseconds, unlike the other formatted dates in
                        // this class.
                        fatalErrorEvent.SetParam("datetime", mysqlReader.GetDateTime("time").ToString("yyyy-MM-dd HH:mm:ss.fff"));
                        Script scriptParams = Scripts.Inst.GetParams(filename);
                        if (scriptParams != null && !scriptParams.GetParamBool("_debug_mode"))
                        {
                            fatalErrorEvent.Action = "SCIPT_FATAL_ERROR";
                            fatalErrorEvent.SetParam("param0", string.Format(Resources.ScriptFatalErrorParam0Format,
                                scriptParams.GetParam("name"), filename, line, msg));
                        }
                        _eventSender.SendEvent(fatalErrorEvent);
                    }
                }

                // Deleting by the ids actually read leaves rows added in the meantime for the next
                // call.
                if (rowIdToDelete.Count > 0)
                {
                    cmdReadFatalErrors = _dbConnection.CreateCommand();
                    cmdReadFatalErrors.CommandText = string.Format(
                       "DELETE FROM {0} {1}",
                       "jsFatalErrors",
                       buildWhereClause("id", rowIdToDelete));

                    cmdReadFatalErrors.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Rows whose events were already sent stay in the table when the delete fails, so
                // the next call sends them again.
                Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", cmdReadFatalErrors.CommandText, ex.Message);
            }

            return false;
        }

        private string buildWhereClause(string fieldName, List<string> ids)
        {
            // A "*" anywhere in the list removes the filter entirely and returns an empty clause.
            if (ids.Contains("*"))
            {
                return string.Empty;
            }

            // The HashSet removes duplicate ids. A null id becomes an empty string, and each id is
            // escaped with MySqlHelper.EscapeString and quoted. Example: ids a, b, a with field id
            // give WHERE id in ('a','b').
            HashSet<string> uniqueScriptIds = new HashSet<string>();
            ids.ForEach((id) =>
            {
                uniqueScriptIds.Add("'" + MySqlHelper.EscapeString(id ?? string.Empty) + "'");
            });
            return string.Format("{0} {1} in ({2})", "WHERE", fieldName, string.Join(",", uniqueScriptIds.ToArray()));
        }

        /// <summary>
        /// Executes command on the controller.
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="numberOfAttempts">Max number of attempts to execute command</param>
        /// <returns>Controller reasponse on presented command. Null if failed to execute command.</returns>
        private Packet executeCommand(Packet command, int numberOfAttempts, bool isAllLogLevel)
        {
            // A count of zero or less writes nothing and returns null. A null reply and an
            // exception each use up one attempt, so three attempts means at most three writes.
            for (int i = 1; i <= numberOfAttempts; i++)
            {
                try
                {
                    // The sequence counter is passed by reference, so WritePacket can change the
                    // shared _dataHolder._seq. It is also told whether this is the first attempt.
                    CommandExecuter.WritePacket(_comChannel, command, ref _dataHolder._seq, i == 1, isAllLogLevel);

                    Packet response = readResponse(command);
                    if (response == null)
                    {
                        Program.Log.WarnFormat("Unsuccessful attempt to execute command. Number of attempt: {0}", i);
                        continue;
                    }

                    if (isAllLogLevel)
                    {
                        Program.Log.DebugFormat("Successful attempt. attempt: {0} command: {1}", i, command.ToString());
                    }


                    return response;
                }
                catch (Exception ex)
                {
                    Program.Log.ErrorFormat("Unsuccessful attempt to execute command. " +
                        "Number of attempt: {0} Exception: {1}", i, ex.Message);
                }
            }

            Program.Log.ErrorFormat("Failed to execute command. Command: {0}", command);
            return null;
        }


        /// <summary>
        /// Close all connections and update state of controller to LINK_LOST.
        /// </summary>
        /// <param name="closeSSHTunel">If true, close SSH tunel. Otherwise - leave it open for future use</param>
        /// <param name="addInfo">Additional information to log about why connection lost</param>
        private void safeCloseAllConnectionsAndGenerateLinkLost(bool closeSSHTunel = true, string addInfo = null)
        {
            // The channel is closed first because its close notification travels over that
            // channel. The database and the optional tunnel follow, and LINK_LOST is recorded
            // last, keeping the current Updating flag.
            safeCloseComChannel();
            if (_dbConnection != null)
            {
                _dbConnection.Close();
            }
            if (closeSSHTunel)
            {
                safeCloseSSHTunnel();
            }
            _dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, addInfo);
        }

        /// <summary>
        /// Read logs from MelsaNia.
        /// </summary>
        /// <returns>True if reading passed successfully. Otherwise - false.</returns>
        private bool readEvents()
        {
            // Stays null when the table is empty, which leads to returning true before any delete.
            int? lastId = null;

            List<Msg> messages = new List<Msg>();

            try
            {
                int eventCount = 0;
                using (MySqlCommand mySqlCommand = _dbConnection.CreateCommand())
                {
                    // Reads up to READ_EVENT_COUNT rows, oldest id first.
                    mySqlCommand.CommandText = string.Format("SELECT * FROM {0} ORDER BY id ASC LIMIT {1}", "kdLogs", READ_EVENT_COUNT);
                    using (MySqlDataReader mysqlReader = mySqlCommand.ExecuteReader())
                    {
                        while (mysqlReader.Read())
                        {
                            lastId = Convert.ToInt32(mysqlReader["id"].ToString());
                            // One row can produce zero, one or more messages, and suppressEvent
                            // drops some of them before sending.
                            IEnumerable<Msg> parsedEvents = parseEvent(mysqlReader);

                            foreach (Msg msg in parsedEvents)
                            {
                                if (!suppressEvent(msg))
                                {
                                    messages.Add(msg);
                                }
                            }
                            eventCount++;
                        }
                    }
                }

                // A full batch sets _hasEventsToRead, since more rows may still be waiting.
                _hasEventsToRead = eventCount == READ_EVENT_COUNT;

                if (!lastId.HasValue)
                {
                    return true;
                }

                using (MySqlCommand cmd = _dbConnection.CreateCommand())
                {
                    // Every row up to the last id read is deleted, including rows whose messages
                    // were suppressed. This happens before any event is sent.
                    cmd.CommandText = string.Format("DELETE FROM {0} where id<={1}", "kdLogs", (lastId.Value));
                    DbUtils.ExecuteNonQueryAndLog(cmd);
                }

                messages.ForEach((ne) =>
                {
                    _dataHolder.SendEvent(ne);

                    // After an action "16" event is sent, runAbsentPersonLogic runs unless
                    // notAbsentPerson is 1 or the holder is updating.
                    if (ne.Action == "16" && ne.GetParamAsInt32("notAbsentPerson") != 1 && !_dataHolder.Updating)
                    {
                        runAbsentPersonLogic(ne);
                    }
                });
            }
            catch (Exception ex)
            {
                // An exception before the delete leaves the rows in place for the next call, and
                // the method reports false.
                Program.Log.ErrorFormat("Failed to read events. Exception was thrown. {0}", ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clear integration table.
        /// </summary>
        private void clearIntegrationTable()
        {
            // A single reader with _isTNAReader set leaves the integration table untouched.
            if (_children.Where(r => r is Reader && r.Parameters.GetParamAsBool("_isTNAReader")).FirstOrDefault() != null)
            {
                return;
            }
            try
            {
                using (MySqlCommand mySqlCommand = _dbConnection.CreateCommand())
                {
                    mySqlCommand.CommandText = string.Format("DELETE FROM {0}", "integration");
                    int deletedCount = DbUtils.ExecuteNonQueryAndLog(mySqlCommand);
                    // Only counts above one are logged.
                    if (deletedCount > 1)
                    {
                        Program.Log.InfoFormat("Deleted from integration table: {0}", deletedCount);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and not rethrown, so callers are not told whether the table
                // was cleared.
                Program.Log.ErrorFormat("Failed to clear integration table. Exception was thrown. {0}", ex.Message);
            }
        }
    }
}
