/*
 * Edits a person field through an extension object, which supplies either a dropdown control or a
 * modal dialog. Whatever that control returns is stored back in the field. The extension also
 * formats the short text shown in the grid.
 */
using AM.Extension.GUI;
using AM.Extension.Infrastructure;
using System.Windows.Forms.Design;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Значение поля, редактируемого при помощи расширения.
    /// </summary>
    class CustomLibraryValue : CustomUIEditorValue
    {
        /// <summary>
        /// The extension that handles both the editing and the short display of this field.
        /// </summary>
        private IParamExtension _paramExtention;

        internal CustomLibraryValue(PersonField personLibraryField, IParamExtension paramExtention)
            : base(personLibraryField)
        {
            _paramExtention = paramExtention;
        }

        /// <summary>
        /// Показывает выпадающий контрол или диалоговую форму расширения
        /// и сохраняет полученный результат в поле.
        /// </summary>
        internal override void EditValue(IWindowsFormsEditorService service)
        {
            // A new connector is created for each edit and disposed when editing ends, after the
            // control or dialog has been disposed.
            using (CoreConnectorImpl connector = new CoreConnectorImpl(CoreSingleton.Get().Root, "", ""))
            {
                // The dropdown interface is checked before the dialog interface, so an extension
                // that implements both is always shown as a dropdown.
                if (_paramExtention is IDroppedParamExtension)
                {
                    // The callback lets the extension close the dropdown itself through
                    // service.CloseDropDown.
                    using (DroppedCustomExtControl form = (_paramExtention as IDroppedParamExtension)
                        .GetExtensionDropDownControl(PersonFieldInstance.Descriptor.DBName, PersonFieldInstance.Value,
                        new OnDropDownActionCompleted(service.CloseDropDown), connector))
                    {
                        if (form != null)
                        {
                            // Blocks until the dropdown closes; the result is then stored whether
                            // or not it changed. When the extension returns null, the field is
                            // left as is.
                            service.DropDownControl(form);
                            PersonFieldInstance.Value = form.GetResult();
                        }

                        return;
                    }
                }

                if (_paramExtention is IDialogParamExtension)
                {
                    using (CustomExtDialogForm form = (_paramExtention as IDialogParamExtension)
                        .GetExtensionDialogForm(PersonFieldInstance.Descriptor.DBName, PersonFieldInstance.Value,
                        connector))
                    {
                        // The dialog result is stored only when the dialog closes with OK; any
                        // other result leaves the field unchanged.
                        if (form != null)
                            if (service.ShowDialog(form) == System.Windows.Forms.DialogResult.OK)
                                PersonFieldInstance.Value = form.GetResult();

                        return;
                    }
                }
            }
        }

        public override string ToString()
        {
            return _paramExtention.CreateShortStringValue(PersonFieldInstance.Descriptor.DBName,
                PersonFieldInstance.Value);
        }
    }
}
