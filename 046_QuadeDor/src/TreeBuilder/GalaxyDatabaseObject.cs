namespace QuadeDor.TreeBuilder
{
    /// <summary>
    /// Данные объекта Galaxy интерфейса Gal
    /// </summary>
    class GalaxyDatabaseObject
    {
        /// <summary>
        /// Тип записи
        /// </summary>
        internal string Type { get; private set; }

        /// <summary>
        /// ID записи
        /// </summary>
        internal string Id { get; private set; }

        /// <summary>
        /// Название записи
        /// </summary>
        internal string Name { get; private set; }
        
        /// <summary>
        /// Адрес записи
        /// </summary>
        internal int Address { get; private set; }

        /// <summary>
        /// Параметр записи
        /// </summary>
        internal int? Option { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="type"> Тип </param>
        /// <param name="id"> ID </param>
        /// <param name="name"> Название </param>
        /// <param name="address"> Адрес </param>
        /// <param name="option"> Параметр </param>
        public GalaxyDatabaseObject(string type, string id, string name, int address, int? option = null) 
        {
            // Values are set once here; the private setters keep the record fixed afterwards.
            Type = type;
            Id = id;
            Name = name;
            Address = address;
            // Option is null when the object type has no parameter.
            Option = option;
        }
    }
}
