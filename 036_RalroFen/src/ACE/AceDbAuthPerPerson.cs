/*
 * Row of the AUTHPERPERSON table linking a PersId to an AuthId, with nullable ValidFrom,
 * ValidUntil and LastUsedDate values.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE {
    [Table("AUTHPERPERSON")]
    public class AceDbAuthPerPerson {

        public string Id { get; set; }

        public string PersId { get; set; }

        public string AuthId { get; set; }

        public DateTime? ValidFrom { get; set; }

        public DateTime? ValidUntil { get; set; }

        public DateTime? LastUsedDate { get; set; }

    }
}
