using System;

namespace dralaria.dralaria_extlib.models
{
		/// <summary>
    /// Группа параметров
    /// </summary>
    public class GroupParam
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Имя группы
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Описание группы параметров
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Параметры группы
        /// </summary>
        public Param[] ValueProperties { get; set; }

        /// <summary>
        /// Вложенные группы
        /// </summary>
        public GroupParam[] SubGroup { get; set; }
    }

    /// <summary>
    /// Реакция устройства
    /// </summary>
    public class Reaction
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Имя реакции
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Параметры реакции изменяемые пользователем
        /// </summary>
        public Param[] Input { get; set; }

        /// <summary>
        /// Параметры реакции обновляемые устройством
        /// </summary>
        public Param[] Output { get; set; }
    }
		
		/// <summary>
    /// Параметр
    /// </summary>
    public class Param
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Имя параметра
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Тип параметра
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Значение параметра
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Является ли параметр внутренним
        /// </summary>
        public bool Internal { get; set; }

        /// <summary>
        /// Только для чтения
        /// </summary>
        public bool Readonly { get; set; }

        /// <summary>
        /// Группы параметров
        /// </summary>
        public Param[] ValuePropertiesGroup { get; set; }

        /// <summary>
        /// Параметр может принимать значения из определенного диапазона
        /// </summary>
        public RangeConstraint RangeConstraint { get; set; }

        /// <summary>
        /// Параметр может принимать значения из определенного перечня
        /// </summary>
        public EnumerationConstraint EnumConstraint { get; set; }
    }

    /// <summary>
    /// Allowed values for a parameter; Items supply display names and Default is the value
    /// preselected.
    /// </summary>
    public class EnumerationConstraint
    {
        public EnumerationItem[] Items { get; set; }
        public object Default { get; set; }
    }
    /// <summary>
    /// ToString returns Name so list controls bound to items show the readable name rather than the
    /// value.
    /// </summary>
    public class EnumerationItem
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public override string ToString() => Name;
    }
    /// <summary>
    /// Integer bounds for a parameter; the shown code does not check that Min is at most Max or
    /// that Default lies between them.
    /// </summary>
    public class RangeConstraint
    {
        public int Min { get; set; }
        public int Max { get; set; }
        public int Default { get; set; }
    }
}
