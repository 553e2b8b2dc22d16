using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAREREX.Misc;
using JaldeRen;
using Lorroto.Intellect;
using Lorroto.VertXUtils;

namespace Lorroto
{
    /// <summary>
    /// A controller (V1000, V2000, E400) behind the gateway: its short MAC, connection state,
    /// its keypads, timers, message priorities and elevator, the commands and configuration it is
    /// sent through VertX.DLL, and the routing of core messages to itself and its children.
    /// </summary>
    internal abstract class VertX_Controller : IntellectObject
    {
        internal string MAC { get; private set; }
        internal bool IsConnected { get; set; }
        internal bool IsConfigReadingFailed { get; set; }
        internal bool IsEEPROMReadingFailed { get; set; }
        internal HidController HidController { get; private set; }
        internal List<Keypad> KeypadList { get; private set; }
        internal List<HidTimer> TimerList { get; private set; }
        internal List<MessagePriority> MessagePriorityList { get; private set; }
        internal Elevator ControllerElevator { get; set; }
        internal int Ident;

        /// <summary>Status bit to event number of each board's main IO rules (MainIORulesNumPairs), by board id.</summary>
        internal Dictionary<string, Dictionary<int, int>> MainIORules { get; } = new Dictionary<string, Dictionary<int, int>>();

        [IntellectObjectParam("dynamic")]
        internal int Dynamic { get; set; }

        internal bool UseDynamic => Dynamic != 0;

        protected VertX_Controller(string mac, string intellectType, string intellectID, HidController hidController)
        {
            MAC = mac;
            IntellectType = intellectType;
            IntellectId = intellectID;
            HidController = hidController;
            KeypadList = new List<Keypad>();
            TimerList = new List<HidTimer>();
            MessagePriorityList = new List<MessagePriority>();
        }

        /// <summary>Builds the controller of the given type (HID_V1000, HID_V2000, HID_E400); other types give null.</summary>
        internal static VertX_Controller GetController(string mac, string type, string intellectID, HidController hidController)
        {
            switch (type)
            {
                case ObjectTypes.HID_V1000:
                    return new VertX_V1000_Controller(mac, intellectID, hidController);
                case ObjectTypes.HID_V2000:
                    return new VertX_V2000_Controller(mac, intellectID, hidController);
                case ObjectTypes.HID_E400:
                    return new VertX_E400_Controller(mac, intellectID, hidController);
                default:
                    return null;
            }
        }

        public override Dictionary<string, object> GetParams()
        {
            var result = base.GetParams();
            result[MessageParameters.MAC] = MAC;
            return result;
        }

        #region core messages

        internal void OnMessage(Msg message)
        {
            if (message.SourceType == IntellectType && message.SourceId == IntellectId)
                processMessage(message);
            else
                processMessageToChild(message);
        }

        protected virtual void processMessage(Msg message)
        {
            switch (message.Action)
            {
                case Actions.INIT:
                case Actions.SET_PARAMS:
                case Actions.ENABLE_OBJ:
                    InitParams(message);
                    break;
                case Actions.DELETE:
                    VertX_Controller c;
                    HidController.Controllers.TryRemove(MAC, out c);
                    break;
            }
        }

        protected abstract void processMessageToChild(Msg message);

        protected void initMainIORulesParams(Msg message)
        {
            MainIORules[message.SourceId] = ConfigUtils.GetMainIORules(message);
        }

        protected void ProcessMessageToTimer(Msg message)
        {
            var timer = TimerList.FirstOrDefault(t => t.IntellectId == message.SourceId);
            switch (message.Action)
            {
                case Actions.INIT:
                case Actions.SET_PARAMS:
                case Actions.ENABLE_OBJ:
                    if (timer == null)
                        TimerList.Add(timer = new HidTimer(message.SourceId, message.SourceType));
                    timer.InitParams(message);
                    break;
                case Actions.DELETE:
                    TimerList.RemoveAll(t => t.IntellectId == message.SourceId);
                    break;
            }
        }

        protected void ProcessMessageToOutputGroup(Msg message)
        {
            HidController.Log.DebugFormat("{0} output group {1} {2}", MAC, message.SourceId, message.Action);
        }

        protected void ProcessMessageToElevator(Msg message)
        {
            switch (message.Action)
            {
                case Actions.INIT:
                case Actions.SET_PARAMS:
                case Actions.ENABLE_OBJ:
                    if (ControllerElevator == null || ControllerElevator.IntellectId != message.SourceId)
                        ControllerElevator = new Elevator(message.SourceId, message.SourceType);
                    ControllerElevator.InitParams(message);
                    break;
                case Actions.DELETE:
                    ControllerElevator = null;
                    break;
            }
        }

