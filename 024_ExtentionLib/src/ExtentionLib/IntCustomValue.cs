#region using

using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using DRAREREX.Misc;
#endregion

namespace ExtentionLib
{
    /// <summary>
    /// Тип для представления числовых значений в интерфейсе.
    /// </summary>
    class IntCustomValue : CustomValue<int>
    {
        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected override string getReadableValue(int? value) => 
            value.HasValue ? value.Value.ToString() : "Not set";

        /// <summary>
        /// Редактирование значения поля.
        /// </summary>
        /// <param name="service">Сервис редактирования поля.</param>
        protected override int? editNullableValue(IWindowsFormsEditorService service)
        {
            // The read-only flag is passed on so the spin control itself can block editing.
            DroppedSpinControl ctrl = new DroppedSpinControl(Value, service.CloseDropDown, Options.HasFlag(ValueOptions.Readonly));
            service.DropDownControl(ctrl);
            // Result, possibly null, replaces Value after the drop-down closes.
            return ctrl.Result;
        }

        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected override string toParameterString(int value) => value.ToString();

        /// <summary>
        /// Обновление значения из ответа системы.
        /// </summary>
        /// <param name="message">Сообщение с данными полей.</param>
        /// <returns>Новое значение поля.</returns>
        protected override int? update(Msg message) => Utils.ParseIntFromMsg(message, CoreParamName);

        /// <summary>
        /// Инициализация поля <see cref="int"/> с учетом возвращенного из системы значения.
        /// </summary>
        /// <param name="coreParamName">Системное имя поля.</param>
        /// <param name="options">Дополнительные опции поля.</param>
        /// <param name="value">Исходное глобальное значение поля.</param>
        internal IntCustomValue(string coreParamName, ValueOptions options, int? value)
            : base(coreParamName, options, value)
        {
            // Built after the base constructor has computed Status.
            Help = getUpdatedHelpString();
        }
    }

    /// <summary>
    /// Тип для представления числовых значений, которым соответствует определенное имя, в интерфейсе.
    /// </summary>
    class IntNameCustomValue : CustomValue<int>
    {
        /// <summary>
        /// Пары [числовое значение-название] для всех возможных значений.
        /// </summary>
        private IReadOnlyDictionary<int, string> _possibleValues;

        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected override string getReadableValue(int? value) => 
            value.HasValue ? value.Value.ToString() : "Not set";

        /// <summary>
        /// Редактирование значения поля.
        /// </summary>
        /// <param name="service">Сервис редактирования поля.</param>
        protected override int? editNullableValue(IWindowsFormsEditorService service)
        {
            // The drop-down is filled from _possibleValues, so only values present in it can be
            // picked.
            DroppedValuesControl<int> ctrl = new DroppedValuesControl<int>(Value, service.CloseDropDown, _possibleValues);
            service.DropDownControl(ctrl);
            return ctrl.Result;
        }
        
        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected override string toParameterString(int value) => _possibleValues[value];

        /// <summary>
        /// Обновление значения из ответа системы.
        /// </summary>
        /// <param name="message">Сообщение с данными полей.</param>
        /// <returns>Новое значение поля.</returns>
        protected override int? update(Msg message) => Utils.ParseIntFromMsg(message, CoreParamName);

        /// <summary>
        /// Инициализация поля <see cref="int"/>, значения которого соответствуют определенному имени.
        /// </summary>
        /// <param name="coreParamName">Системное имя поля.</param>
        /// <param name="options">Дополнительные опции поля.</param>
        /// <param name="value">Исходное глобальное значение поля.</param>
        /// <param name="possibleValues">Пары [значение-название] для всех возможных значений поля.</param>
        internal IntNameCustomValue(string coreParamName, ValueOptions options, int? value, IReadOnlyDictionary<int, string> possibleValues)
            : base(coreParamName, options, value)
        {
            // The table must be assigned before anything reads it; getUpdatedHelpString does not
            // use it.
            _possibleValues = possibleValues;
            Help = getUpdatedHelpString();
        }
    }
}
