/*
 * Wraps one card record of the access engine and tracks which person holds it, both in the
 * engine's PERSID field and in the in-memory Person link. The create, update and delete overrides
 * each open an ACECards handle, stop at the first return code other than API_SUCCESS and, after a
 * save, reload the row through reload. Assignment changes go to the engine first, and only then
 * are the local fields and the person's card dictionary updated through OnCardAssigned and
 * OnCardUnassigned.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using W32_ACEInterface;

#pragma warning disable CC0091 // Use static method
namespace RalroFen.ACE
{
    internal class AceCard : AceObject<AceDbCard>
    {
        /// <summary>
        /// The person currently holding the card, or null. The setter is private and is changed
        /// only by assignment and reload.
        /// </summary>
        internal IAcePerson Person { get; private set; }

        public String CardId { get; private set; }
        public String PersId { get; private set; }
        public String CardNo { get; set; }
        public String CodeData { get; set; }
        public String CodeLen { get; set; }
        public ACECardVariationT CodeVar { get; set; }
        public DateTime? ValidFrom { get; set; }
        public DateTime? ValidUntil { get; set; }
        public Boolean PinLocked { get; set; }
        public DateTime? DateDeleted { get; private set; }
        public String CodeData2 { get; set; }
        public String CodeLen2 { get; set; }
        public ACECardVariationT CodeVar2 { get; set; }
        public String CodeData3 { get; set; }
        public String CodeData4 { get; set; }
        public ACECardTypeT CodeType { get; set; }

        /// <summary>
        /// The link to the person is supplied by the caller here, not looked up.
        /// </summary>
        private AceCard(AceObjectModel model, AceDbCard info, IAcePerson person) : base(model, info) => Person = person;
        /// <summary>
        /// Builds a card with no engine record and no person; create adds it to the engine.
        /// </summary>
        private AceCard(AceObjectModel model) : base(model) { }

        internal static AceCard Initialize(AceObjectModel model, AceDbCard cardInfo, IAcePerson person) => new AceCard(model, cardInfo, person);
        internal static AceCard Create(AceObjectModel model) => new AceCard(model);

        #region Overrides
        /// <summary>
        /// The engine assigns the card id during Add, so the row is reloaded by the id read back
        /// from the handle.
        /// </summary>
        protected override API_RETURN_CODES_CS create(AccessEngine ace)
        {
            using (var card = new ACECards(ace))
            {
                fillParams(card);
                var result = card.Add();
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                reload(ace, card.GetCardId());
                return result;
            }
        }
        protected override API_RETURN_CODES_CS update(AccessEngine ace)
        {
            using (var card = new ACECards(ace))
            {
                // The stored record is loaded first so that the save changes only the fields
                // fillParams writes.
                var result = card.Get(CardId);
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                fillParams(card);
                result = card.Update();
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                reload(ace, CardId);
                return result;
            }
        }
        protected override API_RETURN_CODES_CS delete(AccessEngine ace)
        {
            using (var card = new ACECards(ace))
            {
                var result = card.Get(CardId);
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                return card.Delete();
            }
        }
        #endregion
        /// <summary>
        /// Only CardNo, CodeData and CodeType are copied from the properties. CODEVAR is always
        /// written as the standard variation, whatever CodeVar holds.
        /// </summary>
        private void fillParams(ACECards card)
        {
            card.CARDNO = CardNo;
            card.CODEDATA = CodeData;
            card.CODETYPE = CodeType;
            card.CODEVAR = ACECardVariationT.ACE_CVAR_STANDARD;
        }

        /// <summary>
        /// A save is made only when the stored PINLOCKED is set and true. Otherwise the success
        /// code from Get is returned without an Update.
        /// </summary>
        internal Task UnblockAsync(CancellationToken token)
        {
            return Model.API.ExecuteAsync(ace =>
            {
                using (var card = new ACECards(ace))
                {
                    var result = card.Get(this.CardId);
                    if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                    if (!card.PINLOCKED.IsNull() && card.PINLOCKED.Value())
                    {
                        card.PINLOCKED = new ACEBoolT(false);
                        result = card.Update();
                    }
                    return result;
                }
            }, nameof(UnblockAsync));
        }

        /// <summary>
        /// A card held by a different person is unassigned first, so that person's card dictionary
        /// drops it. Reassigning to the same person skips that step. The local fields and the
        /// callback change only after the engine update has been awaited.
        /// </summary>
        internal async Task AssignAsync(IAcePerson person, CancellationToken token)
        {
            if (person == null) throw new ArgumentNullException(nameof(person));
            if (!ReferenceEquals(this.Person, person) && this.Person != null) await UnassignAsync(token);
            await Model.API.ExecuteAsync(ace => assign(ace, person.PersId, token), nameof(AssignAsync));
            PersId = person.PersId;
            Person = person;
            Person.OnCardAssigned(this);
        }

        /// <summary>
        /// The callback runs before Person is cleared, because it needs the current holder.
        /// </summary>
        internal async Task UnassignAsync(CancellationToken token)
        {
            await Model.API.ExecuteAsync(ace => unassign(ace, token), nameof(UnassignAsync));
            if (Person != null) Person.OnCardUnassigned(this);
            PersId = null;
            Person = null;
        }

        /// <summary>
        /// Loads the stored card, sets its PERSID to the given person id and saves.
        /// </summary>
        private API_RETURN_CODES_CS assign(AccessEngine ace, String personId, CancellationToken token)
        {
            using (var card = new ACECards(ace))
            {
                var result = card.Get(this.CardId);
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                card.PERSID = personId;
                return card.Update();
            }
        }

        /// <summary>
        /// Writes a null PERSID, which detaches the card in the engine.
        /// </summary>
        private API_RETURN_CODES_CS unassign(AccessEngine ace, CancellationToken token)
        {
            using (var card = new ACECards(ace))
            {
                var result = card.Get(this.CardId);
                if (result != API_RETURN_CODES_CS.API_SUCCESS) return result;
                card.PERSID = null;
                return card.Update();
            }
        }

        private void reload(AccessEngine ace, String cardId)
        {
            // Reset takes the first matching row, or null if there is none. The person is then
            // looked up again by the refreshed PersId (none for a card just added unassigned).
            Reset(ace.Query<AceDbCard>().Where(c => c.CardId == cardId).FirstOrDefault());
            IAcePerson person;
            Person = PersId != null && Model.Persons.TryGetValue(PersId, out person) ? person : null;
        }
    }
}
#pragma warning restore CC0091 // Use static method
