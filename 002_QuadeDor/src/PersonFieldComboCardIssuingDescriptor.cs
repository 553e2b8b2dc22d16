using QuadeDor;

namespace QuadeDor
{
    /// <summary>
    /// Combo descriptor with a map from value to event name.
    /// </summary>
    class PersonFieldComboCardIssuingDescriptor : PersonFieldComboDescriptor
    {
        internal readonly System.Collections.ObjectModel.ReadOnlyDictionary<string, string> ValueToEventSync;
    }
}
