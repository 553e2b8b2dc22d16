/*
 * Row of the EVENTCATEGORIES table: category id, symbol, name, a Number kept as a string, and an
 * IsVisible flag.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE {
    [Table("EVENTCATEGORIES")]
    public class AceDbEventCategory {

        public string EventCategoryId { get; set; }

        public string Symbol { get; set; }

        public string Name { get; set; }

        public string Number { get; set; }

        public bool IsVisible { get; set; }

    }
}
