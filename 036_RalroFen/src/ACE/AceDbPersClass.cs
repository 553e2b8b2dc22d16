/*
 * Row of the PERSCLASSES table: class id and type, two display texts and an IsCustomerClass flag;
 * AcePersonClass is built from it.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE {
    [Table("PERSCLASSES")]
    public class AceDbPersClass {

        public string PersClassId { get; set; }

        public string PersClassType { get; set; }

        public string DisplayText { get; set; }

        public string DisplayTextCustomer { get; set; }

        public bool IsCustomerClass { get; set; }

    }
}
