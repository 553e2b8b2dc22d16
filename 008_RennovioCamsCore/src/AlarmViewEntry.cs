/*
 * Holds one alarm row for display, with public fields for location, sensor, controller and message
 * text, plus the properties it implements from ILoggingFormEntry. Its only logic builds the
 * perimeter-position display text.
 */
using System;

namespace Rennovio.Cams.Core
{
    public class AlarmViewEntry : ILoggingFormEntry
    {
        public bool IsAlarm;
        public String Controller;
        public Int32 CtrlId;
        public Int32 SensorId;
        public Double Latitude;
        public Double Longitude;
        public Double Altitude;
        public AlarmType AlarmType;
        public Int32 PerimeterPosition;
        public String Message;
        public String ClientName;
        public String Remarks;
        public String Description;
        public Int32 ZoneId;
        public Int64 Id { get; set; }
        public Int32 ServerId { get; set; }
        public DateTime StartTime { get; set; }
        public MessageSeverity Severity { get; set; }
        public LogToDisplay LogToDisplay { get; set; }
        public Boolean CalledByTimer { get; set; }

        public String PerimeterPositionDisplayString
        {
            get
            {
                String s = "N/A";
                // The position is shown only when the alarm type shares at least one bit with
                // ZoneAlarmsMask; otherwise "N/A" is returned. For example, a zone alarm with
                // PerimeterPosition 250 gives "250", while any type outside the mask gives "N/A"
                // whatever the position holds.
                if ((AlarmType & AlarmType.ZoneAlarmsMask) != 0)
                {
                    s = PerimeterPosition.ToString();
                }
                return s;
            }
        }
    }
}
