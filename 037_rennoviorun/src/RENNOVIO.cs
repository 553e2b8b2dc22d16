using System;
using System.Collections.Generic;
using System.Linq;

using JaldeRen;
using rennovio.run.Properties;
using Rennovio.Cams.Sdk;
using DRAREREX.Misc;

namespace rennovio.run
{
    /// <summary>
    /// Root of the device tree; holds the server fields and drives a refresh in two passes: match
    /// by SDK id, then fill, delete or create.
    /// </summary>
    internal class RENNOVIO : RENNOVIOTreeBase
    {
        private String _serverName;
        private String _serverLicence;

        internal Boolean InitCompleted { get; private set; }

        internal RENNOVIO(String id, CreateChildDelegate creator)
            : base(id, creator)
        {
            // Начальные установки

            InitCompleted = false;

            // A null SDK user makes RefreshTree a no-op until INITS_PASSED obtains one.
            _sdkUser = null;
        }

        protected override void onInit(Msg message)
        {
            // Запрос на инициализацию дочерних объектов
            SendMessage("CHECK_INITS", "");

            // Обновление обекта
            UpdateField(DrarerexParams, false);
        }

        // Обработка сообщений от интеллекта
        protected override void onMessage(Msg message)
        {
            // Обрабатываю первую команду и команду с целью осуществления тестов.
            switch (message.Action)
            {
                case "INITS_PASSED":
                    // The flag is set before the SDK user is requested and cleared again when that
                    // attempt throws, so a repeated INITS_PASSED retries the SDK.
                    if (!InitCompleted)
                    {
                        InitCompleted = true;
                        try
                        {
                            _sdkUser = RENNOVIOSdkUser.Instance(this);
                        }
                        catch (Exception e)
                        {
                            // On failure _sdkUser stays null, so RefreshTree below and every
                            // SYNC leave the tree untouched until an INITS_PASSED gets an SDK user.
                            InitCompleted = false;
                            SendMessage("SDK_ERROR", e.Message);
                        }

                        RefreshTree();
                    }
                    break;
                // A SYNC is handled the same way before and after initialization; it does nothing
                // until an SDK user exists.
                case "SYNC":
                    RefreshTree();
                    break;
            }
        }

        // Обновление состояния
        internal override void UpdateField(Object obj, Boolean sendInIntellect = true)
        {
            if (obj is Dictionary<String, object>)
            {
                Dictionary<String, object> fields = obj as Dictionary<string, object>;

                // Only a dictionary carrying at least one server field triggers an update message.
                bool noEmpty = false;

                object tmp;

                if (fields.TryGetValue("rennovio_server_name", out tmp))
                {
                    _serverName = tmp as String;
                    // Either server field alone marks the root COMPLETE.
                    State = DeviceState.COMPLETE;

                    noEmpty = true;
                }

                if (fields.TryGetValue("rennovio_server_licence", out tmp))
                {
                    _serverLicence = tmp as String;
                    State = DeviceState.COMPLETE;

                    noEmpty = true;
                }

                // Если получены значения полей отправляю в Intellect сообщение с обновлениями
                if (noEmpty && sendInIntellect)
                    TreeBase.SendMessage(CreateMsgUpdateObject());
            }
        }

        /// <summary>
        /// Connecting sends the current server name; disconnecting marks every controller below as
        /// disconnected. Zone alarm points are cleared in both cases.
        /// </summary>
        internal void SetConnectionState(bool connection)
        {
            if (connection)
            {
                SendMessage("MSG_CONNECTED", _serverName);

                // Очищаю список событий в случае открытия соединения
                EventList.RemoveAll(e => true);
            }
            else
            {
                SendMessage("MSG_DISCONNECTED", "");

                // При закрытии соединения изменяю свойства для дочерних объектов
                FindAllChildren<RENNOVIOController>(c => true, true).ForEach(
                    c => c.Connected = false);
            }

            // This runs on connect and on disconnect alike.
            FindAllChildren<RENNOVIOZone>(z => true, true).ForEach(
                z =>
                {
                    // Очищение всех зон
                    z.SendAlarmPointMessage(
                        "DEL_ALL_AP", "190:190:190", 0);
                });

        }

        // Создание сообщения Msg для передачи в Intellect из объекта с заполненными полями
        internal override Msg CreateMsgUpdateObject()
        {
            Dictionary<String, object> fields =
                new Dictionary<string, object>();

            // These are reference comparisons with the empty string, so null fields are still
            // added.
            if (_serverName != String.Empty) fields.Add("rennovio_server_name", _serverName);
            if (_serverLicence != String.Empty) fields.Add("rennovio_server_licence", _serverLicence);

            return CoreMessageHelper.GetUpdateObjectMessage(CoreType, CoreId, fields);
        }

