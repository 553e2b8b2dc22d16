/*
 * Edits a pattern-checked identifier field in a modal form. The form is built from the field's
 * title, its current text, and the regex and masking settings of its descriptor.
 */
using System.Windows.Forms.Design;

namespace QuadeDor.GUI
{
    class UniqueTextPatternCustomValue : CustomUIEditorValue
    {
        internal UniqueTextPatternCustomValue(PersonField personUTField) : base(personUTField)
        { }

        /// <summary>
        /// Показывает форму ввода идентификатора с проверкой по шаблону
        /// и сохраняет введённый текст при подтверждении.
        /// </summary>
        internal override void EditValue(IWindowsFormsEditorService service)
        {
            // The descriptor must be a PersonFieldUniqueTextPatternDescriptor, because its members
            // are read below.
            var pufd = PersonFieldInstance.Descriptor as PersonFieldUniqueTextPatternDescriptor;
            // Masking is turned on only for MaskModes.MaskAlways; any other mode passes false.
            var utf = new UniqueTextPatternForm(PersonFieldInstance.Descriptor.Title,
                    PersonFieldInstance.Value as string,
                    pufd.ValueRegex,
                    pufd.MaskMode == StorageObjects.MaskModes.MaskAlways);

            // The field changes only when the form closes with OK.
            if (service.ShowDialog(utf) == System.Windows.Forms.DialogResult.OK)
                PersonFieldInstance.Value = utf.GetResult();
        }

        public override string ToString()
        {
            // A null value is shown as an empty string.
            return PersonFieldInstance.Value?.ToString() ?? string.Empty;
        }
    }
}
