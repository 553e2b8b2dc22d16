using System.Windows.Forms.Design;

namespace QuadeDor.GUI
{
    // провайдер по умолчанию
    internal class DefaultCustomValue : CustomUIEditorValue
    {
        /// <summary>
        /// Edits nothing; it serves fields that need no drop-down of their own.
        /// </summary>
        internal DefaultCustomValue(PersonField personField)
            : base(personField) {}

        /// <summary>
        /// Обработчик редактирования значений поля по умолчанию
        /// </summary>
        /// <param name="service">интерфейс управления визуальными компонентами редактирования свойств</param>
        internal override void EditValue(IWindowsFormsEditorService service)
        {
        }
    }
}
