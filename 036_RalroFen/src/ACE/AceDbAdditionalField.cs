/*
 * Plain row holding one additional-field value as a string, together with the PersId and
 * FieldDescId it belongs with.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE {
    public class AceDbAdditionalField {

        public string Id { get; set; }

        public string PersId { get; set; }

        public string FieldDescId { get; set; }

        public string Value { get; set; }
    }
}
