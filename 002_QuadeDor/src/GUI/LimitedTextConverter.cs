/*
 * Grid converter that accepts typed text only up to a fixed number of characters and reports
 * longer input as a format error naming the limit and the property.
 */
using QuadeDor.account_manager_run.Properties;
using System;
using System.ComponentModel;

namespace QuadeDor.GUI
{
    class LimitedTextConverter : TypeConverter
    {
        /// <summary>
        /// Stored as a byte, so the limit is at most 255 characters.
        /// </summary>
        private byte _length;

        public LimitedTextConverter(byte length)
        {
            _length = length;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value)
        {
            // Example: with a limit of 5, "abcdef" (6 characters) throws, while "abcde" passes
            // through unchanged.
            if (((string)value).Length > _length)
                throw new System.FormatException(
                    string.Format(Resources.GUICustomFieldLengthExceededFormat, _length, context.PropertyDescriptor.DisplayName));
            return value;
        }
    }
}
