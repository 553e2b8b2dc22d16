/*
 * Row of the DAYMODELSAC table: a DmId with name, description and up to three numbered intervals.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE
{
    [Table("DAYMODELSAC")]
    public class AceDbDayModel
    {
        public string DmId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Each interval is a pair of strings, one ending in B and one in E; nothing here parses or
        /// checks them.
        /// </summary>
        public string Interval1B { get; set; }

        public string Interval1E { get; set; }

        public string Interval2B { get; set; }

        public string Interval2E { get; set; }

        public string Interval3B { get; set; }

        public string Interval3E { get; set; }
    }
}
