/*
 * Receives the Cams SDK notifications by overriding Cams3SdkBase and turns each one into changes
 * on the RENNOVIO device tree. Connection, licence and isolation notices are written as field
 * updates on tree nodes. Alarms and zone events become RENNOVIOEvent objects linked to the
 * matching zone, sensor or controller. Later acknowledge, update, deactivate and clear notices
 * find those events by id in the shared RENNOVIOTreeBase.EventList and change their state. Every
 * handler runs under one static lock and logs any exception instead of letting it propagate. The
 * static GetParameters helpers flatten SDK data into the "rennovio_*" parameter dictionaries used
 * when tree objects are created.
 */
using System;
using System.Collections.Generic;
using Rennovio.Cams.Core;
using Rennovio.Cams.Sdk;
using rennovio.run.Properties;

namespace rennovio.run
{
  /// <summary>
  /// Single instance built from the tree root; each notice handler looks nodes up under
  /// _treeDevices by SDK id.
  /// </summary>
  class RENNOVIOSdkUser : Cams3SdkBase
  {
    /// <summary>
    /// Set by the first Instance call and returned by all later ones.
    /// </summary>
    private static RENNOVIOSdkUser _rennovioSdkUser;
    private RENNOVIO _treeDevices;
    /// <summary>
    /// Static, so every handler on the instance is serialized against the others while it touches
    /// the tree and EventList.
    /// </summary>
    private static object _locker = new object();
    /// <summary>
    /// Holds the connected flag from the last ConnectionStatusEx that arrived after tree
    /// initialisation; it stays false until then.
    /// </summary>
    internal static Boolean ConectionComplited { get; private set; }

    private RENNOVIOSdkUser(RENNOVIO treeDevices)
    {
      _treeDevices = treeDevices;
      ConectionComplited = false;
    }

    /// <summary>
    /// Only the first call's treeDevices is used; later calls return the existing instance and
    /// ignore their argument.
    /// </summary>
    internal static RENNOVIOSdkUser Instance(RENNOVIO treeDevices)
    {
      if (_rennovioSdkUser == null) _rennovioSdkUser = new RENNOVIOSdkUser(treeDevices);
      return _rennovioSdkUser;
    }


    /// <summary>
    /// Before the tree reports InitCompleted, the notice is dropped: neither the flag nor any field
    /// changes. Afterwards it writes the server name, or the disconnected text, then pushes the
    /// connection state and redraws the tree in that order.
    /// </summary>
    public override void ConnectionStatusEx(Boolean connected, String server)
    {
      try
      {
        lock (_locker)
        {
          if (_treeDevices.InitCompleted)
          {
            ConectionComplited = connected;
            Dictionary<String, Object> paramsList = new Dictionary<String, Object>();
            paramsList.Add("rennovio_server_name", (connected ? server : Resources.FieldDisconnected));
            _treeDevices.UpdateField(paramsList, true);
            _treeDevices.SetConnectionState(connected);
            _treeDevices.RefreshTree();
          }
        }
      }
      catch (Exception e)
      {
        // Exceptions are logged at Info level and swallowed, so the SDK call always returns
        // normally; every handler below follows the same pattern.
        Program.Log.Info(e.ToString());
      }
    }

