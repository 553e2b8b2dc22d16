/*
 * Plain card row: identity, owner PersId, code data in several slots with their lengths and
 * variations, validity window, PIN lock flag and deletion time.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System;

namespace RalroFen.ACE {
    public class AceDbCard {

        /// <summary>
        /// Key under which AceVisitor.InitializeCard stores the wrapped card.
        /// </summary>
        public string CardId { get; set; }

        public string PersId { get; set; }

        public string CardNo { get; set; }

        public string CodeData { get; set; }

        /// <summary>
        /// Code lengths are kept as strings, not numbers.
        /// </summary>
        public string CodeLen { get; set; }

        public ACECardVariationT CodeVar { get; set; }

        public DateTime? ValidFrom { get; set; }

        public DateTime? ValidUntil { get; set; }

        public bool PinLocked { get; set; }

        public DateTime? DateDeleted { get; set; }

        public string CodeData2 { get; set; }

        public string CodeLen2 { get; set; }

        public ACECardVariationT CodeVar2 { get; set; }

        public string CodeData3 { get; set; }

        public string CodeData4 { get; set; }

        public ACECardTypeT CodeType { get; set; }

    }
}
