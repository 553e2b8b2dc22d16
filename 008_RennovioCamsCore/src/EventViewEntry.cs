/*
 * Holds one event row for display. It is a struct, so assignments and method arguments copy the
 * whole entry rather than share it.
 */
using System;

namespace Rennovio.Cams.Core
{
    public struct EventViewEntry : ILoggingFormEntry
    {
        public Int64 Id { get; set; }
        public Int32 ServerId { get; set; }
        public DateTime StartTime { get; set; }
        public Double Latitude;
        public Double Longitude;
        public Double Altitude;
        public bool IsDynamic;
        public Int32 ZoneId;
        public Int32 Perimeter;
        public bool IsActive;
        public bool Acknowledged;
        public string Location;
        public DateTime EndActiveTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// DateTime is a value type, so these flags are the only fields here that can record that
        /// EndActiveTime or EndTime has no value.
        /// </summary>
        public bool EndActiveTimeIsNull { get; set; }
        public bool EndTimeIsNull { get; set; }
        public MessageSeverity Severity { get; set; }
        public LogToDisplay LogToDisplay { get; set; }
        public Boolean CalledByTimer { get; set; }
    }
}
