#region using

using System;
using System.Windows.Forms.Design;

using Newtonsoft.Json.Linq;

using DRAREREX.Misc;
#endregion

namespace ExtentionLib
{
    /// <summary>
    /// Флаги, задающие возможные дополнительные действия для поля.
    /// </summary>
    [Flags]
    enum ValueOptions
    {
        /// <summary>
        /// Нет доп. действий.
        /// </summary>
        Generic = 0,
        /// <summary>
        /// Только для чтения.
        /// </summary>
        Readonly = 1 << 0,
        /// <summary>
        /// Обязательное к заполнению значение.
        /// </summary>
        Required = 1 << 1,
        /// <summary>
        /// Значение используется для создания объекта.
        /// </summary>
        CreateMode = 1 << 2,
    }

    /// <summary>
    /// Флаги, задающие текущий статус поля.
    /// </summary>
    [Flags]
    enum ValueStatus
    {
        /// <summary>
        /// Обычное поле.
        /// </summary>
        Generic = 0,
        /// <summary>
        /// Некорректное значение.
        /// </summary>
        Invalid = 1 << 0,
        /// <summary>
        /// Значение отличается от системного.
        /// </summary>
        ElrevexDiff = 1 << 1,
    }

    /// <summary>
    /// Абстракция значения поля, представленного в генерируемом интерфейсе.
    /// </summary>
    abstract class CustomBaseValue
    {
        /// <summary>
        /// Системное имя значения в объекте.
        /// </summary>
        internal readonly string CoreParamName;

        /// <summary>
        /// Дополнительные опции.
        /// </summary>
        protected internal ValueOptions Options { get; private set; }
        /// <summary>
        /// Статус поля.
        /// </summary>
        protected internal ValueStatus Status { get; protected set; }

        /// <summary>
        /// Подсказка для поля.
        /// </summary>
        protected internal string Help { get; protected set; }

        /// <summary>
        /// Событие, отвечающее за обновление представления значения поля.
        /// </summary>
        internal event EventHandler ValueChanged;

        /// <summary>
        /// Изменение флага "Только для чтения".
        /// </summary>
        /// <param name="isReadonly">Новое значение флага.</param>
        internal void SetReadonly(bool isReadonly)
        {
            // Only the Readonly bit is toggled, so Required and CreateMode keep whatever the
            // constructor set.
            if (isReadonly)
            {
                Options |= ValueOptions.Readonly;
            }
            else
            {
                Options &= ~ValueOptions.Readonly;
            }

            // Status is recomputed because the Required check skips read-only fields: a required,
            // empty field is Invalid while editable and loses that flag once it becomes read-only,
            // and gets it back when it is editable again.
            Status = getUpdatedStatus(false);
            // Help depends on Status, so it has to be rebuilt after Status, never before.
            Help = getUpdatedHelpString();
        }

        /// <summary>
        /// Обновление значения из ответа системы.
        /// </summary>
        /// <param name="message">Ответ системы с данными об объекте.</param>
        internal abstract void Update(Msg message);

        /// <summary>
        /// Открытия редактора для поля.
        /// </summary>
        /// <param name="service">Сервис, отвечающий за обновление представления поля.</param>
        internal void EditValue(IWindowsFormsEditorService service)
        {
            // The subclass stores the editor result in Value first; the status, help and event
            // below all read that new value.
            editValue(service);

            // false marks this as an update rather than construction; the shown implementations
            // compute the same result either way.
            Status = getUpdatedStatus(false);
            Help = getUpdatedHelpString();
            // Raised only after Status and Help are current, so subscribers that redraw the field
            // see the matching icon and hint.
            ValueChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Получение параметра запроса в виде строки.
        /// </summary>
        /// <returns></returns>
        internal abstract string ToParameterString();

        /// <summary>
        /// Получение параметра запроса в виде объекта.
        /// </summary>
        /// <returns></returns>
        internal abstract JToken ToParameterObject();

        /// <summary>
        /// Открытие редактора.
        /// </summary>
        /// <param name="service">Сервис, отвечающий за обновление представления поля.</param>
        protected abstract void editValue(IWindowsFormsEditorService service);

        /// <summary>
        /// Обновление статуса поля.
        /// </summary>
        /// <param name="firstTime"><c>true</c> в случае создания экземпляра поля, <c>false</c> - при обновлении данных.</param>
        /// <returns></returns>
        protected abstract ValueStatus getUpdatedStatus(bool firstTime);

        /// <summary>
        /// Обновление подсказки для поля.
        /// </summary>
        /// <returns></returns>
        protected abstract string getUpdatedHelpString();

        /// <summary>
        /// Инициализация поля редактора с учетом системного значения.
        /// </summary>
        /// <param name="coreParamName">Системное имя параметра.</param>
        /// <param name="options">Дополнительные опции.</param>
        protected CustomBaseValue(string coreParamName, ValueOptions options)
        {
            // Stored before Options so that derived constructors, which compute Status right after
            // this base constructor returns, see both values set.
            CoreParamName = coreParamName;
            Options = options;
        }
    }

