using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using QuadeDor;
using QuadeDor.StorageObjects;
using Newtonsoft.Json.Linq;

namespace PersonExtentions
{
    //Перечень классов и интерфейсов для реализации пользовательских расширений

    /// <summary>
    /// Интерфейс класса, реализующего создание расширений личности
    /// </summary>
    public interface IExtentionFabric
    {
        /// <summary>
        /// Фабричный метод. Метод должен сгенерировать множество объектов, реализующих IParamExtention
        /// </summary>
        /// <returns></returns>
        IEnumerable<IParamExtention> CreateParamExtentions();

        /// <summary>
        /// Фабричный метод. Метод должен сгенерировать множество объектов, реализующих IPersonExtention
        /// </summary>
        /// <returns></returns>
        IEnumerable<IPersonExtention> CreatePersonExtentions();
    }

    /// <summary>
    /// Ошибки операций с картами идентификации
    /// </summary>
    public enum CardOperationErrors
    {
        Success = 0,
        Rights = 1,
        LimitMin = 2,
        LimitMax = 3,
        DataEmpty = 4,
        Duplication = 5,
        Format = 6,
        AlreadyExists = 7,
        SystemError = 8
    }

    /// <summary>
    /// Состояние карты идентификации
    /// </summary>
    public enum CardState
    {
        Initial = 0,
        BadFormat = 1,
        Added = 2,
        Updated = 3,
        Removed = 4
    }

    /// <summary>
    /// Карта идентификации
    /// </summary>
    public interface ICard
    {
        string Faclility { get; }

        string CardCode { get; }

        CardState State { get; }
    }

    /// <summary>
    /// Управление картами идентификации личности
    /// </summary>
    public interface ICardManager
    {
        /// <summary>
        /// While locked, a manager is expected to refuse changes; the Rights error covers such
        /// refusals.
        /// </summary>
        bool IsLocked { get; set; }

        IEnumerable<ICard> Cards { get; }

        int LimitMin { get; }

        int LimitMax { get; }

        /// <summary>
        /// Every card operation returns a result object instead of throwing, so callers must check
        /// IsSuccess and Error before using Result.
        /// </summary>
        CardOperationResult AddCard(string facility, string cardCode);

        CardOperationResult RemoveCard(ICard card);

        CardOperationResult ChangeCard(ICard existedCard, string updatedFacility, string updatedCardCode);

        CardOperationResult CreateCard();
    }

    /// <summary>
    /// Объект для работы с Core Server
    /// </summary>
    public interface ICoreConnector
    {
        string ReaderCoreType { get; }

        string ReaderCoreId { get; }

        void NotifyEvent(DRAREREX.Misc.Msg coreEvent);

        void NotifyEvent(string action);

        void NotifyEvent(string action, string paramName, object paramValue);

        void NotifyEvent(string action, Dictionary<string, object> parameters);

        void DoReact(DRAREREX.Misc.Msg coreEvent);

        void DoReact(string action);

        void DoReact(string action, string paramName, object paramValue);

        void DoReact(string action, Dictionary<string, object> parameters);

        /// <summary>
        /// Tree requests only report whether the request could be sent; the objects arrive later
        /// through OnObjectsTree.
        /// </summary>
        bool TryMakeTreeRequestAsync(string objType);

        /// <summary>
        /// Each tuple pairs a parameter name with the list of values sent for it.
        /// </summary>
        bool TryMakeTreeRequestWithParamsAsync(string objType, params Tuple<string, List<string>>[] parameters);

        /// <summary>
        /// These events may fire for any request, so a handler should check RequestedType on the
        /// tree before using it.
        /// </summary>
        event EventHandler<CoreMessageArgs> OnCoreMessage;

        event EventHandler<ObjectsTreeArgs> OnObjectsTree;
    }

    /// <summary>
    /// Интерфейс класса, реализующего расширение карт идентификации (с возможностью определить считыватели, к которым будет доступно расширение, управление определнным способом, возможность считывания)
    /// </summary>
    public interface ICardReaderExtention
    {
        /// <summary>
        /// Свойство возвращает типы устройств, к которым подключается расширение
        /// </summary>
        HashSet<string> SuiatableReaders { get; }

        /// <summary>
        /// Свойство возвращает, является ли расширение записывающим устройством карт
        /// </summary>
        bool IsCardWriter { get; }

        /// <summary>
        /// Для считывателей карт - чтение карты
        /// </summary>
        ReadCardData ProcessExtention(ExtentionData extentionData);
    }

    /// <summary>
    /// Интерфейс класса, реализующего расширение карт идентификации (с возможностью определить считыватели, к которым будет доступно расширение, управление определнным способом, возможность считывания)
    /// </summary>
    public interface ICardManagerExtension
    {
        /// <summary>
        /// Свойство возвращает видимое имя разработаннного расширения
        /// </summary>
        string VisibleName { get; }

        /// <summary>
        /// Свойство возвращает картинку расширения
        /// </summary>
        System.Drawing.Image ExtentionImage { get; }

        /// <summary>
        /// Свойство возвращает типы устройств, к которым подключается расширение
        /// </summary>
        HashSet<string> SuiatableReaders { get; }

