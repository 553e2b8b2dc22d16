/*
 * Holds one event type and the ids of its categories. Initialize upper-cases and trims the symbol
 * and derives BaseSymbol from its leading letters. The constructor then shortens two alarm-level
 * tokens in Symbol and trims Name. FormatMessage fills the type's Format template from an event's
 * parameters, and Categories resolves the category ids against the model on each enumeration.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using W32_ACEInterface;

#pragma warning disable CC0091 // Use static method
namespace RalroFen.ACE
{
    internal class AceEventType : AceObject<AceDbEventType>
    {
        IReadOnlyList<String> _categoryIds;

        public String EventTypeId { get; set; }
        public String Symbol { get; set; }
        public String Name { get; set; }
        public String Number { get; set; }
        public String Format { get; set; }
        public String Level { get; set; }
        public Boolean IsVisible { get; set; }
        public String BaseSymbol { get; private set; }

        internal IEnumerable<AceEventCategory> Categories
        {
            get
            {
                var categories = Model.EventCategories;
                // Resolved lazily on each enumeration; ids missing from Model.EventCategories are
                // skipped.
                foreach (var id in _categoryIds) if (categories.TryGetValue(id, out AceEventCategory category)) yield return category;
            }
        }
#pragma warning disable CC0093 // Use not string.IsNullOrEmpty
        private AceEventType(AceObjectModel model, AceDbEventType info) : base(model, info)
        {
            // Replace is case-sensitive, so only upper-case forms of the two tokens are shortened.
            // For example, "X_ALARMLEV_NOT_CHANGE" becomes "X_ALVLNCH".
            Symbol = Symbol != null ? Symbol.Replace("ALARMLEV_CHANGE", "ALVLCH").Replace("ALARMLEV_NOT_CHANGE", "ALVLNCH") : Symbol;
            Name = Name != null ? Name.Trim() : Name;
        }
#pragma warning restore CC0093 // Use not string.IsNullOrEmpty

        internal static AceEventType Initialize(AceObjectModel model, AceDbEventType info, IReadOnlyList<String> categoryIds)
        {
            info.Symbol = info.Symbol != null ? info.Symbol.ToUpper().Trim() : null;
            // Captures the letters before the first underscore or other non-letter. For example,
            // "DOOR_OPEN" gives "DOOR". A symbol that is null, empty or begins with a digit does
            // not match, which leaves BaseSymbol null.
            var m = Regex.Match(info.Symbol ?? String.Empty, @"^(?<base>[A-Za-z]+)_?");
            var bs = m.Success ? m.Groups["base"].Value : null;
            return new AceEventType(model, info) { BaseSymbol = bs, _categoryIds = categoryIds };
        }

        /// <summary>
        /// Each placeholder is written as &lt;key&gt; with the key in lower case, and the
        /// replacement is case-sensitive. Optional parameters are applied first, so they win when
        /// both sets share a key. Afterwards every remaining angle bracket becomes "!". For
        /// example, the format "Card &lt;cardno&gt; at &lt;dev&gt;" with the parameter CARDNO=12
        /// gives "Card 12 at !dev!". Brackets inside parameter values are changed the same way.
        /// </summary>
        internal String FormatMessage(AceEvent aceEvent)
        {
            if (String.IsNullOrWhiteSpace(Format)) return null;
            var message = Format;
            foreach (var pair in aceEvent.OptionalParams) message = message.Replace(String.Format("<{0}>", pair.Key.ToLower()), pair.Value);
            foreach (var pair in aceEvent.Params) message = message.Replace(String.Format("<{0}>", pair.Key.ToLower()), pair.Value);
            message = message.Replace("<", "!").Replace(">", "!");
            return !String.IsNullOrWhiteSpace(message) ? message : null;
        }
    }
}
#pragma warning restore CC0091 // Use static method
