

namespace QuadeDor.GUI
    {
    /// <summary>
    /// Класс элемента списка дескрипторов полей.
    /// </summary>
    internal class DescriptorListItem
        {
        /// <summary>
        /// <b>true</b>, если поле является специальным (нестандартным для шаблонов, но 
        /// присутствующим в БД).
        /// </summary>
        internal bool IsExtraField { get; private set; }

        /// <summary>
        /// Параметры поля в виде дескриптора.
        /// </summary>
        internal CustomFieldDescriptor Descriptor { get; private set; }

        /// <summary>
        /// Конструктор с параметрами.
        /// </summary>
        /// <param name="descriptor">дескриптор</param>
        /// <param name="isExtraFiled"><b>true</b>, если из списка нестандартных полей.</param>
        internal DescriptorListItem (CustomFieldDescriptor descriptor, bool isExtraFiled)
            {
            // This flag decides which source list the item returns to when it is removed from the
            // results.
            IsExtraField = isExtraFiled;
            Descriptor = descriptor;
            } // constructor

        /// <summary>
        /// Возвращает строковое представление объекта.
        /// </summary>
        /// <returns>строковое представление поля.</returns>
        public override string ToString()
            {
            // The ListBox shows this text and sorts its Sorted lists by it. Descriptor must not be
            // null here.
            return Descriptor.Title;
            } // ToString
        } // class DescriptorListItem
    } // namespace QuadeDor.GUI
