/*
 * Shared base for device nodes. It keeps a DeviceState whose every change is published as a
 * set-state message, and it republishes the command list whenever that list is replaced.
 * CheckEvent filters an activity by device type and Address and passes matches to ParsingEvent.
 * ParsingEvent records alarms in DeviceState and ActiveEventsStats until the configured reset
 * mnemonic arrives. Alarm clears and device commands all go through the parent SymmetryServer.
 */
using JaldeRen;
using JaldeRen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor
{
    using Newtonsoft.Json;

    using QuadeDor.G4T;

    using DRAREREX.Misc;

    internal abstract class SymmetryTreeBase : TreeBase
    {
        protected event EventHandler OnNewCommanded;

        internal G4T.enDeviceTypes DeviceTypes;

        protected List<G4T.XML_Command> _commandAll;

        /// <summary>
        /// Pairs of (reset mnemonic, alarm ID) for alarms raised and not yet reset; an alarm ID
        /// found here makes ParsingEvent ignore a repeat of that activity.
        /// </summary>
        protected List<Tuple<int, int>> ActiveEventsStats;

        internal List<Event> EventsAll;

        /// <summary>
        /// Device ID on the server, read from the address parameter; it must equal an activity's
        /// DeviceID for CheckEvent to accept it.
        /// </summary>
        internal int Address => DrarerexParams.GetParamAsInt32("address");

        internal string DeviceName => DrarerexParams.GetParam("device_name");

        internal List<G4T.XML_Command> CommandAll
        {
            get
            {
                return _commandAll;
            }
            // Assigning any list, even the same or an empty one, publishes the command list again;
            // adding to the existing list does not.
            set
            {
                _commandAll = value;
                OnNewCommanded?.Invoke(this, new EventArgs());
            }
        }

        protected DeviceState DeviceState { get; private set; }

        /// <summary>
        /// Handlers are attached before the first state and command list are set, so the initial
        /// main state and an empty react_list are both sent during construction.
        /// </summary>
        protected internal SymmetryTreeBase(Msg prms, string status = "") : base(prms)
        {
            ActiveEventsStats = new List<Tuple<int, int>>();
            DeviceState = new DeviceState();
            DeviceState.OnChangeStates += OnSetState;
            if (!string.IsNullOrEmpty(status)) DeviceState.SetMainState(status);
            OnNewCommanded += onNewCommand;
            CommandAll = new List<G4T.XML_Command>();
        }

        /// <summary>
        /// Publishes the command descriptions joined with semicolons as react_list; commands
        /// described Open and Lock give Open;Lock.
        /// </summary>
        private void onNewCommand(object sender, EventArgs e)
        {
            string reacts =
                string.Join(";", CommandAll.Select(x => x.CommandDescription).ToArray());
            SendMessage(CoreMessageHelper.GetUpdateObjectMessage(CoreType, SourceId, new Dictionary<string, object>
            {
                { "react_list", reacts }
            }));
        }

        /// <summary>
        /// Clears, never acknowledges, every alarm ID in DeviceState with one server call;
        /// DeviceState itself is left unchanged.
        /// </summary>
        internal void ClearAlarm()
        {
            var dictionary = DeviceState.GetAlarms();
            var messages = new G4T.XML_AlarmClearRequest[dictionary.Count()];
            var arrayAlarm = dictionary.Select(x => new G4T.XML_AlarmClearRequest
            {
                AlarmID = x.Value,
                AlarmAction = G4T.enAlarmAction.Clear,
                Message = Symmetry_run.Properties.Resources.ProcessedInt
            }).ToArray();
            GetParent<SymmetryServer>().ProcessAlarm(arrayAlarm);
        }

        /// <summary>
        /// Handles three kinds of action and ignores all others, without calling the TreeBase
        /// handler.
        /// </summary>
        protected override void onMessage(Msg message)
        {
            if (message.Action == "PROCESS_ALARM")
            {
                // Returning the main state to ARM publishes the new states before ALARM_PROC is
                // reported.
                DeviceState.SetMainState("ARM");
                SendMessage("ALARM_PROC", "");
            }
            else if (message.Action == "READ_REACT")
            {
                try
                {
                    // react_ok is a zero-based index into CommandAll; an index outside the list
                    // throws, and the catch reports it as command not found.
                    var react_success = message.GetParamAsInt32("react_ok");
                    var command = CommandAll[react_success];
                    if (command == null)
                    {
                        SendMessage("SYSTEM_MESSAGE", Symmetry_run.Properties.Resources.CommandNotFound);
                        return;
                    }
                    // Sends one manual command for this device, copying the code and tail fields
                    // from the chosen command; success is reported only if SendCommand returns
                    // without throwing.
                    G4T.XML_SendDeviceCommandRequest[] commands =
                    {
                        new G4T.XML_SendDeviceCommandRequest
                        {
                            DeviceType = DeviceTypes,
                            DeviceID = Address,
                            CommandType = G4T.enCommandType.MANUAL_COMMAND,
                            CommandCode = command.CommandCode,
                            TailInfoOption = command.TailInfoOption,
                            TailStructureNumber = command.TailStructureNumber
                        }
                    };
                    GetParent<SymmetryServer>().SendCommand(commands);
                    SendMessage("SYSTEM_MESSAGE", Symmetry_run.Properties.Resources.CommandCmpl);
                }
                catch (Exception)
                {
                    SendMessage("SYSTEM_MESSAGE", Symmetry_run.Properties.Resources.CommandNotFound);
                    return;
                }
            }
            else if (message.Action.ToUpper().Contains("SYMETRY"))
            {
                try
                {
                    // Any action containing SYMETRY, in any case, is split on underscores.
                    // SYMETRY_12 picks the command with code 12. SYMETRY_TEXT_Key picks the
                    // command whose description equals the resource string named Key. Too few
                    // parts or a non-numeric code throw and are reported as command not found.
                    string[] data = message.Action.Split('_');
                    G4T.XML_Command command =
                    data[1].ToUpper().Contains("TEXT")
                        ? CommandAll.Find(x => x.CommandDescription == Program.ResourceMng.GetString(data[2]))
                        : CommandAll.Find(x => x.CommandCode == Convert.ToInt32(data[1]));
                    if (command == null)
                    {
                        SendMessage("SYSTEM_MESSAGE", Symmetry_run.Properties.Resources.CommandNotFound);
                        return;
                    }
                    G4T.XML_SendDeviceCommandRequest[] commands =
                    {
                                    new G4T.XML_SendDeviceCommandRequest
                                    {
                                        DeviceType = DeviceTypes,
                                        DeviceID = Address,
                                        CommandType = G4T.enCommandType.MANUAL_COMMAND,
                                        CommandCode = command.CommandCode,
                                        TailInfoOption = command.TailInfoOption,
                                        TailStructureNumber = command.TailStructureNumber
                                    }
                                };
                    GetParent<SymmetryServer>().SendCommand(commands);
                    SendMessage("SYSTEM_MESSAGE", Symmetry_run.Properties.Resources.CommandCmpl);
                }
                catch (Exception)
                {
                    SendMessage("SYSTEM_MESSAGE", Symmetry_run.Properties.Resources.CommandNotFound);
                }
            }
        }

        /// <summary>
        /// Runs for every DeviceState change, main or not, and sends the whole flattened state list
        /// rather than only what changed.
        /// </summary>
        protected virtual void OnSetState(object sender, StateArgs e)
        {

            SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, DeviceState.GetStates()));
        }

        internal virtual bool CheckEvent(G4T.XML_Activity activity)
        {
            if (activity.DeviceType == (int)DeviceTypes && activity.DeviceID == Address)
            {
                ParsingEvent(activity);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example with one event config, response 100 and reset 101. Activity 100 with alarm 7
        /// sets main state ALARM, stores alarm 100 mapped to 7, records (101, 7), clears 7 on the
        /// server and sends action 100. A later activity 101 with alarm 9 removes alarm 100, clears
        /// 7, drops the pair, clears 9 and sends action 101. The main state stays ALARM until
        /// PROCESS_ALARM.
        /// </summary>
        internal virtual void ParsingEvent(G4T.XML_Activity activity)
        {
            var eventConfigs = EventsAll.Where(x => activity.ResponseMnemonic == x.ResponseMnemonic);
            if (eventConfigs.Count() > 0)
            {
                // A repeat of an already tracked alarm ID returns here, before any clear or
                // message is sent.
                if (ActiveEventsStats.Find(x => x.Item2 == activity.AlarmID) != null) return;
                if (activity.ResponseMnemonic != 19821)
                {
                    DeviceState.SetMainState("ALARM");
                }
                // AddAlarm keeps the first ID stored for a mnemonic, so a second alarm with the
                // same mnemonic is tracked in ActiveEventsStats but not in DeviceState; the reset
                // mnemonic comes from the first matching config.
                DeviceState.AddAlarm(activity.ResponseMnemonic.ToString(), activity.AlarmID);
                ActiveEventsStats.Add(new Tuple<int, int>(EventsAll
                    .Find(x => activity.ResponseMnemonic == x.ResponseMnemonic).ResetMnemonic, activity.AlarmID));
            }

            var resetConfigs = EventsAll.Where(x => x.ResetMnemonic == activity.ResponseMnemonic).ToList();
            if (resetConfigs.Count() > 0)
            {
                foreach (var confReset in resetConfigs)
                {
                    if (DeviceState.GetAlarms().ContainsKey(confReset.ResponseMnemonic.ToString()))
                        DeviceState.RemoveAlarm(confReset.ResponseMnemonic.ToString());
                }

                // Pairs waiting for this reset mnemonic are cleared on the server together and
                // then removed.
                var allResets = ActiveEventsStats.FindAll(x => x.Item1 == activity.ResponseMnemonic);

                if (allResets.Count > 0)
                {
                    ClearAlarm(allResets.Select(x => x.Item2).ToArray());
                    ActiveEventsStats.RemoveAll(x => x.Item1 == activity.ResponseMnemonic);
                }
            }
            // The activity's own alarm is cleared on the server whether or not it matched any
            // config.
            ClearAlarm(activity.AlarmID);
            // The action name is the response mnemonic as text; event_id and param0 both carry the
            // alarm ID.
            Msg message = new Msg(CoreType, SourceId, activity.ResponseMnemonic.ToString());
            DateTime createDate;
            if (DateTime.TryParse(activity.When.ToString(), out createDate))
            {
                message.SetParam("date", createDate.ToString("dd-MM-yy"));
                message.SetParam("time", createDate.ToString("HH:mm:ss"));
            }
            message.SetParam("event_id", activity.AlarmID);
            message.SetParam("param0", activity.AlarmID);
            SendMessage(message);
        }

        /// <summary>
        /// Builds one Clear request per given ID and sends them in a single ProcessAlarm call; with
        /// no IDs, an empty array is sent.
        /// </summary>
        protected void ClearAlarm(params int[] idAlarm)
        {
            var messages = idAlarm.Select<int, G4T.XML_AlarmClearRequest>(x => new G4T.XML_AlarmClearRequest
            {
                AlarmID = x,
                AlarmAction = G4T.enAlarmAction.Clear,
                Message = Symmetry_run.Properties.Resources.ProcessedInt
            }).ToArray();
            GetParent<SymmetryServer>().ProcessAlarm(messages);
        }

        internal virtual void UpdateStates(HashSet<string> states)
        {
            DeviceState.ChangeStates(states);
        }
    }
}
