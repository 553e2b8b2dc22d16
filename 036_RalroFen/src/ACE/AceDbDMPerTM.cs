/*
 * Row of the DMPERTM table that pairs a TmId and a DmId for one DayNo; all three are kept as
 * strings.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE
{
    [Table("DMPERTM")]
    public class AceDbDMPerTM
    {
        public string TmId { get; set; }

        public string DayNo { get; set; }

        public string DmId { get; set; }
    }
}
