using System.Xml.Serialization;

namespace JaldeRen.DDIUtility {
	/// <summary>
	/// Перечисление типов элементов управления, с которым может быть вызван редактор параметров события из графа событий
	/// </summary>
	public enum EventParamType {
		/// <summary>
        /// Стандартный текстовый редактор
        /// </summary>
		[XmlEnum("EDIT")]
		Edit,

        /// <summary>
        /// Совпадает с содержимым комбобокса
        /// </summary>
        [XmlEnum("COMBOBOX")]
        ComboBox,
	}

    /// <summary>
    /// Тип события
    /// </summary>
    public enum EventType {
        /// <summary>
        /// Not set: left out of the XML (Event.EventTypeSpecified)
        /// </summary>
        _auto__,

        /// <summary>
        /// Обычное событие
        /// </summary>
        [XmlEnum("")]  // в этом случае атрибут почему-то не сериализуется
        General,

        /// <summary>
        /// Информационное событие
        /// </summary>
        [XmlEnum("INFORMATION")]
        Information,
        
        /// <summary>
        /// Аварийное событие
        /// </summary>
        [XmlEnum("ALARM")]
        Alarm
    }

    /// <summary>
    /// Тип реакции
    /// </summary>
    public enum ReactParamType {
        /// <summary>
        /// Редактор поля ввода
        /// </summary>
        [XmlEnum("EDIT")]
        Edit,

        /// <summary>
        /// Редактор на основе выпадающего списка
        /// </summary>
        [XmlEnum("COMBOBOX")]
        ComboBox
    }
}
