using System.Drawing;
using AM.Extension.GUI;

namespace AM.Extension.Infrastructure
{
    /// <summary>
    /// ICustomIdentifierExtension - Расширение для отображения кастомных кредов пользователя в дереве объектов.
    /// </summary>
    /// <remarks>Добавление/удаление кастомных кред возможно в дереве объектов. Работает по аналогии с иерархическим списком ключей (кнопка на кнопке), но нельзя открепить. Кастомные креды передаются напрямую в ядро, перед выполнением расширения.</remarks>
    public interface ICustomIdentifierExtension
    {
        /// <summary>
        /// Credential type shown in the object tree; CreateControl builds the editor for one
        /// identifier.
        /// </summary>
        string VisibleName { get; }                     // Имя, отображаемое на кнопке подменю положения дополнительной кары
        Image ExtensionImageSmall { get; }              // ("backCard display") Картинка 16x16, отображаемая в плитке каретки 
        Image ExtensionImageLarge { get; }              // ("front Card display") Картинка 84х73, отображаемая на экранной форме создания и редактирования кары
        Icon ExtensionIcon { get; }                     // ("back card"&"front card") Картинка между ExtensionName и SecondName (в центре), как ресурс - смотрите пример ICustomCard
        string IdentifierType { get; }                  // ("backCard type (display and logical cards)") Тип дополнительной кары (существующий, будет заменен)
        /// <summary>
        /// The returned control reports commit or cancel through its OnCommitChanges and
        /// OnDeclineChanges events.
        /// </summary>
        IdentifierControl CreateControl(IExtensionData extensionData, string typeName, IStorageObject identifier);
    }
}