        protected void ProcessMessageToKeypad(Msg message)
        {
            var keypad = KeypadList.FirstOrDefault(k => k.IntellectId == message.SourceId);
            switch (message.Action)
            {
                case Actions.INIT:
                case Actions.SET_PARAMS:
                case Actions.ENABLE_OBJ:
                    if (keypad == null)
                        KeypadList.Add(keypad = new Keypad((KeypadList.Count + 1).ToString()));
                    keypad.InitParams(message);
                    break;
                case Actions.DELETE:
                    KeypadList.RemoveAll(k => k.IntellectId == message.SourceId);
                    break;
            }
        }

        #endregion

        #region results and commands

        internal void SendIntellectMessage(Msg message)
        {
            HidController.SendIntellectMessage(message);
        }

        /// <summary>An output function (point, state) for the target board (32 = the V1000 itself); null is no command.</summary>
        internal void ProcessCommand(int target, Tuple<int, int> command, IntellectObject source = null)
        {
            if (command == null)
            {
                HidController.Log.InfoFormat("{0}: no command for {1}", MAC, source != null ? source.IntellectId : IntellectId);
                return;
            }
            int result = VertXDLL.CmdOutputFunction3(MAC, target, command.Item1, command.Item2);
            ProcessResult(result, true, source ?? this);
        }

        /// <summary>A failed (or, unless ignored, any) result goes to the core on the source object.</summary>
        internal void ProcessResult(int result, bool ignoreSuccess, IntellectObject source = null)
        {
            if (ignoreSuccess && result == 0)
                return;
            source = source ?? this;
            if (string.IsNullOrEmpty(source.IntellectType) || string.IsNullOrEmpty(source.IntellectId))
                return;
            var action = Events.GetOperationFailedAction(result);
            var msg = new Msg(source.IntellectType, source.IntellectId, action, string.Empty);
            if (action == Events.UNKNOWN_ERROR)
                msg.SetParamInt("param0", result);
            SendIntellectMessage(msg);
        }

        internal void ProcessInitEEPROMResult(int result)
        {
            if (result != 0)
                IsEEPROMReadingFailed = true;
        }

        internal void DeleteObject(string type, string id)
        {
            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(id))
                return;
            SendIntellectMessage(CoreMessageHelper.GetDeleteObjectMessage(type, id));
        }

        internal void DeleteObject(IntellectObject obj)
        {
            if (obj != null)
                DeleteObject(obj.IntellectType, obj.IntellectId);
        }

        internal virtual void DeleteChildObjects()
        {
            KeypadList.ForEach(DeleteObject);
            TimerList.ForEach(DeleteObject);
            DeleteObject(ControllerElevator);
        }

        #endregion

        #region board model

        internal abstract void InitializeInterfaces(List<VertX_Interface> intrfList);
        internal abstract bool InitializeInputs();
        internal abstract bool InitializeOutputs();
        internal abstract VertX_Interface GetInterfaceByAddress(int address);
        internal abstract VertX_Interface GetInterface(string intellectID, string intellectType);
        internal abstract Relay GetRelay(string intellectID, string intellectType);
        internal abstract List<uint> GetAllReaderUniqueID();
        internal abstract IEnumerable<Reader> GetAllReaders();
        internal abstract void InitializeEEPROMProperties();
        protected abstract void WriteEEPROMData();
        protected abstract string GetALLSavedOutputs();
        protected abstract string GetReaderData();
        protected abstract string GetPINReaderData();
        protected abstract string GetDoorPriorityData();

        internal List<Schedule> GetSchedules() => (HidController.Schedules ?? Enumerable.Empty<Schedule>()).ToList();

        internal List<string> GetRegions() => HidController.Regions;

        #endregion

        #region controller operations

        /// <summary>Sets the controller's clock to this machine's time.</summary>
        internal void SetTime()
        {
            var now = DateTime.Now;
            int result = VertXDLL.SetTimeDate(MAC, now.ToString("MM'/'dd'/'yyyy"), now.ToString("HH:mm:ss"));
            ProcessResult(result, false);
        }

        internal void RestartTasks(IEnumerable<int> tasks)
        {
            foreach (int task in tasks)
            {
                int result = VertXDLL.RestartTask(MAC, task);
                if (result == 0)
                    SendIntellectMessage(new Msg(IntellectType, IntellectId, Utils.GetRestartTaskEventByTask(task.ToString()), string.Empty));
                else
                    ProcessResult(result, true);
            }
        }

        /// <summary>Writes the saved output states of every board (SavedOutputs file).</summary>
        internal void WriteSavedOutputs()
        {
            sendFile(ControllerPathConsts.SAVED_OUTPUTS_PATH, GetALLSavedOutputs(), null);
        }

