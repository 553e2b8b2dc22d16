/*
 * Links a local access-control core tree to a remote Elrevex server through an OpenAccessSession
 * and an EventsBridge. onInit parses the local access database, subscribes change handlers and
 * opens the API session; once the session reports open, the events bridge is started. Bridge
 * events go into a queue that a background loop drains, turning each into a core message addressed
 * to a panel or one of its devices. Operator commands queue API tasks that read hardware into tree
 * objects, write the access database, or run a staged import advanced by IMPORT_PASSED replies.
 * Local level, person and badge changes are pushed to the server when dynamic sync is on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using JaldeRen;
using DRAREREX;
using DRAREREX.Misc;
using SharpHandlers;
using SPRObjects;
using System.Net;
using System.IO;
using CfgObjects;
using Newtonsoft.Json;
using System.Net.Cache;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Elrevex;
using DebugForm;
using Extentions;
using Newtonsoft.Json.Linq;

namespace QuadeDor
{
  /// <summary>
  /// Root of the device tree; panels and their DeviceChildBase descendants are found beneath it by
  /// their Elrevex ids. All server work goes through _apiSession.AddTask, and _apiSession is null
  /// until onInit creates it.
  /// </summary>
  class Root : LNLTreeBase
  {
    EventsBridge _eventsBridge;
    OpenAccessSession _apiSession;
    /// <summary>
    /// Epoch for event timestamps, which arrive as milliseconds counted from this date.
    /// </summary>
    private static DateTime DATE_TIME_MIN = new DateTime(1970, 1, 1);
    /// <summary>
    /// One-character string built from char code 1; it separates level entries in the levels_sync
    /// text sent to extension sessions.
    /// </summary>
    private static readonly string INST_SEPARATOR = new string (Convert.ToChar(1), 1);
    /// <summary>
    /// One-character string built from char code 2; it separates a level key from its Elrevex id
    /// inside one levels_sync entry.
    /// </summary>
    private static readonly string PARAM_SEPARATOR = new string (Convert.ToChar(2), 1);
    /// <summary>
    /// Id given to the synthetic default department added during import; cardholders whose DEPT is
    /// null or 0 are placed under the local department linked to this id.
    /// </summary>
    private static readonly int ELREVEX_DEFAULT_DEPARTMENT_FAKE_ID = 9999;
    /// <summary>
    /// Returns the API session, which is null before onInit and after Release.
    /// </summary>
    internal IElrevexSession Session { get { return _apiSession; } }

    /// <summary>
    /// Installed process-wide in the constructor as the server certificate check; a certificate is
    /// accepted only when SslPolicyErrors reports no error at all, so a name mismatch or an
    /// untrusted chain fails the TLS handshake for every connection governed by
    /// ServicePointManager.
    /// </summary>
    public bool ValidationCallback(
      object sender, 
      X509Certificate certificate, 
      X509Chain chain, 
      System.Net.Security.SslPolicyErrors sslPolicyErrors
    ) { return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None; }

    /// <summary>
    /// Supplies description text for a type and subtype pair (status events) or a type and event id
    /// pair (acknowledgements).
    /// </summary>
    EventsDefinitionHelper _eventsHelper;
    /// <summary>
    /// Event codes that eventsTask skips, read once from the MaskedEvents setting; each entry is
    /// compared with the six hex digit code, so type 4 with subtype 26 must be listed as "04001A".
    /// </summary>
    readonly IReadOnlyList<string> _maskedEvents ;
    /// <summary>
    /// While false, the level, user and identifier change handlers return at once; it is set from
    /// acs_dynamic in onInit and onSetParams.
    /// </summary>
    bool _dynamicEnabled;
    /// <summary>
    /// Filled by onChannelEvent on the bridge's thread and drained by eventsTask; the concurrent
    /// queue lets producer and consumer run without a lock.
    /// </summary>
    readonly ConcurrentQueue<IDictionary<string, object>> _eventQueue;
    /// <summary>
    /// Token source whose token ends the eventsTask loop.
    /// </summary>
    CancellationTokenSource _eventsCts;
    /// <summary>
    /// The running event loop, started in the constructor.
    /// </summary>
    Task _eventsTask;

    #region Methods

    //--------------------------------------------------------------------------------
    internal void AddTask(Func<IElrevexSession, CancellationToken, Task> action) 
    {
      // Forwards to the session's task queue; calling it before onInit dereferences a null
      // _apiSession.
      _apiSession.AddTask(action);
    }

    //--------------------------------------------------------------------------------
    internal Root(string id, CreateChildDelegate creator)
      : base(id, creator)
    {
      // Runs before any field is set; extension sessions are still rejected until _apiSession
      // exists and is alive.
      initExtentionManager();

      _isConfigurationReading = false;
      _isSPRWriting = false;

      // Empty entries are removed, so "000001;;010002" yields exactly two codes.
      _maskedEvents = QuadeDor.lenelog_run.Properties.AppSettings.Default.MaskedEvents.Split(new char[]{';'},StringSplitOptions.RemoveEmptyEntries).ToList();
      _dynamicEnabled = false;
      _eventQueue = new ConcurrentQueue<IDictionary<string, object>>();

      _eventsHelper = new EventsDefinitionHelper();

      // The loop starts before the bridge is created; it only polls the queue, so it idles until
      // onChannelEvent supplies data.
      _eventsCts = new CancellationTokenSource();
      _eventsTask = eventsTask(_eventsCts.Token);

      // Handlers are attached here, well before Start is called from onAPISessionOpened, so no
      // channel notification is missed.
      _eventsBridge = new EventsBridge();
      _eventsBridge.OnChannelOpened += onChannelOpened;
      _eventsBridge.OnChannelFailed += onChannelFailed;
      _eventsBridge.OnChannelClosed += onChannelClosed;
      _eventsBridge.OnChannelException += onChannelException;
      _eventsBridge.OnChannelEvent += onChannelEvent;

      // ServicePointManager settings are global to the process, not only to this instance; each
      // Root constructed writes them again.
      ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
      ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback( ValidationCallback );

      // Stays null until onInit; onMessage and onExtentionSessionStarted test for this.
      _apiSession = null;

      // Set of accepted extension sessions; only the keys are used, the bool value is never read.
      _extSessions = new ConcurrentDictionary<ISession, bool> ();
    }

    //--------------------------------------------------------------------------------
    protected override void onExtentionSessionStarted(ISession session, Msg message)
    {
      // A session already in the set gets SESSION_REJECTED with "Session already started" instead
      // of a second acceptance.
      if (!_extSessions.ContainsKey(session))
      {
        // Sessions that arrive before onInit or while the API session is down are rejected and not
        // recorded, so a later start attempt from them is judged afresh.
        if ( _apiSession == null || !_apiSession.IsSessionAlive )
        {
          base.sendExtentionMessage (session, "SESSION_REJECTED", 
            "reject_reason", "OpenApi session has not been initialized"
          );
          return ;
        }

        // Recorded before the reply is built, so any later message from this session passes the
        // ContainsKey check in onExtentionSessionMessage.
        _extSessions.TryAdd (session, true);

        // One entry per local access level that has an Elrevex link: key and Elrevex id joined by
        // PARAM_SEPARATOR, entries joined by INST_SEPARATOR. Levels 3 linked to "17" and 5 linked
        // to "21" give "3" + sep2 + "17" + sep1 + "5" + sep2 + "21"; levels with a blank link are
        // dropped by the Where.
        string sInstlevelsSync = string.Join (
          INST_SEPARATOR, 
          SprParser.Get ()
            .IntellectLevels
            .Select (
              al => Tuple.Create (al.Key, al.Value.ExtendedParams ["elrevex_id"])
            )
            .Where (t => ! string.IsNullOrWhiteSpace (t.Item2))
            .Select (t => 
              string.Join (PARAM_SEPARATOR, t.Item1, t.Item2))
        );

        // The URL is sent Base64 encoded through the ToBase64 extension; cardholder_id starts
        // empty and stays so unless a person is given and found.
        Dictionary<string, object> extentionDataMap = new Dictionary<string, object> ()
        {
          { "elrevex_token", _apiSession.Token },
          { "elrevex_url", _apiSession.Url.ToBase64() },
          { "levels_sync", sInstlevelsSync },
          { "cardholder_id", string.Empty }
        };

        // person_id is a local user id; the user's elrevex_id is sent as cardholder_id, or an
        // empty string when that user is not in the parsed database.
        var elrevexIdAsString = message.GetParam ("person_id");

        if (!string.IsNullOrWhiteSpace (elrevexIdAsString)) 
        {
          JaldeRen.User user;

          extentionDataMap ["cardholder_id"] = SprParser.Get ().IntellectUsers.TryGetValue (elrevexIdAsString, out user) 
            ? user.ExtendedParams ["elrevex_id"] 
            : string.Empty;
        }

        base.sendExtentionMessage (session, "SESSION_ACCEPTED", extentionDataMap);
      }
      else
        base.sendExtentionMessage(session, "SESSION_REJECTED", "reject_reason", "Session already started");
    }
    
    //--------------------------------------------------------------------------------
    protected override void onExtentionSessionEnded(ISession session)
    {
      // TryRemove does nothing for a session that was never accepted, so ending a rejected session
      // leaves the set unchanged.
      bool dummy;
      _extSessions.TryRemove(session, out dummy);
    }

    //--------------------------------------------------------------------------------
    private int getCardHolderId (string drarerexPersonId, out string error)
    {
      // Resolves a local person id to its positive Elrevex cardholder id. Returns 0 with a Base64
      // error text when the person id is blank or unknown, or when the user's link is missing,
      // non-numeric or not above zero; on success error is empty.
      JaldeRen.User drarerexUser;

      if (
        string.IsNullOrWhiteSpace (drarerexPersonId)
        ||
        ! JaldeRen.SprParser.Get().IntellectUsers.TryGetValue (drarerexPersonId, out drarerexUser)
      )
      {
        error = "Unable to determine core badge owner".ToBase64();
        return 0 ;
      }

      // Values such as "", "abc", "0" or "-5" all land in the second error branch below, since
      // only parsed values above zero count as linked.
      string elrevexIdString = drarerexUser.ExtendedParams ["elrevex_id"];

      int elrevexId;
      if (
        string.IsNullOrWhiteSpace (elrevexIdString)
        ||
        ! int.TryParse (elrevexIdString, out elrevexId)
        ||
        elrevexId <= 0
      )
      {
        error = "Core badge owner not yet in OnGuard".ToBase64();
        return 0 ;
      }

      error = string.Empty;
      return elrevexId ;
    }

    //--------------------------------------------------------------------------------
    protected override void onExtentionSessionMessage(ISession session, Msg message)
    {
      // Messages from sessions not accepted by onExtentionSessionStarted are dropped without a
      // reply.
      if ( ! _extSessions.ContainsKey (session) )
        return;

      string actionName = message.Action;

      switch (actionName)
      {
        // GET_CARDHOLDER_ID is the only action answered; any other action name is ignored.
        case "GET_CARDHOLDER_ID":
        {
          var sError = string.Empty;
          var iElrevexId = getCardHolderId (message.GetParam("person_id"), out sError);

          // request_result is 1 exactly when a non-zero id came back; on failure cardholder_id is
          // 0 and error carries the Base64 reason text.
          var data = new Dictionary<string, object> {
            { "error", sError },
            { "request_result", iElrevexId == 0 ? 0 : 1 },
            { "cardholder_id", iElrevexId }
          };

          sendExtentionMessage (session, "GET_CARDHOLDER_ID", data);
        }
        break;
      }
    }

    //--------------------------------------------------------------------------------
    void checkEventCredentials(Msg message, IDictionary<string, object> prms)
    {
      // Adds badge-holder details from the event parameters to an outgoing event message. All five
      // values must be present with the expected types, or the message is left unchanged; a badge
      // key of 0 also leaves it unchanged.
      string sFirstName ;
      string sLastName ;
      string sBadgeStatus ;
      string sBadgeTypeName ;
      long iBadgeKey;

      if ( 
        ! prms.TryGetReferenceValue("cardholder_first_name", out sFirstName)
        ||
        ! prms.TryGetReferenceValue("cardholder_last_name", out sLastName)
        ||
        ! prms.TryGetReferenceValue("badge_status_name", out sBadgeStatus)
        ||
        ! prms.TryGetReferenceValue("badge_type_name", out sBadgeTypeName)
        ||
        ! prms.TryGetNonNullableValue<long> ("badge_key", out iBadgeKey)
      )
      {
        return;
      }

      if (iBadgeKey != 0)
      {
        var badgeKeyString = iBadgeKey.ToString() ;

        // Linear search over all custom identifiers for the ELREVEX_BADGE whose elrevex_id equals
        // the key's decimal text; when none matches, only param0 is changed.
        var identifier = SprParser.Get()
          .CustomIdentifiers.Values
          .FirstOrDefault (cii => 
            cii.Type == "ELREVEX_BADGE"
            && cii.ExtendedParams ["elrevex_id"] == badgeKeyString
          );

        if (identifier != null )
        {
          // facility_code is taken from the badge's badge_id param, card from its issuecode param,
          // and param1 carries the owning local user id.
          message.SetParam ("facility_code", identifier.ExtendedParams ["badge_id"]);
          message.SetParam ("card", identifier.ExtendedParams ["issuecode"]);
          message.SetParam ("param1", identifier.UserId);
        }

        // Any existing param0, such as an alarm name, is kept and the holder text is appended
        // after a dot with no space: "Door held" becomes "Door held.Ann Lee. Staff(Active)".
        var paramSB = new StringBuilder (message.GetParam ("param0"));

        if (paramSB.Length > 0)
          paramSB.Append(".");

        paramSB.AppendFormat ("{0} {1}. {2}({3})", sFirstName, sLastName, sBadgeTypeName, sBadgeStatus);

        message.SetParam ("param0", paramSB.ToString ());
      }
    }

    //--------------------------------------------------------------------------------
    bool checkStatesList (IDictionary<string, object> prms, LNLTreeBase sourceObj)
    {
      // Turns the status list carried by an event into local states and a STATE_CHANGED message.
      // Returns false when status_count is missing or not positive, otherwise true after visiting
      // indexes 0 to count-1.
      Int64 itemCount;

      if (
        ! prms.TryGetNonNullableValue<long> ("status_count", out itemCount)
        ||
        itemCount <= 0
      )
        return false;

      Msg statesMessage = new Msg (sourceObj.CoreType, sourceObj.CoreId, "STATE_CHANGED");
      StringBuilder unhandledStatesSB = new StringBuilder ();

      // Each index is read on its own; a missing name or value for one index skips only that part
      // for that index and the loop goes on.
      for (int i = 0; i < itemCount; i++)
      {
        string paramNameKeyText = string.Format ("status_{0}_name_text", i);
        string paramValueKeyText = string.Format ("status_{0}_value_text", i);
        string name;
        string value;

        // A text name and value pair goes both into the summary text and, under the same keys,
        // onto the STATE_CHANGED message.
        if (
          prms.TryGetReferenceValue (paramNameKeyText, out name)
          &&
          prms.TryGetReferenceValue (string.Format ("status_{0}_value_text", i), out value)
        )
        {
          unhandledStatesSB.AppendFormat(
            "{0}{1}({2})",
            (unhandledStatesSB.Length > 0 ? ", " : string.Empty),
            name,
            value
          );

          statesMessage.SetParam(
            paramNameKeyText,
            name
          );

          statesMessage.SetParam(
            paramValueKeyText,
            value
          );
        }

        string paramNameKey = string.Format ("status_{0}_name", i);
        string paramValueKey = string.Format ("status_{0}_value", i);

        string paramNameVal;
        string paramValueVal;

        // Only the status named OnlineStatus changes link state: Online maps to LINK_OK, Offline
        // to LINK_LOST, and any other value is ignored.
        if (
          prms.TryGetReferenceValue (paramNameKey, out paramNameVal)
          &&
          paramNameVal == "OnlineStatus"
          &&
          prms.TryGetReferenceValue (paramValueKey, out paramValueVal)
        )
        {
          string intellectStateName ;

          switch (paramValueVal)
          {
            case "Online": intellectStateName = "LINK_OK"; break;
            case "Offline": intellectStateName = "LINK_LOST"; break;
            default:
              intellectStateName = null; 
              break;
          }
          // For a panel, losing link clears the states of every device below it and regaining link
          // asks each to refresh; this happens before the panel's own new state is compared and
          // sent.
          if (sourceObj is Panel && intellectStateName != null) 
          {
            if (intellectStateName == "LINK_LOST")
              sourceObj.FindAllChildren<DeviceChildBase>(true).ForEach (
                c => c.SetupStates (null)
              );
            else if (intellectStateName == "LINK_OK")
              sourceObj.FindAllChildren<DeviceChildBase>(true).ForEach (
                c => c.RefreshStates ()
              );
          }

          if (! string.IsNullOrWhiteSpace (intellectStateName))
            sourceObj.CompareAndSendNewStates (
              new List<string> () { intellectStateName }, 
              "checkStatesList"
            );
        }
      }

      // The STATE_CHANGED message is sent only when at least one text pair was found; its param0
      // summary, such as "Door(Open), Power(Ok)", is cut to its first 250 characters.
      if (unhandledStatesSB.Length > 0)
      {
        statesMessage.SetParam(
          "param0",
          unhandledStatesSB.Length > 250
            ? unhandledStatesSB.ToString().Substring(0, 250)
            : unhandledStatesSB.ToString()
        );
        TreeBase.SendMessage (statesMessage);
      }
      return true;
    }

    //--------------------------------------------------------------------------------
    void processControllerBasedEvent (Int64 eventType, Int64 eventSubtype, IDictionary<string, object> prms, Int64 timestamp)
    {
      // Builds and sends one core message for a hardware event. Events whose source cannot be
      // resolved, or that lack alarm_id or alarm_name, are dropped, the latter with a trace line.
      LNLTreeBase sourceObj;
      var addResult = tryGetEventSource (prms, out sourceObj);

      if (! addResult.HasValue || !addResult.Value)
        return;

      long alarmId;
      String alarmName;

      if ( ! prms.TryGetNonNullableValue<long> ("alarm_id", out alarmId) 
        || !prms.TryGetReferenceValue <string>("alarm_name", out alarmName))
      {
        Trace.WriteLine("lenelog bdg: wrong basic parameters of controller based event!");
        return;
      }

      // The default action is EVENT followed by the type as two hex digits and the subtype as
      // four: type 10 with subtype 300 gives "EVENT0A012C". Type 0 and type 1 replace it with
      // ACCESS_IN and ACCESS_DENIED; every other type carries the alarm name in param0.
      Msg msg = new Msg (sourceObj.CoreType, sourceObj.CoreId, 
        string.Format("EVENT{0:X2}{1:X4}",eventType, eventSubtype));

      if(eventType==0)
        msg.Action="ACCESS_IN";
      else if(eventType==1)
        msg.Action="ACCESS_DENIED";
      else
        msg.SetParam("param0", alarmName);

      try
      {
        DateTime dt;
        // The timestamp counts milliseconds from 1970-01-01 and is then shifted by a fixed four
        // hours: 86,400,000 gives 1970-01-02 04:00:00, date "02-01-70", time "04:00:00". A value
        // out of DateTime range throws, and the empty catch leaves the three time params unset.
        dt = DATE_TIME_MIN.AddMilliseconds(timestamp);
        dt=dt.AddHours(4);
        msg.SetParam("timestamp", dt.ToString());
        msg.SetParam("date", dt.ToString("dd-MM-yy"));
        msg.SetParam("time", dt.ToString("HH:mm:ss"));
      }
      catch (Exception) { }

      // The long alarm id is narrowed to int before it is stored.
      msg.SetParamInt("alarm_id", (int)alarmId);

      // Runs after the action is chosen, so access events also receive card and holder params;
      // preProcessEvent gets the subtype before the message leaves.
      checkEventCredentials (msg, prms);
      sourceObj.preProcessEvent(eventSubtype);
      TreeBase.SendMessage(msg);
    }

    //--------------------------------------------------------------------------------
    bool? tryGetEventSource (IDictionary<string, object> prms, out LNLTreeBase result)
    {
      // Finds the tree object an event refers to, with three outcomes: null when controller_id,
      // device_id or subdevice_id is missing, false when the panel or device is not found, and
      // true with result set otherwise.
      result = null;

      // The distinct start values exist only so the trace line shows which of the three ids failed
      // to read.
      long controllerId = -1L ;
      long deviceId=-2;
      long subDeviceId=-3;

      if (!prms.TryGetNonNullableValue<long>("controller_id", out controllerId) || !prms.TryGetNonNullableValue<long>("device_id", out deviceId)
        ||  !prms.TryGetNonNullableValue<long>("subdevice_id", out subDeviceId))
      {
        Trace.WriteLine($"lenelog bdg: 1 wrong basic parameters of event! C{controllerId},D{deviceId},S{subDeviceId}");
        return null; 
      }

      // Panels are matched on ElrevexID; an unknown controller also produces a system message, not
      // only a trace line.
      Panel panel = FindFirstChild<Panel>(p => p.ElrevexID == controllerId);

      if (panel == null)
      {
        SendSysMessage ($"Event of unknown controller ({controllerId}) received.");
        return false;
      }

      // result already holds the panel when the device lookup below fails, but callers treat false
      // as no source and ignore it.
      result = panel;

      // device_id 0 means the panel itself is the source; otherwise both the device and subdevice
      // ids must match a single DeviceChildBase found under that panel.
      if (deviceId != 0)
      {
        DeviceChildBase child = panel.FindFirstChild<DeviceChildBase>(
          r => r.ElrevexDeviceID == deviceId && r.ElrevexSubDeviceID == subDeviceId
          , true
        );
        if (child == null)
        {
          Trace.WriteLine($"lenelog: unable to find sourceObj for status: Panel: {controllerId}, DevId: {deviceId}");
          return false;
        }
        result = child;
      }

      return true;
    }

    //--------------------------------------------------------------------------------
    void notifyAckMessage(LNLTreeBase sourceObj, Int64 acknowledgeStatus, string userId, string description )
    {
      // Sends an ACK message whose param0 joins description, who acknowledged and the status name.
      // The user "id-1" is shown as internal. Example: "Fire alarm", user "7", status 2 gives
      // "Fire alarm. User ID: '7'. 'With notes'".
      Msg alertMessage = new Msg (sourceObj.CoreType, sourceObj.CoreId, "ACK");

      StringBuilder theDescription = new StringBuilder (description);

      if (userId == "id-1")
      {
        theDescription.Append (". (internal)");
      }else
      {
        theDescription.AppendFormat(". User ID: '{0}'",userId);
      }

      string status;

      // Statuses 0 to 3 have names; any other value shows as "Unknown".
      switch (acknowledgeStatus)
      {
        case 0: status = "Update"; break;
        case 1: status = "Without notes"; break;
        case 2: status = "With notes"; break;
        case 3: status = "In Progress"; break;
        default: status = "Unknown"; break;
      }

      theDescription.AppendFormat (". '{0}'", status);
      alertMessage.SetParam ("param0", theDescription.ToString ());
      TreeBase.SendMessage (alertMessage);
    }

    //--------------------------------------------------------------------------------
    void processAckEvent(Int64 eventTypeId, IDictionary<string, object> prms)
    {
      // Acknowledgement events need acknowledge_status, user_id and event_id, after which the
      // source is found as for hardware events. The description is looked up by event type and the
      // acknowledged event's id, not by the subtype.
      Int64 acknowledgeStatus;
      string userID;
      Int64 eventID ;

      if (
        ! prms.TryGetNonNullableValue <long> ("acknowledge_status", out acknowledgeStatus)
        ||
        ! prms.TryGetReferenceValue <string> ("user_id", out userID)
        ||
        ! prms.TryGetNonNullableValue <long> ("event_id", out eventID)
      )
      {
        Trace.WriteLine("lenelog bdg: wrong basic parameters of ack event!");
        return;
      }

      LNLTreeBase sourceObj;
      var addResult = tryGetEventSource (prms, out sourceObj);

      if (addResult.HasValue && addResult.Value)
        notifyAckMessage (sourceObj, acknowledgeStatus, userID, _eventsHelper.GetDescription (eventTypeId, eventID));
    }

    //--------------------------------------------------------------------------------
    void processControllerBasedStatus(Int64 eventType, Int64 eventSubtype, IDictionary<string, object> prms)
    {
      // Status events with both type and subtype 0 are dropped after source resolution; any other
      // pair becomes a SYSTEM_MESSAGE carrying the helper's description text.
      LNLTreeBase sourceObj;
      var addResult = tryGetEventSource (prms, out sourceObj);

      if (! addResult.HasValue || !addResult.Value)
        return;

      if (
           eventType != 0
        || eventSubtype != 0
      )
      {
        var sDescription = _eventsHelper.GetDescription (eventType, eventSubtype);

        Msg statusMsg = new Msg (sourceObj.CoreType, sourceObj.CoreId, "SYSTEM_MESSAGE");
        statusMsg.SetParam ("param0", sDescription);
        TreeBase.SendMessage (statusMsg);
      }
    }	

    //--------------------------------------------------------------------------------
    async Task eventsTask (CancellationToken token)
    {
      // Background consumer of _eventQueue that runs until _eventsCts is cancelled: each pass
      // drains every queued event, then waits 10 ms. Any exception, including the one raised by
      // Task.Delay on cancellation or one thrown by a handler, is traced once and ends the loop
      // for good.
      try {
      // ConfigureAwait(false) keeps the rest of the loop on thread-pool threads instead of any
      // synchronization context of the constructor's caller.
      await Task.Delay(50).ConfigureAwait(false);

      while (! token.IsCancellationRequested)
      {
        while (_eventQueue.Count > 0 && _eventQueue.TryDequeue(out var prms))
        {
          // Events lacking business_event_class, timestamp or event_type are dequeued and
          // discarded without a trace.
          if (
            prms.TryGetReferenceValue <string> ("business_event_class", out var sEventClass)
            && prms.TryGetNonNullableValue <long> ("timestamp", out long ts )
            && prms.TryGetNonNullableValue <long> ("event_type", out long eType )
          )
          {
            // A missing subtype counts as 0, so such an event is masked under a code ending in
            // "0000".
            if (! prms.TryGetNonNullableValue <long>("event_subtype", out var eSubType))
            {
              eSubType = 0;
            }

            // Masking is checked before the class is examined, so it applies to events, statuses
            // and acknowledgements alike, with the same hex layout as the EVENT action names.
            if ( ! _maskedEvents.Contains (string.Format ("{0:X2}{1:X4}", eType, eSubType) ))
            {
              // Class names other than these three are dropped.
              if ( sEventClass == "hardware_event" )
              {
                processControllerBasedEvent (eType, eSubType, prms, ts);
              }
              else if ( sEventClass == "hardware_status" )
              {
                processControllerBasedStatus (eType, eSubType, prms);
              }
              else if ( sEventClass == "Acknowledgement Event" )
              {
                processAckEvent (eType, prms);
              }
            }
          }  // try get event data
        } // while queue not empty
        
        await Task.Delay(10, token);
      } // while not cancellation
      } catch (Exception e)
      {
        Trace.WriteLine("lenelog. ex " + e.Message);
      }
    }

    //--------------------------------------------------------------------------------
    void onChannelEvent(object sender, ChannelArgs<IDictionary<string, object>> e)
    {
      // Runs on the bridge's thread and only enqueues, so event processing never blocks the
      // bridge.
      _eventQueue.Enqueue(e.Data);
    }

    //--------------------------------------------------------------------------------
    void onChannelException(object sender, ChannelArgs<string> e)
    {
      SendSysMessage(string.Format("Events bridge connection exception"));
    }

    //--------------------------------------------------------------------------------
    void onChannelClosed(object sender, ChannelArgs<string> e)
    {
      SendSysMessage(string.Format("Events bridge connection closed"));
    }

    //--------------------------------------------------------------------------------
    void onChannelFailed(object sender, ChannelArgs<string> e)
    {
      SendSysMessage(string.Format("Events bridge connection failed"));
    }

    //--------------------------------------------------------------------------------
    void onChannelOpened(object sender, ChannelArgs<string> e)
    {
      SendSysMessage(string.Format("Events bridge connection established"));
    }

    //--------------------------------------------------------------------------------
    protected override void onInit(Msg message)
    {
      /* при первой инициализации core сохраняет параметры. читать их обратно не надо. 
       * если при следующем старте параметры изменились Intellect вызовет setParams */
      SprParser.Get().ParseSPRConfig(message, "time_zones", "access_levels", "accounts", "departments", "holidays");
      // Badge custom identifiers are parsed from their own group, after the main configuration
      // groups.
      SprParser.Get().ParseCustomIdentifiers(message, "badges");

      // These handlers push local changes to the server, and do nothing while _dynamicEnabled is
      // false.
      SprParser.Get().OnLevelDynamic += onLevelDynamic;
      SprParser.Get().OnUserDynamic += onUserDynamic;
      SprParser.Get().OnIdentifierDynamic += onIdentifierDynamic;

      // Any value other than "0" turns dynamic sync on.
      _dynamicEnabled = message.GetParam("acs_dynamic")!="0";

      // A new session object is made on each init; the events bridge starts only from
      // onAPISessionOpened, so events flow only after the API session has opened.
      _apiSession = new OpenAccessSession();
      _apiSession.OnSessionOpened += onAPISessionOpened;
      _apiSession.OnSessionFailed += onAPISessionFailed;
      _apiSession.OnSessionRenewal += onSessionRenewal;

      _apiSession.BeginSession(
          new ConnectionParameters(message)
      );
    }

    /// <summary>
    /// Reported as a system message only; the bridge is not restarted on renewal.
    /// </summary>
    private void onSessionRenewal(object sender, ChannelArgs<string> e)
    {
      SendSysMessage ("Connection established. Session renewal.") ;
    }

    //--------------------------------------------------------------------------------
    void onAPISessionFailed(object sender, ChannelArgs<string> e)
    {
      // The failure text from the session is shown as it arrives.
      SendSysMessage (e.Data);
    }

    //--------------------------------------------------------------------------------
    void onAPISessionOpened(object sender, ChannelArgs<string> e)
    {
      SendSysMessage("OpenAccess session created successfuly");
      // Starts the bridge with the string carried by the open notification and connection
      // parameters rebuilt from the current DrarerexParams.
      _eventsBridge.Start(e.Data, new ConnectionParameters(DrarerexParams));
    }

    //--------------------------------------------------------------------------------
    protected override void onSetParams(Msg oldParams)
    {
      // не вызываем _refreshVisible(), поскольку это делается в базовом классе
      base.onSetParams(oldParams);

      // Read again after the base class has applied the new params.
      _dynamicEnabled = DrarerexParams.GetParam("acs_dynamic") != "0";

      var paramsOld = new ConnectionParameters(oldParams);
      var paramsNew = new ConnectionParameters(DrarerexParams);

      // Old and new connection parameters are compared with Equals; only a change restarts the
      // session, any other edit leaves it running.
      if(!paramsOld.Equals(paramsNew))
      {
        _apiSession.BeginSession(paramsNew);
      }
    }

    /// <summary>
    /// Busy flags for the configuration read and the access database write; each is set inside its
    /// queued task and cleared in that task's finally block.
    /// </summary>
    bool _isConfigurationReading;
    bool _isSPRWriting;

    //--------------------------------------------------------------------------------
    protected override void onMessage(Msg message)
    {
      Trace.WriteLine("lenelog: onMessage");
      // Until onInit has run nothing is handled, and the OnDynamic call at the end is skipped too.
      if ( _apiSession == null )
      {
        Trace.WriteLine("lenelog: onMessage fail");
        return ;
      }
      string action = message.Action;

      switch (action)
      {
        case "READ_CONFIG":
          #region CONFIG READING
          // The flag is set when the queued syncCfg starts running, so it turns away a new request
          // only while a read is under way.
          if (_isConfigurationReading)
          {
            SendSysMessage("Configuration reading already in progress.");
            break;
          }

          _apiSession.AddTask(syncCfg);
          #endregion
          break;

        case "WRITE_ACS_DB":
          if (_isSPRWriting)
          {
            SendSysMessage("Access database synchronization already in progress.");
            break;
          }

          // writeSPR runs on the session's task queue, as do all other server tasks.
          _apiSession.AddTask(writeSPR);
          break;

        case "IMPORT":
          if (_isImportInProgress)
          {
            SendSysMessage("OnGuard import already in progress.");
            break;
          }

          // IMPORT sets the flag at once and queues only the first stage; each later stage is
          // queued from one IMPORT_PASSED reply.
          _isImportInProgress = true;

          //считать ВСЕ онлайн сущности и сравнить с бэк-данными
          _apiSession.AddTask(
            (session, token) => 
            onGuardImportTimeZones(
              session,
              message.GetParamAsInt32("import_mode"),
              token
            )
          );
          break;

        case "IMPORT_PASSED":
          // The core answers each CHECK_IMPORT with IMPORT_PASSED carrying the requested mode and
          // the stage just finished. With mode 3: status 1 queues access levels, status 2 queues
          // departments, and status 3 reaches the mode and ends the import.
          int importMode = message.GetParamAsInt32("import_mode");
          int importStatus = message.GetParamAsInt32("import_status");

          // Zero or negative values clear the import flag; these early returns also skip the trace
          // line and the OnDynamic call at the end.
          if (importMode <= 0 || importStatus <= 0)
          {
            _isImportInProgress = false;
            return;
          }
          else if (importStatus >= importMode)
          {
            _isImportInProgress = false;
            SendSysMessage("Import completed");
            return;
          }
          else
          switch (importStatus)
          {
            case TIME_ZONES_IMPORT_STAGE:
              _apiSession.AddTask(
                (session, token) => 
                onGuardImportAccessLevels (
                  session,
                  importMode,
                  token
                )
              );
            break;

            case ACCESS_LEVELS_IMPORT_STAGE: 
              _apiSession.AddTask(
                (session, token) => 
                onGuardImportDepartments(
                  session,
                  importMode,
                  token
                )
              );
            break;

            case DEPARTMENTS_IMPORT_STAGE: 
              _apiSession.AddTask(
                (session, token) => 
                onGuardImportCardHolders(
                  session,
                  importMode,
                  token
                )
              );

            break;

            case CARD_HOLDERS_IMPORT_STAGE: 
              _apiSession.AddTask(
                (session, token) => 
                onGuardImportBadges(
                  session,
                  importMode,
                  token
                )
              );
            break;

            default:
              // A status below the mode that is not one of stages 1 to 4 throws, for example mode
              // 7 with status 5.
              throw new InvalidOperationException(
                string.Format(
                  "bad imports status {0}",
                  importStatus
                )
              );
          }
        break;
      }

      Trace.WriteLine("lenelog: onMessage ends");
      // Every message that did not return early is also handed to SprParser for dynamic
      // processing, with MessageSender for replies.
      SprParser.Get().OnDynamic(message, MessageSender);
    }


    //--------------------------------------------------------------------------------
    List<Msg> getUpdateTreeMessages<T>(IEnumerable<LNLTreeBase> objsCache, List<T> jsonObjs)
      where T: LNLDeviceBaseCfg
    {
      // Compares server hardware objects with existing tree objects and returns create and update
      // messages; objects that are no longer on the server get no message at all.
      var serializer = new JsonSerializer { Formatting = Formatting.Indented };

      List<Msg> retMessages = new List<Msg>();

      foreach (var obj in jsonObjs)
      {
        #region check id and parent id

        // Tree ids are CoreId, a dot and the Elrevex id: object 12 under root "1" gets "1.12" and
        // is parented at "1.<parent id>", or at the root itself when the parent id is blank.
        string intellectID = CoreId + "." + obj.ElrevexID;
        string intellectName = obj.ElrevexName + " (ID "+ obj.ElrevexID + ")";

        string jsonStrEncoded;
        using (StringWriter sw = new StringWriter())
        {
          serializer.Serialize(sw, obj);
          // The indented JSON is Base64 encoded with Encoding.Default and stored as api_data;
          // since it is compared as text, any change in any serialized field triggers an update.
          jsonStrEncoded = Convert.ToBase64String(Encoding.Default.GetBytes(sw.ToString()));
        }

        string intellectParentID = CoreId;

        if (!string.IsNullOrWhiteSpace(obj.ElrevexParentID))
          intellectParentID = (CoreId + "." + obj.ElrevexParentID);

        // Matching needs both core type and id, so the same id under another type counts as a new
        // object.
        LNLTreeBase existedObj = objsCache.FirstOrDefault(
          o => o.CoreType == obj.IntellectCoreType && o.CoreId == intellectID
        );

        if ( existedObj == null )
        {
          retMessages.Add(
            CoreMessageHelper.GetCreateObjectMessage(
              obj.IntellectCoreType,
              intellectParentID,
              new Dictionary<string, object>()
              {
                { "name", intellectName },
                { "objname", intellectName },
                { "objid", intellectID },
                { "api_data", jsonStrEncoded }
              }
            )
          );
        }
        else if ( existedObj.DrarerexParams.GetParam("api_data") != jsonStrEncoded )
        {
          retMessages.Add(
            CoreMessageHelper.GetUpdateObjectMessage(
              existedObj.CoreType,
              existedObj.CoreId,
              new Dictionary<string, object>()
              {
                { "name", intellectName },
                { "api_data", jsonStrEncoded }
              }
            )
          );
        }
        #endregion
      }

      return retMessages;
    }

    bool _isImportInProgress;

    //--------------------------------------------------------------------------------
    async Task writeSPR(IElrevexSession session, CancellationToken token)
    {
      // Set inside the task, so onMessage refuses a second write only while this one runs.
      _isSPRWriting = true;

      try
      {
        SPRReader sprReader = new SPRReader();
        // A false result from the reader ends quietly; exceptions are shown as a system message.
        bool result = await sprReader.ReadAsync(session, token);
        if (!result)
          return;
      }
      catch(Exception e)
      {
        SendSysMessage(e.Message);
      }
      finally
      {
        _isSPRWriting = false;
      }
    }

    //--------------------------------------------------------------------------------
    async Task syncCfg(IElrevexSession session, CancellationToken token)
    {
      _isConfigurationReading = true;
      // Snapshot of existing descendants taken before the reads and used to choose between create
      // and update.
      List<LNLTreeBase> existedObjsCache = FindAllChildren<LNLTreeBase>(true);

      try
      {

        // Element kinds are read one after another, and messages follow this order, so badge types
        // and panels come before readers, inputs and outputs in the batch. A failure on any read
        // skips sending the whole batch.
        List<LNLDeviceBaseCfg> cfgObjects = new List<LNLDeviceBaseCfg>();

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLBadgeType>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLPanel>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLAlarmPanel>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLAlarmInput>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLAlarmOutput>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLArea>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLReader>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLReaderInput1>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLReaderInput2>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLReaderOutput1>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLReaderOutput2>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLOnBoardRelay>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLOffBoardRelay>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLIntrusionZone>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLIntrusionArea>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLLogicalDevice>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLLogicalSubDevice>(
            session,
            SendSysMessage
          )
        );

        cfgObjects.AddRange(
          await APIUtils.ReadElements<LNLElevatorTerminal>(
            session,
            SendSysMessage
          )
        );

        List<Msg> messages =
          getUpdateTreeMessages(
            existedObjsCache,
            cfgObjects
          );

        // The summary text is passed as the fourth Msg argument in the form "param0<...>", for
        // example "param0<Configuration read. Created 3. Updated 1.>".
        StringBuilder sb = new StringBuilder ("param0<Configuration read.");

        if (messages.Count == 0)
        {
          sb.Append (" Nothing to change.");
        }
        else
        {
          int createCount = messages.Count(m => m.Action == "CREATE_OBJECT");
          if (createCount > 0)
            sb.AppendFormat (" Created {0}.", createCount);
      
          int updateCount = messages.Count(m => m.Action == "UPDATE_OBJECT");
          if (updateCount > 0)
            sb.AppendFormat (" Updated {0}.", updateCount);
        }

        sb.Append(">");

        // Added last so it is sent after all object messages.
        messages.Add(
          new Msg (
            CoreType, 
            CoreId,
            "SYSTEM_MESSAGE",
            sb.ToString()
          )
        );
        
        messages.ForEach(
          m => TreeBase.SendMessage (m)
        );
      }
      catch(Exception e)
      {
        SendSysMessage(e.Message);
      }
      finally 
      {
        Trace.WriteLine ("lenelog: syncCfg fin");
        _isConfigurationReading = false;
      }
    }


    //--------------------------------------------------------------------------------
    List<Msg> getUpdateTimeZoneMessages(
      IEnumerable<LNLTimeZone> allElrevexTimeZones,
      IEnumerable<LNLTimeZoneInterval> allElrevexIntervals)
    {
      // Builds time zone import messages. Server zones with id 2 or below are left out; local
      // zones linked to an id the server no longer returns are unlinked by clearing their
      // elrevex_id.
      List<Msg> resultMessages = new List<Msg>();

      //<name>TIME_ZONE 1</name> - нет полного имени. Где ID таймзоны всегда есть
      //<objid>-1</objid> - не нужен

      var elrevexTimeZonesNonPermanent = allElrevexTimeZones.Where(tz => tz.ID > 2).ToList();
      // A non-numeric elrevex_id makes int.Parse throw below, which fails the whole stage.
      var intellectTimezones = SprParser.Get().IntellectTimeZones.Values.Where(tz => !string.IsNullOrWhiteSpace(tz.ExtendedParams ["elrevex_id"])).ToList();

      #region request interesting Elrevex Timezone IDs.
      {
        List<int> allElrevexTzIds =
          elrevexTimeZonesNonPermanent.Select(ltz => ltz.ID).ToList();

        //pick visible intellect timezones
        var intellectTzId2NumberToElrevex = intellectTimezones.ToDictionary<Timezone, int, int>(
          tz => tz.Number,
          tz => int.Parse(tz.ExtendedParams ["elrevex_id"])
        ) ;

        //нет по ID. переносим в 'pending'
        resultMessages.AddRange(
          intellectTzId2NumberToElrevex
          .Where(tz => !allElrevexTzIds.Contains(tz.Value))
          .Select(tz => CoreMessageHelper.GetUpdateObjectMessage ("TIME_ZONE", tz.Key.ToString(), new Dictionary<string, object>{{ "elrevex_id", string.Empty }}))
        );
      }
      #endregion

      // Each remaining server zone becomes one create or update message with its intervals
      // flattened into indexed params.
      foreach (LNLTimeZone elrevexTimeZone in elrevexTimeZonesNonPermanent)
      {
        #region collect time zone intervals
        List<LNLTimeZoneInterval> elrevexIntervals = allElrevexIntervals.Where(
          drarerex => drarerex.TimezoneID == elrevexTimeZone.ID
        ).ToList();
        #endregion

        #region find corresponding Intellect object (if exist)
        string elrevexTimeZoneIDStr = elrevexTimeZone.ID.ToString();

        Timezone intellectTimeZone = intellectTimezones.FirstOrDefault 
          ( 
            tz => tz. ExtendedParams ["elrevex_id"] == elrevexTimeZoneIDStr
          );
        #endregion

        #region create Intellect object parameters
        //get create/update intellect object basic parameters
        Dictionary<string, object> intellectParams 
          = new Dictionary<string, object>
            {
              { "elrevex_id", elrevexTimeZone.ID },
              { "name", string.Format("OnGuard. {0}",elrevexTimeZone.Name) }
            };

        //передать в CORE как есть. таймзоны нуждаются в валидации рил-тайме
        int drarerexIntervalItemIndex = 0;
        foreach (LNLTimeZoneInterval elrevexInterval in elrevexIntervals)
        {
          // Start and end times are stored as HH:mm:ss under INTERVAL.time1.N and
          // INTERVAL.time2.N, with N counting from 0.
          intellectParams.Add(string.Format("INTERVAL.time1.{0}", drarerexIntervalItemIndex), elrevexInterval.StartTime.ToString("HH:mm:ss")) ;
          intellectParams.Add(string.Format("INTERVAL.time2.{0}", drarerexIntervalItemIndex), elrevexInterval.EndTime.ToString("HH:mm:ss")) ;
          // Days form a bit mask: Monday 1, Tuesday 2, Wednesday 4, Thursday 8, Friday 16,
          // Saturday 32, Sunday 64, plus 128 when any of the eight holiday types is set. Monday to
          // Friday gives 31; the same with a holiday type gives 159.
          int days = 0;
          days += (elrevexInterval.Monday ? 1 : 0);
          days += (elrevexInterval.Tuesday ? 2 : 0);
          days += (elrevexInterval.Wednesday ? 4 : 0);
          days += (elrevexInterval.Thursday ? 8 : 0);
          days += (elrevexInterval.Friday ? 16 : 0);
          days += (elrevexInterval.Saturday ? 32 : 0);
          days += (elrevexInterval.Sunday ? 64 : 0);
          days += (
            elrevexInterval.HolidayType1
            || elrevexInterval.HolidayType2
            || elrevexInterval.HolidayType3
            || elrevexInterval.HolidayType4
            || elrevexInterval.HolidayType5
            || elrevexInterval.HolidayType6
            || elrevexInterval.HolidayType7
            || elrevexInterval.HolidayType8
            ? 128
            : 0
          );
          intellectParams.Add(string.Format("INTERVAL.days.{0}", drarerexIntervalItemIndex), days) ;
          drarerexIntervalItemIndex ++;
        }

        //parameters counter
        intellectParams.Add(string.Format("INTERVAL.days.count"), drarerexIntervalItemIndex) ;
        // All three count params equal the number of intervals; a zone without intervals gets
        // counts of 0.
        intellectParams.Add(string.Format("INTERVAL.time1.count"), drarerexIntervalItemIndex) ;
        intellectParams.Add(string.Format("INTERVAL.time2.count"), drarerexIntervalItemIndex) ;

        #endregion

        #region add to output
        // New zones are created with an empty parent id and an objname; existing ones are updated
        // by their local number.
        if (intellectTimeZone == null)
        {
          intellectParams.Add ("objname", string.Format("OnGuard. {0}",elrevexTimeZone.Name));
          resultMessages.Add(
            CoreMessageHelper.GetCreateObjectMessage(
              "TIME_ZONE", 
              string.Empty,
              intellectParams
            )
          );
        }
        else
        {
          resultMessages.Add(
            CoreMessageHelper.GetUpdateObjectMessage(
              "TIME_ZONE",
              intellectTimeZone.Number.ToString(),
              intellectParams
            )
          );
        }
        #endregion
      }

      return resultMessages;
    }

    //--------------------------------------------------------------------------------
    internal static int drarerexTzNumberToElrevexTzNumber (int drarerexNumber)
    {
      // Converts a local time zone number for the server. Never and Always map to the
      // TimeZoneFlags values; a zone with a numeric elrevex_id maps to that id; any other number
      // is shifted by 2, so unlinked local zone 5 becomes 7.
      switch (drarerexNumber)
      {
        case (int) WellknownTZNumbers.Never: 
          return (int) TimeZoneFlags.Never;
        
        case (int) WellknownTZNumbers.Always:
          return (int) TimeZoneFlags.Always;

        default:
          // A time zone imported from the server goes by the server id it is linked to.
          Timezone timezone;
          string elrevexIdString;
          int elrevexId;
          if (SprParser.Get().IntellectTimeZones.TryGetValue(drarerexNumber, out timezone)
            && timezone.ExtendedParams.TryGetValue("elrevex_id", out elrevexIdString) && int.TryParse(elrevexIdString, out elrevexId))
            return elrevexId;
          return drarerexNumber + 2 ;
      }
    }

    //--------------------------------------------------------------------------------
    List<Msg> getUpdateLevelMessages(
      IEnumerable<LNLAccessLevel> elrevexLevels
      , IEnumerable<LNLAccessLevelReaderAssignment> elrevexAssignment
      , IEnumerable<Reader> drarerexReaders
    )
    {
      // Builds access level import messages in the same way as time zones: unlink levels whose
      // server id is gone, then create or update one level per server level, with its reader
      // assignments as indexed READER params.
      List<Msg> resultMessages = new List<Msg>();

      var intellectLevels = SprParser.Get().IntellectLevels.Values.Where(al => !string.IsNullOrWhiteSpace(al.ExtendedParams ["elrevex_id"])).ToList();
      var intellectTimezones = SprParser.Get().IntellectTimeZones.Values.Where(tz => !string.IsNullOrWhiteSpace(tz.ExtendedParams ["elrevex_id"])).ToList();

      #region request interesting Elrevex Levels IDs.
      {
        List<int> allElrevexLevelIds =
          elrevexLevels.Select(ltz => ltz.ID).ToList();

        //pick visible intellect levels
        var intellectLevelNumber2ElrevexLevelId = intellectLevels.ToDictionary <Level, int, int>(
          tz => tz.Number,
          tz => int.Parse(tz.ExtendedParams ["elrevex_id"])
        ) ;

        //нет по ID. переносим в 'pending'
        resultMessages.AddRange(
          intellectLevelNumber2ElrevexLevelId
          .Where(tz => !allElrevexLevelIds.Contains(tz.Value))
          .Select(tz => CoreMessageHelper.GetUpdateObjectMessage ("LEVEL", tz.Key.ToString(), new Dictionary<string, object>{{ "elrevex_id", string.Empty }}))
        );
      }
      #endregion

      foreach (LNLAccessLevel elrevexLevel in elrevexLevels)
      {
        #region collect level assignment
        List<LNLAccessLevelReaderAssignment> elrevexLevelAssignments = elrevexAssignment.Where(
          l => l.AccessLevelID == elrevexLevel.ID
        ).ToList();
        #endregion

        #region find corresponding Intellect object (if exist)
        string elrevexLevelIDStr = elrevexLevel.ID.ToString();

        Level intellectLevel = intellectLevels.FirstOrDefault (
          tz => tz. ExtendedParams ["elrevex_id"] == elrevexLevelIDStr
        );
        #endregion

        #region create/update Intellect object parameters
        //get create/update intellect object basic parameters
        Dictionary<string, object> intellectParams 
          = new Dictionary<string, object>
            {
              { "elrevex_id", elrevexLevel.ID },
              { "name", string.Format("OnGuard. {0}",elrevexLevel.Name) }
            };

        //постоянные уровни доступа не включены в выборку. конвертируем, если нужно 
        int drarerexReaderIndex = 0;
        foreach (LNLAccessLevelReaderAssignment assg in elrevexLevelAssignments)
        {
          // создавать назначения только для считанных контроллеров/считывателей
          string expectedReaderId = string.Format("{0}.{1}.{2}", CoreId, assg.PanelID, assg.ReaderID);

          if (drarerexReaders.Any(r => r.CoreId == expectedReaderId ))
          {
            string drarerexTimezoneNumber ;

            // Server zone 0 or 1 becomes "-", 2 becomes "*", and any other must have a linked
            // local zone; an unlinked zone skips that reader with a trace line, which is why time
            // zones are imported at an earlier stage.
            switch (assg.TimezoneID)
            {
              case 0:
              case 1:
                drarerexTimezoneNumber = "-";
                break;

              case 2:
                drarerexTimezoneNumber = "*";
                break;

              default:
                string elrevexTimeZoneIDString = assg.TimezoneID.ToString();
                Timezone drarerexTz = intellectTimezones.FirstOrDefault(
                  tz => tz.ExtendedParams ["elrevex_id"] == elrevexTimeZoneIDString
                );

                if (drarerexTz == null)
                {
                  Trace.WriteLine(string.Format("lenelog: spr, getUpdateLevelMessages. Failed to find link with elrevex TimeZone {0}",assg.TimezoneID));
                  continue ;
                }

                drarerexTimezoneNumber = drarerexTz.Number.ToString();
                break;
            }
            intellectParams.Add(string.Format("READER.reader_type.{0}",drarerexReaderIndex), "LENELOG_READER") ;
            intellectParams.Add(string.Format("READER.reader_id.{0}",drarerexReaderIndex), expectedReaderId) ;
            intellectParams.Add(string.Format("READER.time_zone.{0}",drarerexReaderIndex), drarerexTimezoneNumber) ;

            // Arm and disarm are empty and not_download_cards is 1 for every exported reader.
            intellectParams.Add(string.Format("READER.arm.{0}",drarerexReaderIndex), string.Empty);
            intellectParams.Add(string.Format("READER.disarm.{0}",drarerexReaderIndex), string.Empty);
            intellectParams.Add(string.Format("READER.not_download_cards.{0}",drarerexReaderIndex), 1);
            drarerexReaderIndex++;
          }
        }

        // All six count params equal the number of readers actually exported, skipped ones
        // excluded.
        intellectParams.Add(string.Format("READER.reader_type.count"), drarerexReaderIndex);
        intellectParams.Add(string.Format("READER.reader_id.count"), drarerexReaderIndex);
        intellectParams.Add(string.Format("READER.arm.count"), drarerexReaderIndex);
        intellectParams.Add(string.Format("READER.disarm.count"), drarerexReaderIndex);
        intellectParams.Add(string.Format("READER.not_download_cards.count"), drarerexReaderIndex);
        intellectParams.Add(string.Format("READER.time_zone.count"), drarerexReaderIndex) ;

        #endregion

        #region add to output
        if (intellectLevel == null)
        {
          intellectParams.Add ("objname", string.Format("OnGuard. {0}",elrevexLevel.Name));
          resultMessages.Add(
            CoreMessageHelper.GetCreateObjectMessage(
              "LEVEL", 
              string.Empty,
              intellectParams
            )
          );
        }
        else
        {
          resultMessages.Add(
            CoreMessageHelper.GetUpdateObjectMessage(
              "LEVEL",
              intellectLevel.Number.ToString(),
              intellectParams
            )
          );
        }
        #endregion
      }

      return resultMessages;
    }

    //--------------------------------------------------------------------------------
    List<Msg> getDepartmentMessages(
      List<LNLDepartment> elrevexDepartments
    )
    {
      // The synthetic default department is added to the caller's own list, so the list passed in
      // is changed.
      elrevexDepartments.Add(new LNLDepartment()
      {
        Name = "OnGuard default department",
        ID = ELREVEX_DEFAULT_DEPARTMENT_FAKE_ID
      });

      List<Msg> resultMessages = new List<Msg>();

      var intellectDepartments = SprParser.Get().IntellectDepartments.Values.Where(d => !string.IsNullOrWhiteSpace(d.ExtendedParams ["elrevex_id"])).ToList();

   // Only departments without a local link are created; linked departments are never updated or
   // unlinked here.
   foreach (LNLDepartment elrevexDepartment in elrevexDepartments)
      {
        #region find corresponding Intellect object (if exist)
        string elrevexDepartmentIDStr = elrevexDepartment.ID.ToString();

        //ищем Подразделение для convert
        Department intellectDepartment = intellectDepartments.FirstOrDefault 
          ( 
            tz => tz. ExtendedParams ["elrevex_id"] == elrevexDepartmentIDStr
          );
        #endregion

        #region create/update Intellect object parameters
        //get create/update intellect object basic parameters
        Dictionary<string, object> intellectParams 
          = new Dictionary<string, object>
            {
              { "elrevex_id", elrevexDepartment.ID }
            };

        #endregion

        #region add to output
        if (intellectDepartment == null)
        {
          intellectParams.Add ("objname", elrevexDepartment.Name);
          intellectParams.Add ("name", elrevexDepartment.Name) ;
          resultMessages.Add(
            CoreMessageHelper.GetCreateObjectMessage(
              "DEPARTMENT", 
              string.Empty,
              intellectParams
            )
          );
        }
        #endregion
      }

      return resultMessages;
    }

    //--------------------------------------------------------------------------------
    List<Msg> getCardholdersMessages(
      List<LNLCardholder> elrevexCardHolders
    )
    {
      //Конвертировать Card holder список. elrevex_id <> cardholder_id

      List<Msg> resultMessages = new List<Msg>();

      // Builds cardholder import messages: unlink local users whose server ids are gone, create
      // missing persons under their department, and update persons whose names differ.
      var intellectDepartments = SprParser.Get().IntellectDepartments.Values.Where(d => !string.IsNullOrWhiteSpace(d.ExtendedParams ["elrevex_id"])).ToList();

      var intellectUsers = SprParser.Get().IntellectUsers.Values.Where(u => !string.IsNullOrWhiteSpace(u.ExtendedParams ["elrevex_id"])).ToList();

      #region request interesting Elrevex Cardholder IDs.
      {
        // Users linked to ids the server no longer returns are unlinked along with every custom
        // identifier they own, of any type; for each user the person update comes first, then its
        // identifiers'.
        List<int> allElrevexCardholderIds =
          elrevexCardHolders.Select(lch => lch.ID).ToList();

        //pick visible intellect users
        var intellectUsersToUnlink = intellectUsers.ToDictionary<User, string, int>(
          u => u.Id,
          u => int.Parse(u.ExtendedParams["elrevex_id"])
        )
        .Where(u => !allElrevexCardholderIds.Contains(u.Value))
        .ToList();

        //тянем ВСЕ объекты Identifier
        resultMessages.AddRange(
          from ulinkedUser in intellectUsersToUnlink
          //удалить пользователя
          let userUnlinkMessage = CoreMessageHelper.GetUpdateObjectMessage(
            "PERSON",
            ulinkedUser.Key,
            new Dictionary<string, object>{{ "elrevex_id", string.Empty }}
          )
          //удалить все ситемные идентификаторы пользователя
          let allRelatedCII = SprParser.Get().CustomIdentifiers
          .Where(
            ci => ci.Value.UserId == ulinkedUser.Key
          )
          .ToList()
          let identifiersUnlink = allRelatedCII
          .Select(
            ci => 
            CoreMessageHelper.GetUpdateObjectMessage (
              ci.Value.Type, 
              ci.Value.Id, 
              new Dictionary<string, object>{{ "elrevex_id", string.Empty }}
            )
          )
          from msg in (new List<Msg>(){userUnlinkMessage}).Concat(identifiersUnlink)
          select msg
        );
      }
      #endregion

   foreach (LNLCardholder elrevexCardholder in elrevexCardHolders)
      {
        #region find corresponding Intellect object (if exist)
        string elrevexUserIDStr = elrevexCardholder.ID.ToString();

        //ищем пользователя
        var intellectUser = intellectUsers.FirstOrDefault (
          tz => tz. ExtendedParams ["elrevex_id"] == elrevexUserIDStr
        );
        #endregion

        #region create/update Intellect object parameters
        //get create/update intellect object basic parameters
        Dictionary<string, object> intellectParams 
          = new Dictionary<string, object>
          {
            { "elrevex_id", elrevexCardholder.ID }
          };

        if (intellectUser == null)
        {
          // New cardholders get the last name as name and objname, the first name as surname, the
          // middle name as patronymic, plus phones and email.
          intellectParams.Add ("objname", elrevexCardholder.LASTNAME);
          intellectParams.Add ("name", elrevexCardholder.LASTNAME);
          intellectParams.Add ("surname", elrevexCardholder.FIRSTNAME);
          intellectParams.Add ("patronymic", elrevexCardholder.MIDNAME);
          intellectParams.Add ("phone", elrevexCardholder.PHONE);
          intellectParams.Add ("email", elrevexCardholder.EMAIL);
          intellectParams.Add ("teleph_work", elrevexCardholder.OPHONE);
          // DEPT null or 0 falls back to the synthetic default department; when no local
          // department links to the id, the cardholder is skipped with a trace line, so
          // departments must already be imported.
          string elrevexDepartmentID = (elrevexCardholder.DEPT != null && elrevexCardholder.DEPT != 0)
              ? elrevexCardholder.DEPT.ToString()
              : ELREVEX_DEFAULT_DEPARTMENT_FAKE_ID.ToString();
          Department intellectDepartment = intellectDepartments.FirstOrDefault(
            d => d.ExtendedParams["elrevex_id"] == elrevexDepartmentID
          );
          if (intellectDepartment != null)
          {
            resultMessages.Add(
              CoreMessageHelper.GetCreateObjectMessage( "PERSON", intellectDepartment.Id.ToString(), intellectParams)
            );
          }else
          {
            Trace.WriteLine(string.Format("lenelog: spr, getCardholdersMessages. Failed to find link with elrevex Department {0} for cardholder {1}",elrevexDepartmentID, elrevexCardholder.ID));
          }
        }
        else
        {
          string intellectPatronymic=intellectUser.ExtendedParams["patronymic"];
          string intellectSurname=intellectUser.ExtendedParams["surname"];

          // Existing users are left alone when name, patronymic and surname already match, with
          // null server names read as empty; otherwise the update sent carries only elrevex_id.
          if (intellectUser.Name == elrevexCardholder.LASTNAME
          && intellectPatronymic == (elrevexCardholder.MIDNAME ?? String.Empty) 
          && intellectSurname == (elrevexCardholder.FIRSTNAME ?? String.Empty))
          {
            continue;
          }

          resultMessages.Add(
            CoreMessageHelper.GetUpdateObjectMessage(
              "PERSON",
              intellectUser.Id,
              intellectParams
            )
          );
        }
        #endregion
      }

      return resultMessages;
    }

    private List<Msg> getBadgesMessages(List<LNLBadge> elrevexBadges, List<LNLAccessLevelBadgeAssignment> elrevexAssignment)
    {
      List<Msg> resultMessages = new List<Msg>();

      // Only linked local users can own imported badges.
      var intellectUsers = SprParser.Get().IntellectUsers.Values.Where(u => !string.IsNullOrWhiteSpace(u.ExtendedParams ["elrevex_id"])).ToList();

      // Local badges are keyed by parsed elrevex_id; a non-numeric id or two badges with the same
      // id make this throw, which fails the stage.
      var intellectBadges = SprParser.Get().CustomIdentifiers
          .Where(cii => cii.Value.Type == "ELREVEX_BADGE" && !string.IsNullOrEmpty(cii.Value.ExtendedParams["elrevex_id"]))
          .ToDictionary(p => Int32.Parse(p.Value.ExtendedParams["elrevex_id"]), p => p.Value);

      foreach (LNLBadge elrevexBadge in elrevexBadges)
      {
        #region find corresponding Intellect object (if exist)
        string elrevexUserIDStr = elrevexBadge.PERSONID.ToString();

        //ищем пользователя
        User intellectUser = intellectUsers.FirstOrDefault (
          tz => tz. ExtendedParams ["elrevex_id"] == elrevexUserIDStr
        );
        // Badges whose owner has no linked local user are skipped with a trace line.
        if (intellectUser == null)
          {
            Trace.WriteLine(string.Format("lenelog: spr, getBadgesMessages. Failed to find link with elrevex User {0} for badge {1}",elrevexBadge.PERSONID, elrevexBadge.ID));
             continue;
          }
          

        CustomIdentifier existingIntellectBadge;

        // Looked up by BADGEKEY, the same value checkEventCredentials matches against badge_key in
        // events.
        var intellectBadgeExist = intellectBadges.TryGetValue(elrevexBadge.BADGEKEY, out existingIntellectBadge);
        
        Dictionary<string, object> intellectParams;
        intellectParams = elrevexBadge.GetIntellectParameters();

        #endregion

//при синхронизации апдейт не апдейтим а добавляем. это однократный процесс
        if (!intellectBadgeExist)
        {
          // Only new badges are created, under the owning user and named "Badge <key> (<issue
          // code>)", e.g. "Badge 1234 (1)"; existing badges get no update.
          string badgeName = string.Format("Badge {0} ({1})", elrevexBadge.BADGEKEY, elrevexBadge.ISSUECODE);
          intellectParams.Add ("name", badgeName);
          intellectParams.Add ("objname", badgeName);
          resultMessages.Add(
            CoreMessageHelper.GetCreateObjectMessage(
              "ELREVEX_BADGE",
              intellectUser.Id,
              intellectParams
            )
          );
        }
      }

      return resultMessages;
    }

    #endregion

    /// <summary>
    /// Each import stage returns early, clearing the import flag, when the requested mode is below
    /// its stage; otherwise it reads, builds messages and reports through sendImportMessages. On an
    /// exception only a failure text is sent and no CHECK_IMPORT follows, so the chain stops there
    /// and this method leaves the flag as it is.
    /// </summary>
    private async Task onGuardImportBadges (
      IElrevexSession session, int mode, CancellationToken token
    )
    {
      if (mode < BADGES_IMPORT_STAGE)
      {
        _isImportInProgress = false;
        return;
      }

      try
      {
        var elrevexBadges  = await APIUtils.ReadElements<LNLBadge>(session, SendSysMessage);
        var elrevexAssignment  = await APIUtils.ReadElements<LNLAccessLevelBadgeAssignment>(session, SendSysMessage);
        var messages = getBadgesMessages(
          elrevexBadges,
          elrevexAssignment
        );

        sendImportMessages (ref messages, mode, BADGES_IMPORT_STAGE);
      }
      catch (Exception e)
      {
        SendSysMessage(string.Format("Badges import failed: {0}",e.Message));
      }
      finally 
      {
        Trace.WriteLine ("lenelog: import badges fin");
      }
    }

    private async Task onGuardImportCardHolders (
      IElrevexSession session, int mode, CancellationToken token
    )
    {
      if (mode < CARD_HOLDERS_IMPORT_STAGE)
      {
        _isImportInProgress = false;
        return;
      }

      try
      {
        var elrevexCardHolders  = await APIUtils.ReadElements<LNLCardholder>(session, SendSysMessage);

        var messages = getCardholdersMessages(
          elrevexCardHolders
        );

        sendImportMessages (ref messages, mode, CARD_HOLDERS_IMPORT_STAGE);
      }
      catch (Exception e)
      {
        SendSysMessage(string.Format("Cardholders import failed: {0}",e.Message));
      }
      finally 
      {
        Trace.WriteLine ("lenelog: import cardholders fin");
      }
    }

    private async Task onGuardImportDepartments (
      IElrevexSession session, int mode, CancellationToken token
    )
    {
      if (mode < DEPARTMENTS_IMPORT_STAGE)
      {
        _isImportInProgress = false;
        return;
      }

      try
      {
        var elrevexDepartments  = await APIUtils.ReadElements<LNLDepartment>(session, SendSysMessage);

        var messages = getDepartmentMessages(
          elrevexDepartments
        );

        sendImportMessages (ref messages, mode, DEPARTMENTS_IMPORT_STAGE);
      }
      catch (Exception e)
      {
        SendSysMessage(string.Format("Departments import failed: {0}",e.Message));
      }
      finally 
      {
        Trace.WriteLine ("lenelog: import departments fin");
      }
    }

    private async Task onGuardImportAccessLevels (
      IElrevexSession session, int mode, CancellationToken token
    )
    {
      if (mode < ACCESS_LEVELS_IMPORT_STAGE)
      {
        _isImportInProgress = false;
        return;
      }

      try
      {
        // Snapshot of tree readers, used to keep only assignments to readers that exist locally.
        var drarerexReaders = FindAllChildren<Reader>(true);

        var elrevexAccessLevels  = await APIUtils.ReadElements<LNLAccessLevel>(session, SendSysMessage);
        var elrevexAccessLevelsAssignment = await APIUtils.ReadElements<LNLAccessLevelReaderAssignment>(session, SendSysMessage);

        var messages = getUpdateLevelMessages(
          elrevexAccessLevels,
          elrevexAccessLevelsAssignment,
          drarerexReaders
        );

        sendImportMessages (ref messages, mode, ACCESS_LEVELS_IMPORT_STAGE);
      }
      catch (Exception e)
      {
        SendSysMessage(string.Format("AccessLevels import failed: {0}",e.Message));
      }
      finally 
      {
        Trace.WriteLine ("lenelog: import accesslevels fin");
      }
    }

    //--------------------------------------------------------------------------------
    private async Task onGuardImportTimeZones (
      IElrevexSession session, int mode, CancellationToken token
    )
    {
      if (mode < TIME_ZONES_IMPORT_STAGE)
      {
        _isImportInProgress = false;
        return;
      }

      try
      {
        var elrevexTimeZones = await APIUtils.ReadElements<LNLTimeZone>(session, SendSysMessage);

        var elrevexIntervals = await APIUtils.ReadElements<LNLTimeZoneInterval>(session, SendSysMessage);
        
        var messages = getUpdateTimeZoneMessages(
          elrevexTimeZones,
          elrevexIntervals
        );

        sendImportMessages (ref messages, mode, TIME_ZONES_IMPORT_STAGE);
      }
      catch (Exception e)
      {
        SendSysMessage(string.Format("Timezones import failed: {0}",e.Message));
      }
      finally 
      {
        Trace.WriteLine ("lenelog: import timezones fin");
      }
    }

    //--------------------------------------------------------------------------------
    const int TIME_ZONES_IMPORT_STAGE = 1;
    /// <summary>
    /// Stage numbers fix the import order; mode names the last stage wanted, so mode 2 imports time
    /// zones and access levels only.
    /// </summary>
    const int ACCESS_LEVELS_IMPORT_STAGE = 2;
    const int DEPARTMENTS_IMPORT_STAGE = 3;
    const int CARD_HOLDERS_IMPORT_STAGE = 4;
    const int BADGES_IMPORT_STAGE = 5;

    void sendImportMessages (ref List<Msg> messages, int mode, int status)
    {
      // More than 1000 messages go out as one BIG_UPDATE whose data is the Base64 of each
      // message's ToString on its own line; smaller sets are sent one by one.
      if (messages.Count > 1000)
      {
        StringBuilder sb = new StringBuilder();
        messages.ForEach (m => sb.AppendLine (m.ToString()));
        string bigData = sb.ToString().ToBase64();
        Msg bigUpdateMessage = new Msg (CoreType, CoreId, "BIG_UPDATE");
        bigUpdateMessage.SetParam ("data", bigData);
        TreeBase.SendMessage(bigUpdateMessage);
      }
      else
      {
        messages.ForEach(
          m => TreeBase.SendMessage (m)
        );
      }

      // CHECK_IMPORT reports counts by action and the stage just finished; the core's
      // IMPORT_PASSED reply drives the next stage in onMessage.
      Msg checkMessage = new Msg (CoreType, CoreId, "CHECK_IMPORT");
      checkMessage.SetParam ("import_mode", mode);
      checkMessage.SetParam ("import_status", status);
      checkMessage.SetParam ("import_created", messages.Count(m => m.Action == "CREATE_OBJECT"));
      checkMessage.SetParam ("import_updated", messages.Count(m => m.Action == "UPDATE_OBJECT"));
      checkMessage.SetParam ("import_removed", messages.Count(m => m.Action == "DELETE_OBJECT"));
      TreeBase.SendMessage (checkMessage);
    }

    async Task deleteInstance <T>(IElrevexSession elrevexSession, string elrevexIDString, string objName, object logDrarerexIdOrNumber, string logObjDescription)
      where T: LNLBaseCfg
    {
      // Deletes one server object by numeric id; a non-numeric id or a failed delete is only
      // traced, while success shows objName as a system message.
      int elrevexID;
      if (!int.TryParse (elrevexIDString, out elrevexID))
      {
        Trace.WriteLine(string.Format("lenelog spr dyn: unable to delete {0} {1} because... Elrevex ID '{2}' is bad", logObjDescription, logDrarerexIdOrNumber, elrevexIDString));
        return ;
      }

      if (await APIUtils.DeleteInstanceAsync<T>(elrevexSession, elrevexID))
      {
        SendSysMessage(string.Format("{0} {1} removed", logObjDescription, objName));
      }
      else
      {
        Trace.WriteLine(string.Format("lenelog spr dyn: unable to delete {0} {1} because...", logObjDescription, logDrarerexIdOrNumber));
      }
    }

    //--------------------------------------------------------------------------------
    async Task createLevel(IElrevexSession elrevexSession, Level level)
    {
      // Creates a level in two steps: adds it by name, writes the new server id back to the local
      // level, then sets its readers through ModifyLevelAsync.
      LNLAccessLevelProp levelProps = new LNLAccessLevelProp(level.ExtendedParams ["name"], false);

      try
      {
        var elrevexLevel = await APIUtils.AddInstanceAsync<LNLAccessLevel>(
          elrevexSession, 
          JObject.FromObject(levelProps) // custom object and write readonly properties
        );

        if (elrevexLevel == null)
        {
          Trace.WriteLine(string.Format("lenelog spr dyn: unable to add Level {0} because... null returned!", level.Number));
          return ;
        }

        TreeBase.SendMessage(CoreMessageHelper.GetUpdateObjectMessage(
          "LEVEL",
          level.Number.ToString (),
          new Dictionary<string, object>
          {
            { "elrevex_id", elrevexLevel.ElrevexID }
          }
        ));

        // Reader-type access points map id to server time zone; an id such as "<root>.12.3" yields
        // panel 12 and reader 3 from its second and third dot-separated parts.
        var readersDict = level.AccessPoints
          .Where (ap => ap.Type == "LENELOG_READER" )
          .ToDictionary(
            ap => ap.Id,
            ap => drarerexTzNumberToElrevexTzNumber (ap.TimeZone)
          );

        var levelChanges = new AccessLevel {
          Name = level.ExtendedParams ["name"],
          Readers = readersDict.Select(ap =>
            {
              var iv = ap.Key.Split('.');
              return new Readers() {
                Panel_id = Int32.Parse(iv[1]),
                Reader_id = Int32.Parse(iv[2]),
                Timezone_id = ap.Value,
              };
            }
          ).ToList()
        };

        // The level already exists on the server here and is already linked locally, even if
        // setting its readers fails.
        var elrevexLevelRes = await elrevexSession.ModifyLevelAsync(elrevexLevel.ID, levelChanges);

        if (elrevexLevelRes != null)
        {
          SendSysMessage(string.Format("Access Level {0} added", level.ExtendedParams ["name"]));
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine(string.Format("lenelog spr dyn: unable to add Level {0} because {1}", level.Number, e.ToString()));
        return ;
      }
    }

    //--------------------------------------------------------------------------------
    async Task modifyLevel(IElrevexSession elrevexSession, Level level)
    {
      string elrevexLevelIDString = (string)level.ExtendedParams ["elrevex_id"];

      int elrevexLevelID;
      if (!int.TryParse (level.ExtendedParams ["elrevex_id"], out elrevexLevelID))
      {
        Trace.WriteLine(string.Format("lenelog spr dyn: unable to modify Level {0} because elrevex id '{1}' is bad", level.Number, elrevexLevelIDString));
        return ;
      }

      try
      {
        var elrevexLevel = await APIUtils.ReadElementByID<LNLAccessLevel>(
          elrevexSession,
          elrevexLevelID
        );

        if (elrevexLevel == null)
        {
          Trace.WriteLine(string.Format("lenelog spr dyn: unable to modify Level {0} because elrevex level with id '{1}' is absent", level.Number, elrevexLevelIDString));
        }

        // Current reader assignments for this level are fetched with a filter and keyed like local
        // reader ids.
        var elrevexLevelAssignments = await APIUtils.ReadElements<LNLAccessLevelReaderAssignment> (
          elrevexSession,
          null,
          string.Format("AccessLevelID={0}", elrevexLevelID)
        );

        var elrevexApToTzSync = elrevexLevelAssignments.ToDictionary (
          la => string.Format ("{0}.{1}.{2}",CoreId,la.PanelID,la.ReaderID),
          la => la.TimezoneID
        );

        var readersDict = level.AccessPoints
          .Where (ap => ap.Type == "LENELOG_READER" )
          .ToDictionary(
            ap => ap.Id,
            ap => drarerexTzNumberToElrevexTzNumber (ap.TimeZone)
          );

        // Changes are sent only when the reader sets differ in size or any reader's zone differs:
        // local {r1:7} against server {r1:7} is unchanged, while {r1:7, r2:2} is sent.
        if (
          readersDict.Count != elrevexApToTzSync.Count
          ||
          ! readersDict.All (i => elrevexApToTzSync.ContainsKey(i.Key) && elrevexApToTzSync[i.Key] == i.Value)
        )
        {
          // The full reader list is sent, not only the readers that differ.
          var levelChanges = new AccessLevel {
            Name = level.ExtendedParams ["name"],
            Readers = readersDict.Select(ap =>
              {
                var iv = ap.Key.Split('.');
                return new Readers() {
                  Panel_id = Int32.Parse(iv[1]),
                  Reader_id = Int32.Parse(iv[2]),
                  Timezone_id = ap.Value,
                };
              }
            ).ToList()
          };

          var elrevexLevelRes = await elrevexSession.ModifyLevelAsync(elrevexLevelID, levelChanges);
          if (elrevexLevelRes != null)
          {
            SendSysMessage(string.Format("Access Level {0} updated", level.ExtendedParams ["name"]));
            return ;
          }

        } else {
          Trace.WriteLine(string.Format("lenelog spr dyn: Modify Level {0} not changed!", level.Number));
        }
      }
      catch (Exception e)
      {
        Trace.WriteLine(string.Format("lenelog spr dyn: Modify Level {0} (elrevex: {1}) unexpected error: {2}", level.Number, elrevexLevelID, e.Message));
      }
    }

    //--------------------------------------------------------------------------------
    void onLevelDynamic(object sender, DynamicArgs<Level> e)
    {
      if(!_dynamicEnabled)
        return;

      if(e.ObjOld == null && e.ObjNew == null)
        return;

      // A level counts as linked when elrevex_id is non-blank and not "0".
      bool objWasLinked = e.ObjOld != null
        && ! string.IsNullOrWhiteSpace (e.ObjOld.ExtendedParams ["elrevex_id"])
        && e.ObjOld.ExtendedParams ["elrevex_id"] != "0";

      bool objNowLinked = e.ObjNew != null
        && ! string.IsNullOrWhiteSpace (e.ObjNew.ExtendedParams ["elrevex_id"])
        && e.ObjNew.ExtendedParams ["elrevex_id"] != "0";

      // A level that has just gained a link triggers no server call.
      if ( ! objWasLinked && objNowLinked )
      {
        //do nothing
      }
      else if ( objWasLinked && ! objNowLinked )
      {
        // Losing a link deletes the server level only when the local level was removed; clearing
        // elrevex_id on a level that still exists, as the import unlink does, sends nothing.
        if (e.ObjNew == null)
        {
          _apiSession.AddTask(
            (ls, ct) => deleteInstance <LNLAccessLevel> (
              ls, e.ObjOld.ExtendedParams ["elrevex_id"], e.ObjOld.ExtendedParams ["name"], e.ObjOld.Number, "Access Level"
            )
          );
          return ;
        }
      }
      else if ( objWasLinked && objNowLinked ) //&& isNowLinked
      {
        // A level linked both before and after is compared with the server copy and modified if
        // needed.
        _apiSession.AddTask(
          async (ls, ct) => await modifyLevel(ls, e.ObjNew)
        );
      }
      else if ( !objWasLinked && e.ObjNew != null )
      {
        // A new or changed level without a link is created on the server, and createLevel then
        // links it.
        _apiSession.AddTask(
          async (ls, ct) => await createLevel(ls, e.ObjNew)
        );
      }
    }

    //--------------------------------------------------------------------------------
    async Task modifyCardholder(IElrevexSession elrevexSession, User user)
    {
      string elrevexCardholderIDString = (string)user.ExtendedParams ["elrevex_id"];

      int elrevexCardholderID;
      if (!int.TryParse (user.ExtendedParams ["elrevex_id"], out elrevexCardholderID))
      {
        Trace.WriteLine(string.Format("lenelog spr dyn: unable to modify Cardholder {0} because elrevex id '{1}' is bad", user.Id, elrevexCardholderIDString));
        return ;
      }

      try
      {
        var elrevexCardholder = await APIUtils.ReadElementByID<LNLCardholder>(
          elrevexSession,
          elrevexCardholderID
        );

        if (elrevexCardholder == null)
        {
          Trace.WriteLine(string.Format("lenelog spr dyn: unable to modify Cardholder {0} because elrevex Cardholder with id '{1}' is absent", user.Id, elrevexCardholderIDString));
        }

        // GetChanges returns null when the server copy already matches the local user, and then
        // nothing is sent.
        var changes = elrevexCardholder.GetChanges(user, elrevexCardholderID);
        if (changes == null)
        {
          Trace.WriteLine(string.Format("lenelog spr dyn: unable to modify Cardholder {0} because elrevex Cardholder with id '{1}' is equal", user.Id, elrevexCardholderIDString));
          return ;
        }

        var elrevexCardholderRes = await APIUtils.ModifyInstanceAsync<LNLCardholder> (elrevexSession, changes);
        if (elrevexCardholderRes != null)
        {
          SendSysMessage(string.Format("Cardholder {0} updated", user.Name));
          return ;
        }

        Trace.WriteLine(string.Format("lenelog spr dyn: unable to modify Cardholder {0} because result is null...", user.Id));
      }
      catch (Exception e)
      {
        SendSysMessage(string.Format("Cardholder {0} update failed!", user.Name));
        Trace.WriteLine(string.Format("lenelog spr dyn: Modify Cardholder {0} (elrevex: {1}) unexpected error: {2}", user.Id, elrevexCardholderID, e.Message));
      }
    }

    //--------------------------------------------------------------------------------
    async Task createCardholder(IElrevexSession elrevexSession, User user)
    {
      JObject jCardholderProps = LNLCardholder.CreateData(user);

      try
      {
        var elrevexCardholder = await APIUtils.AddInstanceAsync<LNLCardholder>(elrevexSession, jCardholderProps);

        if (elrevexCardholder == null)
        {
          Trace.WriteLine(string.Format("lenelog spr dyn: unable to add Cardholder {0} because... null returned!", user.Id));
          return ;
        }

        // Writes the new server id back so later edits to this person take the modify path in
        // onUserDynamic.
        TreeBase.SendMessage(CoreMessageHelper.GetUpdateObjectMessage(
          "PERSON",
          user.Id,
          new Dictionary<string, object>
          {
            { "elrevex_id", elrevexCardholder.ElrevexID }
          }
        ));

        SendSysMessage(string.Format("Cardholder {0} added", user.Name));
      }
      catch (Exception e)
      {
        SendSysMessage(string.Format("Cardholder {0} addition failed!", user.Name));
        Trace.WriteLine(string.Format("lenelog spr dyn: unable to add Cardholder {0} because {1}", user.Id, e.ToString()));
        return ;
      }
    }

    //--------------------------------------------------------------------------------
    void onUserDynamic(object sender, DynamicArgs<User> e)
    {
      if(!_dynamicEnabled)
        return;

      if(e.ObjOld == null && e.ObjNew == null)
        return;

      // Same link rules and outcomes as onLevelDynamic, applied to persons.
      bool objWasLinked = e.ObjOld != null
        && ! string.IsNullOrWhiteSpace (e.ObjOld.ExtendedParams ["elrevex_id"])
        && e.ObjOld.ExtendedParams ["elrevex_id"] != "0";

      bool objNowLinked = e.ObjNew != null
        && ! string.IsNullOrWhiteSpace (e.ObjNew.ExtendedParams ["elrevex_id"])
        && e.ObjNew.ExtendedParams ["elrevex_id"] != "0";

      if ( ! objWasLinked && objNowLinked )
      {
        //do nothing
      }
      else if ( objWasLinked && ! objNowLinked )
      {
        if (e.ObjNew == null)
        {
          _apiSession.AddTask(
            (ls, ct) => deleteInstance <LNLCardholder> (
              ls, e.ObjOld.ExtendedParams ["elrevex_id"], e.ObjOld.Name, e.ObjOld.Id, "Cardholder"
            )
          );
          return ;
        }
      }
      else if ( objWasLinked && objNowLinked ) //&& isNowLinked
      {
        _apiSession.AddTask(
          async (ls, ct) => await modifyCardholder(ls, e.ObjNew)
        );
      }
      else if ( ! objWasLinked && e.ObjNew != null )
      {
        _apiSession.AddTask(
          async (ls, ct) => await createCardholder(ls, e.ObjNew)
        );
      }
    }

    //--------------------------------------------------------------------------------
    void onIdentifierDynamic(object sender, DynamicArgs<CustomIdentifier> e)
    {
      if(!_dynamicEnabled)
        return;

      if(e.ObjOld == null && e.ObjNew == null)
        return;

      // For identifiers only the removal of a linked badge reaches the server; new or changed
      // badges are not pushed.
      bool objWasLinked = e.ObjOld != null
        && ! string.IsNullOrWhiteSpace (e.ObjOld.ExtendedParams ["elrevex_id"])
        && e.ObjOld.ExtendedParams ["elrevex_id"] != "0";

      bool objNowLinked = e.ObjNew != null
        && ! string.IsNullOrWhiteSpace (e.ObjNew.ExtendedParams ["elrevex_id"])
        && e.ObjNew.ExtendedParams ["elrevex_id"] != "0";

      if ( objWasLinked == objNowLinked )
      {
        //do nothing
      }
      else if ( objWasLinked ) //&& ! isNowLinked
      {
        if (e.ObjNew == null)
        {
          _apiSession.AddTask(
            (ls, ct) => deleteInstance <LNLBadge> (
              ls, e.ObjOld.ExtendedParams ["elrevex_id"], e.ObjOld.Name, e.ObjOld.Id, "Badge"
            )
          );
          return ;
        }
      }
    }

    //--------------------------------------------------------------------------------
    public override void Release()
    {
      // Stops the bridge first so no further events are enqueued, then disposes and clears the
      // session so onMessage ignores later commands.
      if(_eventsBridge!=null)
        _eventsBridge.Stop();

      if(_apiSession != null)
      {
        _apiSession.Dispose();
        _apiSession = null ;
      }
    }

    /// <summary>
    /// Extension sessions accepted by onExtentionSessionStarted, shared by the extension callbacks.
    /// </summary>
    private ConcurrentDictionary<ISession, bool> _extSessions;
  }
}
