using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RalroFen.ACE {
    /// <summary>
    /// A person record. The trailing comments give the database column and type behind each field,
    /// and string(24) limits the length of the name and number fields.
    /// </summary>
    internal interface IAcePerson : IAceObject {
        AceAuthProfile Profile { get; }
        IReadOnlyDictionary<string, AceCard> Cards { get; }
        IReadOnlyDictionary<string, AceAuthorization> Authorizations { get; }

        // db fields
        string PersId { get; } // person [_id] : Serial
        /// <summary>
        /// Limited to 24 characters by the database column.
        /// </summary>
        string PersNo { get; set; } // person [pers_no] : string(24)
        string PersCode { get; set; } // person [pers_code] : string(24)
        /// <summary>
        /// Exposed as a string, although the database column is an integer.
        /// </summary>
        string PersClassId { get; set; } // person [pers_class_id] : integer
        string PersClass { get; } // person_class [pers_class] : string(56)
        string LastName { get; set; } // person [last_name] : string(24)
        string FirstName { get; set; } // person [first_name] : string(24)
        string AdditionalLastName { get; set; } // person [additional_last_name] : string(24)
        DateTime? DateOfBirth { get; set; } // person [date_of_birth] : Date
        /// <summary>
        /// Stored in the database as a boolean, which is mapped to ACESexT.
        /// </summary>
        ACESexT Sex { get; set; } // person [sex] : boolean
        DateTime DateCreated { get; } // person [date_created] : DateTime	, The date of creation of the object's database record
        DateTime? DateUpdated { get; } // person [date_updated] : DateTime	, The date of the last change in the database record
        DateTime? DateDeleted { get; } // person [date_deleted] : DateTime	, The date of deletion of the database record

        string Department { get; set; }
        string NumberPlate { get; set; } // NICK
        string PhonePrivate { get; set; }
        string PhoneOffice { get; set; }
        string Activity { get; set; }
        string ReasonStay { get; set; }
        string IdType { get; set; }
        string IdNumber { get; set; }
        DateTime? IdValidUntil { get; set; }
        string Email { get; set; }

        /// <summary>
        /// The value used as the identifier when the object is added to the database.
        /// </summary>
        Guid Guid { get; set; } // person [_guid] : Guid, The GUID for the new identifier of the object to be added to the database 
        /// <summary>
        /// Builds a card object from its database row.
        /// </summary>
        AceCard InitializeCard(AceDbCard dbCard);
        Task UpdateCardsAsync(IReadOnlyList<AceCard> cards, CancellationToken cancellationToken);
        Task UpdateAuthorizationsAsync(IReadOnlyList<AceAuthorization> authorizations, CancellationToken cancellationToken);

        /// <summary>
        /// Called when a card is assigned to the person, and OnCardUnassigned when it is removed.
        /// </summary>
        void OnCardAssigned(AceCard card);
        void OnCardUnassigned(AceCard card);
    }
}