        /// <summary>
        /// Adds or changes (or, with delete, removes) one card on the controller at once, as the
        /// dynamic mode does for a person changed in the core.
        /// </summary>
        internal void UpdatePerson(Card card, bool delete)
        {
            uint uniqueID;
            // As in the IdentDB file (Card.ToString), a person whose id is not a number has no card on the controller.
            if (card == null || !uint.TryParse(card.UniqueID, out uniqueID))
            {
                HidController.Log.InfoFormat("{0}: no card for person id {1}", MAC, card != null ? card.UniqueID : null);
                return;
            }
            int result;
            string pin = card.PinCode != 0 ? card.PinCode.ToString() : string.Empty;
            if (delete)
                result = VertXDLL.DeleteCardRecord(MAC, card.CardSetID, 0, card.CardNumber, pin);
            else
            {
                uint escort;
                uint.TryParse(card.EscortID, out escort);
                int passback;
                int.TryParse(card.PassbackExempt, out passback);
                var accessGroups = card.AccessGroups ?? new int[8];
                result = VertXDLL.AddModCardRecord2(MAC, card.CardSetID, 0, card.CardNumber, pin, card.GetAccessType(), uniqueID,
                    accessGroups[0], accessGroups[1], accessGroups[2], accessGroups[3], accessGroups[4], accessGroups[5], accessGroups[6], accessGroups[7], card.ExtendedAccess, passback, card.PinCommandEnabled,
                    card.StartDate, card.StartTime, card.EndDate, card.EndTime, escort,
                    card.InScheduleElevatorGroup, card.OutScheduleElevatorGroup, card.PinExempt);
            }
            ProcessResult(result, true);
        }

        /// <summary>
        /// Writes the access control data: holidays, schedules, this controller's access levels,
        /// readers, PIN readers, door priorities, keypads and the card database, then switches the
        /// controller to the new database.
        /// </summary>
        internal void WriteSCM()
        {
            var cards = HidController.Cards.ToList();
            if (ControllerElevator != null)
                Utils.InitCardsElevatorGroups(cards, ControllerElevator);
            bool ok = sendFile(ControllerPathConsts.HOLIDAYS_PATH, join(HidController.Holidays), Events.WRITE_HOLIDAYS)
                && sendFile(ControllerPathConsts.SCHEDULES_PATH, join(HidController.Schedules), Events.WRITE_SCHEDULES)
                && sendFile(ControllerPathConsts.ACCESS_GROUP_PATH, join(HidController.AccessLevels?.Where(a => a.ControllerMAC == MAC)), Events.WRITE_ACC_LEVELS)
                && sendFile(ControllerPathConsts.READERS_PATH, GetReaderData(), Events.WRITE_READERS)
                && sendFile(ControllerPathConsts.PIN_READERS_PATH, GetPINReaderData(), Events.WRITE_PINREADERS)
                && sendFile(ControllerPathConsts.DOOR_PRIORITY_PATH, GetDoorPriorityData(), Events.WRITE_DOORS)
                && sendFile(ControllerPathConsts.KEY_PAD_FILE_PATH, join(KeypadList), Events.WRITE_KEYPADS)
                && sendFile(ControllerPathConsts.IDENT_DB_PATH, join(cards), Events.WRITE_IDENTDB);
            if (ok)
                ProcessResult(VertXDLL.ExecuteDBChangeover(MAC, cards.Count(c => !string.IsNullOrEmpty(c.ToString()))), false);
        }

        /// <summary>Writes the boards' EEPROM configuration and reports the end of the write.</summary>
        internal void WriteConfig()
        {
            SendIntellectMessage(new Msg(IntellectType, IntellectId, Events.WRITE_EEPROM, string.Empty));
            WriteEEPROMData();
            SendIntellectMessage(new Msg(IntellectType, IntellectId, Events.CONFIG_WRITE_END, string.Empty));
        }

        private static string join<T>(IEnumerable<T> items)
        {
            return items == null ? string.Empty : string.Join("\n", items.Select(i => i.ToString()).Where(s => !string.IsNullOrEmpty(s)).ToArray());
        }

        private bool sendFile(string path, string data, string stepEvent)
        {
            if (stepEvent != null)
                SendIntellectMessage(new Msg(IntellectType, IntellectId, stepEvent, string.Empty));
            data = data ?? string.Empty;
            int result = VertXDLL.SendData(MAC, path, data, Encoding.ASCII.GetByteCount(data), 1);
            ProcessResult(result, true);
            return result == 0;
        }

        #endregion
    }

    /// <summary>A message priority entry of the controller (MsgPriority file): its number and class code.</summary>
    internal class MessagePriority
    {
        internal string Number { get; set; }
        internal string ClassCode { get; set; }
    }
}