        internal override void SearchExistingObjects()
        {
            // Поиск и пометка контроллеров (RENNOVIOController), которые находятся в списке (_controllers)
            foreach (RENNOVIOController controller in FindAllChildren<RENNOVIOController>(r => true, false))
            {
                // The match is by SDK id only; each matched entry is removed so that later passes
                // see only unmatched data.
                SdkCtrlData data = _controllers.Find(x => x.Id == controller.Id);
                if (data != null)
                {
                    if (!controller.Equals(data))
                        controller.UpdateField(data);
                    
                    // Переход на уровень ниже для дочерних объектов контроллера
                    controller.SearchExistingObjects();

                    // Изменение состояния для данного объекта
                    controller.State = DeviceState.COMPLETE;

                    // Удаление контроллера из списка
                    _controllers.Remove(data);
                }
                else
                {
                    // Если не нашли объект в списке, указываю, что он пуст
                    controller.ThisIsEmpty();
                }
            }
        }

        /// <summary>
        /// Empty controllers take leftover SDK entries in list order. When none remain they are
        /// deleted. The entries still left over become new children.
        /// </summary>
        internal override void UpdateEmptyExistingObjects()
        {
            // Перебираем все дочерние объекты с типом RENNOVIOController
            List<RENNOVIOController> controllers = FindAllChildren<RENNOVIOController>(r => true, false);
            foreach (RENNOVIOController controller in controllers)
            {
                if (controller.State == DeviceState.EMPTY)
                {
                    if (_controllers.Count > 0)
                    {
                        // First() is safe here because the Count check above guarantees an entry.
                        SdkCtrlData data = _controllers.First();
                        controller.UpdateField(data);
                        _controllers.Remove(data);

                        controller.State = DeviceState.COMPLETE;
                    }
                    else controller.DeleteObject();
                }

                // Судя по алгоритму, в случае вызова для объекта со статусом "EMPTY"
                //  перебор дочерних объектов не нужен, но для единабразия не вношу изменения
                if (controller.State == DeviceState.COMPLETE)
                    controller.UpdateEmptyExistingObjects();

            }

            // Проверка на создание оставшихся объектов
            int count = 0;
            String strFreeCoreId = string.Empty;
            // The list is reversed and then walked from the end, so creation follows the original
            // SDK order.
            _controllers.Reverse();
            for (int i = _controllers.Count - 1; i >= 0; --i)
            {
                // The suffix search continues from the last value tried. Suffixes above 100 are
                // never tried, so once 100 is reached, remaining controllers are not created. For
                // example, with children "X.1" and "X.3", the next two entries get "X.2" and
                // "X.4".
                while (count < 100)
                {
                    count++;
                    strFreeCoreId = String.Format("{0}.{1}", CoreId, count);
                    //  Проверяю идентификатор в списке контроллеров
                    if (!controllers.Exists(s => s.CoreId == strFreeCoreId))
                    {
                        CreateNewObjects(_controllers[i], CoreId, strFreeCoreId);
                        break;
                    }
                }
            }
        }

        // Устанавливает для объекта и всех дочерних объектов значение "empty"
        internal override void ThisIsEmpty()
        {
            FindAllChildren<RENNOVIOController>(r => true, false).ForEach(
                controller => controller.ThisIsEmpty());
            State = DeviceState.EMPTY;
        }

        internal override void EventHandler(RENNOVIOEvent rennovioEvent)
        {
            // An event is stored once per node, then passed to every direct controller.
            if (!EventList.Contains(rennovioEvent)) EventList.Add(rennovioEvent);

            foreach (RENNOVIOController controller in FindAllChildren<RENNOVIOController>(s => true, false))
            {
                controller.EventHandler(rennovioEvent);
            }
        }

        internal void RefreshTree()
        {
            lock(ThisLock)
            {
                // The lock serialises whole refreshes. The order matters: the search must run
                // before the update, because matching removes entries from the shared lists.
                if (_sdkUser != null && _sdkUser.Connected)
                {
                    _controllers = _sdkUser.GetControllers();
                    _sensors = _sdkUser.GetSensors();
                    _zones = _sdkUser.GetZones();

                    SearchExistingObjects();
                    UpdateEmptyExistingObjects();

                    SendEventMessage("MSG_TREE_REFRESHED");
                }
            }
        }

    }
}
