/*
 * Plain row for an authorization profile: ProfileId, ShortName, ClientId and a Visitor flag.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;

namespace RalroFen.ACE {
    public class AceDbAuthProfile {

        public string ProfileId { get; set; }

        public string ShortName { get; set; }

        public string ClientId { get; set; }

        public bool Visitor { get; set; }
    }
}
