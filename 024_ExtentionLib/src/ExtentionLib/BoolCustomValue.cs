#region using

using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using DRAREREX.Misc;
#endregion

namespace ExtentionLib
{
    /// <summary>
    /// Тип для представления bool значений в интерфейсе.
    /// </summary>
    class BoolCustomValue : CustomValue<bool>
    {
        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected override string getReadableValue(bool? value) => 
            !value.HasValue ? "Not set" : (value.Value ? "Yes" : "No");

        /// <summary>
        /// Редактирование значения поля.
        /// </summary>
        /// <param name="service">Сервис редактирования поля.</param>
        protected override bool? editNullableValue(IWindowsFormsEditorService service)
        {
            // The drop-down offers only the two entries of _possibleValues; closing it through
            // CloseDropDown ends the DropDownControl call below.
            DroppedValuesControl<bool> ctrl = new DroppedValuesControl<bool>(Value, service.CloseDropDown, _possibleValues);
            service.DropDownControl(ctrl);
            return ctrl.Result;
        }
        
        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected override string toParameterString(bool value) => value ? "1" : "0";

        /// <summary>
        /// Обновление значения из ответа системы.
        /// </summary>
        /// <param name="message">Сообщение с данными полей.</param>
        /// <returns>Новое значение поля.</returns>
        protected override bool? update(Msg message) => Utils.ParseBoolFromMsg(message, CoreParamName);

        /// <summary>
        /// Инициализация поля <see cref="bool"/> с учетом возвращенного из системы значения.
        /// </summary>
        /// <param name="coreParamName">Системное имя поля.</param>
        /// <param name="options">Дополнительные опции поля.</param>
        /// <param name="value">Исходное глобальное значение поля.</param>
        internal BoolCustomValue(string coreParamName, ValueOptions options, bool? value)
            : base(coreParamName, options, value)
        {
            // Help is set after the base constructor has computed Status, which
            // getUpdatedHelpString reads.
            Help = getUpdatedHelpString();
        }

        /// <summary>
        /// Список пар [значение-видимое значение] для параметра <see cref="bool"/>.
        /// </summary>
        static private IReadOnlyDictionary<bool, string> _possibleValues = new Dictionary<bool, string>()
        {
            {false, "No" },
            {true, "Yes" }
        };
    }
}
