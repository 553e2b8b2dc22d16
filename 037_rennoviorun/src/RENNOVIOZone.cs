/*
 * Represents one SDK zone as a tree node under a sensor, holding its identity, isolation flag and
 * the cable and perimeter section it covers on that sensor. State comes from the stored tree
 * message at init, from SdkZoneData or from an isolation dictionary, and is written back through
 * CreateMsgUpdateObject. Operator actions ACKNOWLEDGE and ISOLATE are forwarded to the SDK through
 * the shared _sdkUser. Incoming events are added to the shared EventList, placed as points on the
 * map by cable distance, and the zone icon is set from the most urgent event that applies to it.
 */
using System;
using System.Collections.Generic;
using Rennovio.Cams.Core;
using Rennovio.Cams.Sdk;
using DRAREREX.Misc;
using JaldeRen;
using rennovio.run.Properties;

namespace rennovio.run
{
  class RENNOVIOZone : RENNOVIOTreeBase
  {
    private String _description;
    private bool   _isolated;
    private String _operator;
    /// <summary>
    /// Cable bounds are used to decide whether a positional sensor alarm falls in this zone and
    /// where its map point lies.
    /// </summary>
    private double _cableStart;
    private double _cableEnd;
    private double _perimeterStart;
    private double _perimeterEnd;

    internal bool Isolated { get { return _isolated; } }

    internal RENNOVIOZone(Msg prms)
      : base(prms)
    {
    }

    /// <summary>
    /// UpdateField sets State to COMPLETE, so the EMPTY marking has to come after it. The false
    /// argument keeps the loaded values from being sent straight back as an update.
    /// </summary>
    protected override void onInit(Msg message)
    {
      UpdateField(message, false);
      // With no rennovio_id the node has never been bound to an SDK zone, so it is marked empty for
      // later matching.
      if (message.GetParam("rennovio_id") == "") State = DeviceState.EMPTY;
      SendAlarmPointMessage("DEL_ALL_AP");// очищаем все точки тревог событий
    }

    protected override void onMessage(Msg message)
    {
      if (message.Action == "ACKNOWLEDGE")
      {
        // ищем все события для данной зоны
        List<RENNOVIOEvent> eventsAcknowledge = EventList.FindAll(e => e.SourceList.Exists(z => z.ThisZoneExist(this)) && e.State != "CONFIRMED");
        // Gathers events from any source that is this zone or that contains it, excluding ones
        // already CONFIRMED. ZONE_EVENT entries are acknowledged as events and all other types as
        // alarms.
        if (eventsAcknowledge.Count > 0)
          foreach (RENNOVIOEvent ev in eventsAcknowledge)
          {
            // Признаем тревогу или событие в CAMCS
            if (ev.Name == "ZONE_EVENT")
              _sdkUser.AcknowledgeEvent(ev.Id);
            else _sdkUser.AcknowledgeAlarm(ev.Id);
            // The operator is stored on each event as soon as the SDK request is made, without
            // waiting for the acknowledge notice.
            ev.Operator = message.GetParam("operator");
          }
        else SendEventMessage("SYSTEM_MESSAGE", Resources.MsgAcknowledgeEmpty);
      }
      else if (message.Action == "ISOLATE")
      {
        // Kept until the isolation callback reports the change under this operator's name, then
        // cleared there; set first, as the callback may come before IsolateZone returns.
        _operator = message.GetParam("operator");
        // Requests the opposite of the current flag, so ISOLATE acts as a toggle.
        _sdkUser.IsolateZone(Id, !Isolated);
      }
    }

