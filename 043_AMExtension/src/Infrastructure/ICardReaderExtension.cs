using System.Collections.Generic;
using AM.Extension.Model;

namespace AM.Extension.Infrastructure
{
    /// <summary>
    /// Reader add-on; returns the read card data for the matched reader type.
    /// </summary>
    public interface ICardReaderExtension
    {
        HashSet<string> SuitableReaders { get; }                // Перечень типов считывателей, для которых выполняется расширение. Название расширения указывается в ini-файле считывателя
        bool IsCardWriter { get; }                              // Возможно запись данных
        /// <summary>
        /// The result's facility and code are strings; TabNum may be null.
        /// </summary>
        ReadCardData ProcessExtension(IExtensionData extensionData);    // Способ получения информации об устройстве, ядре к которому подключен клиент
    }
}
