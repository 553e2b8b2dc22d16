using System;

namespace QuadeDor
{
    /// <summary>
    /// Поддерживаемые панелями параметры пользователя карты и её опции
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal class XmlPanelInfoAttribute : Attribute
    {
        /// <summary>
        /// Marker attribute with no data, allowed once per class.
        /// </summary>
        internal XmlPanelInfoAttribute() {}
    }
}
