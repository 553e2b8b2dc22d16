/*
 * Represents a person field that can never be edited: any edit attempt throws, and the display
 * text falls back to the descriptor's default when the value is null or blank.
 */
using System;

namespace QuadeDor.GUI
{
    internal class DefaultReadonlyCustomValue : DefaultCustomValue
    {
        internal DefaultReadonlyCustomValue(PersonField personField)
            : base(personField) { }

        internal override void EditValue(System.Windows.Forms.Design.IWindowsFormsEditorService service)
        {
            throw new InvalidOperationException("Attempt to modify pure readonly field!");
        }

        public override string ToString()
        {
            // A whitespace-only string counts as unset, so a value of "  " shows the default text.
            if (PersonFieldInstance.Value == null ||
                (PersonFieldInstance.Value is string && string.IsNullOrWhiteSpace(PersonFieldInstance.Value as string)))
            {
                return (PersonFieldInstance.Descriptor as PersonFieldReadonlyDescriptor).DefaultValue;
            }

            return base.ToString();
        }
    }
}
