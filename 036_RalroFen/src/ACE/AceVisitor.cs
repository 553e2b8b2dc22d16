/*
 * Visitor model object that mirrors one visitor record and pushes changes to the access engine
 * through ACEVisitors. It keeps two local maps, cards by CardId and authorizations by AuthId,
 * which the async update methods reconcile against the caller's lists. The create, update and
 * delete overrides each open an ACEVisitors handle, stop at the first non-success return code and,
 * after a successful add or update, reload the visitor row through reset. The Guid is written into
 * the custom field named by Model.SyncField.Label, and that field is cleared before deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceProperties;
using W32_ACEInterface;

namespace RalroFen.ACE {
    internal class AceVisitor : AceObject<AceDbVisitor>, IAcePerson {

        /// <summary>
        /// Keyed by CardId; filled by InitializeCard and OnCardAssigned, and emptied one entry at a
        /// time by OnCardUnassigned.
        /// </summary>
        private Dictionary<string, AceCard> _cards;
        /// <summary>
        /// Keyed by AuthId; replaced as a whole by Initialize and UpdateAuthorizationsAsync, and
        /// not edited in place.
        /// </summary>
        private Dictionary<string, AceAuthorization> _authorizations;

        public  AceAuthProfile Profile { get; private set; }
        public IReadOnlyDictionary<string, AceCard> Cards => _cards;
        public IReadOnlyDictionary<string, AceAuthorization> Authorizations => _authorizations;
        public string PersId { get; private set; }
        public string VisId { get; private set; }
        public string PersNo { get; set; }
        public string PersCode { get; set; }
        public string PersClassId { get; set; }
        public string PersClass { get; private set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string AdditionalLastName { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public ACESexT Sex { get; set; }
        public DateTime DateCreated { get; private set; }
        public DateTime? DateUpdated { get; private set; }
        public DateTime? DateDeleted { get; private set; }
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
        /// Must be non-empty before create; fillParams writes it as a string, or null when it
        /// equals Guid.Empty.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Shared by both constructors so the maps exist even on a visitor made by Create.
        /// </summary>
        private void construct() {
            _cards = new Dictionary<string, AceCard>();
            _authorizations = new Dictionary<string, AceAuthorization>();
        }
        private AceVisitor(AceObjectModel model, AceDbVisitor info) : base(model,  info) {
            construct();
        }

        private AceVisitor(AceObjectModel model) : base(model) {
            construct();
        }

        /// <summary>
        /// Builds a visitor from the model alone, with no database row behind it; create later adds
        /// it to the engine and reloads the row.
        /// </summary>
        internal static AceVisitor Create(AceObjectModel model) => new AceVisitor(model);

        /// <summary>
        /// Takes its authorizations from the profile, copied into a new dictionary with the same
        /// keys, and keeps the profile in Profile.
        /// </summary>
        internal static AceVisitor Initialize(AceObjectModel model, AceDbVisitor dbVisitor, AceAuthProfile profile) {
            return new AceVisitor(model, dbVisitor) {
                Profile = profile,
                _authorizations = profile.Authorizations.ToDictionary(kvp => kvp.Key, kvp => kvp.Value)
            };
        }

        /// <summary>
        /// Keys the given authorizations by AuthId; ToDictionary throws ArgumentException if two
        /// share an AuthId. Profile stays null on this path.
        /// </summary>
        internal static AceVisitor Initialize(AceObjectModel model, AceDbVisitor dbVisitor, IReadOnlyList<AceAuthorization> authorizations) {
            return new AceVisitor(model, dbVisitor) {
                _authorizations = authorizations.ToDictionary(a => a.AuthId)
            };
        }

        /// <summary>
        /// Wraps the card row with this visitor as owner and stores it under CardId, replacing any
        /// card with the same id.
        /// </summary>
        public AceCard InitializeCard(AceDbCard dbCard) {
            return _cards[dbCard.CardId] = AceCard.Initialize(Model, dbCard, this);
        }


        /// <summary>
        /// Pushes the new authorization set in one engine call, then swaps the local map; if the
        /// awaited call throws, the old map stays. Example: current {A1, A2} and new {A2, A3} add
        /// A3 and remove A1.
        /// </summary>
        public async Task UpdateAuthorizationsAsync(IReadOnlyList<AceAuthorization> authorizations, CancellationToken token) {
            checkInitialized();
            await Model.API.ExecuteAsync((ace) => updateAuthorizations(ace, authorizations, token), nameof(UpdateAuthorizationsAsync));
            _authorizations = authorizations.ToDictionary(a => a.AuthId);
        }


        /// <summary>
        /// Unassigns every current card not in the new list, then assigns each listed card whose
        /// PersId differs from this visitor's, one at a time. Example: current {C1, C2} and new
        /// {C2, C3}: C1 is unassigned, C2 is skipped if it already carries this PersId, and C3 is
        /// assigned.
        /// </summary>
        public async Task UpdateCardsAsync(IReadOnlyList<AceCard> cards, CancellationToken token) {
            checkInitialized();
            // unassign cards
            var currentCards = _cards.Values.ToList();
            // Iterates a copy, so removals from _cards during unassignment, as OnCardUnassigned
            // makes, cannot break the loop.
            foreach (var card in currentCards.Except(cards)) {
                await card.UnassignAsync(token);
            }
            // assign cards
            foreach (var card in cards.Where(c => c.PersId != this.PersId)) {
                await card.AssignAsync(this, token);
            }
        }

        /// <summary>
        /// Cards are unassigned one by one, over a copy of the map, before the base delete runs.
        /// </summary>
        public override async Task DeleteAsync(CancellationToken cancellationToken) {
            checkInitialized();
            var currentCards = _cards.Values.ToList();
            foreach (var card in currentCards) {
                await card.UnassignAsync(cancellationToken);
            }
            await base.DeleteAsync(cancellationToken);
        }

        /// <summary>
        /// Assigning the same card twice just overwrites its entry.
        /// </summary>
        public void OnCardAssigned(AceCard card) {
            _cards[card.CardId] = card;
        }

        /// <summary>
        /// Removing a card that is not in the map does nothing.
        /// </summary>
        public void OnCardUnassigned(AceCard card) {
            _cards.Remove(card.CardId);
        }

        /// <summary>
        /// With an empty Guid it throws before touching the engine, so past that check fillParams
        /// always writes a Guid string. On success, the engine's new visitor id is used to reload
        /// the row.
        /// </summary>
        protected override API_RETURN_CODES_CS create(AccessEngine ace) {
            if (Guid.Equals(Guid.Empty)) {
                throw new InvalidOperationException($"{GetType().Name} guid is not set");
            }
            // The using block disposes the handle on every return path, including the early error
            // returns.
            using (var managedVisitor = new ACEVisitors(ace)) {
                var returnCode = fillParams(managedVisitor);
                if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                    return returnCode;
                }
                returnCode = managedVisitor.Add();
                if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                    return returnCode;
                }
                var visId = managedVisitor.GetVisitorId();
                // Reloads from the database under the id the engine just assigned.
                reset(ace, visId);
                return returnCode;
            }
        }

        /// <summary>
        /// Order is Get by VisId, fillParams, Update, reset; the first failing code is returned and
        /// the later steps are skipped.
        /// </summary>
        protected override API_RETURN_CODES_CS update(AccessEngine ace) {
            using (var managedVisitor = new ACEVisitors(ace)) {
                var returnCode = managedVisitor.Get(VisId);
                if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                    return returnCode;
                }
                returnCode = fillParams(managedVisitor);
                if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                    return returnCode;
                }
                returnCode = managedVisitor.Update();
                if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                    return returnCode;
                }
                reset(ace, VisId);
                return returnCode;
            }
        }

        /// <summary>
        /// Joins the visitor, AceDbAcPerson and AceDbPerson rows on PersId, filters by VisId and
        /// takes the first match.
        /// </summary>
        private void reset(AccessEngine ace, string visId) {
            var dbObject = ace.Query<AceDbVisitor>()
                    .Join<AceDbAcPerson>((v, p) => v.PersId == p.PersId)
                    .Join<AceDbPerson>((v, p) => v.PersId == p.PersId)
                    .Where(v => v.VisId == visId)
                    .FirstOrDefault();
            // Guid is NotMapped on AceDbPerson, so it is copied from this object before the row
            // goes to Reset.
            dbObject.Guid = this.Guid;
            Reset(dbObject);
        }


        /// <summary>
        /// Clears the sync field and saves that change before deleting; a failure at any step
        /// returns that code and skips the later steps, so a failed Update means Delete is never
        /// called.
        /// </summary>
        protected override API_RETURN_CODES_CS delete(AccessEngine ace) {
            using (var managedVisitor = new ACEVisitors(ace)) {
                var syncFieldLabel = Model.SyncField.Label;
                var returnCode = managedVisitor.Get(VisId);
                if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                    return returnCode;
                }
                returnCode = managedVisitor.ResetCustomFieldValue(syncFieldLabel);
                if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                    return returnCode;
                }
                returnCode = managedVisitor.Update();
                if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                    return returnCode;
                }
                returnCode = managedVisitor.Delete();
                if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                    return returnCode;
                }
                return returnCode;
            }
        }

        /// <summary>
        /// Adds authorizations that are in the new list but not in _authorizations, removes those
        /// only in _authorizations, then commits with one Update. Except compares by the type's
        /// equality and drops duplicates. The first failing add or remove ends the method, and
        /// Update is not called.
        /// </summary>
        private API_RETURN_CODES_CS updateAuthorizations(AccessEngine ace, IReadOnlyList<AceAuthorization> authorizations, CancellationToken token) {
            using (var managedVisitor = new ACEVisitors(ace)) {
                var returnCode = managedVisitor.Get(VisId);
                if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                    return returnCode;
                }
                foreach (var authorization in authorizations.Except(_authorizations.Values)) {
                    returnCode = managedVisitor.AddAuthorization(authorization.AuthId);
                    if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                        return returnCode;
                    }
                }
                foreach (var authorization in _authorizations.Values.Except(authorizations)) {
                    returnCode = managedVisitor.RemoveAuthorization(authorization.AuthId);
                    if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                        return returnCode;
                    }
                }
                returnCode = managedVisitor.Update();
                if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                    return returnCode;
                }
                return returnCode;
            }
        }

        /// <summary>
        /// Sets the person class and sync field through calls that return codes, stopping at the
        /// first failure, then assigns the plain text properties, which return nothing; the code
        /// returned is the one from the sync field call.
        /// </summary>
        private API_RETURN_CODES_CS fillParams(ACEVisitors pers) {
            var returnCode = pers.SetPersClassId(this.PersClassId);
            if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                return returnCode;
            }
            // Guid.Empty maps to null; any other Guid is written in its default hyphenated
            // 32-digit form.
            returnCode = pers.SetCustomFieldValue(Model.SyncField.Label, this.Guid.Equals(Guid.Empty) ? null : Guid.ToString());
            if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                return returnCode;
            }
            pers.FIRSTNAME = this.FirstName;
            pers.LASTNAME = this.LastName;
            pers.ADDITIONALLASTNAME = this.AdditionalLastName;
            pers.DEPARTMENT = this.Department;
            pers.NUMBERPLATE = this.NumberPlate;
            pers.PHONEPRIVATE = this.PhonePrivate;
            pers.PHONEOFFICE = this.PhoneOffice;
            pers.ACTIVITY = this.Activity;
            pers.REASONSTAY = this.ReasonStay;
            pers.IDTYPE = this.IdType;
            pers.IDNUMBER = this.IdNumber;
            pers.EMAIL = Email;
            pers.PERSNO = PersNo;
            return returnCode;
        }
    }
}
