/*
 * Row of the AUTHPERPROFILE table that pairs one ProfileId with one AuthId.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE {
    [Table("AUTHPERPROFILE")]
    public class AceDbAuthPerProfile {

        public string ProfileId { get; set; }

        public string AuthId { get; set; }

    }
}