    /// <summary>
    /// Unrecognised object types still reset State and the icon, but since updated stays false
    /// nothing is sent.
    /// </summary>
    internal override void UpdateField(object obj, bool sendToIntelect = true)
    {
      bool updated = false;

      if (obj is SdkZoneData)
      {
        SdkZoneData value = obj as SdkZoneData;
        RENNOVIOSensor parent = GetParent<RENNOVIOSensor>();
        _description = value.Description;
        Id = value.Id;
        _isolated = value.Isolated;
        Name = value.Name;
        // The parent must be a RENNOVIOSensor: geometry is copied from the section whose sensor id
        // matches it.
        SensorSection sensor = value.SensorSections.Find(z => z.SensorId == parent.Id);
        _cableStart = sensor.CableStart;
        _cableEnd = sensor.CableEnd;
        _perimeterStart = sensor.PerimeterStart;
        _perimeterEnd = sensor.PerimeterEnd;
        updated = true;
      }
      else if (obj is Dictionary<string, bool>)
      {
        (obj as Dictionary<string, bool>).TryGetValue("rennovio_isolated", out _isolated);
        // TryGetValue leaves _isolated false when the key is missing. The operator saved by
        // ISOLATE is shown once and then cleared, so a change made from elsewhere is announced
        // with an empty operator.
        SendEventMessage(_isolated ? "MSG_ISOLATED" : "MSG_ONLINE", String.Format(Resources.MsgZoneName, Name), _operator);
        _operator = String.Empty;
        updated = true;
      }
      else if (obj is Msg)
      {
        Msg message = obj as Msg;
        _description = message.GetParam("rennovio_description");
        Id = message.GetParamAsInt32("rennovio_id");
        _isolated = (message.GetParam("rennovio_isolated") == Resources.FieldIsolated);
        Name = message.GetParam("rennovio_name");
        _cableStart = message.GetParamAsInt32("rennovio_cable_start");
        _cableEnd = message.GetParamAsInt32("rennovio_cable_end");
        _perimeterStart = message.GetParamAsInt32("rennovio_perimeter_start");
        _perimeterEnd = message.GetParamAsInt32("rennovio_perimeter_end");
        updated = true;
      }
      // Every update resets the icon through UpdateState("RESET"), which recomputes it from
      // connection, isolation and any open events.
      State = DeviceState.COMPLETE;
      UpdateState("RESET", "");

      if (updated && sendToIntelect) TreeBase.SendMessage(CreateMsgUpdateObject());
    }

    internal override Msg CreateMsgUpdateObject()
    {
      Dictionary<String, Object> paramsList = new Dictionary<String, Object>();
      paramsList.Add("rennovio_id", Id);
      paramsList.Add("rennovio_name", Name);
      paramsList.Add("rennovio_description", _description);
      paramsList.Add("rennovio_isolated", (_isolated ? Resources.FieldIsolated : Resources.FieldNotIsolated));
      // The doubles are put in as numbers here, whereas tree creation writes them as strings.
      paramsList.Add("rennovio_cable_start", _cableStart);
      paramsList.Add("rennovio_cable_end", _cableEnd);
      paramsList.Add("rennovio_perimeter_start", _perimeterStart);
      paramsList.Add("rennovio_perimeter_end", _perimeterEnd);
      paramsList.Add("name", String.Format("{0} [{1}]", Name, CoreId));

      return CoreMessageHelper.GetUpdateObjectMessage(CoreType, CoreId, paramsList);
    }

    // Реакция на событие
    internal override void EventHandler(RENNOVIOEvent rennovioEvent)
    {
      // The same event object can come through more than once as its state changes; it is listed
      // only once.
      if (!EventList.Contains(rennovioEvent)) EventList.Add(rennovioEvent);
      // если событие пришло по датчику вне зоны, то для него эта зона игнорируется
      if (rennovioEvent.Name == "SENSOR_ALARM_POS" && (rennovioEvent.Distance < _cableStart || rennovioEvent.Distance > _cableEnd))
      {
        // A positional sensor alarm outside this zone's cable section is marked so the zone never lets it
        // drive its icon.
        if (!rennovioEvent.IgnoreZoneList.Contains(this)) rennovioEvent.IgnoreZoneList.Add(this); // добавляем зону в список игнорируемых для данного события
        return;
      }
      // вычисляем координату события для данной зоны устанавливаем на карте точку
      if (rennovioEvent.Name == "SENSOR_ALARM_POS" || rennovioEvent.Name == "ZONE_EVENT" || rennovioEvent.Name == "ZONE_ALARM")
        if (rennovioEvent.State == "ACTIVE" && rennovioEvent.Distance > _cableStart && rennovioEvent.Distance <= _cableEnd)
        {
          // Example: start 100, end 300, distance 250 gives (150 / 200) * 100000 = 75000. The
          // guard above keeps start < distance <= end, so the divisor is always positive and the
          // result falls in 1..100000.
          int pointNumber = Convert.ToInt32((rennovioEvent.Distance - _cableStart) / (_cableEnd - _cableStart) * 100000);
          rennovioEvent.SetTarget(pointNumber, this);
        }
      // Runs even when no point was set, for example for SENSOR_ALARM events with no position or
      // for non-active states.
      UpdateState(rennovioEvent.Name, rennovioEvent.State);
      UpdatePoint(rennovioEvent);  // обновление точки на карте
    }

