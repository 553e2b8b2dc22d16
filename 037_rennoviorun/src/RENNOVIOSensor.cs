using System;
using System.Collections.Generic;
using System.Linq;

using JaldeRen;
using DRAREREX.Misc;
using rennovio.run.Properties;
using Rennovio.Cams.Sdk;
using Rennovio.Cams.Core;

namespace rennovio.run
{
    /// <summary>
    /// Mirrors one SDK sensor. Its children are zones.
    /// </summary>
    internal class RENNOVIOSensor : RENNOVIOTreeBase
    {
        private Int32 _controllerId;
        private Int32 _number;

        internal RENNOVIOSensor(Msg prms) : base(prms) { }


        protected override void onInit(Msg message)
        {
            // Инициализация объекта
            // RENNOVIOSensor имеет пустое значение если не содержит параметра rennovio_id
            UpdateField(message, false);
            if (message.GetParam("rennovio_id") == "")
                State = DeviceState.EMPTY;
        }

        // Обновление состояния
        internal override void UpdateField(Object obj, Boolean sendToIntellect = true)
        {
            bool noEmpty = false;
            // As in the controller, an unrecognised input still sets COMPLETE without sending an
            // update.
            if (obj is SdkSensorData)
            {
                SdkSensorData sensorData = obj as SdkSensorData;
                _controllerId = sensorData.ControllerId;
                Id = sensorData.Id;
                Name = sensorData.Name;
                _number = sensorData.Number;
                noEmpty = true;
            }
            else if (obj is Msg)
            {
                Msg param = obj as Msg;
                _controllerId = param.GetParamAsInt32("rennovio_controller_id");
                Id = param.GetParamAsInt32("rennovio_id");
                Name = param.GetParam("rennovio_name");
                _number = param.GetParamAsInt32("rennovio_number");
                noEmpty = true;
            }
            State = DeviceState.COMPLETE;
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
            fields.Add("rennovio_name", Name);
            fields.Add("rennovio_controller_id", _controllerId);
            fields.Add("rennovio_number", _number);

            fields.Add("name", String.Format("{0} [{1}]", Name, CoreId));

            return CoreMessageHelper.GetUpdateObjectMessage(CoreType, CoreId, fields);
        }



        /// <summary>
        /// SDK data compares on id, name, number and controller id. Anything else falls back to
        /// reference equality.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj != null)
            {
                SdkSensorData data = obj as SdkSensorData;
                if (data != null &&
                    Id == data.Id &&
                    Name == data.Name &&
                    _number == data.Number &&
                    _controllerId == data.ControllerId)
                {
                    return true;
                }
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // This throws when Name is null.
            return (((17 * 23 + Id.GetHashCode()) * 23
                + Name.GetHashCode()) * 23 + _number.GetHashCode()) * 23
                + _controllerId.GetHashCode();
        }

        internal override void SearchExistingObjects()
        {
            // Поиск и пометка зон (RENNOVIOZone), которые находятся в списке (_zones)
            foreach (RENNOVIOZone zone in FindAllChildren<RENNOVIOZone>(r => true, false))
            {
                // Zones are matched by id against the shared _zones list. Zones have no further
                // level, so no recursion follows.
                SdkZoneData data = _zones.Find(x => x.Id == zone.Id);
                if (data != null)
                {
                    if (!zone.Equals(data))
                        zone.UpdateField(data);

                    // Изменение состояния для данного объекта
                    zone.State = DeviceState.COMPLETE;

                    // Удаление зоны из списка
                    zoneHandled(data, Id);
                }
                else
                {
                    // Если не нашли объект в списке, указываю, что он пуст
                    zone.ThisIsEmpty();
                }
            }
        }

        internal override void UpdateEmptyExistingObjects()
        {
            // Перебираем все дочерние объекты с типом RENNOVIOZone
            List<RENNOVIOZone> zones = FindAllChildren<RENNOVIOZone>(z => true, false);

            // A zone is a candidate when any of its sensor sections points to this sensor and this
            // sensor has no matched node for it. A zone spanning several sensors stays in _zones
            // until the last of its pending sensors has been handled, so every sensor gets it.
            List<SdkZoneData> data = _zones.FindAll(z => z.SensorSections.Exists(y => y.SensorId == Id) && !zones.Exists(c => c.Id == z.Id && c.State == DeviceState.COMPLETE));

            foreach (RENNOVIOZone zone in zones)
            {
                if (zone.State == DeviceState.EMPTY)
                {
                    if (data.Count > 0)
                    {
                        SdkZoneData zd = data.First();
                        zone.UpdateField(zd);
                        data.Remove(zd);

                        zoneHandled(zd, Id);
                        zone.State = DeviceState.COMPLETE;
                    }
                    else zone.DeleteObject();
                }
            }
          
            // Проверка на создание оставшихся объектов
            int count = 0;
            String strFreeCoreId = string.Empty;
            foreach (SdkZoneData zd in data)
            {
                while (count < 100)
                {
                    count++;
                    strFreeCoreId = String.Format("{0}.{1}", CoreId, count);
                    //  Проверяю идентификатор в списке зон
                    if (!zones.Exists(z => z.CoreId == strFreeCoreId))
                    {
                        // The sensor's own id is also passed, unlike in controller and root
                        // creation.
                        CreateNewObjects(zd, CoreId, Id, strFreeCoreId);
                        break;
                    }
                }
            }
        }

        // Устанавливает для объекта и всех дочерних объектов значение "empty"
        internal override void ThisIsEmpty()
        {
            FindAllChildren<RENNOVIOZone>(r => true, false).ForEach(
                z => z.ThisIsEmpty());
            State = DeviceState.EMPTY;
        }

        internal override void EventHandler(RENNOVIOEvent rennovioEvent)
        {
            if (!EventList.Contains(rennovioEvent)) EventList.Add(rennovioEvent);

            // Unlike the other levels, zones are collected from the whole subtree here, not only
            // direct children.
            foreach (RENNOVIOZone zone in FindAllChildren<RENNOVIOZone>(z => 
                true, true))
            {
                zone.EventHandler(rennovioEvent);
            }
        }
    }
}
