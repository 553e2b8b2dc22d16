using System.Collections.Generic;
using System.Drawing;

namespace AM.Extension.Infrastructure
{
    /// <summary>
    /// Card-management add-on chosen by reader type through SuitableReaders.
    /// </summary>
    public interface ICardManagerExtension
    {
        string VisibleName { get; }                         // Имя, отображаемое на кнопке подменю положения дополнительных окон выгрузки карт
        Image ExtensionImage { get; }                       // 16x16 картинка, отображаемая рядом с именем на кнопке подменю
        HashSet<string> SuitableReaders { get; }            // Перечень типов считывателей, для которых выполняется расширение
        bool RestrictNativeCardManagement { get; }          // Запрещает возможность редактирования карт из ядра для пользователей с картами, привязанными через расширение
        /// <summary>
        /// The manager passed here belongs to the person described by extensionData.
        /// </summary>
        bool ProcessCardsManagementExtension(IExtensionData extensionData,      // Способ получения информации об устройстве, пользователе, ядре к которому подключен клиент
            ICardManager manager);                          // Управление картами пользователя
    }
}