    // обновление точки на карте
    internal void UpdatePoint(RENNOVIOEvent rennovioEvent)
    {
      // Only the zone recorded as the event's point source draws it, so an event with several
      // sources produces one map point.
      if (rennovioEvent.pointSource == this)
      {
        if (rennovioEvent.Name == "SENSOR_ALARM_POS")
          if (rennovioEvent.State == "ACTIVE")
          {
            SendAlarmPointMessage("SET_ALARM_POINT", "160:32:240", rennovioEvent.Target);
            return;
          }

        if (rennovioEvent.Name == "ZONE_ALARM" || rennovioEvent.Name == "ZONE_EVENT")
          if (rennovioEvent.State == "UPDATED" || rennovioEvent.State == "ACTIVE")
      if (!rennovioEvent.Acknowledged)
            {
              // Unacknowledged ZONE_ALARM or ZONE_EVENT in UPDATED or ACTIVE state. An
              // acknowledged ZONE_ALARM that is still active skips the later checks and reaches
              // the default 0:0:255 at the end.
              SendAlarmPointMessage("SET_ALARM_POINT", "255:0:0", rennovioEvent.Target);
              return;
            }

        if (rennovioEvent.Name == "ZONE_EVENT")
          if (rennovioEvent.State == "UPDATED" && rennovioEvent.Acknowledged)
          {
            SendAlarmPointMessage("SET_ALARM_POINT", "255:165:0", rennovioEvent.Target);
            return;
          }

        // Checks run in order and the first match returns, so DEACTIVATED and CLEARED apply only
        // to events not caught by the rules above.
        if (rennovioEvent.State == "DEACTIVATED")
        {
          SendAlarmPointMessage("SET_ALARM_POINT", "255:255:0", rennovioEvent.Target);
          return;
        }

        if (rennovioEvent.State == "CLEARED")
        {
          SendAlarmPointMessage("DEL_ALARM_POINT", "0:255:0", rennovioEvent.Target);
          return;
        }

        // Used when no rule above matched, for example an acknowledged active ZONE_ALARM or a
        // CONFIRMED event.
        SendAlarmPointMessage("SET_ALARM_POINT", "0:0:255", rennovioEvent.Target);
      }
    }

    // Обновление состояния зоны
    internal void UpdateState(String name, String state = "")
    {
      String stateMessage = States.GetStateMessage(name, state);

      // On reset or clear, the state becomes the base one from the parent controller's connection
      // and this zone's isolation: OFFLINE, ISOLATED or ONLINE.
      if (name == "RESET" || state == "CLEARED")
        stateMessage = GetParent<RENNOVIOController>().Connected ? (_isolated ? "ISOLATED" : "ONLINE") : "OFFLINE";

      // Выбор более приоритетного события
      List<RENNOVIOEvent> list = EventList.FindAll(e => e.State != "CLEARED" && e.SourceList.Exists(z => z.ThisZoneExist(this)));
      // A lower Priorities value wins. Starting from PRIORITY_NO with a strict comparison means
      // ties keep the first listed event, and events at PRIORITY_NO or above never override the
      // base state.
      Priorities priority = Priorities.PRIORITY_NO;
      RENNOVIOEvent rennovioEvenent = null;
      foreach (RENNOVIOEvent ev in list)
        if (ev.Priority < priority && !ev.IgnoreZoneList.Contains(this))
        {
          priority = ev.Priority;
          rennovioEvenent = ev;
        }
      // A qualifying event always takes precedence over the state computed above, including the
      // RESET result.
      if (rennovioEvenent != null) stateMessage = States.GetStateMessage(rennovioEvenent.Name, rennovioEvenent.State);

      SendStateMessage(stateMessage);
    }

    // Объект пустой
    internal override void ThisIsEmpty()
    {
      State = DeviceState.EMPTY;
    }

    /// <summary>
    /// An SdkZoneData counts as equal when id, name, isolation and description match; the cable and
    /// perimeter values are not compared.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj != null)
      {
        SdkZoneData zoneData = obj as SdkZoneData;
        if (zoneData != null)
          if (Id == zoneData.Id && Name == zoneData.Name && _isolated == zoneData.Isolated && _description == zoneData.Description)
            return true;
      }
      return base.Equals(obj);
    }

    public override int GetHashCode()
    {
      // unchecked lets the multiply-and-add chain wrap on overflow instead of throwing.
      unchecked
      {
        int hash = 17;
        hash = hash * 23 + Id.GetHashCode();
        hash = hash * 23 + Name.GetHashCode();
        hash = hash * 23 + _isolated.GetHashCode();
        hash = hash * 23 + _description.GetHashCode();
        return hash;
      }
    }
  }
}
