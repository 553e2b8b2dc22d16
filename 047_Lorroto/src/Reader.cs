using System.Collections.Generic;
using System.Linq;
using Lorroto.Intellect;
using P = Lorroto.VertXUtils.IntellectMessageParams;

namespace Lorroto
{
    /// <summary>
    /// A card reader of a V100 board (or of a V2000/E400): its address on the board ("0" or "1"),
    /// the unique id the controller's Readers file knows it by, the regions it leads in and out of,
    /// its EEPROM settings and the last read LED/beeper/supervision states.
    /// </summary>
    internal class Reader : IntellectObject
    {
        internal int Number { get; private set; }
        internal uint UniqueID { get; private set; }
        internal string Address { get { return (Number - 1).ToString(); } }
        internal string IFAddress { get; set; }
        internal string EntryID { get; set; }
        internal string ExitID { get; set; }

        [IntellectObjectParam(P.READER_TYPE)]
        internal int Type { get; set; }
        [IntellectObjectParam(P.ALIVE_TIME)]
        internal int IAmAliveTime { get; set; }
        [IntellectObjectParam(P.ALIVE_MESSAGE)]
        internal int IAmAliveMessage { get; set; }
        [IntellectObjectParam("time_zone")]
        internal int TimeZone { get; set; }
        [IntellectObjectParam("keypad", IntellectObjectParamType.String)]
        internal string KeypadID { get; set; }
        internal bool IAmAliveEnable { get; set; }
        internal bool ReportEnable { get; set; }

        internal int Beeper = -1;
        internal int RedLED = -1;
        internal int GreenLED = -1;
        internal int ParityFailure = -1;
        internal int IAmAliveFail = -1;
        internal int Card = -1;

        internal Reader(int number, uint uniqueID)
        {
            Number = number;
            UniqueID = uniqueID;
            IFAddress = "0";
            EntryID = ExitID = "0";
        }

        public override void InitParams(DRAREREX.Misc.Msg message)
        {
            base.InitParams(message);
            IAmAliveEnable = message.GetParam(P.ALIVE_ENABLED) == "1";
            ReportEnable = message.GetParam(P.REPORT_ENABLED) == "1";
        }

        public override Dictionary<string, object> GetParams()
        {
            var result = base.GetParams();
            result[P.ALIVE_ENABLED] = IAmAliveEnable;
            result[P.REPORT_ENABLED] = ReportEnable;
            return result;
        }

        /// <summary>
        /// A line of the Readers file: controller, interface, address, unique id, entry and exit
        /// region, the schedule (HID id) the reader works in and whether it is an elevator reader.
        /// </summary>
        internal string GetReaderStr(IEnumerable<Schedule> schedules, string controllerID, bool isElevator)
        {
            var schedule = (schedules ?? Enumerable.Empty<Schedule>()).FirstOrDefault(s => s.IntellectID == TimeZone.ToString());
            return string.Join(" ", new[] { controllerID, IFAddress, Address, UniqueID.ToString(), EntryID, ExitID,
                schedule != null ? schedule.HidID.ToString() : "0", isElevator ? "1" : "0" });
        }

        /// <summary>A line of the PinReaders file: the reader and the keypad (1-based) it reads PINs from.</summary>
        internal string GetPINReaderStr(List<Keypad> keypads, string controllerID)
        {
            int keypad = keypads.FindIndex(k => k.IntellectId == KeypadID) + 1;
            return string.Join(" ", new[] { controllerID, IFAddress, Address, UniqueID.ToString(), keypad.ToString() });
        }
    }
}
