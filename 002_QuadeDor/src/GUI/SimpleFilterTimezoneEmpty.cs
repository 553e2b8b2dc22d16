/*
 * Filters timezones by whether they have intervals, driven by a checkbox from the base empty
 * filter.
 */
namespace QuadeDor.GUI
{
    using System.Collections.Generic;
    using System.Linq;
    using QuadeDor.StorageObjects;

    /// <summary>
    /// Simple filter for empty and nonepty timezone objects.
    /// </summary>
    class SimpleFilterTimezoneEmpty : SimpleFilterEmpty<Timezone>
    {
        internal SimpleFilterTimezoneEmpty()
            : base()
        {
            
        }

        /// <summary>
        /// When checked, timezones with zero intervals are dropped; when unchecked, the input
        /// passes through unchanged.
        /// </summary>
        internal override IEnumerable<Timezone> Filter(IEnumerable<Timezone> current)
        {
            return _skipEmptyCheckBox.Checked ? 
                current.Where(tz => tz.Intervals.Count > 0) :
                current;
        }
    }
}
