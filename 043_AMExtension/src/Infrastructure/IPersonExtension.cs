using System.Collections.Generic;
using System.Drawing;

namespace AM.Extension.Infrastructure
{
    /// <summary>
    /// Расширение для функций, вызываемых на форме подробной информации о пользователе
    /// </summary>
    public interface IPersonExtension
    {
        /// <summary>
        /// Только для пользователей из уже заполненной базы
        /// </summary>
        bool OnlyForExistedUsers { get; }

        /// <summary>
        /// Имя, отображаемое на кнопке подменю положения дополнительных окон выгрузки карт
        /// </summary>
        string VisibleName { get; }

        /// <summary>
        /// 16x16 картинка, отображаемая рядом с именем на кнопке подменю
        /// </summary>
        Image ExtensionImage { get; }

        /// <summary>
        /// Перечень типов считывателей, для которых выполняется расширение
        /// </summary>
        HashSet<string> SuitableReaders { get; }

        /// <summary>
        /// Отправлять ли сообщение ядру об открытии сессии?
        /// </summary>
        /// <param name="readerType"></param>
        /// <returns></returns>
        bool IsNotifySessionStatus(string readerType);


        /// <summary>
        /// Параметры, которые можно обновить в ядре
        /// </summary>
        bool ProcessExtension(IExtensionData extensionData,
            // Способ получения информации об устройстве, пользователе, ядре к которому подключен клиент
                              ref Dictionary<string, object> updatedParams);
    }
}
