/*
 * Holds the shared base for numbered device objects and the per-person option model. HikNumberBase
 * keeps a 1-based Number in step with the number parameter and passes status updates through only
 * for numbers 1 to MaxNumber. PersonOptions and PersonOptionsWithGroups carry per-person card
 * settings and convert to and from XML elements. OptionsSync keeps one entry per person guid for a
 * device type, and PersonOptionsExtractor fills a fixed set of these stores from a Base64 XML
 * parameter. Missing or invalid XML values fall back to defaults rather than failing.
 */
using DRAREREX.Misc;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalvaTo;
using System.Xml.Linq;
using System.Runtime.InteropServices;

namespace QuadeDor
{
    /// <summary>
    /// Base for device objects addressed by a 1-based number whose states come from per-slot status
    /// arrays.
    /// </summary>
    internal abstract class HikNumberBase : HikTreeBase
    {

        /// <summary>
        /// Максимальное значение номера объекта
        /// </summary>
        internal abstract int MaxNumber { get; }

        /// <summary>
        /// Receives the zero-based slot of this object. It is reached only through CheckStates,
        /// which has already checked the range.
        /// </summary>
        protected abstract void checkStates(int index, DalvaTo.StatusChangedArgs e);
        protected internal int Number { get; protected set; }

        internal HikNumberBase(Msg prms)
            : base(prms)
        {
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            // Number is re-read after the base class has updated DrarerexParams, here and on every
            // parameter change.
            Number = DrarerexParams.GetParamAsInt32("number");
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            Number = DrarerexParams.GetParamAsInt32("number");
        }

        internal virtual void CheckStates(DalvaTo.StatusChangedArgs e)
        {
            // Number 1 maps to index 0. Zero, negatives and values above MaxNumber skip the update
            // entirely, so input 513 is never reported.
            if ((Number >= 1) && (Number <= MaxNumber))
                checkStates(Number - 1, e);
        }
    }

    /// <summary>
    /// Per-person card options, with a default for every field, that serialise to an XML element
    /// and parse back from one.
    /// </summary>
    internal class PersonOptions : ICloneable
    {
        internal Boolean LeaderCard { get; set; }
        internal Int32 MaxSwipeTimes { get; set; }
        internal String AuthPassword { get; set; }
        internal CardTypesEnum CardType { get; set; }
        internal String VerifyMode { get; set; }

        public PersonOptions()
        {
            LeaderCard = false;
            MaxSwipeTimes = 0;
            AuthPassword = String.Empty;
            CardType = CardTypesEnum.ORDINARY_CARD;
            VerifyMode = String.Empty;
        }

        /// <summary>
        /// Writes the guid attribute and one child element per option. CardType is written as its
        /// numeric byte value, which is the form Parse reads back.
        /// </summary>
        protected void addCommonOptions(XElement element, Guid objGuid)
        {
            element.Add(new XAttribute("guid", objGuid));
            element.Add(new XElement("LeaderCard", LeaderCard));
            element.Add(new XElement("MaxSwipeTimes", MaxSwipeTimes));
            element.Add(new XElement("CardType", (Int32)(Byte)CardType));
            element.Add(new XElement("AuthPassword", AuthPassword));
            element.Add(new XElement("VerifyMode", VerifyMode));
        }

        internal virtual XElement GetXElement(String objType, Guid guid)
        {
            XElement result = new XElement(objType);
            addCommonOptions(result, guid);
            return result;
        }

        internal static PersonOptions Parse(XElement root)
        {
            PersonOptions result = new PersonOptions();

            XElement leaderCardEl = root.Element("LeaderCard");
            XElement authPassEl = root.Element("AuthPassword");
            XElement maxSwipeEl = root.Element("MaxSwipeTimes");
            XElement cardTypeEl = root.Element("CardType");
            XElement verifyModeEl = root.Element("VerifyMode");

            // Only the exact text true sets the flag. LINQ to XML writes a Boolean as lowercase
            // true or false, so values written by addCommonOptions round-trip.
            result.LeaderCard = (leaderCardEl != null) && (leaderCardEl.Value == "true");
            result.AuthPassword = (authPassEl == null) ? String.Empty : authPassEl.Value;
            result.VerifyMode = (verifyModeEl == null) ? String.Empty : verifyModeEl.Value;
            
            Int32 intValue;
            // MaxSwipeTimes is kept only within 0 to 255, so "300", "-1" or non-numeric text all
            // become 0.
            if ((maxSwipeEl != null) && Int32.TryParse(maxSwipeEl.Value, out intValue) && (intValue >= 0) && (intValue <= Byte.MaxValue))
                result.MaxSwipeTimes = intValue;
            else 
                result.MaxSwipeTimes = 0;
            
            Byte cardType;
            // A card type must parse as a byte and be a defined CardTypesEnum value; otherwise
            // ORDINARY_CARD is used.
            if ((cardTypeEl != null) && Byte.TryParse(cardTypeEl.Value, out cardType) && (cardType >= 0) && Enum.IsDefined(typeof(CardTypesEnum),cardType))
                result.CardType = (CardTypesEnum)cardType;
            else
                result.CardType = CardTypesEnum.ORDINARY_CARD;

            return result;
        }

