/*
 * Mirrors one SDK controller as a node in the object tree. It loads fields from SDK controller
 * data, SDK status or an init message, and reports them to Intellect as an update message. During
 * a refresh the root first calls SearchExistingObjects, which matches child sensors by Id against
 * _sensors, refreshes them and removes each matched entry. Then UpdateEmptyExistingObjects reuses
 * EMPTY sensors for this controller's leftover entries, deletes the sensors it cannot fill and
 * creates nodes for the rest. Events are recorded once in EventList and passed to each direct
 * sensor child.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JaldeRen;
using DRAREREX.Misc;
using rennovio.run.Properties;
using Rennovio.Cams.Sdk;

namespace rennovio.run
{
    internal class RENNOVIOController : RENNOVIOTreeBase
    {
        private Boolean _connected;
        private String _description;
        private String _hostName;
        private String _ipAddress;
        private Boolean _locator;
        private Int32 _port;

        /// <summary>
        /// When the connection closes, the root sets this to false on every controller below it,
        /// without sending an update message.
        /// </summary>
        internal Boolean Connected { get { return _connected; } set { _connected = value; } }

        internal RENNOVIOController(Msg prms) : base(prms) { }

        /// <summary>
        /// sendToIntellect is false here, so loading the stored parameters does not send an update
        /// back to Intellect.
        /// </summary>
        protected override void onInit(Msg message)
        {
            // Инициализация объекта
            // RENNOVIOController имеет пустое значение если не содержит параметра rennovio_id
            UpdateField(message, false);
            // A missing rennovio_id marks the controller EMPTY, overriding the COMPLETE state set by
            // UpdateField.
            if (message.GetParam("rennovio_id") == "")
                State = DeviceState.EMPTY;
        }

        // Обновление состояния
        internal override void UpdateField(Object obj, Boolean sendToIntellect = true)
        {
            // Stays false only when obj is none of the three handled types; State is still set and
            // zones still reset, but no message is sent.
            bool noEmpty = false;
            if (obj is SdkCtrlData)
            {
                SdkCtrlData data = obj as SdkCtrlData;
                _connected = data.Connected;
                _description = data.Description;
                _hostName = data.HostName;
                Id = data.Id;
                _ipAddress = data.IpAddress;
                _locator = data.Locator;
                Name = data.Name;
                _port = data.Port;
                noEmpty = true;
            }
            else if (obj is SdkCtrlStatus)
            {
                SdkCtrlStatus data = obj as SdkCtrlStatus;
                _connected = data.Connected;
                _description = data.Description;
                Id = data.Id;
                Name = data.Name;
                noEmpty = true;
            }
            else if (obj is Msg)
            {
                Msg param = obj as Msg;
                // Only an exact match with Resources.FieldConnected counts as connected; any other
                // text, including an empty one, reads as disconnected.
                _connected = (param.GetParam("rennovio_connected") == Resources.FieldConnected) ? true : false;
                _description = param.GetParam("rennovio_description");
                _hostName = param.GetParam("rennovio_hostname");
                Id = param.GetParamAsInt32("rennovio_id");
                _ipAddress = param.GetParam("rennovio_ip_address");
                _locator = (param.GetParam("rennovio_locator") == Resources.FieldOn) ? true : false;
                Name = param.GetParam("rennovio_name");
                _port = param.GetParamAsInt32("rennovio_port");
                noEmpty = true;
            }
            // Set for any input, even an unrecognised one, which is why onInit overrides it
            // afterwards when rennovio_id is empty.
            State = DeviceState.COMPLETE;



            // The search is recursive, so every zone at any depth below is reset on each call,
            // whether or not a field changed.
            FindAllChildren<RENNOVIOZone>(z => true, true).ForEach(z =>
            {
                z.UpdateState("RESET");
            });

            // Если получены значения полей отправляю в Intellect сообщение с обновлениями
            if (noEmpty && sendToIntellect)
                TreeBase.SendMessage(CreateMsgUpdateObject());
        }

        // Создание сообщения Msg для передачи в Intellect из объекта с заполненными полями
        internal override Msg CreateMsgUpdateObject()
        {
            Dictionary<String, object> fields =
                new Dictionary<string, object>();

            fields.Add("rennovio_id", Id);
            fields.Add("rennovio_port", _port);
            fields.Add("rennovio_name", Name);
            fields.Add("rennovio_ip_address", _ipAddress);
            fields.Add("rennovio_hostname", _hostName);
            fields.Add("rennovio_description", _description);
            fields.Add("rennovio_connected", _connected ? Resources.FieldConnected : Resources.FieldDisconnected);
            fields.Add("rennovio_locator", _locator ? Resources.FieldOn : Resources.FieldOff);

            // With Name "Gate" and CoreId "5.2", the display name becomes "Gate [5.2]".
            fields.Add("name", String.Format("{0} [{1}]", Name, CoreId));

            return CoreMessageHelper.GetUpdateObjectMessage(CoreType, CoreId, fields);
        }
        internal override void SearchExistingObjects()
        {
            // Поиск и пометка сенсоров (RENNOVIOSensor), которые находятся в списке (_sensors)
            foreach (RENNOVIOSensor sensor in FindAllChildren<RENNOVIOSensor>(r => true, false))
            {
                // Entries matched here are removed below, so whatever remains in _sensors is
                // unbound and is handled later by UpdateEmptyExistingObjects.
                SdkSensorData data = _sensors.Find(x => x.Id == sensor.Id);
                if (data != null)
                {
                    // Equals compares against the SDK data field by field, so UpdateField, and its
                    // update message, runs only when something differs.
                    if (!sensor.Equals(data))
                        sensor.UpdateField(data);

                    // Переход на уровень ниже для дочерних объектов сенсора
                    sensor.SearchExistingObjects();

                    // Изменение состояния для данного объекта
                    sensor.State = DeviceState.COMPLETE;

                    // Удаление сенсора из списка
                    _sensors.Remove(data);
                }
                else
                {
                    // Если не нашли объект в списке, указываю, что он пуст
                    sensor.ThisIsEmpty();
                }
            }
        }

        internal override void UpdateEmptyExistingObjects()
        {
            // Перебираем дочерние объекты
            List<RENNOVIOSensor> sensors = FindAllChildren<RENNOVIOSensor>(
                z => true, false);

            // Only entries for this controller are taken; since SearchExistingObjects has already
            // removed the matched ones, each entry left here still needs a node.
            List<SdkSensorData> data = _sensors.FindAll(
                s => s.ControllerId == Id);

            foreach (RENNOVIOSensor sensor in sensors)
            {
                if (sensor.State == DeviceState.EMPTY)
                {
                    if (data.Count > 0)
                    {
                        SdkSensorData sd = data.First();
                        sensor.UpdateField(sd);

                        // The entry is removed from both lists, so neither a sibling controller
                        // nor the creation loop below binds it again.
                        _sensors.Remove(sd);
                        data.Remove(sd);
                        sensor.State = DeviceState.COMPLETE;
                    }
                    else sensor.DeleteObject();
                }

                // Only COMPLETE sensors go on to bind their own zones.
                if (sensor.State == DeviceState.COMPLETE)
                    sensor.UpdateEmptyExistingObjects();
            }

            // Проверка на создание оставшихся объектов
            int count = 0;
            // count is not reset between entries, so the search for a free CoreId resumes after
            // the last one taken. For example, with children "5.1" and "5.3" under CoreId "5", two
            // leftover entries get "5.2" and "5.4". Once count reaches 100, the remaining entries
            // get no node.
            String strFreeCoreId = string.Empty;
            foreach (SdkSensorData sensorData in data)
            {
                while (count < 100)
                {
                    count++;
                    strFreeCoreId = String.Format("{0}.{1}", CoreId, count);
                    //  Проверяю идентификатор в списке сенсоров
                    if (!sensors.Exists(s => s.CoreId == strFreeCoreId))
                    {
                        CreateNewObjects(sensorData, CoreId, strFreeCoreId);
                        break;
                    }
                }
            }
        }

        // Устанавливает для объекта и дочерних объектов значение "empty"
        internal override void ThisIsEmpty()
        {
            // Устанавливаю всем дочерним объетам состояние "EMPTY"
            FindAllChildren<RENNOVIOSensor>(r => true, false).ForEach(sensor =>
                sensor.ThisIsEmpty());

            State = DeviceState.EMPTY;
        }

        internal override void EventHandler(RENNOVIOEvent rennovioEvent)
        {
            // Duplicates are detected with the event's own equality, so an event already present
            // is not added again.
            if (!EventList.Contains(rennovioEvent)) EventList.Add(rennovioEvent);

            // The search covers direct sensor children only; each sensor then passes the event on
            // to its zones.
            foreach (RENNOVIOSensor sensor in FindAllChildren<RENNOVIOSensor>(s => true, false))
            {
                sensor.EventHandler(rennovioEvent);
            }
        }

        /// <summary>
        /// Returns true against an SdkCtrlData only when all eight mirrored fields are equal;
        /// anything else falls through to base.Equals.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj != null)
            {
                SdkCtrlData data = obj as SdkCtrlData;
                if (data != null &&
                    Id == data.Id &&
                    Name == data.Name &&
                    _description == data.Description &&
                    _hostName == data.HostName &&
                    _ipAddress == data.IpAddress &&
                    _port == data.Port &&
                    _connected == data.Connected &&
                    _locator == data.Locator)
                {
                    return true;
                }
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Combines the same eight fields that Equals compares, starting from 17 and
            // multiplying by 23 before each field is added.
            return (((((((17 * 23 + Id.GetHashCode()) * 23
                + Name.GetHashCode()) * 23 + _description.GetHashCode()) * 23
                + _hostName.GetHashCode()) * 23 + _ipAddress.GetHashCode()) * 23
                + _port.GetHashCode()) * 23 + _connected.GetHashCode()) * 23
                + _locator.GetHashCode();
        }
    }
}
