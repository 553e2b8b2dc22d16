/*
 * Applies queued user, time zone, level and holiday changes to the controller and runs distributed
 * commands addressed to it. ExecuteSprCommands drains _dataHolder.SprCommands one command at a
 * time and dispatches on the command type. Failures are reported as CMD_FAIL events built by the
 * helper methods. ExecuteDistibutedCommands pulls this controller's commands from the server and
 * handles the arm/disarm zone kind by inserting a row into kolejka through _dbConnection.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MyUtility;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;

namespace MelsaNia.MelsaNiaRun.Objects.Version47
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        void IVersionSpecific.ExecuteSprCommands()
        {
            // Passes true as the second argument whenever more than four commands are waiting, and
            // keeps the current state and extra info unchanged.
            _dataHolder.UpdateState(_dataHolder.State, _dataHolder.SprCommands.Count > 4, _dataHolder.AddInfo);

            BaseSprCommand sprCommand;
            while (_dataHolder.SprCommands.TryDequeue(out sprCommand))
            {
                // While the link is not set, each dequeued command is dropped after logging, so
                // the loop empties the queue. A CMD_FAIL event is sent only when
                // SendCmdFailForUserUpdate is on.
                if (_dataHolder.State != UsersStorage.LinkState.LINK_SET)
                {
                    Program.Log.ErrorFormat("Failed to execute spr command. {0}", buildParam0ForSprCommand(sprCommand));

                    if (GlobalOptions.SendCmdFailForUserUpdate)
                        sendCommandFailForSprCommand(sprCommand);
                    continue;
                }

                if (_dataHolder.StopThread)
                {
                    // The +1 counts the command just dequeued, which is not executed and is no
                    // longer in the queue.
                    Program.Log.WarnFormat("ExecuteSprcommands aborted. {0} commands left in queue", _dataHolder.SprCommands.Count + 1);
                    return;
                }

                try
                {
                    if (sprCommand is UserSprCommand)
                    {
                        UserSprCommand userSprCommand = sprCommand as UserSprCommand;
                        onUserDynamic(userSprCommand.OldUser, userSprCommand.NewUser, false,
                            _dataHolder.Params.Value.GetParamAsBool("_generate_update_person_event"));
                    }
                    else if (sprCommand is TimezoneSprCommand)
                    {
                        // Time zone, level and holiday changes call delayDissconnection(20, true)
                        // before being applied; user changes do not.
                        delayDissconnection(20, true);

                        TimezoneSprCommand tzSprCommand = sprCommand as TimezoneSprCommand;
                        onTimeZoneDynamic(tzSprCommand.OldTimezone, tzSprCommand.NewTimezone);
                    }
                    else if (sprCommand is LevelSprCommand)
                    {
                        delayDissconnection(20, true);

                        LevelSprCommand levelSprCommand = sprCommand as LevelSprCommand;
                        onLevelDynamic(levelSprCommand.OldLevel, levelSprCommand.NewLevel);
                    }
                    else if (sprCommand is HolidaySprCommand)
                    {
                        delayDissconnection(20, true);

                        HolidaySprCommand holSprCommand = sprCommand as HolidaySprCommand;
                        onHolidaysDynamic(holSprCommand.Holidays);
                    }
                    else
                    {
                        Program.Log.WarnFormat("Unknown SprCommand: {0}", sprCommand.ToString());
                        // An unrecognised command ends the loop and leaves the later commands
                        // queued for the next call.
                        break;
                    }
                }
                catch (System.Exception ex)
                {
                    Program.Log.ErrorFormat("Failed to execute spr command. {0} Exception: {1}", buildParam0ForSprCommand(sprCommand), ex.Message);
                    // Exceptions always produce CMD_FAIL, whatever the SendCmdFailForUserUpdate
                    // option says.
                    sendCommandFailForSprCommand(sprCommand);
                }

                // Returns as soon as the react queue is non-empty after a command, leaving the
                // rest of SprCommands for a later call.
                if (_dataHolder.Reacts.Count > 0)
                    return;
            }
        }

        void IVersionSpecific.ExecuteDistibutedCommands()
        {
            // Only ArmDisarmZoneDistributedCommand is acted on, and other kinds pass without any
            // result. A failure in one command does not stop the others.
            foreach (BaseDistributedCommand command in Server.Intstance.GetCommands(_dataHolder.Params.Value.SourceId))
            {
                try
                {
                    if (command is ArmDisarmZoneDistributedCommand)
                    {
                        ArmDisarmZoneDistributedCommand cmd = command as ArmDisarmZoneDistributedCommand;
                        handleDistributedArmDisarmCommand(cmd);
                    }
                }
                catch (System.Exception ex)
                {
                    Program.Log.ErrorFormat("Failed to execute distributed command. {0} Exception: {1}", command.GetNiceDescription(), ex.ToString());
                    sendCommandFailForDistributedCommand(command);
                }
            }
        }

        private void sendCommandFailForSprCommand(BaseSprCommand sprCommand)
        {
            Msg evt = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CMD_FAIL");
            string param0 = buildParam0ForSprCommand(sprCommand);
            evt.SetParam(Msg.PARAM0, param0);
            _dataHolder.SendEvent(evt);
        }

        /// <summary>
        /// Describes the new object when it is present and the old one otherwise. Level, holiday
        /// and any other commands give an empty string.
        /// </summary>
        private string buildParam0ForSprCommand(BaseSprCommand sprCommand)
        {
            if (sprCommand is UserSprCommand)
            {
                UserSprCommand cmd = sprCommand as UserSprCommand;
                return (cmd.NewUser ?? cmd.OldUser).ToNiceString();
            }
            else if (sprCommand is TimezoneSprCommand)
            {
                TimezoneSprCommand cmd = sprCommand as TimezoneSprCommand;
                return (cmd.NewTimezone ?? cmd.OldTimezone).ToNiceString();
            }

            return string.Empty;
        }

        private void handleDistributedArmDisarmCommand(ArmDisarmZoneDistributedCommand command)
        {
            string action = command.Action;
            // 5000 and 5001 go through unchanged and 5019 is sent as 5001; anything else is logged
            // and nothing is queued. After the switch, action is one of those two literals when it
            // is written into the SQL text. The zone number and user id are bound as parameters.
            switch (command.Action)
            {
                case "5000":
                case "5001":
                    break;
                case "5019":
                    action = "5001";
                    break;
                default:
                    Program.Log.WarnFormat("Unknown action for ArmDisarmZoneDistributedCommand. Action: {0}", command.Action);
                    return;
            }

            string zoneNumber = command.ZoneSettings.GetParam("_number");
            using (MySqlCommand setCommand = _dbConnection.CreateCommand())
            {
                setCommand.CommandText = string.Format(
                    "INSERT INTO kolejka(rozkaz, dane1, dane2) VALUES({0}, @zoneNumber, @zoneUserId)",
                    action);

                setCommand.Parameters.AddWithValue("@zoneNumber", zoneNumber);
                setCommand.Parameters.AddWithValue("@zoneUserId", command.User.Id);

                DbUtils.ExecuteNonQueryAndLog(setCommand);
            }
        }

        private void sendCommandFailForDistributedCommand(BaseDistributedCommand command)
        {
            Msg evt = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CMD_FAIL");
            evt.SetParam(Msg.PARAM0, command.GetNiceDescription());
            _dataHolder.SendEvent(evt);
        }
    }
}
