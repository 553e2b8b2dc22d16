/*
 * Row of the AUTHPERVISITOR table tying an AuthId to a visitor through both VisId and PersId, with
 * nullable ValidFrom and ValidUntil bounds.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE {
    [Table("AUTHPERVISITOR")]
    public class AceDbAuthPerVisitor {
        public string Id { get; set; }

        public string VisId { get; set; }

        public string PersId { get; set; }

        public string AuthId { get; set; }

        public DateTime? ValidFrom { get; set; }

        public DateTime? ValidUntil { get; set; }

    }
}
