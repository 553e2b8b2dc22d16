/*
 * Row of the RCPPERAUTH table that pairs a DevGroupId and a Direction with an AuthId, all held as
 * strings.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE {
    [Table("RCPPERAUTH")]
    public class AceDbRCPPerAuth {

        public string Direction { get; set; }

        public string DevGroupId { get; set; }

        public string AuthId { get; set; }

    }
}
