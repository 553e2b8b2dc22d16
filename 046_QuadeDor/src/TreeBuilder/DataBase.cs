namespace QuadeDor.TreeBuilder
{
    using System.Collections.Generic;

    /// <summary>
    /// Запись в конфигурации панели Galaxy
    /// </summary>
    class Record
    {
        /// <summary>
        /// Адрес записи
        /// </summary>
        internal int Address { get; private set; }
        
        /// <summary>
        /// Описание записи
        /// </summary>
        internal string Name { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="address"> Адрес записи </param>
        /// <param name="name"> Описание записи </param>
        internal Record(int address, string name)
        {
            // Records are fixed once built; the lists of them hold the panel configuration.
            Address = address;
            Name = name;
        }
    }

    /// <summary>
    /// База данных конфигурации шлейфа Galaxy для проверки корректности ChangeConfig от Core
    /// </summary>
    class DataBase
    {
        /// <summary>
        /// Группы
        /// </summary>
        internal List<Record> Groups { get; private set; }
        
        /// <summary>
        /// RIO модули
        /// </summary>
        internal List<Record> RIOs { get; private set; }

        /// <summary>
        /// Зоны нагрузки RIO модулей
        /// </summary>
        internal List<ZoneRecord> RIOZones { get; private set; }

        /// <summary>
        /// Выходы RIO модулей
        /// </summary>
        internal List<Record> RIOOutputs { get; private set; }

        /// <summary>
        /// DCM модули
        /// </summary>
        internal List<Record> DCMs { get; private set; }

        /// <summary>
        /// Считыватели DCM
        /// </summary>
        internal List<Record> DCMReaders { get; private set; }

        /// <summary>
        /// Клавиатуры
        /// </summary>
        internal List<Record> Keypads { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public DataBase()
        {
            // Every list starts empty, never null, so checks against an unfilled base find
            // nothing.
            Groups = new List<Record>();
            RIOs = new List<Record>();
            // Zones use ZoneRecord, unlike the other lists of plain Record.
            RIOZones = new List<ZoneRecord>();
            RIOOutputs = new List<Record>();
            DCMs = new List<Record>();
            DCMReaders = new List<Record>();
            Keypads = new List<Record>();
        }
    }
}
