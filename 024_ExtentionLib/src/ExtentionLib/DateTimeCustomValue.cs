#region using

using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Globalization;

using DRAREREX.Misc;
#endregion

namespace ExtentionLib
{
    /// <summary>
    /// Тип для представления временных значений в интерфейсе.
    /// </summary>
    class DateTimeCustomValue : CustomValue<DateTime>
    {
        /// <summary>
        /// <c>true</c> если необходимо отображать время, <c>false</c> - если достаточно только даты.
        /// </summary>
        private readonly bool _showTime;

        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected override string getReadableValue(DateTime? value)
        {
            // The pattern comes from the current culture, so the same value may display
            // differently on other machines; time is added only when _showTime is set.
            var showString = _showTime ? $"{CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern} {CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern}" : CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            // A missing value is shown as "Not set" rather than an empty string.
            return value.HasValue ? value.Value.ToString(showString) : "Not set";
        }

        /// <summary>
        /// Редактирование значения поля.
        /// </summary>
        /// <param name="service">Сервис редактирования поля.</param>
        protected override DateTime? editNullableValue(IWindowsFormsEditorService service)
        {
            // The drop-down starts from the current value; its Result, possibly null, replaces
            // Value once the drop-down closes.
            DroppedDateTimeControl ctrl = new DroppedDateTimeControl(Value, _showTime);
            // DropDownControl blocks until the drop-down is closed, so Result is read only after
            // the user is done.
            service.DropDownControl(ctrl);
            return ctrl.Result;
        }

        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected override string toParameterString(DateTime value) =>
            value.ToString("o");

        /// <summary>
        /// Обновление значения из ответа системы.
        /// </summary>
        /// <param name="message">Сообщение с данными полей.</param>
        /// <returns>Новое значение поля.</returns>
        protected override DateTime? update(Msg message) =>
            Utils.ParseDateFromMsg(message, CoreParamName);

        /// <summary>
        /// Инициализация поля <see cref="DateTime"/> с учетом возвращенного из системы значения.
        /// </summary>
        /// <param name="coreParamName">Системное имя поля.</param>
        /// <param name="options">Дополнительные опции поля.</param>
        /// <param name="value">Исходное глобальное значение поля.</param>
        /// <param name="showTime"><c>true</c> если необходимо отображать время, <c>false</c> - если достаточно только даты.</param>
        internal DateTimeCustomValue(string coreParamName, ValueOptions options, DateTime? value, bool showTime)
            : base(coreParamName, options, value)
        {
            // Help is built here rather than in the base constructor, after the base has set Value
            // and Status.
            Help = getUpdatedHelpString();
            _showTime = showTime;
        }
    }
}
