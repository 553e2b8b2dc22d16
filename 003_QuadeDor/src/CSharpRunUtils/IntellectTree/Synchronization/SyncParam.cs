using System;

namespace CSharpRunUtils.IntellectTree.Synchronization
{
    /// <summary>
    /// Хрнаит параметр интеллекта: простое значение, связь по id, связь по типу.
    /// </summary>
    internal class SyncParam
    {
        /// <summary>
        /// Значение параметра.
        /// </summary>
        internal object Value { get; private set; }

        /// <summary>
        /// Тип параметра.
        /// </summary>
        internal Types Type { get; private set; }

        /// <summary>
        /// Инициализирует новый экзекмпляр класса SyncParam.
        /// </summary>
        /// <param name="value">Значение параметра.</param>
        /// <param name="type">Тип параметра.</param>
        public SyncParam(object value, Types type = Types.Simple)
        {
            Value = value;
            Type = type;
        }

        /// <summary>
        /// Возвращает строку, представляющую текущий объект.
        /// </summary>
        /// <returns>Строка, представляющая текущий объект.</returns>
        public override string ToString()
        {
            // Values are compared by this text, so it decides equality for options, addresses and
            // table cells.
            switch (Type)
            {
                case Types.Simple:
                    if (Value == null) return string.Empty;
                    // Booleans are written as "1" and "0", so true equals a simple value of "1".
                    if (Value is bool) return ((bool) Value) ? "1" : "0";
                    // Guids use the braced "B" format, so a Guid matches a string only in that
                    // form.
                    if (Value is Guid) return ((Guid)Value).ToString("B");
                    return Value.ToString();
                case Types.LinkId:
                    var synchObjId = Value as SyncObject;
                    // A link by id compares the linked object's current Id, which may have been
                    // set during synchronization.
                    return synchObjId == null ? string.Empty : synchObjId.Id;
                case Types.LinkType:
                    var synchObjType = Value as SyncObject;
                    return synchObjType == null ? string.Empty : synchObjType.Type;
            }
            return string.Empty;
        }

        /// <summary>
        /// Определяет, равен ли заданный объект текущему объекту.
        /// </summary>
        /// <param name="obj">Объект, который требуется сравнить с текущим объектом.</param>
        /// <returns>true, если заданный объект равен текущему объекту; в противном случае — false.</returns>
        public override bool Equals(object obj)
        {
            var param = obj as SyncParam;
            if (param == null) return false;
            if (ReferenceEquals(this, param)) return true;
            // Equality is textual, so the integer 5 and the string "5" count as equal, and so does
            // a LinkId and a Simple value with the same text.
            return ToString() == param.ToString();
        }

        /// <summary>
        /// Служит хэш-функцией для определенного типа, подходит для использования 
        /// в алгоритмах хэширования и таких структурах данных как хэш-таблица.
        /// </summary>
        /// <returns>Хэш-код текущего объекта.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the same text as Equals, which keeps the two consistent.
            return ToString().GetHashCode();
        }

        /// <summary>
        /// Содержит тип параметра.
        /// </summary>
        internal enum Types
        {
            /// <summary>
            /// Простое значение.
            /// </summary>
            Simple,
            /// <summary>
            /// Связь по id.
            /// </summary>
            LinkId,
            /// <summary>
            /// Связь по типу.
            /// </summary>
            LinkType,
        }
    }
}
