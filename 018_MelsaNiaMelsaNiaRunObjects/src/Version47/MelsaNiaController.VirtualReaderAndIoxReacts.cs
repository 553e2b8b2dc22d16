/*
 * Handles reacts aimed at virtual readers, IO16 inputs and IoxWinda devices. Reader and input
 * reacts locate the parent IoxWinda from cyrovex_parent_id. They keep its VirtualReaders or
 * IO16Inputs collection in step with INIT, SET_PARAMS, DELETE and DISABLE_OBJ. Door commands on a
 * virtual reader are written to the database by sendVirtualReaderCommand, and unless a react is
 * silent, its result goes back through _dataHolder.SendCommandResult.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MyUtility;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.UsersStorage;
using System;
using System.Collections.Generic;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController
    {
        private void handleVirtualReaderReact(Msg react)
        {
            string parentId = react.GetParam("cyrovex_parent_id");
            IoxWinda parent = findChild<IoxWinda>(parentId);
            // Without a parent, the react is logged and dropped, and no command result is sent
            // even for a non-silent react.
            if (parent == null)
            {
                Program.Log.ErrorFormat("Failed to handle react. IoxWinda was not found. Msg: {0}", react.ToString());
                return;
            }

            // This stays null for every action except the door commands, so the configuration
            // actions report a null result.
            bool? reactResult = null;
            switch (react.Action)
            {
                case "INIT":
                    parent.VirtualReaders.Add(react.SourceId, new VirtualReader(react, _eventSender, parent.LinkState));
                    break;
                case "SET_PARAMS":
                    if (parent.VirtualReaders.ContainsKey(react.SourceId))
                        parent.VirtualReaders[react.SourceId].Parameters = react;
                    break;
                case "DELETE":
                case "DISABLE_OBJ":
                    if (parent.VirtualReaders.ContainsKey(react.SourceId))
                        parent.VirtualReaders.Remove(react.SourceId);
                    break;
                case "OPEN_FOR_TIME":
                case "OPEN":
                case "CLOSE":
                case "LOCK":
                    reactResult = sendVirtualReaderCommand(react);
                    break;
                default:
                    break;
            }

            if (IsSilentReact(react))
                return;

            _dataHolder.SendCommandResult(react, reactResult);
        }

        private void handleIO16InputReact(Msg react)
        {
            string parentId = react.GetParam("cyrovex_parent_id");
            IoxWinda parent = findChild<IoxWinda>(parentId);
            if (parent == null)
            {
                Program.Log.ErrorFormat("Failed to handle react. IoxWinda was not found. Msg: {0}", react.ToString());
                return;
            }

            // No IO16 action assigns a value, so the reported result is always null.
            bool? reactResult = null;
            switch (react.Action)
            {
                case "INIT":
                    parent.IO16Inputs.Add(react.SourceId, new IO16Input(react, _eventSender));
                    break;
                case "SET_PARAMS":
                    if (parent.IO16Inputs.ContainsKey(react.SourceId))
                        parent.IO16Inputs[react.SourceId].Parameters = react;
                    break;
                case "DELETE":
                case "DISABLE_OBJ":
                    if (parent.IO16Inputs.ContainsKey(react.SourceId))
                        parent.IO16Inputs.Remove(react.SourceId);
                    break;
                default:
                    break;
            }

            if (IsSilentReact(react))
                return;

            _dataHolder.SendCommandResult(react, reactResult);
        }


        /// <summary>
        /// Returns false when the reader is unknown, has no number, or any step throws; otherwise
        /// it returns the result of the kdUpdateConf update.
        /// </summary>
        private bool? sendVirtualReaderCommand(Msg msg)
        {
            VirtualReader vr = findVirtualReader(msg.SourceId);
            if (vr == null)
                return false;
            if (!vr.Number.HasValue)
                return false;

            try
            {
                using (MySqlCommand setCommand = _dbConnection.CreateCommand())
                {
                    // Writes the numeric code for the react action and the requesting user_id into
                    // the kdVirtualReaders row whose numVirtualRdr equals the reader's number. For
                    // reader 4 the WHERE part reads "numVirtualRdr = 4".
                    setCommand.CommandText = string.Format(
                        "UPDATE {0} SET {1} = {2}, {3} = {4} WHERE {5} = {6}",
                        "kdVirtualReaders", "commandRdr", READER_REACT_TO_CODE[msg.Action], "commandRdrId", msg.GetParamAsInt32("user_id"),
                        "numVirtualRdr", vr.Number.Value);
                    DbUtils.ExecuteNonQueryAndLog(setCommand);
                }

                // Then sets the kdReaders field of kdUpdateConf to 3, and that call's return value
                // becomes the command result.
                return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
            }
            catch (Exception e)
            {
                Program.Log.ErrorFormat("Failed to execute command. Exception: {0}", e.Message);
                return false;
            }
        }

        void handleIoxWindaReact(Msg react)
        {
            // Actions common to all children are handled first, and the firmware action is checked
            // only when that call returns false.
            if (handleBaseChildReact<IoxWinda>(react))
                return;

            bool? reactResult = null;
            switch (react.Action)
            {
                case "UPDATE_IO16_FIRMWARE":
                    // The time is taken before the update runs and is passed as activationTime
                    // with the result. This branch sends its own result, and other actions send
                    // none here.
                    DateTime? activationTime = DateTime.Now;
                    reactResult = updateIo16Firmware(react);
                    _dataHolder.SendCommandResult(react, reactResult, null, null, activationTime);
                    break;

                default:
                    break;
            }
        }
    }
}
