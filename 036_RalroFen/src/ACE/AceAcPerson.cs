/*
 * Wraps one person record of the access engine and keeps that person's cards and authorizations in
 * dictionaries keyed by their ids. Writes go through Model.API.ExecuteAsync, where the create,
 * update and delete overrides open an ACEPersons handle, copy fields in through fillParams and
 * stop at the first return code other than API_SUCCESS. After a successful save the engine row is
 * read back through reset, so the properties reflect what the engine stored. Card membership is
 * not written here: AceCard.AssignAsync and UnassignAsync update the engine and then call
 * OnCardAssigned and OnCardUnassigned, which keep _cards in step.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using W32_ACEInterface;

#pragma warning disable CC0091 // Use static method
namespace RalroFen.ACE
{
    internal class AceAcPerson : AceObject<AceDbAcPerson>, IAcePerson
    {
        /// <summary>
        /// Keyed by CardId and changed only through InitializeCard and the two card callbacks.
        /// </summary>
        private Dictionary<String, AceCard> _cards;
        /// <summary>
        /// Keyed by AuthId and replaced as a whole rather than edited. updateAuthorizations diffs
        /// the engine record against this dictionary.
        /// </summary>
        private Dictionary<String, AceAuthorization> _authorizations;

        public AceAuthProfile Profile { get; private set; }
        public IReadOnlyDictionary<String, AceCard> Cards { get { return _cards.AsReadOnly(); } }
        public IReadOnlyDictionary<String, AceAuthorization> Authorizations { get { return _authorizations.AsReadOnly(); } }

        public String PersId { get; private set; }
        public String PersNo { get; set; }
        public String PersCode { get; set; }
        public String PersClassId { get; set; }
        public String PersClass { get; private set; }
        public String LastName { get; set; }
        public String FirstName { get; set; }
        public String AdditionalLastName { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public ACESexT Sex { get; set; }
        public DateTime DateCreated { get; private set; }
        public DateTime? DateUpdated { get; private set; }
        public DateTime? DateDeleted { get; private set; }
        public String Department { get; set; }
        public String NumberPlate { get; set; }
        public String PhonePrivate { get; set; }
        public String PhoneOffice { get; set; }
        public String Activity { get; set; }
        public String ReasonStay { get; set; }
        public String IdType { get; set; }
        public String IdNumber { get; set; }
        public DateTime? IdValidUntil { get; set; }
        public String Email { get; set; }
        public Guid Guid { get; set; }

        /// <summary>
        /// Both constructors call this, so neither dictionary is ever null, even before
        /// Initialize's object initializer replaces _authorizations.
        /// </summary>
        private void construct()
        {
            _cards = new Dictionary<String, AceCard>();
            _authorizations = new Dictionary<String, AceAuthorization>();
        }
        private AceAcPerson(AceObjectModel model, AceDbAcPerson info) : base(model, info) => construct();
        private AceAcPerson(AceObjectModel model) : base(model) => construct();

        /// <summary>
        /// Builds a person with no engine record yet. The create override then requires Guid to be
        /// set before saving.
        /// </summary>
        internal static IAcePerson Create(AceObjectModel model) => new AceAcPerson(model);
        /// <summary>
        /// Copies the profile's authorizations into a separate dictionary, so later replacement of
        /// _authorizations leaves the profile's own dictionary untouched.
        /// </summary>
        internal static IAcePerson Initialize(AceObjectModel model, AceDbAcPerson dbPerson, AceAuthProfile profile) =>
            new AceAcPerson(model, dbPerson)
            {
                Profile = profile,
                _authorizations = profile.Authorizations.ToDictionary(kvp => kvp.Key, kvp => kvp.Value)
            };
        /// <summary>
        /// ToDictionary throws ArgumentException if two authorizations share an AuthId.
        /// </summary>
        internal static IAcePerson Initialize(AceObjectModel model, AceDbAcPerson dbPerson, IReadOnlyList<AceAuthorization> authorizations) =>
            new AceAcPerson(model, dbPerson)
            {
                _authorizations = authorizations.ToDictionary(a => a.AuthId)
            };

        /// <summary>
        /// The indexer overwrites any entry with the same CardId instead of throwing, and the new
        /// card is returned.
        /// </summary>
        public AceCard InitializeCard(AceDbCard dbCard) => _cards[dbCard.CardId] = AceCard.Initialize(Model, dbCard, this);

        /// <summary>
        /// The engine call diffs against the current _authorizations, so the dictionary may only be
        /// replaced after the awaited call. Replacing it first would make the diff empty.
        /// </summary>
        public async Task UpdateAuthorizationsAsync(IReadOnlyList<AceAuthorization> authorizations, CancellationToken token)
        {
            checkInitialized();
            await Model.API.ExecuteAsync(ace => updateAuthorizations(ace, authorizations, token), nameof(UpdateAuthorizationsAsync));
            _authorizations = authorizations.ToDictionary(a => a.AuthId);
        }

        public async Task UpdateCardsAsync(IReadOnlyList<AceCard> cards, CancellationToken token)
        {
            checkInitialized();
            // The snapshot is needed because UnassignAsync calls back into OnCardUnassigned, which
            // removes entries from _cards during the loop. Example: with current cards {A, B} and
            // new cards {B, C}, A is unassigned, C is assigned and B is left alone.
            var currentCards = _cards.Values.ToList();
            foreach (var card in currentCards.Except(cards)) await card.UnassignAsync(token);
            foreach (var card in cards.Except(currentCards)) await card.AssignAsync(this, token);
        }

        public override async Task DeleteAsync(CancellationToken cancellationToken)
        {
            checkInitialized();
            // The same snapshot is taken here for the same reason, and every card is detached
            // before the person record itself is deleted.
            var currentCards = _cards.Values.ToList();
            foreach (var card in currentCards) await card.UnassignAsync(cancellationToken);
            await base.DeleteAsync(cancellationToken);
        }

        /// <summary>
        /// Called by AceCard after the engine has stored the card's new PersId, so _cards follows
        /// the engine rather than leading it.
        /// </summary>
        public void OnCardAssigned(AceCard card) => _cards[card.CardId] = card;
        public void OnCardUnassigned(AceCard card) => _cards.Remove(card.CardId);

        #region Overrides
        protected override API_RETURN_CODES_CS create(AccessEngine ace)
        {
            #region Preconditions
            // A Guid is required because fillParams writes it into the sync custom field, and that
            // field is what ties the engine record to this object.
            if (Equals(Guid, System.Guid.Empty)) throw new InvalidOperationException(string.Format("{0} guid is not set", GetType().Name));
            // Cards attached to an unsaved person must not already carry a PersId. The first card
            // that does aborts creation with its code data and owner in the message.
            var dbCard = Cards.Values.FirstOrDefault(c => !String.IsNullOrWhiteSpace(c.PersId));
            if (dbCard != null) throw new InvalidOperationException(string.Format("Card {0} belongs to another person {1}", dbCard.CodeData, dbCard.PersId));
            #endregion
            using (var pers = new ACEPersons(ace))
            {
                Boolean authsChanged;
                var result = fillParams(pers, out authsChanged);
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                result = pers.Add();
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                // The engine assigns the new person id during Add, so the row is reloaded with the
                // id read back from the handle.
                reset(ace, pers.GetPersonId());
                return result;
            }
        }
        protected override API_RETURN_CODES_CS update(AccessEngine ace)
        {
            using (var pers = new ACEPersons(ace))
            {
                // The stored record is loaded first so that the save changes only the fields
                // fillParams writes.
                var result = pers.Get(this.PersId);
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                Boolean authsChanged;
                result = fillParams(pers, out authsChanged);
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                result = pers.Update();
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                reset(ace, this.PersId);
                if (authsChanged) this.Profile = null;
                return result;
            }
        }
        /// <summary>
        /// Reads the person row joined to its base person row by PersId and takes the first match.
        /// The in-memory Guid is copied onto that row before Reset, so the Guid survives the
        /// reload.
        /// </summary>
        private void reset(AccessEngine ace, String persId)
        {
            var dbPerson = ace.Query<AceDbAcPerson>()
                .Join<AceDbPerson>((v, p) => v.PersId == p.PersId)
                .Where(v => v.PersId == persId)
                .FirstOrDefault();
            dbPerson.Guid = Guid;
            Reset(dbPerson);
        }

        protected override API_RETURN_CODES_CS delete(AccessEngine ace)
        {
            using (var pers = new ACEPersons(ace))
            {
                var result = pers.Get(this.PersId);
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                // The sync custom field is cleared and saved before the record is deleted.
                result = pers.ResetCustomFieldValue(Model.SyncField.Label);
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                result = pers.Update();
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                return pers.Delete();
            }
        }
        #endregion

        /// <summary>
        /// Copies the editable text fields and the Guid onto the handle. An empty Guid is written
        /// as null, any other Guid as its string form. DateOfBirth, Sex and IdValidUntil are not
        /// written here.
        /// </summary>
        private API_RETURN_CODES_CS fillParams(ACEPersons pers, out Boolean authsChanged)
        {
            authsChanged = false;
            var result = pers.SetCustomFieldValue(Model.API.SyncFieldName, Equals(Guid, System.Guid.Empty) ? null : Guid.ToString());
            if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
            pers.FIRSTNAME = FirstName;
            pers.LASTNAME = LastName;
            pers.ADDITIONALLASTNAME = AdditionalLastName;
            pers.PERSCLASSID = PersClassId;
            pers.DEPARTMENT = Department;
            pers.NUMBERPLATE = NumberPlate;
            pers.PHONEPRIVATE = PhonePrivate;
            pers.PHONEOFFICE = PhoneOffice;
            pers.ACTIVITY = Activity;
            pers.REASONSTAY = ReasonStay;
            pers.IDTYPE = IdType;
            pers.IDNUMBER = IdNumber;
            pers.EMAIL = Email;
            pers.PERSNO = PersNo;
            return result;
        }

        /// <summary>
        /// validUntil is passed as an ACEDateT built in day, month, year order. Without a value,
        /// all three parts are zero. The PIN change is saved with Update only if SetPin succeeds.
        /// </summary>
        internal Task SetPinAsync(String value, DateTime? validUntil)
        {
            return Model.API.ExecuteAsync(ace =>
            {
                using (var pers = new ACEPersons(ace))
                {
                    var result = pers.Get(this.PersId);
                    if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                    if (validUntil.HasValue)
                    {
                        var dt = validUntil.Value;
                        result = pers.SetPin(value, new ACEDateT((UInt32)dt.Day, (UInt32)dt.Month, (UInt32)dt.Year));
                    }
                    else result = pers.SetPin(value, new ACEDateT(0, 0, 0));
                    if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                    return pers.Update();
                }
            }, nameof(SetPinAsync));
        }

        /// <summary>
        /// Loads the record, clears the PIN and saves; a failure at any step returns that step's
        /// code.
        /// </summary>
        internal Task ClearPinAsync()
        {
            return Model.API.ExecuteAsync(ace =>
            {
                using (var pers = new ACEPersons(ace))
                {
                    var result = pers.Get(this.PersId);
                    if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                    result = pers.ClearPin();
                    if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                    return pers.Update();
                }
            }, nameof(ClearPinAsync));
        }

        /// <summary>
        /// Adds every authorization that is new and not yet held, removes every held one that is
        /// missing from the new list, then saves once. Example: held {A, B} and new {B, C} adds C
        /// and removes A. Any failing call returns its code without reaching Update.
        /// </summary>
        private API_RETURN_CODES_CS updateAuthorizations(AccessEngine ace, IReadOnlyList<AceAuthorization> authorizations, CancellationToken token)
        {
            using (var pers = new ACEPersons(ace))
            {
                var result = pers.Get(this.PersId);
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                foreach (var auth in authorizations.Except(_authorizations.Values))
                {
                    result = pers.AddAuthorization(auth.AuthId);
                    if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                }
                foreach (var auth in _authorizations.Values.Except(authorizations))
                {
                    result = pers.RemoveAuthorization(auth.AuthId);
                    if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                }
                return pers.Update();
            }
        }
    }
}
#pragma warning restore CC0091 // Use static method