    /// <summary>
    /// Абстракция значения поля, представленного в генерируемом интерфейсе.
    /// </summary>
    /// <typeparam name="T">Тип хранимого системного значения.</typeparam>
    abstract class CustomValue<T> : CustomBaseValue where T : struct
    {
        /// <summary>
        /// Системное имя значения в объекте.
        /// </summary>
        internal T? Value { get; private set; }
        /// <summary>
        /// Исходное системное значения.
        /// </summary>
        private readonly T? _initialValue;

        /// <summary>
        /// Обновление значения из ответа системы.
        /// </summary>
        /// <param name="message">Ответ системы с данными об объекте.</param>
        internal override void Update(Msg message)
        {
            // Update changes Value and Status but not Help, so the hint keeps its previous text
            // until SetReadonly or EditValue rebuilds it.
            Value = update(message);
            Status = getUpdatedStatus(false);
        }

        /// <summary>
        /// Получение параметра запроса в виде строки.
        /// </summary>
        /// <returns></returns>
        internal override string ToParameterString() => !Value.HasValue ? string.Empty : toParameterString(Value.Value);

        /// <summary>
        /// Получение параметра запроса в виде объекта.
        /// </summary>
        /// <returns></returns>
        internal override JToken ToParameterObject() => !Value.HasValue ? null : new JValue(Value.Value);

        /// <summary>
        /// Открытие редактора.
        /// </summary>
        /// <param name="service">Сервис, отвечающий за обновление представления поля.</param>
        protected override void editValue(IWindowsFormsEditorService service) => Value = editNullableValue(service);

        /// <summary>
        /// Обновление подсказки для поля.
        /// </summary>
        /// <returns></returns>
        protected sealed override string getUpdatedHelpString()
        {
            // Invalid is checked first, so a required, empty field shows the "required" hint even
            // when it also differs from the initial value.
            if (Status.HasFlag(ValueStatus.Invalid))
            {
                return "This value is required but not set!";
            }
            else if (!Options.HasFlag(ValueOptions.CreateMode) && Status.HasFlag(ValueStatus.ElrevexDiff))
            {
                // In CreateMode every field is flagged ElrevexDiff, so the "Initial value" hint is
                // suppressed there; it only makes sense when editing an existing object.
                return $"Initial value: {getReadableValue(_initialValue)}";
            }

            return string.Empty;
        }

        /// <summary>
        /// Обновление статуса поля.
        /// </summary>
        /// <param name="firstTime"><c>true</c> в случае создания экземпляра поля, <c>false</c> - при обновлении данных.</param>
        /// <returns></returns>
        protected override ValueStatus getUpdatedStatus(bool firstTime)
        {
            ValueStatus retStatus = ValueStatus.Generic;

            // Nullable equality: null equals null, and null never equals a set value. Example:
            // initial 5, current null gives ElrevexDiff; initial null, current null does not.
            if (Options.HasFlag(ValueOptions.CreateMode) || !_initialValue.Equals(Value))
            {
                retStatus = ValueStatus.ElrevexDiff;
            }

            // A read-only field cannot be filled in by the user, so it is never marked Invalid
            // even when required and empty.
            if (Options.HasFlag(ValueOptions.Required)
                && !Options.HasFlag(ValueOptions.Readonly)
                && !Value.HasValue)
            {
                // OR keeps ElrevexDiff, so a field can be both changed and invalid at the same time.
                retStatus = retStatus | ValueStatus.Invalid;
            }

            return retStatus;
        }
        
        /// <summary>
        /// Обновление отображаемого значения в элементе ввода.
        /// </summary>
        /// <returns>Текстовое представление значения.</returns>
        public override string ToString() => getReadableValue(Value);

        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected abstract string toParameterString(T value);

        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected abstract string getReadableValue(T? value);

        /// <summary>
        /// Обновление значения из ответа системы.
        /// </summary>
        /// <param name="message">Сообщение с данными полей.</param>
        /// <returns>Новое значение поля.</returns>
        protected abstract T? update(Msg message);

        /// <summary>
        /// Редактирование значения поля.
        /// </summary>
        /// <param name="service">Сервис редактирования поля.</param>
        protected abstract T? editNullableValue(IWindowsFormsEditorService service);