        /// <summary>
        /// Only blacklist and client cards differ here; every other card type counts as normal.
        /// </summary>
        internal String EmployeeTypeString()
        {
            switch (CardType)
            {
                case CardTypesEnum.BLACK_LIST_CARD:
                    return "blackList";
                case DalvaTo.CardTypesEnum.CLIENT_CARD:
                    return "visitor";
                default:
                    return "normal";
            }
        }

        /// <summary>
        /// Card types without a case, including ordinary, blacklist and client cards, map to
        /// normalCard.
        /// </summary>
        internal String GetCardTypeString()
        {
            switch (CardType)
            {
                case CardTypesEnum.PATROL_CARD:
                    return "patrolCard";
                case CardTypesEnum.SUPER_CARD: 
                    return "superCard";
                case CardTypesEnum.DISABLE_CARD:
                    return "dismissingCard";
                case CardTypesEnum.EMERGENCY_CARD: 
                    return "emergencyCard";
                default: 
                    return "normalCard";
            }
        }

        public virtual object Clone()
        {
            return new PersonOptions()
            {
                LeaderCard = this.LeaderCard,
                MaxSwipeTimes = this.MaxSwipeTimes,
                AuthPassword = this.AuthPassword,
                CardType = this.CardType,
                VerifyMode = this.VerifyMode
            };
        }
    }

    /// <summary>
    /// Adds a list of group guids to the common options and writes it as a Groups element.
    /// </summary>
    internal class PersonOptionsWithGroups : PersonOptions
    {
        internal List<Guid> Groups { get; set; }

        public PersonOptionsWithGroups()
            : base()
        {
            Groups = new List<Guid>();
        }

        internal static new PersonOptionsWithGroups Parse(XElement root)
        {
            // Common options come from the base Parse and are copied into a grouped instance,
            // which starts with no groups.
            PersonOptionsWithGroups result = new PersonOptionsWithGroups(PersonOptions.Parse(root));

            List<Guid> assignedGroups = new List<Guid>();

            XElement assignedGroupsEl = root.Element("Groups");
            if (assignedGroupsEl != null)
            {
                // Only children named Group are read, and values that are not valid GUIDs are
                // skipped. Duplicates are kept, and a missing Groups element yields an empty list.
                assignedGroupsEl.Elements().Where(e => (e.Name == "Group")).ToList().ForEach((e) =>
                {
                    Guid obtainedGuid;
                    if (Guid.TryParse(e.Value, out obtainedGuid))
                        assignedGroups.Add(obtainedGuid);
                });
            }

            result.Groups = assignedGroups;

            return result;
        }

        internal override XElement GetXElement(String objType, Guid guid)
        {
            XElement result = base.GetXElement(objType, guid);
            // A Groups element is always written, empty when there are no groups, which Parse
            // reads back as an empty list.
            result.Add(new XElement("Groups", Groups.Select(g=>new XElement("Group",g)).ToArray()));
            return result;
        }

        /// <summary>
        /// Copies the five common options and starts with an empty group list.
        /// </summary>
        internal PersonOptionsWithGroups(PersonOptions optionsWithoutGroups)
        {
            this.LeaderCard = optionsWithoutGroups.LeaderCard;
            this.MaxSwipeTimes = optionsWithoutGroups.MaxSwipeTimes;
            this.AuthPassword = optionsWithoutGroups.AuthPassword;
            this.CardType = optionsWithoutGroups.CardType;
            this.VerifyMode = optionsWithoutGroups.VerifyMode;

            this.Groups = new List<Guid>();
        }

        public override object Clone()
        {
            // The group list is copied into a new list, so changing the clone's groups leaves the
            // original untouched.
            return new PersonOptionsWithGroups()
            {
                LeaderCard = this.LeaderCard,
                MaxSwipeTimes = this.MaxSwipeTimes,
                AuthPassword = this.AuthPassword,
                CardType = this.CardType,
                VerifyMode = this.VerifyMode,
                Groups = new List<Guid>(this.Groups)
            };
        }
    }

