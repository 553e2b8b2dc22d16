/*
 * Bundles a person field with what the property grid needs to show and edit it: the editor
 * wrapper, the custom-editor and required flags, and an optional type converter. The field title
 * becomes the display name, and the display order comes from the field.
 */
using System.ComponentModel;

namespace QuadeDor.GUI
{
    internal class CustomEditableProperty : CustomPropertyBase
    {
        internal readonly CustomUIEditorValue Value;
        internal readonly PersonField Field;
        internal readonly bool IsCustom;
        internal readonly bool IsRequired;
        internal readonly TypeConverter Converter;

        /// <summary>
        /// Leaving typeConverter null makes the descriptor fall back to the base converter.
        /// </summary>
        internal CustomEditableProperty(PersonField field,
            string category, CustomUIEditorValue value,
            bool isReadonly, bool isCustom, bool isRequired, bool isPassword,
            TypeConverter typeConverter = null) :
            base(field.Descriptor.Title,
                 category, isReadonly, isPassword, Utils.GetPersonFieldOrder(field))
        {
            Value = value;
            Field = field;
            IsCustom = isCustom;
            IsRequired = isRequired;
            Converter = typeConverter;
        }
    }
}
