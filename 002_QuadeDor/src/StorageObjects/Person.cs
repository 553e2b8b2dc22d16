/*
 * Builds, checks, serialises and clones person records in an access-control store. Persons come in
 * two ways: `Parse(List<string>, …)` reads a fixed positional parameter list, and `Parse(Msg,
 * Storage)`/`Update` read a named message through `setupPersonParams`. `Create` builds a new
 * person from standard and custom field descriptors. `GetDatabaseParams` writes back the same
 * named keys that `setupPersonParams` reads: levels, cards, card type, level times and level
 * comments. `Validate` gathers card limits (`ValidateCards`), required, unique and length checks
 * into one `ICommonValidationResult`. The per-level times and comments lists are pruned against
 * `AccessLevels` (`RemoveExcessLevelsTimesAndComments`) each time levels are loaded or saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using AM.Extension.Infrastructure;
using AM.Extension.Model;
using DRAREREX.Misc;
using QuadeDor.Objects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.StorageObjects
{
    /// <summary>
    /// A person owned by a `Department`, holding cards, access levels with optional per-level time
    /// windows and comments, typed field values, location data and linked schedules and documents.
    /// `_typeIndex` holds a card type only when it differs from the owner's; otherwise `TypeIndex`
    /// falls back to `Owner.TypeIndex`.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal class Person: StorageObject, ICloneable
    {

        /// <summary>
        /// Date-time token used inside the level-times regex: day, month and two-digit year
        /// separated by '-', a space, then h:m:s, each part one or two digits. This matches what
        /// `GetDatabaseParams` writes with `dd-MM-yy` and `HH:mm:ss`.
        /// </summary>
        private const string dateTimeRegexPattern = @"\d{1,2}-\d{1,2}-\d{1,2} \d{1,2}\:\d{1,2}\:\d{1,2}";
        /// <summary>
        /// Matches serialised level time windows of the form `levelId_start*end`, with entries
        /// separated by commas. The group names are constants declared below; C# constants are
        /// compile-time values, so their textual order does not matter for this static initialiser.
        /// </summary>
        private static Regex _levelTimesRegex = new Regex(string.Format(@"((?<{0}>\d+)_(?<{1}>({2}))\*(?<{3}>({2}))[,]??)+",
            RX_LEVEL_GROUP, RX_START_TIME_GROUP, dateTimeRegexPattern, RX_END_TIME_GROUP));
        /// <summary>
        /// Matches serialised level comments: a numeric level id, control character 1, then comment
        /// text up to control character 2, which separates entries. `GetDatabaseParams` writes this
        /// same layout under `levels_comments`.
        /// </summary>
        private static Regex _levelCommentsRegex = new Regex(string.Format(@"((?<{0}>\d+)\x01(?<{1}>[^\x02]*)[\x02]??)+",
            RX_LEVEL_GROUP, RX_COMMENT_GROUP));

        // ReSharper disable SuggestVarOrType_BuiltInTypes
        private const string RX_LEVEL_GROUP = "level";
        /// <summary>
        /// Group names shared by both regexes and read back through `match.Groups[...]` in
        /// `parseLevelTimes` and `parseLevelComments`.
        /// </summary>
        private const string RX_START_TIME_GROUP = "start_time";
        private const string RX_END_TIME_GROUP = "end_time";
        private const string RX_COMMENT_GROUP = "comment";
        // ReSharper restore SuggestVarOrType_BuiltInTypes
        private class CardsValidationResult : ICardsValidationResult
        {
            /// <summary>
            /// Immutable result of `ValidateCards`: permission flags for the card editor plus two
            /// error texts. The constructor sets every field once.
            /// </summary>
            private readonly bool _canBeAdded;
            private readonly bool _canBeRemoved;
            private readonly bool _canBeCleared;
            private readonly string _limitsError;
            private readonly string _validationErrors;

            // ReSharper disable once ConvertToAutoProperty
            public bool CanBeAdded
            {
                get { return _canBeAdded; }
            }

            // ReSharper disable once ConvertToAutoProperty
            public bool CanBeRemoved
            {
                get { return _canBeRemoved; }
            }

            // ReSharper disable once ConvertToAutoProperty
            public bool CanBeCleared
            {
                get { return _canBeCleared; }
            }

            // ReSharper disable once ConvertToAutoProperty
            public string LimitsError
            {
                get { return _limitsError; }
            }

            // ReSharper disable once ConvertToAutoProperty
            public string ValidationErrors
            {
                get { return _validationErrors; }
            }

            /// <summary>
            /// A result counts as success only when both the limit error and the per-card
            /// validation text are null, empty or whitespace. A trailing line break alone therefore
            /// does not count as an error.
            /// </summary>
            public bool IsSuccess
            {
                get { return string.IsNullOrWhiteSpace(LimitsError) && string.IsNullOrWhiteSpace(ValidationErrors); }
            }

            /// <summary>
            /// The third argument arrives as `ValidateCards`' `ignoreAllErrors` flag and is exposed
            /// as `CanBeCleared`.
            /// </summary>
            internal CardsValidationResult(bool canBeAdded, bool canBeRemoved,
                bool canBeClared, string limitsError, string validationErrors)
            {
                _canBeAdded = canBeAdded;
                _canBeRemoved = canBeRemoved;
                _canBeCleared = canBeClared;
                _limitsError = limitsError;
                _validationErrors = validationErrors;
            }
        }

        /// <summary>
        /// Read-only view of card validation returned by `ValidateCards` and embedded in
        /// `ICommonValidationResult.CardsValidation`.
        /// </summary>
        internal interface ICardsValidationResult
        {
            bool CanBeAdded { get; }
            bool CanBeRemoved { get; }
            bool CanBeCleared { get; }
            string LimitsError { get; }
            string ValidationErrors { get; }
            bool IsSuccess { get; }
        }

        /// <summary>
        /// Aggregate validation outcome returned by `Validate`, splitting messages into
        /// required-field, uniqueness and other errors, plus the nested card result.
        /// </summary>
        internal interface ICommonValidationResult
        {
            bool CanBeChangedByRights { get; }
            string RequiredOptionsError { get; }
            string UniqueOptionsError { get; }
            string OtherErrors { get; }
            ICardsValidationResult CardsValidation { get; }
            bool IsSuccess { get; }
        }

        // ReSharper disable once ClassNeverInstantiated.Local
        private class CommonValidationResult : ICommonValidationResult
        {
            private readonly bool _canBeChangedByRights;
            private readonly string _requiredOptionsError;
            private readonly string _uniqueOptionsError;
            private readonly string _otherErrors;
            private readonly ICardsValidationResult _cardsValidation;

            public bool CanBeChangedByRights
            {
                get { return _canBeChangedByRights; }
            }

            public string RequiredOptionsError
            {
                get { return _requiredOptionsError; }
            }

            public string UniqueOptionsError
            {
                get { return _uniqueOptionsError; }
            }

            public string OtherErrors
            {
                get { return _otherErrors; }
            }

            public ICardsValidationResult CardsValidation
            {
                get { return _cardsValidation; }
            }

            /// <summary>
            /// Success needs all three error strings blank and the nested card result successful;
            /// `CanBeChangedByRights` plays no part. `CardsValidation` must be non-null here, since
            /// it is dereferenced without a check.
            /// </summary>
            public bool IsSuccess
            {
                get
                {
                    return string.IsNullOrWhiteSpace(_otherErrors)
                           && string.IsNullOrWhiteSpace(_requiredOptionsError)
                           && string.IsNullOrWhiteSpace(_uniqueOptionsError)
                           && CardsValidation.IsSuccess;
                }
            }

            /// <summary>
            /// The required, unique and other error strings are stored exactly as built by
            /// `Validate`, including their line breaks.
            /// </summary>
            internal CommonValidationResult(bool canBeChangedByRights,
                string requiredOptionsError, string uniqueOptionsError,
                string otherErrors, ICardsValidationResult cardsValidation)
            {
                _canBeChangedByRights = canBeChangedByRights;
                _requiredOptionsError = requiredOptionsError;
                _uniqueOptionsError = uniqueOptionsError;
                _cardsValidation = cardsValidation;
                _otherErrors = otherErrors;
            }
        }

        /// <summary>
        /// Works out card add/remove permissions and limit errors from the card settings that apply
        /// to this person's type. When `validate` is true, it also checks each card's facility and
        /// code against the field rules. Example: with max 2, min 1 and two cards, `canBeAdded` is
        /// false (2 &lt; 2 fails), `canBeRemoved` is true (2 &gt; 1) and no limit error is raised.
        /// </summary>
        internal ICardsValidationResult ValidateCards(Root root, bool validate)
        {
            // Root-level card settings are the default. A non-zero `TypeIndex` (own or inherited
            // from the owner) whose `DepartmentType` exists overrides them; an unknown type index
            // keeps the root settings.
            CardsSettings cardsSettings = root.CardsSettings;
            int personTypeIndex = TypeIndex;
            if (personTypeIndex != 0)
            {
                DepartmentType departmentType = root
                    .FindFirstChild<DepartmentType>(d => d.TypeIndex == personTypeIndex);

                if (departmentType != null)
                {
                    cardsSettings = departmentType.CardsSettings;
                }
            }

            // An empty `cardsError` means no limit was broken. The per-card pass below runs only
            // in that case.
            string cardsError = string.Empty;
            bool canBeAdded = true;
            bool canBeRemoved = true;
            // Passed to the result as `CanBeCleared`; the branches below set it when a limit is
            // Deprecated or the minimum is Unlimited.
            bool ignoreAllErrors = false;
            // The maximum decides whether another card may be added. For a numeric limit, the enum
            // value is cast to a count and compared with the current number of cards.
            switch (cardsSettings.MaxAmount)
            {
                case CardCounts.Unlimited:
                    {
                        canBeAdded = true;
                        break;
                    }
                // A Deprecated maximum forbids adding any card but always allows removal.
                case CardCounts.Deprecated:
                    {
                        canBeAdded = false;
                        canBeRemoved = true;
                        ignoreAllErrors = true;
                        break;
                    }
                // A numeric maximum allows adding only while the count is strictly below it; for
                // example, max 3 with 3 cards gives false.
                default:
                    {
                        canBeAdded = Cards.Count < (int) cardsSettings.MaxAmount;
                        break;
                    }
            }

            // The minimum decides whether a card may be removed. It runs after the maximum switch,
            // so a Deprecated minimum overrides `canBeAdded` to false even when the maximum would
            // allow adding.
            switch (cardsSettings.MinAmount)
            {
                case CardCounts.Unlimited:
                    {
                        canBeRemoved = true;
                        ignoreAllErrors = true;
                        break;
                    }
                // A Deprecated minimum forbids adding, mirroring the Deprecated maximum case.
                case CardCounts.Deprecated:
                    {
                        canBeAdded = false;
                        canBeRemoved = true;
                        ignoreAllErrors = true; 
                        break;
                    }
                // A numeric minimum allows removal only while the count is strictly above it; for
                // example, min 1 with 1 card gives false.
                default:
                    {
                        canBeRemoved = Cards.Count > (int) cardsSettings.MinAmount;
                        ignoreAllErrors = cardsSettings.MinAmount == CardCounts.Unlimited;
                        break;
                    }
            }

            // Only one limit error is reported, checked in this order: cards present under a
            // Deprecated maximum, then count above the maximum, then count below the minimum.
            if (cardsSettings.MaxAmount == CardCounts.Deprecated)
            {
                cardsError = (Cards.Count > 0) ? Resources.GUIPersonValidationCardsRestriction : string.Empty;
            }
            else if ((cardsSettings.MaxAmount != CardCounts.Unlimited) && (Cards.Count > (int) cardsSettings.MaxAmount))
            {
                // Example: max 2 with 3 cards formats the max-limit message with 2.
                cardsError = string.Format(Resources.GUIPersonValidationCardsLimitMaxFmt, (int) cardsSettings.MaxAmount);
            }
            else if (Cards.Count < (int) cardsSettings.MinAmount)
            {
                // Example: min 1 with no cards formats the min-limit message with 1.
                cardsError = string.Format(Resources.GUIPersonValidationCardsLimitMinFmt, (int) cardsSettings.MinAmount);
            }

            // Collects per-card validation text. Each failing card becomes one block, and a blank
            // line is placed between blocks.
            StringBuilder sb = new StringBuilder();
            // Per-card checks are skipped when a count limit is already broken or the caller only
            // wants the permission flags.
            if (string.IsNullOrWhiteSpace(cardsError) && validate)
            {
                foreach (Card card in Cards)
                {
                    StringBuilder cardSb = new StringBuilder();
                    string error;
                    // Facility and code are checked separately, so one card can produce two
                    // indented error lines.
                    bool isFacilitySuccess =
                        cardsSettings.FacilitySettings.ValidateValue(card.Facility, out error);

                    if (!isFacilitySuccess)
                    {
                        cardSb.AppendLine(
                            string.Format("  {0}: {1}.", Resources.PersonFacility, error));
                    }

                    bool isCardSuccess =
                        cardsSettings.CodeSettings.ValidateValue(card.CardCode, out error);

                    if (!isCardSuccess)
                    {
                        cardSb.AppendLine(
                            string.Format("  {0}: {1}.", Resources.PersonCardNumber, error));
                    }

                    if (cardSb.Length > 0)
                    {
                        // The card heading goes in front of its error lines. `Card.ToString` gives
                        // `(facility)code`, so a card with facility 10 and code 555 is headed with
                        // `(10)555`.
                        cardSb.Insert(0, string.Format("{0} {1}:\r", Resources.GUIExpressionPersonCard, card));

                        // A separating line is added only between cards, never before the first
                        // block.
                        if (sb.Length > 0)
                        {
                            sb.AppendLine();
                        }

                        sb.Append(cardSb);
                    }
                }
            }

            // `ignoreAllErrors` becomes the result's `CanBeCleared` flag; the per-card text
            // becomes `ValidationErrors`.
            return new CardsValidationResult(canBeAdded, canBeRemoved, ignoreAllErrors, cardsError, sb.ToString());
        }

        /// <summary>
        /// Checks one field value against all other persons in storage. Returns false with a
        /// formatted message naming the clashing person and that person's owner department. Four
        /// database names (external id, car number, PIN, email) are governed by the duplication
        /// settings flags; any other field by its descriptor's `IsUnique` flag. A null field
        /// returns false with an empty error.
        /// </summary>
        internal bool ValidateUniqieField(PersonField field, out string error)
        {
            error = string.Empty;
            // A null field fails with an empty error string. In `Validate` this appends only a
            // line break, which `IsSuccess` treats as whitespace.
            if (field == null)
            {
                return false;
            }

            CoreSingleton core = CoreSingleton.Get();
            Person foundPersonWithSameField;
            string descriptorDBName = field.Descriptor.DBName;
            // Each special name returns inside its own branch, so the descriptor's own `IsUnique`
            // flag is never consulted for these four fields.
            if (descriptorDBName == "external_id")
            {
                // An empty exclusion set is passed, so the lookup covers the whole storage apart
                // from whatever `Utils` itself skips for `this`.
                if (core.DuplicationSettings.ExternalIDIsUnique 
                    && Utils.TryGetPersonWithFieldValue(core.Storage, this, Enumerable.Empty<Person>(),
                                           field.Descriptor.DBName, out foundPersonWithSameField))
                {
                    error = string.Format(Resources.GUIExternalAlreadyExistsFormat, foundPersonWithSameField.CoreId, foundPersonWithSameField.Owner.Name, foundPersonWithSameField.Owner.CoreId);
                    return false;
                }
                return true;
            }
            if (descriptorDBName == "auto_number")
            {
                if (core.DuplicationSettings.AutoNumberIsUnique 
                   && Utils.TryGetPersonWithSamePlate(core.Storage, this, Enumerable.Empty<Person>(), out foundPersonWithSameField))
                {
                    error = string.Format(Resources.GUIAutoAlreadyExistsFormat, foundPersonWithSameField.CoreId, foundPersonWithSameField.Owner.Name, foundPersonWithSameField.Owner.CoreId);
                    return false;
                }
                return true;
            }
            if (descriptorDBName == "pin")
            {
                if (core.DuplicationSettings.PINIsUnique
                    && Utils.TryGetPersonWithFieldValue(core.Storage, this, Enumerable.Empty<Person>(), field.Descriptor.DBName, out foundPersonWithSameField))
                {
                    // When PIN masking is active (any mask mode other than 0), the message omits
                    // the clashing person's identity.
                    error = (core.PINMaskSettings.MaskMode == 0)
                                ? string.Format(Resources.GUIPINAlreadyExistsFormat, foundPersonWithSameField.CoreId, foundPersonWithSameField.Owner.Name, foundPersonWithSameField.Owner.CoreId)
                                : Resources.GUIPINAlreadyExists;
                    return false;
                }
                return true;
            }
            if (descriptorDBName == "email")
            {
                if (core.DuplicationSettings.EmailIsUnique
                    && Utils.TryGetPersonWithFieldValue(core.Storage, this, Enumerable.Empty<Person>(), field.Descriptor.DBName, out foundPersonWithSameField))
                {
                    error = string.Format(Resources.GUIEmailAlreadyExistsFormat, foundPersonWithSameField.CoreId, foundPersonWithSameField.Owner.Name, foundPersonWithSameField.Owner.CoreId);
                    return false;
                }
                return true;
            }

            // For ordinary fields, the `PersonField` object itself is passed to the lookup rather
            // than its database name.
            if (field.Descriptor.IsUnique
                && Utils.TryGetPersonWithFieldValue(core.Storage, this, Enumerable.Empty<Person>(), field, out foundPersonWithSameField))
            {
                error = string.Format(Resources.GUIUniqueAlreadyExistsFormat, foundPersonWithSameField.CoreId, foundPersonWithSameField.Owner.Name, foundPersonWithSameField.Owner.CoreId, field.Descriptor.Title);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks up this person's field by database name and validates it. A missing field returns
        /// false with an empty error, which callers appending the error get as a blank line.
        /// </summary>
        internal bool ValidateUniqieField(string fieldDBName, out string error)
        {
            PersonField found = Fields.FirstOrDefault(f => f.Descriptor.DBName == fieldDBName);
            error = string.Empty;
            return found != null && ValidateUniqieField(found, out error);
        }

        /// <summary>
        /// Builds the full validation result for saving. It runs the card check with per-card
        /// validation on, checks the required-level and required fields, reports rights conflicts
        /// for clearing cards or assigning levels, flags restricted characters, and checks name,
        /// level and field uniqueness and text lengths. The person needs an owner and "surname" and
        /// "patronymic" fields, because those are read without null checks.
        /// </summary>
        internal ICommonValidationResult Validate(Root root, IEnumerable<string> requiredFieldsDBNames,
            bool clearCards, bool assignLevels)
        {
            CoreSingleton core = CoreSingleton.Get();

            FieldModes cardMode, levelsMode;
            int type = TypeIndex;
            // Field modes for cards and levels come from the global root by this person's type
            // index, not from the `root` argument used for card settings.
            CoreSingleton.Get().Root.GetCardsAndLevelsModesByDepTypeIndex(type, out cardMode, out levelsMode);

            // Card checks run with per-card validation enabled, so facility and code errors are
            // included whenever no count limit is broken.
            ICardsValidationResult cardsValidation = ValidateCards(root, true);

            StringBuilder requiredFieldsErrorsSb = new StringBuilder();
            // A Required levels mode with no directly assigned levels is reported as a missing
            // required field; owner-inherited levels are not counted here.
            if (levelsMode == FieldModes.Required && AccessLevels.Count == 0)
            {
                requiredFieldsErrorsSb.AppendLine(@"* " + Resources.GUILevelsAbsent);
            }

            StringBuilder otherErrorsSb = new StringBuilder();

            // When cards are only Editable or Readonly for this type, asking to clear existing
            // cards is reported as a rights error.
            if (cardMode == FieldModes.Editable || cardMode == FieldModes.Readonly)
            {
                if (Cards.Count > 0 && clearCards)
                {
                    otherErrorsSb.AppendLine(Resources.GUIPersonValidationCardsClearRightsError);
                }
            }

            // Likewise, level assignment is reported as a rights error when levels are only
            // Editable or Readonly.
            if (levelsMode == FieldModes.Editable || levelsMode == FieldModes.Readonly)
            {
                if (assignLevels)
                {
                    otherErrorsSb.AppendLine(Resources.GUIPersonValidationALSetupRightsError);
                }
            }

            // Card facilities and codes and field titles containing restricted characters are
            // listed under one warning line.
            List<string> restrictedCharacterOptions = GetOptionsWithRestrictionCharacters();
            if (restrictedCharacterOptions.Count > 0)
            {
                otherErrorsSb.AppendLine(Resources.GUILogicRestrictedCharactersWraning);
                restrictedCharacterOptions.ForEach(bto => otherErrorsSb.AppendLine(" *" + bto));
            }

            // Names missing from `Fields` are skipped silently; only fields present and not
            // `Valid` are listed as missing.
            List<PersonField> emptyRequiredFields = requiredFieldsDBNames
                .Select(dbName => Fields.FirstOrDefault(f => f.Descriptor.DBName == dbName))
                .Where(field => field != null).Where(field => !field.Valid).ToList();

            if (emptyRequiredFields.Count > 0)
            {
                emptyRequiredFields.ForEach(f => requiredFieldsErrorsSb.AppendLine(@" *" + f.Descriptor.Title));
            }

            // The name, surname and patronymic triple is compared with other persons according to
            // the configured FIO criterion, excluding this person by `CoreId`.
            Tuple<string, string, string> personFIO = new Tuple<string, string, string>(Name,
                                                          Fields.First(f => f.Descriptor.DBName == @"surname").Value as string,
                                                          Fields.First(f => f.Descriptor.DBName == @"patronymic").Value as string);
            StringBuilder uniqueFieldErrorsSb = new StringBuilder();

            Person personWithSameName;
            // A match adds one line naming the other person and that person's department.
            if (Utils.TryGetPersonWithFIO(core.Storage, core.DuplicationSettings.FIOCriterion,
                personFIO, CoreId, out personWithSameName))
            {
                uniqueFieldErrorsSb.AppendLine(string.Format(Resources.GUIPersonAlreadyExistsFormat,
                    personWithSameName.CoreId, personWithSameName.Owner.Name, personWithSameName.Owner.CoreId));
            }

            // Проверка совпадения уровней (до расчёта полных уровней рекурсивно)
            if (core.DuplicationSettings.APInALUnique)
            {
                // `originalLevels` holds this person's own levels, and `recursiveLevels` holds the
                // owner's levels unless they are switched off (see `GetFullAccessLevels`).
                List<AccessLevel> recursiveLevels, originalLevels = GetFullAccessLevels(out recursiveLevels);
                string error = Utils.CheckLevelsApDuplications(recursiveLevels, originalLevels);
                if (!string.IsNullOrEmpty(error))
                {
                    uniqueFieldErrorsSb.AppendLine(error);
                }
            }

            // The four specially handled fields are always checked by name, whatever their
            // descriptor's `IsUnique` flag; a failed lookup by name adds a blank line.
            List<string> custmoUniqueFieldDBNames = new List<string>();
            custmoUniqueFieldDBNames.Add(Enums.AM_STD_FIELD_EXTERNAL_ID);
            custmoUniqueFieldDBNames.Add(Enums.AM_STD_FIELD_PIN);
            custmoUniqueFieldDBNames.Add(Enums.AM_STD_FIELD_AUTO_NUMBER);
            custmoUniqueFieldDBNames.Add(Enums.AM_STD_FIELD_EMAIL);

            // Each failing field adds its own line, so several clashes are reported together.
            foreach (string customUniqueField in custmoUniqueFieldDBNames)
            {
                string error;
                if (!ValidateUniqieField(customUniqueField, out error))
                {
                    uniqueFieldErrorsSb.AppendLine(error);
                }
            }

            // Fields whose descriptor is `IsUnique` are checked again here. A unique field that is
            // also one of the four names above goes to the same branch, which can repeat its
            // message.
            foreach (PersonField uniqueField in Fields.FindAll(pf => pf.Descriptor.IsUnique))
            {
                string error;
                if (!ValidateUniqieField(uniqueField, out error))
                {
                    uniqueFieldErrorsSb.AppendLine(error);
                }
            }

            // Слишком длинные текстовые поля
            List<PersonField> limitedFields = Fields.FindAll(f => f.Descriptor.MaxLength.HasValue && (f.Value as string).Length > f.Descriptor.MaxLength.Value);
            // Every field with a `MaxLength` must hold a string value, since `.Length` is read
            // from the cast without a null check. Each over-length field is listed with its actual
            // and maximum length, for example "Phone (25 > 20)".
            if (limitedFields.Count > 0)
            {
                otherErrorsSb.AppendLine(Resources.GUIPersonModMaxLengthWarning);
                foreach (PersonField field in limitedFields)
                {
                    otherErrorsSb.AppendFormat("\r * {0} ({1} > {2})", field.Descriptor.Title,
                        (field.Value as string).Length, field.Descriptor.MaxLength);
                }
            }

            // The header goes in front only when at least one required-field line exists, keeping
            // the string empty on success.
            if (requiredFieldsErrorsSb.Length > 0)
            {
                requiredFieldsErrorsSb.Insert(0, Resources.GUIRequiredFieldsNotSet + "\r\r");
            }

            // Rights are always reported as sufficient here; rights problems are reported through
            // `otherErrors` instead.
            return new CommonValidationResult(true, requiredFieldsErrorsSb.ToString(),
                uniqueFieldErrorsSb.ToString(), otherErrorsSb.ToString(), cardsValidation);
        }

        /// <summary>
        /// An immutable card: facility code, card code and state. Equality and hashing depend only
        /// on facility and code, so two cards with equal codes compare equal whatever their state.
        /// </summary>
        internal sealed class Card : ICard, ICloneable
        {
            internal readonly string Facility;
            internal readonly string CardCode;
            internal readonly CardState State;

            string ICard.Facility
            {
                get { return Facility; }
            }

            string ICard.CardCode
            {
                get { return CardCode; }
            }

            CardState ICard.State
            {
                get { return State; }
            }

            /// <summary>
            /// The state argument is ignored, so every card is created with CardState.Initial,
            /// including clones.
            /// </summary>
            internal Card(string facility, string cardCode, CardState state)
            {
                Facility = facility;
                CardCode = cardCode;
                State = CardState.Initial;
            }

            /// <summary>
            /// The hash is the product of both string hashes, consistent with `Equals`, which
            /// compares the same two fields. Both strings must be non-null.
            /// </summary>
            public override int GetHashCode()
            {
                return Facility.GetHashCode() * CardCode.GetHashCode();
            }

            /// <summary>
            /// Any non-`Card` object or null is unequal; otherwise ordinal string equality on both
            /// codes decides.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is Card))
                {
                    return false;
                }

                Card otherCard = obj as Card;

                return Facility == otherCard.Facility && CardCode == otherCard.CardCode;
            }

            /// <summary>
            /// Display form used in validation messages, for example facility 12 and code 3456 give
            /// `(12)3456`.
            /// </summary>
            public override string ToString()
            {
                return string.Format(@"({0}){1}", Facility, CardCode);
            }

            /// <summary>
            /// Produces an equal card, with state reset by the constructor.
            /// </summary>
            public object Clone()
            {
                return new Card(Facility, CardCode, State);
            }
        }

        /// <summary>
        /// Typed field values in descriptor order: standard descriptors first, then custom ones
        /// (see `Create` and `Parse`). `Validate`, `GetPersonFIO` and `GetDatabaseParams` look
        /// fields up by `Descriptor.DBName`.
        /// </summary>
        internal List<PersonField> Fields { get; private set; }
        
        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        internal string Image
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Levels assigned directly to this person, in the order given by the stored id list.
        /// `OwnerLevelsUsed` decides whether the owner's levels apply as well.
        /// </summary>
        internal List<AccessLevel> AccessLevels { get; private set; }

        /// <summary>
        /// Optional validity window per level as (level, start, end). Entries whose level is no
        /// longer in `AccessLevels` are dropped by `RemoveExcessLevelsTimesAndComments`.
        /// </summary>
        internal List<Tuple<AccessLevel, DateTime, DateTime>> LevelsTimes { get; private set; }

        /// <summary>
        /// Optional free-text comment per level, pruned together with the level times.
        /// </summary>
        internal List<Tuple<AccessLevel, string>> LevelsComments { get; private set; }

        internal Department Owner { get; set; }

        
        /// <summary>
        /// Null means "same type as the owner"; only a positive type that differs from the owner's
        /// is stored.
        /// </summary>
        private int? _typeIndex;

        /// <summary>
        /// Reads the person's own type, or the owner's when none is set. The getter and setter both
        /// need `Owner`, except when setting a value of 0 or less.
        /// </summary>
        internal int TypeIndex
        {
            // Example: owner type 3 and `_typeIndex` null give 3; `_typeIndex` 5 gives 5.
            get { return _typeIndex ?? Owner.TypeIndex; }
            set 
            {
                // Setting 0, a negative value or the owner's own type clears the override. With
                // owner type 3, setting 3 stores null and reading still yields 3.
                if (value <= 0 || value == Owner.TypeIndex)
                {
                    _typeIndex = null;
                    return;
                }

                _typeIndex = value; 
            }
        }

        /// <summary>
        /// Cards in the order of the space-separated facility and card strings. `GetDatabaseParams`
        /// writes them back in the same order.
        /// </summary>
        internal List<Card> Cards { get; private set; }

        /// <summary>
        /// When true, the owner department's levels apply on top of the person's own. The stored
        /// level list marks this with an empty first entry (see `Parse` and `GetDatabaseParams`).
        /// </summary>
        internal bool OwnerLevelsUsed { get; set; }

        internal CoreRegion Location { get; set; }

        internal DateTime WhenLocationChanged { get; set; }

        internal Reader LastAccessPoint { get; set; }

        internal List<WTScheduleLink> Schedules { get; private set; }

        internal List<WTDocumentLink> Documents { get; private set; }

        /// <summary>
        /// A person can be stored only with a non-blank id and name and an owner department.
        /// </summary>
        internal override bool IsValid
        {
            get { return !string.IsNullOrWhiteSpace(CoreId) && !string.IsNullOrWhiteSpace(Name) && Owner != null; }
        }

        /// <summary>
        /// Registers the person record type with the base, and the person-documents type as its one
        /// linked record type, which `GetDatabaseLinkedParams` serves.
        /// </summary>
        private Person(string coreId, Guid guid)
            : base(Enums.DB_TYPE_PERSON, coreId, guid, string.Empty, new[] { Enums.DB_TYPE_PERSON_DOCS })
        {
            Fields = new List<PersonField>();
            AccessLevels = new List<AccessLevel>();
            LevelsTimes = new List<Tuple<AccessLevel, DateTime, DateTime>>();
            LevelsComments = new List<Tuple<AccessLevel, string>>();
            Cards = new List<Card>();
            _typeIndex = null;
            Location = null;
            WhenLocationChanged = DateTime.MinValue;
            LastAccessPoint = null;
            Schedules = new List<WTScheduleLink>();
            Documents = new List<WTDocumentLink>();
        }

        /// <summary>
        /// Used by `Create`, where the store has not yet assigned an id, so the id is empty and a
        /// fresh GUID is generated.
        /// </summary>
        private Person()
            : this(string.Empty, Guid.NewGuid())
        {

        }

        /// <summary>
        /// Lists a label for every card facility or code and every field that contains restricted
        /// characters. Card entries show the label with the offending value in brackets; fields
        /// show only their title.
        /// </summary>
        internal override List<string> GetOptionsWithRestrictionCharacters()
        {
            List<string> restrictedCharOptions = new List<string>();
            foreach (Card card in Cards)
            {
                if (card.Facility.HasRestrictedCharacrters())
                {
                    restrictedCharOptions.Add(string.Format(@"{0} ({1})", Resources.PersonFacility, card.Facility));
                }
                if (card.CardCode.HasRestrictedCharacrters())
                {
                    restrictedCharOptions.Add(string.Format(@"{0} ({1})", Resources.PersonCardNumber, card.CardCode));
                }
            }
            restrictedCharOptions.AddRange(Fields.FindAll(f => f.HasRestrictedCharacters).Select(f => f.Descriptor.Title));
            return restrictedCharOptions;
        }

        /// <summary>
        /// Joins name, surname and patronymic with single spaces, skipping blank parts. For
        /// example, name "A", surname "B" and a blank patronymic give "A B".
        /// </summary>
        internal string GetPersonFIO()
        {
            StringBuilder fio = new StringBuilder(Name);
            PersonField surnameField = Fields.FirstOrDefault(field => field.Descriptor.DBName == Enums.AM_STD_FIELD_SURNAME);
            if (surnameField != null && !string.IsNullOrWhiteSpace(surnameField.Value as string))
            {
                fio.Append(@" ");
                fio.Append(surnameField.Value);
            }
            PersonField patronymicField = Fields.FirstOrDefault(field => field.Descriptor.DBName == Enums.AM_STD_FIELD_PATRONYMIC);
            if (patronymicField != null && !string.IsNullOrWhiteSpace(patronymicField.Value as string))
            {
                fio.Append(@" ");
                fio.Append(patronymicField.Value);
            }
            return fio.ToString();
        }

        /// <summary>
        /// Pairs the space-separated facility and card code lists by position into `Card` objects.
        /// The shorter list is padded with "-".
        /// </summary>
        private static List<Card> parseCards(string facilityCodesString, string cardCodesString)
        {
            List<Card> cards = new List<Card>();

            // Repeated spaces produce no empty entries, so "10  20" yields two facilities.
            string[] facilityCodes = facilityCodesString.Split(new[] { @" " }, StringSplitOptions.RemoveEmptyEntries);
            string[] cardCodes = cardCodesString.Split(new[] { @" " }, StringSplitOptions.RemoveEmptyEntries);

            // Both strings blank gives an empty card list. The strings themselves must be non-null
            // for `Split`.
            if (cardCodes.Length > 0 || facilityCodes.Length > 0)
            {
                // Example: facilities "10 20" and codes "111 222 333" give (10)111, (20)222 and
                // (-)333.
                for (int i = 0, iMax = Math.Max(cardCodes.Length, facilityCodes.Length); i < iMax; i++)
                {
                    cards.Add(new Card(facilityCodes.Length <= i ? "-" : facilityCodes[i],
                        cardCodes.Length <= i ? "-" : cardCodes[i], CardState.Initial));
                }
            }

            return cards;
        }

        /// <summary>
        /// Wraps a descriptor with its type's default value from `PersonField.GetDefaultValue`.
        /// </summary>
        internal static PersonField GetDefaultFieldInstance(CustomFieldDescriptor fieldDescriptor)
        {
            return new PersonField(fieldDescriptor, PersonField.GetDefaultValue(fieldDescriptor)); ;
        }

        /// <summary>
        /// Builds a new, unsaved person in `owner`. It has the owner's levels enabled and no cards,
        /// and `typeIndex` is stored only if it differs from the owner's type. Fields are filled
        /// from the standard descriptors and then the storage's custom descriptors. The name fields
        /// are then set, and the card date, begin and started-at fields are set to the current
        /// time.
        /// </summary>
        internal static Person Create(Department owner, string name,
                                     string surname, string patronymic, int typeIndex)
        {
            // The initialiser replaces the card and level lists already made by the constructor
            // and sets `_typeIndex` directly, bypassing the `TypeIndex` setter's rule for values
            // of 0 or less.
            Person retVal = new Person
            {
                Cards = new List<Card>(),
                AccessLevels = new List<AccessLevel>(),
                CoreFlags = 0,
                Name = name,
                Owner = owner,
                OwnerLevelsUsed = true,
                Location = null,
                _typeIndex = typeIndex != owner.TypeIndex ? typeIndex : (int?) null
            };

            // Standard fields come first, so lookups by name find them before any custom field
            // with the same database name.
            retVal.Fields.AddRange(CoreUtils.GetStdPersonFieldDescriptors()
                                            .Select(f => GetDefaultFieldInstance(f)));
            retVal.Fields.AddRange(CoreSingleton.Get().Storage.CustomPersonFieldDescriptors
                                            .Select(f => GetDefaultFieldInstance(f)));
            
            // set default field values
            retVal.Fields.FirstOrDefault(f => f.Descriptor.DBName == Enums.AM_STD_FIELD_NAME).Value = name;
            // Each of these standard fields must be among the standard descriptors, because the
            // result of `FirstOrDefault` is dereferenced directly.
            retVal.Fields.FirstOrDefault(f => f.Descriptor.DBName == Enums.AM_STD_FIELD_SURNAME).Value = surname;
            retVal.Fields.FirstOrDefault(f => f.Descriptor.DBName == Enums.AM_STD_FIELD_PATRONYMIC).Value = patronymic;
            retVal.Fields.FirstOrDefault(f => f.Descriptor.DBName == Enums.AM_STD_FIELD_CARD_DATE).Value = DateTime.Now;
            retVal.Fields.FirstOrDefault(f => f.Descriptor.DBName == Enums.AM_STD_FIELD_BEGIN).Value = DateTime.Now;
            retVal.Fields.FirstOrDefault(f => f.Descriptor.DBName == Enums.AM_STD_FIELD_STARTED_AT).Value = DateTime.Now;

            return retVal;
        }

        /// <summary>
        /// Returns a copy of the person's own levels and, through `nestedLevels`, a copy of the
        /// owner's levels that also apply. The owner's levels are dropped when owner levels are
        /// turned off or the person's first level is predefined.
        /// </summary>
        internal List<AccessLevel> GetFullAccessLevels(out List<AccessLevel> nestedLevels)
        {
            // Copies are returned, so callers may modify either list without touching the owner or
            // the person. `Owner` must be set.
            nestedLevels = new List<AccessLevel>(Owner.AccessLevels);

            // `&&` binds tighter than `||`, so this reads as: not using owner levels, or (having
            // levels whose first one is predefined).
            if (!OwnerLevelsUsed || (AccessLevels.Count != 0) && AccessLevels.First().IsPredefined)
            {
                nestedLevels.Clear();
            }

            return new List<AccessLevel>(AccessLevels);
        }

        /// <summary>
        /// Builds the named parameters for storing the person, using the same keys that
        /// `setupPersonParams` reads back. As a side effect, it first prunes level times and
        /// comments for levels no longer assigned.
        /// </summary>
        internal override Dictionary<string, object> GetDatabaseParams()
        {
            // Level ids joined by commas, for example "4,9".
            string levelsParam = string.Join(",", AccessLevels.Select(al => al.CoreId).ToArray());
            // When owner levels are in use and own levels exist, a leading comma marks it ("4,9"
            // becomes ",4,9"). When read back, splitting gives an empty first entry, which sets
            // `OwnerLevelsUsed`.
            if (OwnerLevelsUsed)
            {
                levelsParam = levelsParam.Insert(0, AccessLevels.Count > 0 ? @"," : @"");
            }

            // убираем информацию о тех уровнях доступа, которых уже нет у дочернего подразделения
            RemoveExcessLevelsTimesAndComments();

            // `Dictionary.Add` throws on a duplicate key, so no field's database name may repeat
            // one of these fixed keys.
            Dictionary<string, object> retVal = new Dictionary<string, object>
                         {
                             {"guid", CoreGuid.ToString(@"B")},
                             {Enums.AM_STD_FIELD_NAME, Name},
                             {"flags", CoreFlags},
                             {"parent_id", Owner.CoreId},
                             {"level_id", levelsParam},
                             {"facility_code", string.Join(" ", Cards.Select(c => c.Facility).ToArray())},
                             {"card", string.Join(" ", Cards.Select(c => c.CardCode).ToArray())},
                             {"card_type", _typeIndex.HasValue ? _typeIndex.Value.ToString() : string.Empty },
                             {"levels_times", string.Join(@",", LevelsTimes.Select(t => string.Format(@"{0}_{1:dd-MM-yy} {2:HH:mm:ss}*{3:dd-MM-yy} {4:HH:mm:ss}",
                                                                       t.Item1.CoreId, t.Item2, t.Item2, t.Item3, t.Item3)))},
                             { "levels_comments", string.Join(string.Format(@"{0}", (char)2), LevelsComments.Select(c =>
                                string.Format(@"{0}{1}{2}", c.Item1.CoreId, (char)1, c.Item2)))}
                         };

            // Each field is written under its own database name, formatted by its database type.
            foreach (PersonField field in Fields)
            {
                switch (field.Descriptor.DBType)
                {
                    case FieldDBTypes.DateTime:
                        // DateTime fields must hold a boxed `DateTime`, otherwise the unboxing
                        // cast throws.
                        DateTime fieldDateTimeValue = (DateTime) field.Value;
                        // `DateTime.MinValue` stands for "not set" and is stored as an empty
                        // string.
                        if (fieldDateTimeValue == DateTime.MinValue)
                        {
                            retVal.Add(field.Descriptor.DBName, string.Empty);
                        }
                        else if (field.Descriptor.DBName == Enums.AM_STD_FIELD_BEGIN
                            || field.Descriptor.DBName == Enums.AM_STD_FIELD_EXPIRED
                            || field.Descriptor.DBName == Enums.AM_STD_FIELD_CARD_DATE)
                        {
                            retVal.Add(field.Descriptor.DBName, fieldDateTimeValue.ToString(@"dd.MM.yyyy HH:mm:ss"));
                        }
                        else
                        {
                            retVal.Add(field.Descriptor.DBName, fieldDateTimeValue.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT));
                        }
                        break;
                    case FieldDBTypes.Boolean:
                        retVal.Add(field.Descriptor.DBName, (bool) field.Value ? @"1" : @"0");
                        break;
                    default:
                        // The name field is skipped because `Name` was already added under the
                        // same key above, and a second `Add` would throw.
                        if (field.Descriptor.DBName != Enums.AM_STD_FIELD_NAME)
                        {
                            retVal.Add(field.Descriptor.DBName, field.Value == null ? string.Empty : field.Value.ToString());
                        }
                        break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Turns level id strings into `AccessLevel` objects. "*" anywhere gives only `Everywhere`,
        /// and otherwise "-" gives only `Nowhere`. In the remaining case, known ids are kept in the
        /// order of the id list, and empty or unknown ids are left out.
        /// </summary>
        private static List<AccessLevel> getPersonLevelsList(
            List<string> stringLevelList, IEnumerable<AccessLevel> accessLevels)
        {
            List<AccessLevel> retVal = new List<AccessLevel>();

            // "*" is checked before "-", so a list holding both yields `Everywhere`.
            if (stringLevelList.Contains(@"*"))
            {
                retVal.Add(AccessLevel.Everywhere);
            }
            else if (stringLevelList.Contains(@"-"))
            {
                retVal.Add(AccessLevel.Nowhere);
            }
            else
            {
                // Only levels whose id is listed are kept. The output order then follows
                // `stringLevelList`, for example ids "9,4" yield level 9 then level 4.
                List<AccessLevel> sorted = accessLevels.Where(al => stringLevelList.Exists(a => a == al.CoreId)).ToList();
                retVal.AddRange(stringLevelList.Select(s => sorted.FirstOrDefault(al => al.CoreId == s)).Where(al => al != null));
            }

            return retVal;
        }

        /// <summary>
        /// Reads level time windows from the serialised string using the level-times regex. A match
        /// is kept only when its level id is known and both times parse with start strictly before
        /// end. Unknown levels, unparseable times and empty or reversed windows are dropped.
        /// </summary>
        private static List<Tuple<AccessLevel, DateTime, DateTime>> parseLevelTimes(string source, IEnumerable<AccessLevel> accessLevels)
        {
            List<Tuple<AccessLevel, DateTime, DateTime>> levelsTimes = new List<Tuple<AccessLevel, DateTime, DateTime>>();

            // The level, start and end values are read from each regex match's named groups.
            foreach (Match match in _levelTimesRegex.Matches(source))
            {
                AccessLevel level = accessLevels.FirstOrDefault(l => l.CoreId == match.Groups[RX_LEVEL_GROUP].Value);
                if (level == null)
                {
                    continue;
                }

                DateTime levelStartTime;
                DateTime levelEndTime;
                // The "H" hour pattern accepts one or two digits, so both "8:00:00" and "08:00:00"
                // parse.
                if (DateTime.TryParseExact(match.Groups[RX_START_TIME_GROUP].Value, @"dd-MM-yy H:mm:ss", null, DateTimeStyles.None, out levelStartTime)
                    && DateTime.TryParseExact(match.Groups[RX_END_TIME_GROUP].Value, @"dd-MM-yy H:mm:ss", null, DateTimeStyles.None, out levelEndTime)
                    && levelStartTime < levelEndTime)
                {
                    levelsTimes.Add(new Tuple<AccessLevel, DateTime, DateTime>(level, levelStartTime, levelEndTime));
                }
            }

            return levelsTimes;
        }

        /// <summary>
        /// Reads per-level comments from the serialised string. Entries whose level id is not in
        /// `accessLevels` are dropped, and the comment text is kept verbatim, empty text included.
        /// </summary>
        private static List<Tuple<AccessLevel, string>> parseLevelComments(string source, IEnumerable<AccessLevel> accessLevels)
        {
            List<Tuple<AccessLevel, string>> levelsComments = new List<Tuple<AccessLevel, string>>();

            foreach (Match match in _levelCommentsRegex.Matches(source))
            {
                AccessLevel level = accessLevels.FirstOrDefault(l => l.CoreId == match.Groups[RX_LEVEL_GROUP].Value);
                if (level == null)
                {
                    continue;
                }
                // The comment is whatever lies between control character 1 and the next control
                // character 2.
                levelsComments.Add(new Tuple<AccessLevel, string>(level, match.Groups[RX_COMMENT_GROUP].Value));
            }

            return levelsComments;
        }

        /// <summary>
        /// Drops time windows and comments for levels that are not in `AccessLevels`. It runs after
        /// loading and before saving, so those lists never refer to levels the person lacks.
        /// Matching uses `List.Contains`, that is, `AccessLevel` equality.
        /// </summary>
        internal void RemoveExcessLevelsTimesAndComments()
        {
            LevelsTimes.RemoveAll(l => !AccessLevels.Contains(l.Item1));
            LevelsComments.RemoveAll(l => !AccessLevels.Contains(l.Item1));
        }

        /// <summary>
        /// Builds a person from a positional parameter list that needs at least 47 entries. Fixed
        /// indices hold the id (15), GUID (39), flags (14), level list (18), level times (40),
        /// comments (46), card type (43), reader type and id (44, 45), name (19), owner id (21),
        /// card codes (3), facility codes (12), region (41) and region change time (42). Custom
        /// field values follow from index 47 in descriptor order.
        /// </summary>
        internal static Person Parse(List<string> parameters, IEnumerable<Department> departments,
            IEnumerable<AccessLevel> accessLevels, IEnumerable<CoreRegion> regions, IEnumerable<Reader> readers,
            IEnumerable<CustomFieldDescriptor> customFieldDescriptors)
        {
            // A shorter list cannot hold the fixed positions and yields null, not a partial
            // person.
            if (parameters.Count < 47)
            {
                return null;
            }

            // Flags default to 0 when position 14 does not parse.
            Person retVal = new Person(parameters[15], CoreUtils.ParseGuid(parameters[39]))
                                {
                                    CoreFlags = CoreUtils.ParseInt(parameters[14], 0)
                                };
            // Duplicate level ids are removed before resolving. The empty first entry that marks
            // owner levels survives `Distinct`.
            List<string> levelList = parameters[18].Split(',').Distinct().ToList();
            retVal.AccessLevels = getPersonLevelsList(levelList, accessLevels);
            // Example: ",4,9" splits into "", "4" and "9", so owner levels are used. "4,9" turns
            // them off, and an empty string (one empty entry) turns them on.
            retVal.OwnerLevelsUsed = levelList.Count == 0 || string.IsNullOrWhiteSpace(levelList.First());
            retVal.LevelsTimes = parseLevelTimes(parameters[40], accessLevels);
            retVal.LevelsComments = parseLevelComments(parameters[46], accessLevels);
            // Must run after `AccessLevels`, `LevelsTimes` and `LevelsComments` are all set.
            retVal.RemoveExcessLevelsTimesAndComments();

            int type;
            // The card type is set on the field directly, so a value equal to the owner's type is
            // kept as given, unlike through the `TypeIndex` setter.
            retVal._typeIndex = !string.IsNullOrEmpty(parameters[43]) && int.TryParse(parameters[43], out type) ?
                                    type : (int?)null;

            // The reader is looked up only when both its type and id are present and non-blank;
            // otherwise `LastAccessPoint` stays null from the constructor.
            if (!string.IsNullOrEmpty(parameters[44]) && !string.IsNullOrEmpty(parameters[45]))
            {
                string readerCoreType = parameters[44];
                string readerCoreId = parameters[45];
                if (!string.IsNullOrWhiteSpace(readerCoreType) && !string.IsNullOrWhiteSpace(readerCoreId))
                {
                    retVal.LastAccessPoint =
                        readers.FirstOrDefault(r => r.CoreType == readerCoreType && r.CoreId == readerCoreId);
                }
            }

            // `Owner` and `Location` stay null when no department or region has the given id.
            retVal.Name = parameters[19];
            retVal.Owner = departments.FirstOrDefault(d => d.CoreId == parameters[21]);
            retVal.Cards = parseCards(parameters[12], parameters[3]);
            retVal.Location = regions.FirstOrDefault(r => r.CoreId == parameters[41]);
            retVal.WhenLocationChanged = CoreUtils.ParseDate(parameters[42], false);


            // Standard fields are created one per descriptor name, each from its fixed parameter
            // position.
            IEnumerable<CustomFieldDescriptor> stdFieldDescriptors = CoreUtils.GetStdPersonFieldDescriptors();

            // The name field takes the already parsed `Name` rather than a parameter position.
            retVal.Fields.Add(new PersonField(stdFieldDescriptors.FirstOrDefault(d => d.DBName == Enums.AM_STD_FIELD_NAME), retVal.Name));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_AUTO_BRAND, parameters, 0));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_AUTO_NUMBER, parameters, 1));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_BEGIN, parameters, 2));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_CARD_DATE, parameters, 4));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_CARD_LOSS, parameters, 5));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_COMMENT, parameters, 6));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_DEPARTMENT, parameters, 7));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_DRIVERS_LICENCE, parameters, 8));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_EMAIL, parameters, 9));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_EXPIRED, parameters, 10));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_EXTERNAL_ID, parameters, 11));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_FINISHED_AT, parameters, 13));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_IS_APB, parameters, 16));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_IS_LOCKED, parameters, 17));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_PASSPORT, parameters, 22));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_PATRONYMIC, parameters, 23));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_PERSON, parameters, 24));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_PHONE, parameters, 25));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_PIN, parameters, 26));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_POST, parameters, 27));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_SURNAME, parameters, 29));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_TABNUM, parameters, 30));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_TELEPH_WORK, parameters, 31));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_VISIT_BIRTHPLACE, parameters, 32));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_VISIT_DOCUMENT, parameters, 33));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_VISIT_PURPOSE, parameters, 34));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_VISIT_REG, parameters, 35));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_WHENCE, parameters, 36));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_WHO_CARD, parameters, 37));
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_WHO_LEVEL, parameters, 38));
            // The started-at field is added last, although its value sits at position 28.
            retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(stdFieldDescriptors, Enums.AM_STD_FIELD_STARTED_AT, parameters, 28));

            // ReSharper disable once SuggestVarOrType_Elsewhere
            int currentParameterIndex = 47;
            // Custom field values are taken in descriptor order from index 47 onward. If the list
            // ends early, the remaining custom fields are left out of `Fields`, not defaulted.
            foreach (CustomFieldDescriptor descriptor in customFieldDescriptors)
            {
                if (currentParameterIndex >= parameters.Count)
                {
                    break;
                }

                // The value is looked up by the descriptor's database name within the custom
                // descriptors, at the current position.
                retVal.Fields.Add(Utils.CreateFieldFromMsgParameter(customFieldDescriptors, descriptor.DBName,
                    parameters, currentParameterIndex));
                currentParameterIndex++;
            }

            return retVal;
        }

        /// <summary>
        /// Refreshes the current region, the time it changed and the last access point from a
        /// message, and returns the previous region so the caller can compare old and new. With
        /// `isFreshly`, the change time is the local current time instead of the message's value.
        /// </summary>
        internal CoreRegion UpdateLocationParameters(Msg msg, Storage storage, bool isFreshly)
        {
            CoreRegion oldLocation = Location;
            // An unknown or missing area id sets `Location` to null.
            Location = storage.Regions.FirstOrDefault(l => l.CoreId == msg.GetParam(@"area_id"));
            // `isFreshly` marks a change observed just now, so the local clock is used instead of
            // the message's timestamp.
            WhenLocationChanged = isFreshly ? DateTime.Now : CoreUtils.ParseDate(msg.GetParam(@"when_area_id_changed"), true);
            string lapCoreType = msg.GetParam(@"where_area_id_ap_type");
            string lapCoreId = msg.GetParam(@"where_area_id_ap_id");
            // The access point is cleared when either its type or id is blank, or when no reader
            // in storage matches both.
            LastAccessPoint = string.IsNullOrWhiteSpace(lapCoreType) || string.IsNullOrWhiteSpace(lapCoreId) ?
                null : storage.Readers.FirstOrDefault(r => r.CoreType == lapCoreType && r.CoreId == lapCoreId);

            return oldLocation;
        }

        /// <summary>
        /// Fills a person from a named message: levels, owner-level flag, level times and comments,
        /// card type, name, owner, cards and location. It then rebuilds `Fields` from the given
        /// descriptors, parsing each value by the descriptor's database type.
        /// </summary>
        private static void setupPersonParams(Msg msg, Person person,
                                              IEnumerable<CustomFieldDescriptor> fieldDescriptors, Storage storage)
        {
            // Duplicate ids are removed; an empty first entry (from a leading comma) marks the
            // owner's levels as in use, as in the positional `Parse`.
            List<string> levelIdList = msg.GetParam(@"level_id").Split(',').Distinct().ToList();
            person.AccessLevels = getPersonLevelsList(levelIdList, storage.AccessLevels);
            // Example: `level_id` ",4" gives level 4 with owner levels on; "4" gives level 4 with
            // owner levels off.
            person.OwnerLevelsUsed = levelIdList.Count == 0 || string.IsNullOrWhiteSpace(levelIdList.First());
            person.LevelsTimes = parseLevelTimes(msg.GetParam("levels_times"), storage.AccessLevels);
            person.LevelsComments = parseLevelComments(msg.GetParam("levels_comments"), storage.AccessLevels);
            int cardType;
            person._typeIndex = msg.ContainsParam(@"card_type") && int.TryParse(msg.GetParam(@"card_type"), out cardType) ?
                cardType : (int?) null;
            // Prunes times and comments only after the new `AccessLevels` is in place.
            person.RemoveExcessLevelsTimesAndComments();
            person.Name = msg.GetParam(Enums.AM_STD_FIELD_NAME);
            person.Owner = storage.Departments.FirstOrDefault(d => d.CoreId == msg.GetParam(@"parent_id"));
            person.Cards = parseCards(msg.GetParam(@"facility_code"), msg.GetParam(@"card"));
            person.UpdateLocationParameters(msg, storage, false);

            // `Fields` is rebuilt from scratch, so fields not described by `fieldDescriptors` are
            // lost on `Update`.
            person.Fields.Clear();

            object fieldValue = null;
            foreach (CustomFieldDescriptor descriptor in fieldDescriptors)
            {
                // Cards and level ids have their own dedicated parameters parsed above, so their
                // descriptors get no field entry.
                if (descriptor.DBName == Enums.AM_STD_FIELD_CARDS || descriptor.DBName == Enums.AM_STD_FIELD_LEVEL_ID)
                {
                    continue;
                }
                // Boolean values are integers where any non-zero value means true; other types
                // follow the descriptor.
                switch (descriptor.DBType)
                {
                    case FieldDBTypes.Boolean:
                        fieldValue = msg.GetParamAsInt32(descriptor.DBName) != 0;
                        break;
                    case FieldDBTypes.Integer:
                        fieldValue = msg.GetParamAsInt32(descriptor.DBName);
                        break;
                    case FieldDBTypes.DateTime:
                        // These three date fields use the fixed `dd.MM.yyyy HH:mm:ss` layout that
                        // `GetDatabaseParams` writes; other date fields use the core date parser.
                        if (descriptor.DBName == Enums.AM_STD_FIELD_BEGIN ||
                            descriptor.DBName == Enums.AM_STD_FIELD_EXPIRED ||
                            descriptor.DBName == Enums.AM_STD_FIELD_CARD_DATE) 
                        {
                            fieldValue = CoreUtils.ParseFixedPersonDate(msg.GetParam(descriptor.DBName));
                        }
                        else
                        {
                            fieldValue = CoreUtils.ParseDate(msg.GetParam(descriptor.DBName), false);
                        }
                        break;
                    default:
                        fieldValue = msg.GetParam(descriptor.DBName);
                        break;
                }
                person.Fields.Add(new PersonField(descriptor, fieldValue));
            }
        }

        /// <summary>
        /// Creates a person with the message's object id, GUID and flags, then lets
        /// `setupPersonParams` fill everything else.
        /// </summary>
        private static Person internalParse(Msg msg, IEnumerable<CustomFieldDescriptor> fieldDescriptors, Storage storage)
        {
            Person retVal = new Person(msg.GetParam(@"objid"), CoreUtils.GetGuidFromMessage(msg, @"guid"))
            {
                CoreFlags = msg.GetParamAsInt32(@"flags")
            };

            setupPersonParams(msg, retVal, fieldDescriptors, storage);
            return retVal;
        }

        /// <summary>
        /// Applies an update message: the base record first, then all person parameters, with
        /// fields rebuilt from the standard and custom descriptors.
        /// </summary>
        internal override void Update(Msg updatedParams, Storage storage)
        {
            // The base update runs first; `setupPersonParams` then overwrites name, levels, cards
            // and fields from the same message.
            base.Update(updatedParams, storage);
            setupPersonParams(updatedParams, this,
                CoreUtils.GetStdPersonFieldDescriptors().Concat(storage.CustomPersonFieldDescriptors), storage);
        }

        /// <summary>
        /// Replaces linked schedules and documents when either list differs from the one parsed
        /// from the message. Returns true only when something changed.
        /// </summary>
        internal override bool UpdateLinked(Msg updatedParams, Storage storage)
        {
            List<WTScheduleLink> newSchedules = WTScheduleLink.Parse(updatedParams, storage.WTSchedules);
            List<WTDocumentLink> newDocuments = WTDocumentLink.Parse(updatedParams, storage.WTDocuments);

            // `SequenceEqual` compares element by element in order, using the links' `Equals`, so
            // a reordered list counts as a change.
            if (Schedules.SequenceEqual(newSchedules) && Documents.SequenceEqual(newDocuments))
            {
                return false;
            }

            Schedules = newSchedules;
            Documents = newDocuments;

            return true;
        }

        /// <summary>
        /// Parses a new person from a message using the standard descriptors followed by the
        /// storage's custom ones, the same set `Update` uses.
        /// </summary>
        internal static Person Parse(Msg msg, Storage storage)
        {
            return internalParse(msg, CoreUtils.GetStdPersonFieldDescriptors().Concat(storage.CustomPersonFieldDescriptors), storage);
        }

        /// <summary>
        /// Returns the card settings of the department type matching this person's type index, or
        /// the root settings when there is no owner, the type is 0 or no such type exists.
        /// </summary>
        internal CardsSettings GetCardsSettings(Root root)
        {
            CardsSettings cardsSettings = root.CardsSettings;

            // The `Owner` check comes first because `TypeIndex` reads `Owner.TypeIndex` when no
            // own type is set.
            if (Owner != null && TypeIndex != 0)
            {
                DepartmentType departmentType = root
                    .FindFirstChild<DepartmentType>(dt => dt.TypeIndex == TypeIndex);
                if (departmentType != null)
                {
                    cardsSettings = departmentType.CardsSettings;
                }
            }
            return cardsSettings;
        }

        /// <summary>
        /// Builds parameters for the linked person-documents record: indexed parameters for each
        /// schedule and document link plus their count parameters. Returns null for any other
        /// linked type or when the worktime feature is off.
        /// </summary>
        internal override Dictionary<string, object> GetDatabaseLinkedParams(string linkedCoreType)
        {
            // Null tells the caller there is nothing to write for this linked type.
            if (linkedCoreType != Enums.DB_TYPE_PERSON_DOCS || !CoreSingleton.Get().Storage.WorktimeFeature)
            {
                return null;
            }

            // Each link writes its parameters with its list position, so the first schedule gets
            // index 0; `ToDictionary` throws if two links produce the same key.
            Dictionary<string, object> result = Enumerable.Range(0, Schedules.Count)
                .SelectMany(i => Schedules[i].GetDatabaseParams(i))
                .ToDictionary(k => k.Key, v => v.Value);
            // Every count parameter receives the number of schedules, for example 2 when two
            // schedules are linked.
            WTScheduleLink.GetDatabaseCountParams().ToList().ForEach(p => result.Add(p, Schedules.Count));

            // Document parameters go into the same dictionary, so their keys must not collide with
            // schedule keys, because `Add` throws on duplicates.
            foreach (KeyValuePair<string, object> x in Enumerable.Range(0, Documents.Count).SelectMany(i => Documents[i].GetDatabaseParams(i)))
            {
                result.Add(x.Key, x.Value);
            }
            WTDocumentLink.GetDatabaseCountParams().ToList().ForEach(p => result.Add(p, Documents.Count));

            return result;
        }

        /// <summary>
        /// Copies the person for editing. Fields and schedule and document links are cloned one by
        /// one, while the level, card, time and comment lists are new lists sharing the same
        /// elements. `WhenLocationChanged` and `LastAccessPoint` are not copied, so the clone keeps
        /// the constructor's `MinValue` and null.
        /// </summary>
        public object Clone()
        {
            // The private constructor gives fresh empty lists, which the initialiser then replaces
            // with the copies below.
            return new Person(CoreId, CoreGuid)
            {
                Owner = Owner,
                AccessLevels = new List<AccessLevel>(AccessLevels),
                CoreFlags = CoreFlags,
                Fields = Fields.Select(f => (PersonField)f.Clone()).ToList(),
                Cards = new List<Card>(Cards),
                _typeIndex = _typeIndex,
                Name = Name,
                OwnerLevelsUsed = OwnerLevelsUsed,
                Location = Location,
                LevelsTimes = new List<Tuple<AccessLevel, DateTime, DateTime>>(LevelsTimes),
                LevelsComments = new List<Tuple<AccessLevel, string>>(LevelsComments),
                Schedules = Schedules.Select(s => s.Clone() as WTScheduleLink).ToList(),
                Documents = Documents.Select(s => s.Clone() as WTDocumentLink).ToList()
            };
        }
    }
}
