/*
 * Plain authorization row that AceAuthorization is built from; AuthId is the value AceVisitor keys
 * authorizations by.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;

namespace RalroFen.ACE {
    public class AceDbAuthorization {

        public string AuthId { get; set; }

        public string No { get; set; }

        public string ShortName { get; set; }

        public string Name { get; set; }

        public string MacId { get; set; }

    }
}
