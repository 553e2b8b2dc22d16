using System.Collections.Generic;

namespace AM.Extension.Infrastructure
{
    /// <summary>
    /// Object read from the core; OwnerId links it to its parent object by CoreId.
    /// </summary>
    public interface IStorageObject
    {
        /// <summary>
        /// Имя объекта, задается в ядре
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Уникальный id объекта, задается в ядре
        /// </summary>
        string CoreId { get; }

        /// <summary>
        /// Улйиникальный ID родителя (ecl, facility)
        /// </summary>
        string OwnerId { get; }

        /// <summary>
        /// Дополнительные переопределяемые параметры
        /// </summary>
        IReadOnlyDictionary<string, string> ExtendedParams { get; }
    }
}
