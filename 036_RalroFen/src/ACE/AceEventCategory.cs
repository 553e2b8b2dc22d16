/*
 * Holds one event category and the ids of its event types. The EventTypes property resolves those
 * ids against the model's event type table each time it is read, so the table must be loaded
 * before the property is enumerated.
 */
using System;
using System.Collections.Generic;
using W32_ACEInterface;

#pragma warning disable CC0091 // Use static method
namespace RalroFen.ACE
{
    internal class AceEventCategory : AceObject<AceDbEventCategory>
    {
        IReadOnlyList<String> _eventTypeIds;

        public String EventCategoryId { get; set; }
        public String Symbol { get; set; }
        public String Name { get; set; }
        public String Number { get; set; }
        public Boolean IsVisible { get; set; }

        /// <summary>
        /// This is a lazy iterator: ids are looked up in Model.EventTypes at each enumeration and
        /// in list order. An id with no matching entry is skipped silently.
        /// </summary>
        internal IEnumerable<AceEventType> EventTypes
        {
            get
            {
                var eventTypes = Model.EventTypes;
                foreach (var id in _eventTypeIds) if (eventTypes.TryGetValue(id, out AceEventType eventType)) yield return eventType;
            }
        }

        private AceEventCategory(AceObjectModel model, AceDbEventCategory info) : base(model, info) { }

        internal static AceEventCategory Initialize(AceObjectModel model, AceDbEventCategory info, IReadOnlyList<String> eventTypeIds) =>
            new AceEventCategory(model, info) { _eventTypeIds = eventTypeIds };
    }
}
#pragma warning restore CC0091 // Use static method
