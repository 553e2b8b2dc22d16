/*
 * Person row shared by AceDbAcPerson and, through it, AceDbVisitor; AceVisitor loads all three
 * together by joining on PersId and filtering on VisId.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE {
    public class AceDbPerson {
        public string PersId { get; set; }

        public string PersNo { get; set; }

        public string PersCode { get; set; }

        public string PersClassId { get; set; }

        public string PersClass { get; set; }

        public string LastName { get; set; }

        public string FirstName { get; set; }

        public string AdditionalLastName { get; set; }

        public DateTime? DateOfBirth { get; set; }

        public ACESexT Sex { get; set; }

        /// <summary>
        /// DateCreated is the only non-nullable date here; DateUpdated, DateDeleted, DateOfBirth
        /// and IdValidUntil may be null.
        /// </summary>
        public DateTime DateCreated { get; set; }

        public DateTime? DateUpdated { get; set; }

        public DateTime? DateDeleted { get; set; }

        public string Department { get; set; }

        public string NumberPlate { get; set; }

        public string PhonePrivate { get; set; }

        public string PhoneOffice { get; set; }

        public string Activity { get; set; }

        public string ReasonStay { get; set; }

        public string IdType { get; set; }

        public string IdNumber { get; set; }

        public DateTime? IdValidUntil { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// Not a database column; AceVisitor copies its own Guid onto a freshly loaded row before
        /// handing it to Reset.
        /// </summary>
        [NotMapped]
        public Guid Guid { get; set; }
    }
}
