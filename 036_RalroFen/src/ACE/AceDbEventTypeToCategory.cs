/*
 * Row of the EVENTTYPESTOCATEGORIES table; each row, under its own EventTypeToCatId, pairs one
 * EventTypeId with one EventCategoryId.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE {
    [Table("EVENTTYPESTOCATEGORIES")]
    public class AceDbEventTypeToCategory {

        public string EventTypeToCatId { get; set; }

        public string EventCategoryId { get; set; }

        public string EventTypeId { get; set; }
    }
}
