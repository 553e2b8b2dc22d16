/*
 * Polls one controller through two paths, the packet channel `_comChannel` and the MySQL
 * connection `_dbConnection`, and turns what it reads into object states and events. State reads
 * (outputs, inputs, readers, zones, KONE group) send a packet through `executeCommand`, which
 * retries and returns the raw response. The update methods then decode bytes and bit masks from
 * `Command` into the child objects. Table reads (events, fatal errors, expired debug rows, device
 * description) select a bounded batch and delete only the ids they read. Controller-wide flags
 * live in `_state` and are reported only through `updateMelsaNiaState`, which sends nothing when
 * the value is unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Helpers.Factory;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version47.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen;
using JaldeRen.Logging;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Removes old `jsDebug` rows for each script that has params, one batch of at most
        /// `LIMIT_FOR_EXPIRED_DEBUG_RAWS` rows per script, then logs each removed row and sends one
        /// INFO event per script. It returns true only when every script removed either nothing or
        /// exactly a full batch.
        /// </summary>
        private bool checkExpiredFatalErrors()
        {
            bool retVal = true;
            foreach (var scriptID in Scripts.Inst.GetScriptIds())
            {
                var scriptParams = Scripts.Inst.GetParams(scriptID);
                if (scriptParams == null)
                    continue;

                // The value is a count of whole days. With 30, the `TIMESTAMPDIFF(DAY, time,
                // NOW()) > 30` filter picks rows older than 30 full days, oldest first because of
                // `ORDER BY time`. The `fileName` column is matched against the script id.
                int removeRawByDayCount = scriptParams .GetParamInt("_remove_older_than");
                var cmd = _dbConnection.CreateCommand();
                cmd.CommandText = String.Format("SELECT * FROM {0} WHERE {4} = @scriptId AND TIMESTAMPDIFF(DAY, {1}, NOW()) > {2} ORDER BY {1} LIMIT {3}",
                    "jsDebug", "time", removeRawByDayCount, 
                    LIMIT_FOR_EXPIRED_DEBUG_RAWS, "fileName");
                cmd.Parameters.AddWithValue("@scriptId", scriptID);

                // Rows are copied out while the reader is open, so they can be logged and counted
                // after the reader is disposed and the DELETE has run.
                List<Tuple<string, string, string, string, string>> deletedRaws = new List<Tuple<string, string, string, string, string>>();
                try
                {
                    List<string> ids = new List<string>();
                    int count = 0;
                    using (var r = cmd.ExecuteReader())
                        while (r.Read())
                        {
                            count++;
                            deletedRaws.Add(
                                new Tuple<string, string, string, string, string>(r["id"].ToString(),
                                r["time"].ToString(),
                                r["fileName"].ToString(),
                                r["line"].ToString(),
                                r["message"].ToString()));
                            ids.Add(r["id"].ToString());
                        }

                    // Rows are deleted by the ids just read, not by repeating the age filter, so
                    // only logged rows are removed. The guard also keeps `buildWhereClause` from
                    // receiving an empty list.
                    if (ids.Count > 0)
                    {
                        string whereClause = buildWhereClause("id", ids);
                        cmd.CommandText = String.Format("DELETE FROM {0} {1}", "jsDebug", whereClause);
                        cmd.ExecuteNonQuery();
                    }
                        
                }
                catch (Exception ex)
                {
                    Program.Log.InfoFormat("Failed to check expired debug data. Ex: {0}", ex.ToString());
                }

                deletedRaws.ForEach(item => Program.Log.InfoFormat("Expired raw from {0} was removed. Data: {1}|{2}|{3}|{4}|{5}", "jsFatalErrors", item.Item1, item.Item2, item.Item3, item.Item4, item.Item5));
                if (deletedRaws.Count > 0)
                {
                    string msg = String.Format("{0} raws from {1} related to script {2} were removed", deletedRaws.Count,
                        "jsFatalErrors", scriptID);
                    var eventMsg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
                    eventMsg.SetParam("param0", msg);
                    this._eventSender.SendEvent(eventMsg);
                }
                // A full batch keeps the result true, and so does an empty one. With a limit of
                // 100, removing 100 or 0 rows keeps true, while removing 40 makes it false.
                if (deletedRaws.Count != 0 && deletedRaws.Count != LIMIT_FOR_EXPIRED_DEBUG_RAWS)
                {
                    retVal = false;
                }

            }
            return retVal;
        }

        /// <summary>
        /// Builds a `WHERE field in (...)` filter from the ids, each escaped with
        /// `MySqlHelper.EscapeString`, wrapped in single quotes and de-duplicated. For example,
        /// `id` with ["5","5","7"] gives a clause with the two values '5' and '7'. A "*" anywhere
        /// in the list returns an empty string, so the caller's statement covers the whole table.
        /// Every caller in this class checks that the list is non-empty first.
        /// </summary>
        private string buildWhereClause(string fieldName, List<string> ids)
        {
            if (!ids.Contains("*"))
            {
                HashSet<string> uniqueScriptIds = new HashSet<string>();
                ids.ForEach(id =>
                {
                    uniqueScriptIds.Add(String.Format("'{0}'", MySqlHelper.EscapeString(id)));
                });
                return String.Format("WHERE {0} in ({1})", fieldName, string.Join(",", uniqueScriptIds.ToArray()));
            }
            else
                return String.Empty;
        }

        /// <summary>
        /// Sends the close notification, waits 600 ms, then closes the channel. An exception at any
        /// step is logged and not rethrown, so the caller always continues with its own cleanup.
        /// </summary>
        private void safeCloseComChannel()
        {
            try
            {
                ControllerCloseConnectionNotification();
                System.Threading.Thread.Sleep(600);
                _comChannel.Close();
                Program.Log.Info("Controller disconnected (TCP).");
            }
            catch (Exception ex)
            {

                Program.Log.ErrorFormat("Exception was thrown during safeCloseComChannel. Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Sends `CloseConnectionPacket` with a fixed sequence of 1 and up to 3 attempts. A reply
        /// counts as accepted only when its first command byte is 1. A missing or bad reply is only
        /// logged, and the channel is closed afterwards anyway.
        /// </summary>
        private void ControllerCloseConnectionNotification()
        {
            
            Packet cc= new CloseConnectionPacket(1); //fake sequence for close connection
            Packet r = executeCommand(cc, 3, _dataHolder.IsAllLogLevel);
            if (r == null)
            {
                Program.Log.Error("Failed to handle controller close connection notification. No response");
                return;
            }
            if (r.Command.Length == 0 || r.Command[0] != 1)
            {
                Program.Log.Error("Failed to handle controller close connection notification. Bad response was received.");
                return;
            }
        }

        /// <summary>
        /// Assigns `_state` and notifies only on change, so repeated polls that produce the same
        /// flags do not call `SendStateToIntellect` again.
        /// </summary>
        private void updateMelsaNiaState(MelsaNiaState newState)
        {
            if (_state == newState)
                return;

            _state = newState;
            this.SendStateToIntellect();
        }

        /// <summary>
        /// Reads the controller's identity rows from `devInfoConfig` and maps each `paramName` to a
        /// parameter key. It pushes the whole set through `UpdateParams` once if any value differs
        /// from the current one. It returns true when the read succeeds, whether or not anything
        /// changed. Any exception, including a duplicate `paramName` row that makes `values.Add`
        /// throw, leads to false.
        /// </summary>
        private bool readDescriptionFromController()
        {
            Dictionary<string, string> daraFromControllerKeys = new Dictionary<string, string>()
            {
                {"devName", "_devName"},
                {"devSN", "_devSN"},
                {"devFwVersion", "_devFwVersion"},
                {"devFwCompDate", "_devFwCompDate"},
                {"devAppVersion", "_devAppVersion"},
                {"devAppCompDate", "_devAppComDate"},
                {"devGateway", "_ip_gate"},
                {"devMask", "_ip_mask"},
                {"lastUpdateUniqueId", "_devLastUpdateId"},
                {"devMACeth0", "_mac"},
            };
            try
            {
                using (var cmd = _dbConnection.CreateCommand())
                {
                    // The IN list comes from the fixed dictionary keys joined as
                    // 'devName','devSN',… so every returned `paramName` is a key that the
                    // dictionary lookups below can find.
                    cmd.CommandText = String.Format("select paramName, paramValue, lastUpdate from {0} where paramName IN ('{1}')",
                        "devInfoConfig",
                        string.Join("','", daraFromControllerKeys.Select(k => k.Key).ToList()));
                    using (var reader = cmd.ExecuteReader())
                    {
                        var values = new Dictionary<string, object>();


                        while (reader.Read())
                        {
                            string curFieldName = reader["paramName"].ToString();
                            string curValue = reader["paramValue"].ToString();
                            if (curFieldName == "devFwCompDate" || curFieldName == "devAppCompDate")
                            {
                                values.Add(daraFromControllerKeys[curFieldName], convertCompilationDate(curValue));
                            }
                            else if (curFieldName == "devMACeth0")
                            {
                                values.Add(daraFromControllerKeys[curFieldName], curValue.ToUpper());
                            }
                            else
                            {
                                values.Add(daraFromControllerKeys[curFieldName], curValue);
                                if (curFieldName == "lastUpdateUniqueId")
                                {
                                    // `lastUpdate` is cast straight to `DateTime`. A NULL value
                                    // makes the cast throw, which ends in the catch and returns
                                    // false.
                                    DateTime dateTimeLastUpdate = (DateTime)reader["lastUpdate"];
                                    values.Add("_devLastUpdateDate", dateTimeLastUpdate.ToString("yyyy-MM-dd HH:mm:ss"));
                                }
                            }
                        }
                        // The device name is derived from the first character of the firmware
                        // version and overrides any devName read from the table. A firmware
                        // version of "1..." gives "MelsaNia".
                        object obj;
                        if (values.TryGetValue("_devFwVersion", out obj))
                        {
                            // An empty firmware version makes `Substring(0, 1)` throw, which also
                            // returns false.
                            var type = obj.ToString().Substring(0, 1);
                            if (type == "1")
                            {
                                values["_devName"] = "MelsaNia";
                            }
                            else if (type == "2")
                            {
                                values["_devName"] = "Cyrovex EWE4";
                            }
                            else
                            {
                                values["_devName"] = "UNKNOWN";
                            }
                        }
                        // Values are compared as strings against the current params. The first
                        // mismatch sends the complete dictionary, not only the changed keys, and
                        // returns immediately.
                        foreach (var f in values)
                        {
                            if (_dataHolder.Params.Value.GetParam(f.Key) != f.Value.ToString())
                            {

                                UpdateParams(values);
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

                Program.Log.ErrorFormat("Failed to read description. Exception was thrown. {0}", ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Turns a compile-time stamp into `yyyy-MM-dd HH:mm:ss` with en-US month names. Day
        /// numbers below 10 arrive padded with a second space, so the double space is collapsed for
        /// the single-`d` format to match. The sample next to the format becomes the same instant
        /// in the new layout. Unparsable input is returned unchanged after a warning.
        /// </summary>
        private string convertCompilationDate(string val)
        {
            DateTime dt;
            string format = "MMM d yyyy HH:mm:ss"; //"Jan  7 2018 14:38:05"
            if (DateTime.TryParseExact(val.Replace("  "," "), format,
                System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), System.Globalization.DateTimeStyles.None,
                out dt))
            {
                return dt.ToString("yyyy-MM-dd HH:mm:ss");
            }
            Program.Log.WarnFormat("Failed to convert compilation date. Val: {0}", val);
            return val;
        }

        /// <summary>
        /// Expects exactly 4 response bytes. Byte 3 drives the `Dec` flag, and bytes 1 and 2 form a
        /// 16-bit mask, high byte first, where output n reads bit n−1. For example, bytes 0x01,0x04
        /// give 0x0104 = 260: output 3 gives (260&gt;&gt;2)&amp;1 = 1 (on), output 9 gives
        /// (260&gt;&gt;8)&amp;1 = 1 (on), and output 1 gives 0 (off).
        /// </summary>
        private bool updateOutputsStates()
        {
            ReadOutputsStatus packet47 = new ReadOutputsStatus(1);

            var reader = executeCommand(packet47, 3, _dataHolder.IsAllLogLevel);
            if (reader == null || reader.Command.Length != 4)
            {
                Program.Log.Error("Failed to update state of outputs");
                return false;
            }

            // `Dec` is updated before the outputs are checked, so it is refreshed even when the
            // controller has no outputs.
            updateDecState(reader.Command[3] == 1);

            var outputs = findAllOutputs();

            if (outputs.Count() == 0)
                return true;

            int resultAsInt = (reader.Command[1] << 8) + reader.Command[2];

            foreach (var curOut in outputs)
            {
                if (!curOut.Number.HasValue)
                    continue;
                
                int chNum = curOut.Number.Value;
                var state = ((resultAsInt >> (chNum - 1)) & 1) == 1;

                ((Output)curOut).UpdateState(state);
            }
            return true;
        }

        /// <summary>
        /// Combines the first three response bytes into a 24-bit mask, `Command[0]` as the highest
        /// byte. Input n reads bit n−1 and is treated as active when that bit is clear. For
        /// example, bytes 0,0,0x01 make input 1 inactive and input 2 active.
        /// </summary>
        private bool updateInputsStates()
        {
            GetInputStatesPacket getInputStatesPacket = new GetInputStatesPacket(1);
            Packet reader = executeCommand(getInputStatesPacket, 3, _dataHolder.IsAllLogLevel);
            if (reader == null)
            {
                Program.Log.Error("Failed to update states of inputs.");
                return false;
            }

            int states = reader.Command[2] + (reader.Command[1] << 8) + (reader.Command[0] << 16);
            var inputs = findAllInputs();
            foreach (var curInput in inputs)
            {
                var state = (states & (1 << (curInput.Number - 1))) == 0;
                ((Input)curInput).UpdateState(state);

                var blocked = ((Input)curInput).Blocked;
                // Inputs 21–24 in modes 107–112 that are not blocked also drive the `Bat`, `Ac`,
                // `Tmp` and `Dr` flags of the controller state.
                if (curInput.Number >= 21 && curInput.Number <= 24)
                {
                    if (blocked == null || blocked.Value == false)
                    {
                        int mode = curInput.Parameters.GetParamAsInt32("_mode");
                        if (mode >= 107 && mode <= 112)
                        {
                            // MelsaNiaState is copied and then handed to updateMelsaNiaState. That
                            // call compares it against _state, so an unchanged flag does not
                            // resend the state.
                            var newState = _state;
                            switch (curInput.Number)
                            {

                                case 21: newState.Bat = state; break;
                                case 22: newState.Ac = state; break;
                                case 23: newState.Tmp = state; break;
                                case 24: newState.Dr = state; break;
                            }

                            updateMelsaNiaState(newState);
                        }
                    }
                }
                // For inputs whose `_blocked` param is 1 and that report `NeedToUpdateBlocked`,
                // reads `konfWej` from the `sensorsNas` row whose id is the input number. A value
                // of 0 sets blocked. A failed or empty read is only logged.
                if (curInput.Parameters.GetParamAsInt32("_blocked") == 1 && ((Input)curInput).NeedToUpdateBlocked)
                {
                    using (var cmd = _dbConnection.CreateCommand())
                    {
                        cmd.CommandText =
                            string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "konfWej", "sensorsNas", "id", ((Input)curInput).Number);
                        try
                        {
                            using (var r = cmd.ExecuteReader())
                            {
                                r.Read();
                                ((Input)curInput).UpdateBlocked(int.Parse(r[0].ToString()) == 0);
                            }
                        }
                        catch (Exception ex)
                        {
                            Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", cmd.CommandText, ex.Message);
                        }


                    }
                }

                // Reapplies the holder's current state and `Updating` flag after every input.
                _dataHolder.UpdateState(_dataHolder.State, _dataHolder.Updating);
            }

            //mark as unknown all inputs, which are related to readers with bad configuration
            var wrongInputs = findInputsWithBadConfig();
            // Runs after all inputs are decoded, so UNKNOWN overrides any state just set for
            // inputs tied to badly configured readers.
            foreach (var curIn in wrongInputs)
                curIn.UpdateState(LinkState.UNKNOWN);

            return true;
        }

        /// <summary>
        /// Uses the same copy, set and `updateMelsaNiaState` steps as the input flags, so an
        /// unchanged `Dec` value sends nothing.
        /// </summary>
        private void updateDecState(bool newDecState)
        {
            MelsaNiaState newState = _state;
            newState.Dec = newDecState;
            updateMelsaNiaState(newState);
        }

        /// <summary>
        /// Fills in unknown `Active` values from the database, then decodes the reader-state packet
        /// for physical readers, IOX links and virtual readers. A short reply is logged but returns
        /// true. Only a missing reply returns false.
        /// </summary>
        private bool updateReadersStates()
        {

            //update all readers with Unknown enabled state
            foreach (Reader curReader in findAllReaders())
            {
                // Only readers still marked UNKNOWN query `kdReaders`. The `aktywny` value is cast
                // directly to `ActiveState`, and a failed read leaves the reader UNKNOWN until the
                // next poll.
                if (curReader.Active == ActiveState.UNKNOWN)
                {
                    using (var cmd2 = _dbConnection.CreateCommand())
                    {
                        cmd2.CommandText =
                            string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "aktywny", "kdReaders", "numRdr", curReader.Number);
                        try
                        {
                            using (var r = cmd2.ExecuteReader())
                            {
                                r.Read();
                                curReader.UpdateState((ActiveState)int.Parse(r[0].ToString()));
                            }
                        }
                        catch (Exception ex)
                        {
                            Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", cmd2.CommandText, ex.ToString());
                        }
                    }
                }
            }


            GetReaderStatesPacket packet47 = new GetReaderStatesPacket(1);
            Packet reader = executeCommand(packet47, 3, _dataHolder.IsAllLogLevel);
            if (reader == null)
            {
                Program.Log.Error("Failed to update states of readers.");
                return false;
            }

            // 104 bytes is the smallest reply the fixed offsets below are checked against. A
            // shorter reply skips every reader update for this poll without counting as a
            // communication failure.
            if (reader.Command.Length < 104)
            {
                Program.Log.Error("Failed to update readers state. Wrong answer length. Maybe problem with firmware version");
                return true;
            }

            foreach (var curReader in findAllReaders())
            {
                List<ReaderState> states = new List<ReaderState>();

                // Each physical reader owns two adjacent bytes. Reader 3, for example, uses
                // `Command[4]` as b1 and `Command[5]` as b2.
                byte b1 = reader.Command[(curReader.Number.Value - 1) * 2]; //reader.Number - байт-состояние, см. 'PACK_STAT_RD'
                byte b2 = reader.Command[(curReader.Number.Value * 2) - 1]; //байт-тампер, см. 'PACK_STAT2_RD'

                // Bit 7 of b1 is cast, as 0 or 1, to the first `ReaderState` entry, so every list
                // has a base entry before the flag bits.
                states.Add((ReaderState)(BitUtils.GetBit(b1, 7) ? 1 : 0));

                if (BitUtils.GetBit(b1, 6)) states.Add(ReaderState.SLUICE_LOCKED);
                if (BitUtils.GetBit(b1, 5)) states.Add(ReaderState.DOOR_LOCKED);
                if (BitUtils.GetBit(b1, 3)) states.Add(ReaderState.ALARM);
                if (BitUtils.GetBit(b1, 1)) states.Add(ReaderState.DOOR_OPEN);
                if (BitUtils.GetBit(b1, 0)) states.Add(ReaderState.EXIT_BUTTON);

                // When b1 bit 2 and b2 bit 3 are both set, a single `UNLOCKED_TO_LONG` replaces
                // `RELAY_UNLOCK` and `DOOR_HOLD`. Either bit alone adds its own state.
                if (BitUtils.GetBit(b1, 2) && BitUtils.GetBit(b2, 3))
                    states.Add(ReaderState.UNLOCKED_TO_LONG);
                else
                {
                    if (BitUtils.GetBit(b1, 2)) states.Add(ReaderState.RELAY_UNLOCK);
                    if (BitUtils.GetBit(b2, 3)) states.Add(ReaderState.DOOR_HOLD);
                }

                if (BitUtils.GetBit(b2, 5)) states.Add(ReaderState.EMERGENCY_BUTTON);
                if (BitUtils.GetBit(b2, 4)) states.Add(ReaderState.READER_TAMPER);
                if (BitUtils.GetBit(b2, 2)) states.Add(ReaderState.DOOR_CRACKED);
                if (BitUtils.GetBit(b2, 6)) states.Add(ReaderState.ZONE_ARMED);
                if (BitUtils.GetBit(b2, 7)) states.Add(ReaderState.DURESS);

                ((Reader)curReader).UpdateReaderState(states);
            }

            //mark as unknown all readers with bad configuration
            var wrongReaders = findReadersWithBadConfig();
            // Like the inputs, readers with bad configuration are forced to UNKNOWN after
            // decoding, overriding the bytes just applied.
            foreach (var curReader in wrongReaders)
                curReader.UpdateState(LinkState.UNKNOWN);

            //update iox_windata
            foreach (var curIoxWindata in findAllIoxWindas())
            {
                if (!curIoxWindata.Number.HasValue)
                    continue;

                // IOX entries read one byte at 35 plus their number, so number 1 uses
                // `Command[36]`. Only exactly 0x80 means `LINK_SET`, and any other value gives
                // `LINK_LOST`.
                int index = 35 + curIoxWindata.Number.Value;
                bool canConnect = (reader.Command[index] == 0x80);

                curIoxWindata.UpdateState(canConnect ? LinkState.LINK_SET : LinkState.LINK_LOST);
            }


            //update virtual readers states
            foreach (var curVirtualReader in findAllVirtualReaders())
            {
                int? readerNumber = curVirtualReader.Number;
                if (readerNumber != null)
                {
                    List<ReaderState> states = new List<ReaderState>();
                    // Virtual readers are indexed relative to `MIN_VIRTUAL_READER_NUMBER`, so the
                    // lowest one reads `Command[40]`.
                    byte readerStates = reader.Command[40 + readerNumber.Value - MIN_VIRTUAL_READER_NUMBER]; //от 0 до 31 - состояния получаемых виртуальных считывателей

                    if (BitUtils.GetBit(readerStates, 0))
                        states.Add(ReaderState.RELAY_UNLOCK);
                    if (BitUtils.GetBit(readerStates, 1))
                        states.Add(ReaderState.DOOR_LOCKED);
                    // Bits 2–3 are decoded only when the reader has an `_input` above 0. Value 0
                    // gives `DOOR_TAMPER`, 1 gives `DOOR_OPEN`, 3 gives `DOOR_FAULT`, and 2 adds
                    // nothing. For example, byte 0x0D gives `RELAY_UNLOCK` from bit 0 and
                    // `DOOR_FAULT` because (0x0D>>2)&3 = 3.
                    if ((curVirtualReader.Parameters.GetParamAsInt32("_input") > 0))
                    {
                        switch ((readerStates >> 2) & 3)
                        {
                            case 0:
                                states.Add(ReaderState.DOOR_TAMPER);
                                break;
                            case 1:
                                states.Add(ReaderState.DOOR_OPEN);
                                break;
                            case 3:
                                states.Add(ReaderState.DOOR_FAULT);
                                break;
                        }
                    }

                    ((VirtualReader)curVirtualReader).UpdateState(states);
                }
                else
                    ((VirtualReader)curVirtualReader).UpdateState(LinkState.UNKNOWN);
            }
            return true;
        }

        /// <summary>
        /// Walks a variable-length reply. `Command[2]` holds the zone count, and from offset 3 each
        /// zone has a 4-byte number, a state byte, a record count and that many 5-byte records
        /// (4-byte address plus status). One zone with two inputs takes 4+1+1+2×5 = 16 bytes, so
        /// the next zone starts at offset 19.
        /// </summary>
        private bool updateZonesStates()
        {
            GetIASStatusPacket packet47 = new GetIASStatusPacket(1, 0);
            Packet reader = executeCommand(packet47, 3, _dataHolder.IsAllLogLevel);
            if (reader == null)
            {
                Program.Log.Error("Failed to update zones of inputs.");
                return false;
            }

            int quantityOfZones = reader.Command[2];
            int commandOffset = 3;
            var storedZonesStates = new Dictionary<uint, Tuple<byte, bool, bool>>();
            for (int i = 0; i < quantityOfZones; i++)
            {
                uint zoneNumber = ByteUtils.ConvertArrayToUInt32LH(reader.Command, commandOffset, 4);
                commandOffset += 4;

                byte zoneState = reader.Command[commandOffset];
                commandOffset++;

                int inputStatesRecordsCount = reader.Command[commandOffset];
                commandOffset++;

                bool zoneIsInAlarm = false;
                bool zoneIsInFault = false;

                for (int j = 0; j < inputStatesRecordsCount; j++)
                {
                    uint inputPhysicalAddress = ByteUtils.ConvertArrayToUInt32LH(reader.Command, commandOffset, 4);
                    // Only the last four decimal digits of the address are used for lookup. For
                    // example, 1230042 becomes 42.
                    inputPhysicalAddress %= 10000;
                    commandOffset += 4;

                    byte inputStatus = reader.Command[commandOffset];
                    commandOffset++;

                    // The alarm flag passed to each input comes from bit 0 of the zone's state
                    // byte, so all inputs in a zone receive the same value.
                    bool inputAlarmStatus = (zoneState & 1) > 0;

                    Input curInput = findObjectByAddress<Input>((int)inputPhysicalAddress);
                    if (curInput != null)
                    {
                        curInput.UpdateIASState(inputStatus, inputAlarmStatus);
                    }

                    // A zone is in alarm if any record has bit 7 set. It is in fault if any
                    // record's low seven bits equal 2 while bit 7 is clear, so 0x02 counts as
                    // fault and 0x82 only as alarm. Records for inputs not found locally still
                    // count.
                    if ((inputStatus & 0x80) > 0)
                        zoneIsInAlarm = true;

                    if (((inputStatus & 127) == 2) && ((inputStatus & 0x80) == 0))
                        zoneIsInFault = true;
                }

                // A repeated zone number overwrites the earlier entry. All zones are then reported
                // together in one `NewZoneStateReceivedEvent`.
                storedZonesStates[zoneNumber] = Tuple.Create(zoneState, zoneIsInAlarm, zoneIsInFault);
            }

            ZoneStorage.Instance.OnNewEvent(new MelsaNia.MelsaNiaRun.Objects.IAS.NewZoneStateReceivedEvent(_dataHolder.Params.Value.SourceId, storedZonesStates));

            return true;
        }

        /// <summary>
        /// Does nothing and returns true when the controller's `_kone_group` has no settings, so no
        /// packet is sent. Otherwise each 5-byte record after the count byte holds a 4-byte
        /// controller number and a state byte. Record i=1, for example, uses bytes 6–9 and byte 10.
        /// </summary>
        private bool updateEvriDorsStates()
        {
            var groupSettings = MelsaNia.MelsaNiaRun.Objects.KONE.Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (groupSettings == null)
                return true;

            var reader = executeCommand(new GetEvriDorsStatesPacket(1), 3, _dataHolder.IsAllLogLevel);
            if (reader == null)
            {
                Program.Log.Error("Failed to get KONE state.");
                return false;
            }

            int count = reader.Command[0];
            for (int i = 0; i < count; i++)
            {
                uint controllerNumber = ByteUtils.ConvertArrayToUInt32LH(reader.Command, i * 5 + 1, 4);
                // Records whose number matches no configured controller in the group are skipped.
                var controllerSettings = groupSettings["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c => this.getControllerNumber(c.SourceId) == controllerNumber);
                if (controllerSettings == null)
                    continue;

                var curK = Storage.Inst.GetEvriDor(groupSettings["MELSANIA_KONE_GROUP"][0].SourceId, controllerSettings.SourceId);

                byte state = reader.Command[i * 5 + 5];
                // States are pushed to `StatesManager` only when the byte changes. Bit 0 set gives
                // `LINK_LOST`, clear gives `LINK_SET`, and bit 1 adds `NO_HEARTBEAT`.
                if (curK.State != state)
                {
                    curK.State = state;
                    List<string> states = new List<string>();
                    states.Add(BitUtils.GetBit(state, 0) ? "LINK_LOST" : "LINK_SET");
                    if (BitUtils.GetBit(state, 1))
                        states.Add("NO_HEARTBEAT");
                    StatesManager.Inst.UpdateState(controllerSettings.SourceType, controllerSettings.SourceId, states.ToArray());
                }

            }

            return true;
        }

        /// <summary>
        /// Sends one event per `jsFatalErrors` row for the given scripts, at most
        /// `READ_EVENT_COUNT` rows by ascending id, then deletes exactly those ids. An empty list
        /// returns true without a query, and a "*" entry reads rows for all scripts.
        /// </summary>
        private bool readFatalErrors(List<string> scriptIds)
        {
            if (scriptIds.Count == 0)
                return true;

            string whereClause = buildWhereClause("fileName", scriptIds);

            var cmd = _dbConnection.CreateCommand();
            cmd.CommandText = String.Format("SELECT {0},{1},{2},{3},{4} FROM {5} {6} ORDER BY {7} LIMIT {8}", "id", "time", "fileName", "line", "message", "jsFatalErrors", whereClause, "id", READ_EVENT_COUNT);
            try
            {
                List<string> ids = new List<string>();
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        ids.Add(r["id"].ToString());
                        string message = r["message"].ToString();
                        string filename = r["fileName"].ToString();
                        string line = r["line"].ToString();
                        var m = new DRAREREX.Misc.Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "FATAL_ERRORS_ROW");
                        m.SetParam("message", message);
                        m.SetParam("filename_script_id", filename);
                        m.SetParam("line", line);
                        m.SetParam("datetime", r.GetDateTime("time").ToString("yyyy-MM-dd HH:mm:ss.fff"));


                        // Rows from a known script with `_debug_mode` off are sent as
                        // `SCIPT_FATAL_ERROR` with a formatted `param0`. Rows from unknown or
                        // debug-mode scripts keep the `FATAL_ERRORS_ROW` action.
                        var scriptRow = Scripts.Inst.GetParams(filename);
                        bool isDebugModeEnabled = scriptRow == null ? false : scriptRow.GetParamBool("_debug_mode");
                        if (scriptRow != null && !isDebugModeEnabled)
                        {
                            m.Action = "SCIPT_FATAL_ERROR";
                            m.SetParam("param0", String.Format(Resources.ScriptFatalErrorParam0Format, scriptRow.GetParam("name"), filename, line, message));
                        }
                        this._eventSender.SendEvent(m);
                    }


                // Events are already sent when the DELETE runs. If it fails, the same rows stay in
                // the table and are read and sent again on the next call.
                if (ids.Count > 0)
                {
                    cmd = _dbConnection.CreateCommand();
                    cmd.CommandText =
                        String.Format("DELETE FROM {0} {1}", "jsFatalErrors", buildWhereClause("id", ids));
                    cmd.ExecuteNonQuery();
                }


                return true;
            }
            catch (Exception ex)
            {
                Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", cmd.CommandText, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Tries the command up to `numberOfAttempts` times. Each try writes it with the shared
        /// `_dataHolder._seq` passed by reference and waits for `readResponse`. A null reply or an
        /// exception moves on to the next try. The result is the first reply received, or null
        /// after all tries, or immediately when the count is 0 or less.
        /// </summary>
        private Packet executeCommand(Packet command, int numberOfAttempts, bool isAllLogLevel)
        {
            for (int currentAttempt = 1; currentAttempt <= numberOfAttempts; currentAttempt++)
            {
                try
                {
                    CommandExecuter.WritePacket(_comChannel, command, ref _dataHolder._seq, currentAttempt == 1, isAllLogLevel);
                    Packet response = readResponse(command);
                    if (response == null)
                    {
                        Program.Log.WarnFormat("Unsuccessful attempt to execute command. Number of attempt: {0}", currentAttempt);
                        continue;

                    }

                    if (isAllLogLevel)
                        Program.Log.DebugFormat("Successful attempt. attempt: {0} command: {1}", currentAttempt, command.ToString());

                    return response;
                }
                catch (Exception ex)
                {
                    Program.Log.ErrorFormat("Unsuccessful attempt to execute command. Number of attempt: {0} Exception: {1}", currentAttempt, ex.Message);
                    continue;
                }
            }
            Program.Log.ErrorFormat("Failed to execute command. Command: {0}", command);
            return null;
        }

        /// <summary>
        /// Closes the packet channel first while its close packet can still be sent, then the
        /// database and optionally the SSH tunnel. It then marks the holder `LINK_LOST` with
        /// `addInfo`, keeping the current `Updating` flag.
        /// </summary>
        private void safeCloseAllConnectionsAndGenerateLinkLost(bool closeSSHTunel = true, string addInfo = null)
        {
            safeCloseComChannel();
            if (_dbConnection != null)
                _dbConnection.Close();
            if (closeSSHTunel) safeCloseSSHTunnel();
            this._dataHolder.UpdateState(LinkState.LINK_LOST, this._dataHolder.Updating, addInfo);
        }

        /// <summary>
        /// Reads one batch of `kdLogs` rows in id order, turns each into zero or more messages, and
        /// drops those that `suppressEvent` rejects. It deletes every row up to the last id read,
        /// including rows whose messages were suppressed, and then sends the kept events. It
        /// returns false on any exception.
        /// </summary>
        private bool readEvents()
        {
            int? maxId = null;
            List<DRAREREX.Misc.Msg> events = new List<DRAREREX.Misc.Msg>();

            try
            {
                int messageCount = 0;
                using (var cmd = _dbConnection.CreateCommand())
                {
                    cmd.CommandText = String.Format("SELECT * FROM {0} ORDER BY id ASC LIMIT {1}", "kdLogs", READ_EVENT_COUNT);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {

                            maxId = Convert.ToInt32(reader["id"].ToString());
                            IEnumerable<Msg> messages = parseEvent(reader);
                            foreach (var message in messages)
                            {
                                if (!this.suppressEvent(message))
                                    events.Add(message);
                            }
                            messageCount++;
                        }
                    }
                }

                // A full batch sets `_hasEventsToRead`. With `READ_EVENT_COUNT` of 100, reading
                // 100 rows sets it true and reading 37 sets it false.
                _hasEventsToRead = messageCount == READ_EVENT_COUNT;

                if (maxId == null)
                    return true;

                using (var cmd = _dbConnection.CreateCommand())
                {
                    cmd.CommandText = String.Format("DELETE FROM {0} where id<={1}", "kdLogs", maxId.Value);
                    DbUtils.ExecuteNonQueryAndLog(cmd);
                }
                events.ForEach(ne =>
                {
                    _dataHolder.SendEvent(ne);
                    // Events with action "16" run the absent-person logic unless they carry
                    // `notAbsentPerson` = 1 or the holder is updating.
                    if (ne.Action == "16" && ne.GetParamAsInt32("notAbsentPerson") != 1 && !_dataHolder.Updating)
                        runAbsentPersonLogic(ne);
                });

            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to read events. Exception was thrown. {0}", ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears the `integration` table unless any child is a `Reader` with `_isTNAReader` set,
        /// in which case nothing is deleted. Errors are only logged.
        /// </summary>
        private void clearIntegrationTable()
        {
            if (_children.Where(r => r is Reader && r.Parameters.GetParamAsBool("_isTNAReader")).FirstOrDefault() != null)
                return;
            try
            {
                using (var cmd = _dbConnection.CreateCommand())
                {
                    cmd.CommandText = String.Format("DELETE FROM {0}", "integration");
                    int res = DbUtils.ExecuteNonQueryAndLog(cmd);
                    // The count is logged only when more than one row was deleted, so a single
                    // deleted row produces no log line.
                    if (res > 1)
                        Program.Log.InfoFormat("Deleted from integration table: {0}", res);
                }
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to clear integration table. Exception was thrown. {0}", ex.Message);
            }
        }
    }
}
