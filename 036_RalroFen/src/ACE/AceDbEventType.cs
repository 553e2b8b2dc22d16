/*
 * Plain event-type row; Number, Format and Level are all strings and IsVisible is the only
 * non-string value. Categories link in through AceDbEventTypeToCategory.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE {
    public class AceDbEventType {

        public string EventTypeId { get; set; }

        public string Symbol { get; set; }

        public string Name { get; set; }

        public string Number { get; set; }

        public string Format { get; set; }

        public string Level { get; set; }

        public bool IsVisible { get; set; }
    }
}
