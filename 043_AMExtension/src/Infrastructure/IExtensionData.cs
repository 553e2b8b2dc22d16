using AM.Extension.Model;
using System;
using System.Collections.Generic;

namespace AM.Extension.Infrastructure
{
    /// <summary>
    /// Методы, выполняемые в расширении (реализованы в am.client)
    /// </summary>
    public interface IExtensionData
    {
        /// <summary>
        /// коннектор к ядру
        /// </summary>
        ICoreConnector CoreConnector { get; }

        /// <summary>
        /// Уникальынй идентификатор персоны
        /// </summary>
        string PersonId { get; }
        /// <summary>
        /// Same person as PersonId, in Guid form.
        /// </summary>
        Guid PersonGuid { get; }

        /// <summary>
        /// Запрос значения параметра. Выполнится только, если значение параметра получено из ядра
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        object GetPersonParam(string paramName);

        /// <summary>
        /// Запрос данных о считывателе EM таблиц
        /// </summary>
        /// <returns></returns>
        IEnumerable<IStorageObject> GetStorageObjects(string coreType);

        /// <summary>
        /// Передает данные о последней считанной карте (за 30 секунд)
        /// </summary>
        /// <returns></returns>
        /// <remarks>Компоненты расширений для считывателей вызывает этот метод, когда необходимо считать карту.</remarks>
        ReadCardData ReadCard();
    }
}
