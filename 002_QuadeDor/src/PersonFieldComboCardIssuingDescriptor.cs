/*
 * Extends a combo field descriptor so that each offered value carries an event name.
 */
using QuadeDor;

namespace QuadeDor
{
    class PersonFieldComboCardIssuingDescriptor : PersonFieldComboDescriptor
    {
        internal readonly System.Collections.ObjectModel.ReadOnlyDictionary<string, string> ValueToEventSync;

        /// <summary>The combo offers the values; each value maps to the event it sends.</summary>
        internal PersonFieldComboCardIssuingDescriptor(string name, string title, FieldDBTypes dbType,
            System.Collections.Generic.IDictionary<string, string> valueToEvent)
            : base(name, title, dbType, System.Linq.Enumerable.ToArray<object>(valueToEvent.Keys))
        {
            // ReadOnlyDictionary wraps the given dictionary without copying it, so later changes
            // to that dictionary show here. The combo items were taken earlier from its keys, in
            // enumeration order.
            ValueToEventSync = new System.Collections.ObjectModel.ReadOnlyDictionary<string, string>(valueToEvent);
        }
    }
}