        /// <summary>
        /// Инициализация поля с учетом возвращенного из системы значения
        /// </summary>
        /// <param name="coreParamName">Системное имя поля.</param>
        /// <param name="options">Дополнительные опции поля.</param>
        /// <param name="value">Исходное глобальное значение поля.</param>
        protected CustomValue(string coreParamName, ValueOptions options, T? value)
            : base(coreParamName, options)
        {
            // The initial value must be stored before Value and before the status computation,
            // which compares the two.
            _initialValue = value;
            Value = value;
            // Help is not set here; each concrete constructor sets it after its own fields are
            // assigned.
            Status = getUpdatedStatus(true);
        }
    }

    /// <summary>
    /// Абстракция значения поля, представленного в генерируемом интерфейсе для типов классов.
    /// </summary>
    /// <typeparam name="T">Тип хранимого системного значения.</typeparam>
    abstract class CustomInstanceValue<T> : CustomBaseValue
    {
        /// <summary>
        /// Системное имя значения в объекте.
        /// </summary>
        internal T Value { get; private set; }
        /// <summary>
        /// Исходное системное значения.
        /// </summary>
        private readonly T _initialValue;

        /// <summary>
        /// Обновление значения из ответа системы.
        /// </summary>
        /// <param name="message">Ответ системы с данными об объекте.</param>
        internal override void Update(Msg message)
        {
            // As in the value-type variant, only Value and Status are refreshed here; Help is left
            // unchanged.
            Value = update(message);
            Status = getUpdatedStatus(false);
        }

        /// <summary>
        /// Получение параметра запроса в виде строки.
        /// </summary>
        /// <returns></returns>
        internal override string ToParameterString() => Value == null ? string.Empty : toParameterString(Value);

        /// <summary>
        /// Открытие редактора.
        /// </summary>
        /// <param name="service">Сервис, отвечающий за обновление представления поля.</param>
        protected override void editValue(IWindowsFormsEditorService service) => Value = editNullableValue(service);

        /// <summary>
        /// Обновление подсказки для поля.
        /// </summary>
        /// <returns></returns>
        protected sealed override string getUpdatedHelpString()
        {
            if (Status.HasFlag(ValueStatus.Invalid))
            {
                return "This value is required but not set!";
            }
            else if (!Options.HasFlag(ValueOptions.CreateMode) && Status.HasFlag(ValueStatus.ElrevexDiff))
            {
                return $"Initial value: {getReadableValue(_initialValue)}";
            }

            return string.Empty;
        }

        /// <summary>
        /// Обновление статуса поля.
        /// </summary>
        /// <param name="firstTime"><c>true</c> в случае создания экземпляра поля, <c>false</c> - при обновлении данных.</param>
        /// <returns></returns>
        protected override ValueStatus getUpdatedStatus(bool firstTime)
        {
            ValueStatus retStatus = ValueStatus.Generic;

            // Equals cannot be called on a null initial value, so null is compared by reference
            // instead: null and null are equal, null and an object are not.
            bool isEqual = _initialValue != null ? _initialValue.Equals(Value) : Value == null;

            // In CreateMode the field is always flagged ElrevexDiff, whatever its value.
            if (Options.HasFlag(ValueOptions.CreateMode) || !isEqual)
            {
                retStatus = ValueStatus.ElrevexDiff;
            }

            // A required field is Invalid only when editable and empty; a read-only field never
            // is.
            if (Options.HasFlag(ValueOptions.Required)
                && !Options.HasFlag(ValueOptions.Readonly)
                && Value == null)
            {
                retStatus = retStatus | ValueStatus.Invalid;
            }

            return retStatus;
        }
        
        /// <summary>
        /// Обновление отображаемого значения в элементе ввода.
        /// </summary>
        /// <returns>Текстовое представление значения.</returns>
        public override string ToString() => getReadableValue(Value);

        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected abstract string toParameterString(T value);

        /// <summary>
        /// Получение текстового представления значения поля.
        /// </summary>
        /// <param name="value">Системное значение.</param>
        /// <returns>Строковое представление значения.</returns>
        protected abstract string getReadableValue(T value);

        /// <summary>
        /// Обновление значения из ответа системы.
        /// </summary>
        /// <param name="message">Сообщение с данными полей.</param>
        /// <returns>Новое значение поля.</returns>
        protected abstract T update(Msg message);

        /// <summary>
        /// Редактирование значения поля.
        /// </summary>
        /// <param name="service">Сервис редактирования поля.</param>
        protected abstract T editNullableValue(IWindowsFormsEditorService service);

        /// <summary>
        /// Инициализация поля с учетом возвращенного из системы значения
        /// </summary>
        /// <param name="coreParamName">Системное имя поля.</param>
        /// <param name="options">Дополнительные опции поля.</param>
        /// <param name="value">Исходное глобальное значение поля.</param>
        protected CustomInstanceValue(string coreParamName, ValueOptions options, T value)
            : base(coreParamName, options)
        {
            // Stored before the status computation, which compares the initial value with the
            // current Value.
            _initialValue = value;
            Value = value;
            Status = getUpdatedStatus(true);
        }
    }
}
