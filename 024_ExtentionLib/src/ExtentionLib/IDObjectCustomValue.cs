#region using

using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Newtonsoft.Json.Linq;

using CfgObjects;

using DRAREREX.Misc;
#endregion

namespace ExtentionLib
{
    /// <summary>
    /// Тип для представления объектных значений в интерфейсе.
    /// </summary>
    /// <typeparam name="T">Тип объекта. Должен реализовывать интерфейс <see cref="ILNLIDObjectBase"/>.</typeparam>
    class CustomIDObjectValue<T> : CustomInstanceValue<T> where T : ILNLIDObjectBase
    {
        /// <summary>
        /// Перечисление всех возможных значений.
        /// </summary>
        private readonly System.Collections.Generic.IReadOnlyList<T> _allValues;

        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected override string getReadableValue(T value) => 
            value != null ? value.Name : "Not set";

        /// <summary>
        /// Получение параметра запроса в виде объекта.
        /// </summary>
        /// <returns></returns>
        internal override JToken ToParameterObject() =>
            Value == null ? null : new JValue(Value.ID);

        /// <summary>
        /// Редактирование значения поля.
        /// </summary>
        /// <param name="service">Сервис редактирования поля.</param>
        protected override T editNullableValue(IWindowsFormsEditorService service)
        {
            // The drop-down lists _allValues and starts from the current selection.
            DroppedInstancesControl<T> ctrl = new DroppedInstancesControl<T>(Value, service.CloseDropDown, _allValues);
            service.DropDownControl(ctrl);
            return ctrl.Result;
        }
        
        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected override string toParameterString(T value) => value.ID.ToString();

        /// <summary>
        /// Обновление значения из ответа системы.
        /// </summary>
        /// <param name="message">Сообщение с данными полей.</param>
        /// <returns>Новое значение поля.</returns>
        /// <remarks>Метод не реализован, так как метод используется только для обновления данных в режиме редактирования.</remarks>
        protected override T update(Msg message) => throw new InvalidOperationException();

        /// <summary>
        /// Инициализация поля объектного типа с учетом возвращенного из системы значения.
        /// </summary>
        /// <param name="coreParamName">Системное имя поля.</param>
        /// <param name="options">Дополнительные опции поля.</param>
        /// <param name="value">Исходное глобальное значение поля.</param>
        internal CustomIDObjectValue(string coreParamName, ValueOptions options, T value, System.Collections.Generic.IReadOnlyList<T> allValues)
            : base(coreParamName, options, value)
        {
            // The list must be set before the editor is opened; the constructor itself does not
            // read it.
            _allValues = allValues;
            Help = getUpdatedHelpString();
        }
    }

    /// <summary>
    /// Тип для представления текстового имени пароля в интерфейсе.
    /// </summary>
    class PasswordCustomValue : CustomInstanceValue<string>
    {
        /// <summary>
        /// Максимально доступная длина пароля.
        /// </summary>
        private readonly int _maxLength;

        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected override string getReadableValue(string value) => new string('*', _maxLength);

        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected override string toParameterString(string value) => value;

        /// <summary>
        /// Обновление значения из ответа системы.
        /// </summary>
        /// <param name="message">Сообщение с данными полей.</param>
        /// <returns>Новое значение поля.</returns>
        /// <remarks>Значение пароля не возвращается системой.</remarks>
        protected override string update(Msg message) => throw new InvalidOperationException();

        /// <summary>
        /// Редактирование значения поля.
        /// </summary>
        /// <param name="service">Сервис редактирования поля.</param>
        protected override string editNullableValue(IWindowsFormsEditorService service)
        {
            // The current value is not passed in; each edit starts from an empty input limited to
            // _maxLength characters.
            DroppedPasswordControl ctrl = new DroppedPasswordControl(service.CloseDropDown, _maxLength);
            service.DropDownControl(ctrl);
            return ctrl.Result;
        }

        /// <summary>
        /// Получение параметра запроса в виде объекта.
        /// </summary>
        /// <returns></returns>
        internal override JToken ToParameterObject()
        {
            // A blank or whitespace-only password becomes null and is left out of the request.
            return string.IsNullOrWhiteSpace(Value) ? null : new JValue(Value);
        }

        /// <summary>
        /// The parameter name is always "pin" and the initial value null; Status is overwritten
        /// right after the base constructor.
        /// </summary>
        internal PasswordCustomValue(ValueOptions option, int maxLength)
            : base("pin", option, null)
        {
            _maxLength = maxLength;
            // Forced back to Generic so a new password field starts unflagged, even in CreateMode
            // where the base would set ElrevexDiff; the password editor shows the "unknown" icon for
            // this state.
            Status = ValueStatus.Generic;
            Help = getUpdatedHelpString();
        }
    }
}
