using System;
using System.Windows.Forms.Design;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Значение для кастомизированного сложного отображения.
    /// </summary>
    abstract class CustomUIEditorValue
    {
        internal abstract void EditValue(IWindowsFormsEditorService service);

        /// <summary>
        /// Поле персоны, содержащее это значение.
        /// </summary>
        protected PersonField PersonFieldInstance;

        /// <summary>
        /// Событие срабатывает при изменении значения поля.
        /// </summary>
        internal event EventHandler<FieldChangedArgs> FieldChanged;

        /// <summary>
        /// Уведомление об изменении значения поля.
        /// </summary>
        internal void NotifyFieldChanged()
        {
            // Raised after each drop-down edit so listeners can react to the new field value.
            FieldChanged.Raise(this, new FieldChangedArgs(PersonFieldInstance));
        }

        internal CustomUIEditorValue(PersonField personField)
        {
            PersonFieldInstance = personField;
        }

        /// <summary>
        /// An empty string stands in for a null field value in the grid cell.
        /// </summary>
        public override string ToString()
        {
            return PersonFieldInstance.Value != null ? PersonFieldInstance.Value.ToString() : string.Empty;
        }
    }
}
