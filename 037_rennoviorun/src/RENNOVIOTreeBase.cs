using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using JaldeRen;
using Rennovio.Cams.Sdk;

namespace rennovio.run
{
  /// <summary>
  /// Base for all tree nodes. The SDK lists and EventList are static and shared by every node.
  /// </summary>
  abstract class RENNOVIOTreeBase : TreeBase
  {
    internal DeviceState State { get; set; }
    protected internal int Id { get; set; }
    protected internal String Name { get; set; }

    protected static RENNOVIOSdkUser _sdkUser = null;
    /// <summary>
    /// Pending SDK objects not yet in the tree; each CreateNewObjects removes its object once it
    /// has been created (a zone once every pending sensor it spans has been handled).
    /// </summary>
    protected static List<SdkCtrlData> _controllers = new List<SdkCtrlData>();
    protected static List<SdkSensorData> _sensors = new List<SdkSensorData>();
    protected static List<SdkZoneData> _zones = new List<SdkZoneData>();
    internal static List<RENNOVIOEvent> EventList = new List<RENNOVIOEvent>();
    internal static Object ThisLock = new Object();

    internal abstract void UpdateField(Object obj, Boolean sendInIntellect = true);
    internal abstract Msg CreateMsgUpdateObject();

    internal RENNOVIOTreeBase(String id, CreateChildDelegate creator)
      : base(id, creator)
    {
    }

    internal RENNOVIOTreeBase(Msg prms)
      : base(prms)
    {
    }

    // Создаем новый объект в дереве
    internal static void CreateNewObjects(SdkCtrlData controller, String id, String controllerId)
    {
      Dictionary<String, Object> parameters = RENNOVIOSdkUser.GetParameters(controller);
      parameters.Add("objid", controllerId);
      parameters.Add("name", String.Format("{0} [{1}]", controller.Name, controllerId));
      // Children get ids from the parent id plus a 1-based index, so the second zone of the first
      // sensor under controller 5 becomes 5.1.2.
      CreateObject("RENNOVIO_CONTROLLER", id, parameters);
      _controllers.Remove(controller);
      List<SdkSensorData> sensors = _sensors.FindAll(s => s.ControllerId == controller.Id);
      int i = 1;
      foreach (SdkSensorData sensor in sensors)
        CreateNewObjects(sensor, controllerId, String.Concat(controllerId, ".", i++));
    }

    internal static void CreateNewObjects(SdkSensorData sensor, String controllerId, String sensorId)
    {
      Dictionary<String, Object> parameters = RENNOVIOSdkUser.GetParameters(sensor);
      parameters.Add("objid", sensorId);
      parameters.Add("name", String.Format("{0} [{1}]", sensor.Name, sensorId));
      CreateObject("RENNOVIO_SENSOR", controllerId, parameters);
      _sensors.Remove(sensor);
      // A zone that spans several sensors is found for each one; it stays in _zones until the
      // last of its pending sensors has been handled, so every sensor gets it.
      List<SdkZoneData> zones = _zones.FindAll(z => z.SensorSections.Exists(y => y.SensorId == sensor.Id));
      int i = 1;
      foreach (SdkZoneData zone in zones)
        CreateNewObjects(zone, sensorId, sensor.Id, String.Concat(sensorId, ".", i++));
    }

    internal static void CreateNewObjects(SdkZoneData zone, String sensorId, Int32 sdkSensorId, String zoneId)
    {
      Dictionary<String, Object> parameters = RENNOVIOSdkUser.GetParameters(zone, sdkSensorId);
      parameters.Add("objid", zoneId);
      parameters.Add("name", String.Format("{0} [{1}]", zone.Name, zoneId));
      CreateObject("RENNOVIO_ZONE", sensorId, parameters);
      zoneHandled(zone, sdkSensorId);
    }

    /// <summary>
    /// Takes a zone off _zones once no sensor it spans, other than the one handled now, is still
    /// pending.
    /// </summary>
    protected static void zoneHandled(SdkZoneData zone, Int32 sdkSensorId)
    {
      if (!zone.SensorSections.Exists(y => y.SensorId != sdkSensorId && _sensors.Exists(s => s.Id == y.SensorId)))
        _zones.Remove(zone);
    }

    // Ищем существующие объекты в дереве
    internal virtual void SearchExistingObjects()
    {
    }

    // Обновление пустых но уже существующих объектов
    internal virtual void UpdateEmptyExistingObjects()
    {
    }

    // Создание новых объектов
    internal virtual void CreateNewObjects()
    {
    }

    // Объект пустой
    internal virtual void ThisIsEmpty()
    {
    }

    // Реакция на события
    internal virtual void EventHandler(RENNOVIOEvent rennovioEvent)
    {
    }

    // Отправка становления визуальных событий
    protected internal void SendEventMessage(String action, String param0 = "", String param1 = "", String param2 = "", String param3 = "")
    {
      Msg msg = new Msg(CoreType, CoreId, action);
      // Empty parameters are left out of the message rather than sent as empty strings.
      if (!String.IsNullOrEmpty(param0)) msg.SetParam("param0", param0);
      if (!String.IsNullOrEmpty(param1)) msg.SetParam("param1", param1);
      if (!String.IsNullOrEmpty(param2)) msg.SetParam("param2", param2);
      if (!String.IsNullOrEmpty(param3)) msg.SetParam("param3", param3);
      SendMessage(msg);
    }

    // Устанавливаем иконку
    internal void SendStateMessage(String state)
    {
      SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, state));
    }

    // Установка точек тревоги на интерактивной карте
    internal void SendAlarmPointMessage(String state, String color = "190:190:190", Int32 distance = 0)
    {
      Msg message = new Msg(CoreType, CoreId);
      message.Action = state;
      // For SET_ALARM_POINT the distance is the 0..100000 point number worked out in RENNOVIOZone.
      message.SetParamInt("point_dist", distance);
      message.SetParam("color", color);
      SendMessage(message);
    }

    // Определяем, что данная зона принадлежит датчику
    public Boolean ThisZoneExist(RENNOVIOZone zone)
    {
      // A zone matches only itself; any other node matches when the zone is somewhere beneath it.
      if (this is RENNOVIOZone)
        return this == zone;
      else return FindFirstChild<RENNOVIOZone>(z => z == zone) != null;
    }

    public override void Release()
    {
      // Disconnects the shared SDK user, which affects every node and not just this one.
      if (_sdkUser != null) _sdkUser.Disconnect();
    }
  }
}