        /// <summary>
        /// Свойство возвращает, будут ли карты таких устройств управляться только с помощью расширений
        /// </summary>
        bool RestrictNativeCardManagement { get; }

        /// <summary>
        /// Управление картами личности
        /// </summary>
        bool ProcessCardsManagementExtension(ExtentionData extensionData, ICardManager manager);
    }

    /// <summary>
    /// Интерфейс класса, реализующего расширение идентификаторов (без расширения возможно создание типовых идентификаторов: уровней, пользовательских идентификаторов)
    /// </summary>
    public interface ICustomIdentifierExtention
    {
        /// <summary>
        /// Свойство возвращает видимое имя разработаннного расширения
        /// </summary>
        string VisibleName { get; }

        /// <summary>
        /// Свойство возвращает маленькую картинку расширения хранения
        /// </summary>
        System.Drawing.Image ExtentionImageSmall { get; }

        /// <summary>
        /// Свойство возвращает большую картинку расширения хранения
        /// </summary>
        System.Drawing.Image ExtentionImageLarge { get; }

        /// <summary>
        /// Свойство возвращает иконку расширения хранения
        /// </summary>
        System.Drawing.Icon ExtentionIcon { get; }

        /// <summary>
        /// Свойство возвращает тип идентификатора в Core, даже если он ничем не отличается от типового (NoticeEvent, AccessGroup и т.д.)
        /// </summary>
        string IdentifierType { get; }

        /// <summary>
        /// Создание контрола идентификатора
        /// </summary>
        IdentifierControl CreateControl(ExtentionData extentionData, string typeName, IStorageObject identifier);
    }

    /// <summary>
    /// Интерфейс класса, реализующего расширение параметра личности
    /// </summary>
    public interface IParamExtention
    {
        /// <summary>
        /// Свойство возвращает имя расширения параметра
        /// </summary>
        string ExtentionName { get; }

        /// <summary>
        /// Поддерживаемые параметры коллбэка - имена параметров личностей Core
        /// </summary>
        HashSet<string> SuiatableParamNames { get; }

        /// <summary>
        /// Создание краткого строкового представления значения параметра
        /// </summary>
        string CreateShortStringValue(string paramName, object paramCurrentValue);
    }

    /// <summary>
    /// Интерфейс класса, реализующего параметр личности, для которого выводится форма ввода в виде модального диалога
    /// </summary>
    public interface IDialogParamExtention : IParamExtention
    {
        /// <summary>
        /// Создание формы реализации расширения
        /// </summary>
        /// <param name="paramName">Имя параметра, поле ввода которого был дополнено расширением</param>
        /// <param name="paramCurrentValue">Текущее значение параметра</param>
        /// <param name="coreConnector">Объект для работы с Core Server</param>
        CustomExtDialogForm GetExtentionDialogForm(string paramName, object paramCurrentValue, ICoreConnector coreConnector);
    }

    /// <summary>
    /// Интерфейс класса, реализующего параметр личности, для которого выводится форма ввода в виде выпадающей формы
    /// </summary>
    public interface IDroppedParamExtention : IParamExtention
    {
        /// <summary>
        /// Создание формы реализации расширения
        /// </summary>
        /// <param name="paramName">Имя параметра, поле ввода которого был дополнено расширением</param>
        /// <param name="paramCurrentValue">Текущее значение параметра</param>
        /// <param name="closeDelegate">Делегат, возникающий при закрытии выпадающего окна</param>
        /// <param name="coreConnector">Объект для работы с Core Server</param>
        DroppedCustomExtControl GetExtentionDropDownControl(string paramName, object paramCurrentValue, OnDropDownActionCompleted closeDelegate, ICoreConnector coreConnector);
    }

    /// <summary>
    /// Интерфейс класса, реализующего выполения действий с личностью, нажавшей кнопку считывания
    /// </summary>
    public interface IPersonExtention
    {
        /// <summary>
        /// Расширение должно выполняться только для существующего пользователя?
        /// </summary>
        bool OnlyForExistedUsers { get; }

        /// <summary>
        /// Свойство возвращает видимое имя разработаннного расширения
        /// </summary>
        string VisibleName { get; }

        /// <summary>
        /// Свойство возвращает картинку расширения
        /// </summary>
        System.Drawing.Image ExtentionImage { get; }

        /// <summary>
        /// Свойство возвращает типы устройств, к которым подключается расширение
        /// </summary>
        HashSet<string> SuiatableReaders { get; }

        /// <summary>
        /// Определяет, будет ли оповещен Core о запуске расширения сессии данной личности или он сделает это самостоятельно
        /// </summary>
        bool IsNotifySessionStatus(string readerType);

        /// <summary>
        /// Инициализация (самостоятельная) заявки
        /// </summary>
        bool ProcessExtention(ExtentionData extentionData, ref Dictionary<string, object> updatedParams);
    }

    /// <summary>
    /// Делегат, указывающий на выполнение закрытия выпадающего окна расширения
    /// </summary>
    public delegate void OnDropDownActionCompleted();
}