    public override void ControllerStatus(SdkCtrlStatus ctrlStatus)
    {
      // The controller is looked up by SDK id with no null check, so a status for an unknown
      // controller ends in the catch block and is only logged.
      try
      {
        lock (_locker)
          _treeDevices.FindFirstChild<RENNOVIOController>(c => c.Id == ctrlStatus.Id).UpdateField(ctrlStatus, true);
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void LicenceError(String errorMessage)
    {
      try
      {
        lock (_locker)
        {
          // The SDK error text is inserted into the MsgLicenceError resource format and stored in
          // the root's licence field, replacing any earlier licence text.
          String errorLicence = String.Format(Resources.MsgLicenceError, errorMessage);
          Dictionary<String, Object> paramsList = new Dictionary<String, Object>();
          paramsList.Add("rennovio_server_licence", errorLicence);
          _treeDevices.UpdateField(paramsList, true);
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void TrialLicenceReminder(Boolean serverTrial, DateTime serverTrialExpiryDate,
      Boolean clientTrial, DateTime sdkTrialExpiryDate)
    {
      try
      {
        lock (_locker)
        {
          // Builds two lines, server status then SDK status: a trial part carries its expiry as a
          // short date, and a full licence uses the fixed resource text.
          String licenceMessage = String.Empty;
          if (serverTrial)
            licenceMessage += String.Format(Resources.MsgLicenceTrialServer + "\n", serverTrialExpiryDate.ToShortDateString());
          else
            licenceMessage += Resources.MsgLicenceFullServer + "\n";
          if (clientTrial)
            licenceMessage += String.Format(Resources.MsgLicenceTrialSDK, sdkTrialExpiryDate.ToShortDateString());
          else
            licenceMessage += Resources.MsgLicenceFullSDK;
          Dictionary<String, Object> paramsList = new Dictionary<String, Object>();
          paramsList.Add("rennovio_server_licence", licenceMessage);
          _treeDevices.UpdateField(paramsList, true);
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void ZoneAlarm(Int64 alarmId, DateTime alarmTimeUtc, AlarmType alarmType, Boolean acknowledged, SdkCtrlData ctrl, SdkSensorData sensor, SdkZoneData zone, SdkLocationInfo location)
    {
      try
      {
        lock (_locker)
        {
          // Without a location the zone alarm is dropped entirely, because the event needs a cable
          // distance for map placement.
          if (location != null)
          {
            // The alarm type is written with the "F" enum format, which gives its name or its flag
            // names rather than a number.
            RENNOVIOEvent rennovioEvent = new RENNOVIOEvent(alarmId, "ZONE_ALARM", alarmType.ToString("F"), location.CableDistance);
            RENNOVIOZone rennovioZone = _treeDevices.FindFirstChild<RENNOVIOZone>(z => z.Id == zone.Id);
            if (rennovioZone != null)
            {
              rennovioEvent.AddSource(rennovioZone);
              // Confirmation is applied only when the zone was found; an alarm on an unknown zone
              // gets no source and no state change.
              if (acknowledged) rennovioEvent.SetState("CONFIRMED");
            }
          }
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void SensorAlarmEx(Int64 alarmId, DateTime alarmTimeUtc, AlarmType alarmType, Boolean acknowledged, SdkCtrlData ctrl, List<SdkSensorData> sensors, Boolean isValidLocation, SdkLocationInfo location, Boolean isOTDR)
    {
      try
      {
        lock (_locker)
        {
          RENNOVIOEvent rennovioEvent;
          // A usable position gives a SENSOR_ALARM_POS event with a cable distance, which zones
          // test against their own cable section; otherwise a plain SENSOR_ALARM with distance 0
          // is made.
          if (location != null && isValidLocation)
            rennovioEvent = new RENNOVIOEvent(alarmId, "SENSOR_ALARM_POS", alarmType.ToString("F"), location.CableDistance);
          else
            rennovioEvent = new RENNOVIOEvent(alarmId, "SENSOR_ALARM", alarmType.ToString("F"), 0);

          // Sensors not present in the tree are skipped, so the event may end up with fewer
          // sources than the SDK listed, or with none.
          foreach (SdkSensorData sensor in sensors)
          {
            RENNOVIOSensor rennovioSensor = _treeDevices.FindFirstChild<RENNOVIOSensor>(s => s.Id == sensor.Id);
            if (rennovioSensor != null)
              rennovioEvent.AddSource(rennovioSensor);
          }

          // Unlike the zone handlers, this confirms the event even if no sensor matched.
          if (acknowledged) rennovioEvent.SetState("CONFIRMED");
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void SystemAlarm(Int64 alarmId, DateTime alarmTimeUtc, AlarmType alarmType, Boolean acknowledged, SdkCtrlData ctrlData)
    {
      try
      {
        lock (_locker)
        {
          // A system alarm is created only when its controller is in the tree; otherwise nothing
          // is recorded for that alarm id.
          RENNOVIOController rennovioController = _treeDevices.FindFirstChild<RENNOVIOController>(c => c.Id == ctrlData.Id, false);
          if (rennovioController != null)
          {
            RENNOVIOEvent rennovioEvent = new RENNOVIOEvent(alarmId, "SYSTEM_ALARM", alarmType.ToString("F"), 0);
            rennovioEvent.AddSource(rennovioController);
            if (acknowledged) rennovioEvent.SetState("CONFIRMED");
          }
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void AlarmAcknowledged(Int64 alarmId)
    {
      try
      {
        lock (_locker)
        {
          // Events are matched by the SDK alarm id; an id not in EventList is ignored.
          RENNOVIOEvent rennovioEvent = RENNOVIOTreeBase.EventList.Find(e => e.Id == alarmId);
          if (rennovioEvent != null) rennovioEvent.SetState("CONFIRMED");
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void AlarmCleared(Int64 alarmId)
    {
      try
      {
        lock (_locker)
        {
          RENNOVIOEvent rennovioEvent = RENNOVIOTreeBase.EventList.Find(e => e.Id == alarmId);
          if (rennovioEvent != null)
          {
            // CLEARED is set before the event is taken out of EventList. After removal, later
            // notices for the same id find nothing and return quietly.
            rennovioEvent.SetState("CLEARED");
            RENNOVIOTreeBase.EventList.Remove(rennovioEvent);
          }
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void ZoneEventEx(Int64 eventId, DateTime eventTimeUtc, Boolean acknowledged, Boolean active, Boolean dynamic, SdkCtrlData ctrl, SdkSensorData sensor, SdkZoneData zone, SdkLocationInfo location, String classification, Int32 classConfidenceIndex)
    {
      try
      {
        lock (_locker)
        {
          if (location != null)
          {
            // Here the SDK classification string, not an alarm type name, becomes the event's type
            // text.
            RENNOVIOEvent rennovioEvent = new RENNOVIOEvent(eventId, "ZONE_EVENT", classification, location.CableDistance);
            RENNOVIOZone rennovioZone = _treeDevices.FindFirstChild<RENNOVIOZone>(z => z.Id == zone.Id);
            if (rennovioZone != null)
            {
              rennovioEvent.AddSource(rennovioZone);
              if (acknowledged) rennovioEvent.SetState("CONFIRMED");
            }
          }
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void ZoneEventUpdate(Int64 eventId, DateTime lastUpdateUtc, SdkCtrlData ctrl, SdkSensorData sensor, SdkLocationInfo location)
    {
      try
      {
        lock (_locker)
        {
          // An update only moves a known event to UPDATED; the new time and location passed in are
          // not applied to it.
          RENNOVIOEvent rennovioEvent = RENNOVIOTreeBase.EventList.Find(e => e.Id == eventId);
          if (rennovioEvent != null) rennovioEvent.SetState("UPDATED");
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void ZoneEventAcknowledged(Int64 eventId)
    {
      try
      {
        lock (_locker)
        {
          RENNOVIOEvent rennovioEvent = RENNOVIOTreeBase.EventList.Find(e => e.Id == eventId);
          if (rennovioEvent != null) rennovioEvent.SetState("CONFIRMED");
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void ZoneEventDeactivated(Int64 eventId)
    {
      try
      {
        lock (_locker)
        {
          RENNOVIOEvent rennovioEvent = RENNOVIOTreeBase.EventList.Find(e => e.Id == eventId);
          if (rennovioEvent != null) rennovioEvent.SetState("DEACTIVATED");
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void ZoneEventCleared(Int64 eventId)
    {
      try
      {
        lock (_locker)
        {
          RENNOVIOEvent rennovioEvent = RENNOVIOTreeBase.EventList.Find(e => e.Id == eventId);
          if (rennovioEvent != null) 
          {
            // Same order as in AlarmCleared: the state change comes first, then removal from the
            // shared list.
            rennovioEvent.SetState("CLEARED");
            RENNOVIOTreeBase.EventList.Remove(rennovioEvent);
          }
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    public override void ZoneIsolated(Int32 zoneId, String zoneName, Boolean isolated)
    {
      try
      {
        lock (_locker)
        {
          // A Dictionary<String, Boolean> makes RENNOVIOZone.UpdateField take its isolation
          // branch, which announces the change under the stored operator name.
          Dictionary<String, Boolean> obj = new Dictionary<String, Boolean>();
          obj.Add("rennovio_isolated", isolated);
          _treeDevices.FindFirstChild<RENNOVIOZone>(z => z.Id == zoneId).UpdateField(obj, true);
        }
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    /// <summary>
    /// The tree is redrawn only when edit mode ends and initialisation is complete; entering edit
    /// mode does nothing.
    /// </summary>
    public override void EditModeChanged(Boolean editing)
    {
      try
      {
        lock (_locker)
          if (!editing) if (_treeDevices.InitCompleted) _treeDevices.RefreshTree();
      }
      catch (Exception e)
      {
        Program.Log.Info(e.ToString());
      }
    }

    /// <summary>
    /// Locator and Connected are turned into display texts from resources rather than stored as
    /// booleans.
    /// </summary>
    internal static Dictionary<String, Object> GetParameters(SdkCtrlData value)
    {
      return new Dictionary<String, Object>() {
                { "rennovio_id", value.Id },
                { "rennovio_name", value.Name },
                { "rennovio_hostname", value.HostName },
                { "rennovio_ip_address", value.IpAddress },
                { "rennovio_locator", (value.Locator ? Resources.FieldOn : Resources.FieldOff) },
                { "rennovio_port", value.Port },
                { "rennovio_description", value.Description },
                { "rennovio_connected", (value.Connected ? Resources.FieldConnected : Resources.FieldDisconnected) }
            };
    }
    internal static Dictionary<String, Object> GetParameters(SdkSensorData value)
    {
      return new Dictionary<String, Object>() {
                { "rennovio_id", value.Id },
                { "rennovio_name", value.Name },
                { "rennovio_controller_id", value.ControllerId },
                { "rennovio_number", value.Number }
            };
    }
    /// <summary>
    /// The zone's geometry is taken from the section of the given sensor id; tree creation passes
    /// the id of a sensor the zone spans.
    /// </summary>
    internal static Dictionary<String, Object> GetParameters(SdkZoneData value, int id)
    {
      Dictionary<String, Object> parameters = new Dictionary<String, Object>() {
                { "rennovio_id", value.Id },
                { "rennovio_name", value.Name },
            };
      // Cable and perimeter values are written as strings, and RENNOVIOZone reads them back with
      // GetParamAsInt32, so fractional values are lost on reload.
      parameters.Add("rennovio_isolated", (value.Isolated ? Resources.FieldIsolated : Resources.FieldNotIsolated));
      parameters.Add("rennovio_description", value.Description);
      SensorSection section = value.SensorSections.Find(z => z.SensorId == id);
      parameters.Add("rennovio_cable_start", section.CableStart.ToString());
      parameters.Add("rennovio_cable_end", section.CableEnd.ToString());
      parameters.Add("rennovio_perimeter_start", section.PerimeterStart.ToString());
      parameters.Add("rennovio_perimeter_end", section.PerimeterEnd.ToString());
      return parameters;
    }
  }
}
