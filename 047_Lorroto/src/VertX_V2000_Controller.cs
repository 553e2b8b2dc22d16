using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using Lorroto.Intellect;

namespace Lorroto
{
    /// <summary>
    /// A V2000 controller: one built-in V100 board (address 0) with two doors, two readers and two
    /// auxiliary relays, plus the controller's keypads, timers and elevator.
    /// </summary>
    internal class VertX_V2000_Controller : VertX_Controller
    {
        internal VertX_V100_Interface Interface { get; private set; }

        internal VertX_V2000_Controller(string mac, string intellectID, HidController hidController)
            : this(mac, ObjectTypes.HID_V2000, intellectID, hidController)
        {
        }

        protected VertX_V2000_Controller(string mac, string intellectType, string intellectID, HidController hidController)
            : base(mac, intellectType, intellectID, hidController)
        {
            Interface = new VertX_V100_Interface(0, true, intellectID) { IntellectType = intellectType };
            Interface.SetController(this);
        }

        internal override void InitializeInterfaces(List<VertX_Interface> intrfList)
        {
            var found = intrfList.OfType<VertX_V100_Interface>().FirstOrDefault();
            if (found != null)
                Interface.Address = found.Address;
        }

        internal override bool InitializeInputs()
        {
            int result = Utils.InitInputs(++Ident, MAC, Interface);
            IsConfigReadingFailed = result < 0 && HidController.ConfigReadingMode;
            ProcessResult(result, true);
            return result == 0;
        }

        internal override bool InitializeOutputs()
        {
            int result = Utils.InitOutputs(++Ident, MAC, Interface);
            IsConfigReadingFailed = result < 0 && HidController.ConfigReadingMode;
            ProcessResult(result, true);
            return result == 0;
        }

        internal override VertX_Interface GetInterfaceByAddress(int address) => Interface.Address == address ? Interface : null;

        internal override VertX_Interface GetInterface(string intellectID, string intellectType) => Interface;

        internal override Relay GetRelay(string intellectID, string intellectType) => Interface.GetRelay(intellectID, intellectType);

        internal override List<uint> GetAllReaderUniqueID() => new List<uint> { Interface.Reader1.UniqueID, Interface.Reader2.UniqueID };

        internal override IEnumerable<Reader> GetAllReaders() => new[] { Interface.Reader1, Interface.Reader2 }.Where(r => !string.IsNullOrEmpty(r.IntellectId));

        internal override void InitializeEEPROMProperties()
        {
            if (IsConfigReadingFailed)
            {
                IsEEPROMReadingFailed = true;
                return;
            }
            Interface.InitEEPROMData(MAC);
        }

        protected override void WriteEEPROMData() => Interface.WriteEEPROMData(MAC);

        protected override string GetALLSavedOutputs() => Interface.Address + ConfigUtils.GetOutputStr(Interface.IntellectType);

        protected override string GetReaderData() => Interface.GetReaderStr();

        protected override string GetPINReaderData() => Interface.GetPINReaderStr();

        protected override string GetDoorPriorityData() => Interface.GetDoorStr(Utils.GetControllerInternalID(MAC));

        internal override void DeleteChildObjects()
        {
            base.DeleteChildObjects();
            DeleteObject(Interface.Door1);
            DeleteObject(Interface.Door2);
            DeleteObject(Interface.Reader1);
            DeleteObject(Interface.Reader2);
            Interface.RelayList.ForEach(DeleteObject);
        }

        protected override void processMessageToChild(Msg message)
        {
            if (ObjectTypes.IsTimer(message.SourceType))
                ProcessMessageToTimer(message);
            else if (ObjectTypes.IsOutputGroup(message.SourceType))
                ProcessMessageToOutputGroup(message);
            else if (ObjectTypes.IsElevator(message.SourceType))
                ProcessMessageToElevator(message);
            else if (ObjectTypes.IsKeypad(message.SourceType))
                ProcessMessageToKeypad(message);
            else
                Interface.OnMessage(message);
        }

        protected override void processMessage(Msg message)
        {
            base.processMessage(message);
            switch (message.Action)
            {
                case Actions.INIT:
                case Actions.SET_PARAMS:
                case Actions.ENABLE_OBJ:
                    // The built-in board is the same core object (its type and id): it takes the parameters too.
                    Interface.InitParams(message);
                    return;
                case Actions.DISABLE_OBJ:
                case Actions.DELETE:
                    return;
                default:
                    ProcessCommand(Interface.Address, CommandParser.ParseV100Command(message.Action), this);
                    break;
            }
        }
    }

    /// <summary>An E400 controller: the V2000 layout with a single door, reader and auxiliary relay.</summary>
    internal class VertX_E400_Controller : VertX_V2000_Controller
    {
        internal VertX_E400_Controller(string mac, string intellectID, HidController hidController)
            : base(mac, ObjectTypes.HID_E400, intellectID, hidController)
        {
        }
    }
}
