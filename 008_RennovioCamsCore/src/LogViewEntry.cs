/*
 * Holds one log row for display: resource key, category, XML parameters and formatted text, plus
 * the ILoggingFormEntry members.
 */
using System;

namespace Rennovio.Cams.Core
{
    public class LogViewEntry : ILoggingFormEntry
    {
        public String ResourceKey;
        public LogCategory Category;
        public String XmlParams;
        public String FormattedMessage;
        public Int64 Id { get; set; }
        public Int32 ServerId { get; set; }
        public DateTime StartTime { get; set; }
        public MessageSeverity Severity { get; set; }
        public LogToDisplay LogToDisplay { get; set; }
        public Boolean CalledByTimer { get; set; }

        public LogViewEntry() 
        {
            // Starts at NotSet (-1), so CamsId.IsValid(Id) stays false until a real database ID is
            // assigned.
            Id = CamsId.NotSet;
        }
    }
}
