using AM.Extension.Event;
using DRAREREX.Misc;
using System;
using System.Collections.Generic;

namespace AM.Extension.Infrastructure
{
    /// <summary>
    /// Link from an add-on to the core; results of tree requests arrive later through
    /// OnObjectsTree, not as return values.
    /// </summary>
    public interface ICoreConnector
    {
        string ReaderCoreType { get; }
        string ReaderCoreId { get; }
        #region connection

        /// <summary>
        /// NotifyEvent and DoReact each take a full Msg, an action alone, one parameter, or a
        /// parameter dictionary.
        /// </summary>
        void NotifyEvent(Msg coreEvent);

        void NotifyEvent(string action);

        void NotifyEvent(string action, string paramName, object paramValue);

        void NotifyEvent(string action, Dictionary<string, object> parameters);

        #endregion

        #region reaction

        void DoReact(Msg coreEvent);

        void DoReact(string action);

        void DoReact(string action, string paramName, object paramValue);

        void DoReact(string action, Dictionary<string, object> parameters);

        #endregion

        #region ObjectsTree

        /// <summary>
        /// Получение списка объектов в виде Xml-дерева
        /// В качестве параметра указывается требуемый тип объектов
        /// </summary>
        bool TryMakeTreeRequestAsync(string objType);

        /// <summary>
        /// Дополнительный список параметров можно указать при вызове метода
        /// Параметр объявляется как кортеж:
        /// Item1 - название параметра (можно выбрать следующие (которые используются ядром):
        ///         FacilityCode - выборли карты с указанным кодом facility
        ///         status - выборка пользователей с указанным кодом статуса (1-действует, 0 - не действует)
        ///         ignoreCheckTenant - отключает проверку наличия прав у пользователя ядра на добавляемые<удаляемые карты (requestType = Permission)
        ///         PermissionTarget - требуемый тип права указывается для выборки прав для указанного типа (requestType = Permission)
        ///         DebugMode - тестовый режим (requestType = CardObject)
        /// Item2 - Список значений параметра
        /// </summary>
        /// <param name="parameters"></param>
        bool TryMakeTreeRequestWithParamsAsync(string objType,
            params Tuple<string, List<string>>[] parameters);

        /// <summary>
        /// Handlers should subscribe before sending requests, or early replies can be missed.
        /// </summary>
        event EventHandler<CoreMessageArgs> OnCoreMessage;      // Сообщения от ядра - основной источник для событий, ассоциированных с extcmd -> xm.event -> em.event -> PsmrResult

        /// <summary>
        /// Raised once per reply to TryMakeTreeRequestAsync or TryMakeTreeRequestWithParamsAsync; a
        /// false return from those means no reply will come.
        /// </summary>
        event EventHandler<ObjectsTreeArgs> OnObjectsTree;      // Ответ на запрос дерева объектов. Обзор правил работы с запросом дерева, заказываемого по extwsa

        #endregion

    }
}
