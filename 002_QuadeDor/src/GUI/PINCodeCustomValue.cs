using QuadeDor.account_manager_run.Properties;
using QuadeDor.GUI;
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QuadeDor.GUI
{
    // пин-код
    internal class PINCodeCustomValue : CustomUIEditorValue
    {
        /// <summary>
        /// Stays null unless SetPinGenerationAction is called; the null is passed on to the
        /// drop-down as is.
        /// </summary>
        private Func<Guid> _pinGenerateRequestAction = null;
        
        /// <summary>
        /// Устанавливает делегат получения кодов для редактора пин-кода
        /// </summary>
        /// <param name="action">делегат</param>
        internal void SetPinGenerationAction(Func<Guid> action)
        {
            // Must be set before the editor opens, since EditValue reads the delegate when it
            // builds the control.
            _pinGenerateRequestAction = action;
        }
        
        internal PINCodeCustomValue(PersonField personField)
            : base(personField) {}

        /// <summary>
        /// Обработчик редактирования значений поля с помощью объекта UI
        /// </summary>
        /// <param name="service">интерфейс управления визуальными компонентами редактирования свойств</param>
        internal override void EditValue(IWindowsFormsEditorService service)
        {
            // создание UI и преобразование из него значения
            using (DroppedPinCodeControl ddpc_control = new DroppedPinCodeControl((string)PersonFieldInstance.Value, _pinGenerateRequestAction))
            {
                // The control is disposed only after Result has been copied back to the field.
                service.DropDownControl(ddpc_control);

                // выполнение преобразования
                PersonFieldInstance.Value = ddpc_control.Result; 
            }
        }

        public override string ToString()
        {
            // Throws if the field value is null.
            return PersonFieldInstance.Value.ToString();
        }
    }
}
