/*
 * Converter that gives the grid a fixed list of strings to pick from and maps typed text back to
 * one of them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace QuadeDor.GUI
{
    class StringsDropDownConverter : TypeConverter
    {
        private StandardValuesCollection _standardValues;

        internal StringsDropDownConverter(IEnumerable<string> standardValues)
        {
            // Copies the sequence into a list once, so later changes to the source are not seen.
            _standardValues = new StandardValuesCollection(standardValues.ToList());
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return _standardValues;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            // GetStandardValuesExclusive is not overridden, so the grid also lets the user type
            // text of their own, which ConvertFrom then checks.
            return (sourceType == typeof(string)) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string str = value as string;
            // Matching uses ordinal, case-sensitive equality; the stored item is returned.
            foreach (string item in _standardValues)
                if (item == str)
                    return item;

            // Text that matches no standard value leaves the property at its current value.
            // Example: with "A" and "B", typing "a" keeps the old value.
            return context.PropertyDescriptor.GetValue(context.Instance);
        }
    }
}
