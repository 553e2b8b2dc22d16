/*
 * Model wrapper for an AceDbPersClass row, built only through Initialize because the constructor
 * is private; it declares settable properties matching the row's five columns.
 */
using W32_ACEInterface;

namespace RalroFen.ACE {
    internal class AcePersonClass : AceObject<AceDbPersClass> {

        internal string PersClassId { get; set; }

        internal string PersClassType { get; set; }

        internal string DisplayText { get; set; }

        internal string DisplayTextCustomer { get; set; }

        internal bool IsCustomerClass { get; set; }


        private AcePersonClass(AceObjectModel model, AceDbPersClass info) : base(model, info) {

        }

        internal static AcePersonClass Initialize(AceObjectModel model, AceDbPersClass personClassInfo)
            => new AcePersonClass(model, personClassInfo);

    }
}