    /// <summary>
    /// Stores the options of each person, keyed by guid, for one device type, and moves them to and
    /// from XML.
    /// </summary>
    internal class OptionsSync
    {
        /// <summary>
        /// Decides whether new and parsed entries are PersonOptionsWithGroups or plain
        /// PersonOptions.
        /// </summary>
        private Boolean _withOptions;
        private Dictionary<Guid, PersonOptions> _sync;

        internal Boolean AuthPassPossible { get; private set; }
        internal OptionsSync(Boolean withGroups, Boolean authPassPossible)
        {
            AuthPassPossible = authPassPossible;
            _sync = new Dictionary<Guid, PersonOptions>();
            _withOptions = withGroups;
        }

        internal PersonOptionsWithGroups GetOrCreate(Guid guid)
        {
            PersonOptions result = null;
            if (!_sync.TryGetValue(guid, out result))
            {
                // A guid not yet present gets a new default entry, which is stored before
                // returning.
                result = _withOptions ? new PersonOptionsWithGroups() : new PersonOptions();
                _sync[guid] = result;
            }

            // When the stored entry is a plain PersonOptions, the caller gets a new grouped copy
            // with no groups. The dictionary keeps the plain object, so edits to that copy are not
            // stored.
            return (result as PersonOptionsWithGroups) != null ? (result as PersonOptionsWithGroups) : new PersonOptionsWithGroups(result);
        }

        internal void RemoveExcessOptions(HashSet<Guid> existedGuids)
        {
            // Keys are snapshotted with ToList first, because removing from a dictionary while
            // enumerating its keys throws.
            _sync.Keys.Except(existedGuids).ToList().ForEach((guid) => { _sync.Remove(guid); });
        }


        internal void InjectInXml(XElement root, String objType)
        {
            // Appends one element named objType per stored entry, each carrying its guid as an
            // attribute.
            root.Add(_sync.Select(pair => pair.Value.GetXElement(objType, pair.Key)));
        }

        internal Boolean TryParseAndInsert(XElement element)
        {
            if (element == null)
                return false;

            Guid obtainedGuid;
            XAttribute guidAttr = element.Attribute("guid");
            // Elements without a parseable guid attribute are rejected. A valid one overwrites any
            // entry already stored for that guid, so the last duplicate wins.
            if ((guidAttr == null) || !Guid.TryParse(guidAttr.Value, out obtainedGuid))
                return false;

            _sync[obtainedGuid] = _withOptions ? PersonOptionsWithGroups.Parse(element) : PersonOptions.Parse(element);

            return true;
        }
    }

    internal static class PersonOptionsExtractor
    {
        /// <summary>
        /// The output is filled with all seven type keys before any parsing, so callers get every
        /// key even for empty, foreign or malformed XML. The two flags set groups and password
        /// support per type.
        /// </summary>
        internal static void Extract(String paramTextBase64, out Dictionary<String, OptionsSync> options)
        {
            // Base64 decoding sits outside the try block, so its exceptions reach the caller; only
            // XML errors are swallowed.
            String xmlText = Encoding.Default.GetString(Convert.FromBase64String(paramTextBase64));

            options = new Dictionary<string, OptionsSync>();

            options.Add("VELDEDOR_26X", new OptionsSync(true, true));
            options.Add("VELDEDOR_28X", new OptionsSync(false, true));
            options.Add("VELDEDOR_K1T605XF", new OptionsSync(true, false));
            options.Add("VELDEDOR_K1T606X", new OptionsSync(true, true));
            options.Add("VELDEDOR_K5603X", new OptionsSync(false, false));
            options.Add("VELDEDOR_K1T671X", new OptionsSync(true, true));
            options.Add("VELDEDOR_TERMINAL", new OptionsSync(true, true));

            if (String.IsNullOrWhiteSpace(xmlText))
                return;

            // An exception part-way through leaves the entries inserted before it in place.
            try
            {
                XElement root = XElement.Parse(xmlText);

                // Only a VeldedorExtRoot root is read. Children are matched to a store by element
                // name, and unknown names are skipped.
                if (root.Name != "VeldedorExtRoot")
                    return;

                foreach (XElement instanceElement in root.Elements())
                {
                    OptionsSync typedOptions;

                    if (options.TryGetValue(instanceElement.Name.ToString(), out typedOptions))
                    {
                        typedOptions.TryParseAndInsert(instanceElement);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
