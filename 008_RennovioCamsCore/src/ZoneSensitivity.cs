/*
 * Holds a sensitivity percentage capped at 100, together with a list of time-span entries.
 */
namespace Rennovio.Cams.Core
{
    using System.Collections.Generic;

    public class ZoneSensitivity
    {
        byte percent = 100;

        public byte Percent
        {
            get
            {
                return percent;
            }
            set
            {
                // Values above 100 are stored as 100, so 150 becomes 100; byte already rules out
                // negatives.
                percent = value > 100 ? (byte)100 : value;
            }
        }

        public List<TimespanEntry> TimespanEntries { get; set; }

        public ZoneSensitivity()
        {
            this.TimespanEntries = new List<TimespanEntry>();
        }

        public ZoneSensitivity(ZoneSensitivity sensitivity)
        {
            if (sensitivity == null)
            {
                this.percent = 100;
                this.TimespanEntries = new List<TimespanEntry>();
                return;
            }
            // Copies the field directly, as the setter has already capped it. The new list holds
            // the same TimespanEntry objects, so editing an entry shows in both, while adding or
            // removing does not.
            this.percent = sensitivity.percent;
            this.TimespanEntries = new List<TimespanEntry>();
            foreach (TimespanEntry te in sensitivity.TimespanEntries)
            {
                this.TimespanEntries.Add(te);
            }
        }
    }
}
