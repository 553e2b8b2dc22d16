/*
 * Plain time-model row keyed by TmId, with name and description strings.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;

namespace RalroFen.ACE {
    public class AceDbTimeModel {

        public  string TmId { get; set; }

        public string No { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
