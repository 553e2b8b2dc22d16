/*
 * Acts as the root node of the ACE integration tree: it owns one AceAPI and the managers built on
 * it, forwards their notices and connection changes as node messages, and keeps one background
 * connection run going with the current credentials, event endpoint and guid field. Initialization
 * and parameter changes restart that run; disable, delete and release cancel it. It also routes
 * configuration commands to the managers, serves PIN requests from one extension session at a
 * time, and delivers ACE events to the device node they name, falling back to itself.
 */
using RalroFen.ACE;
using RalroFen.Infrastructure;
using DRAREREX.Events;
using DRAREREX.Misc;
using DRAREREX.Runtime;
using SharpHandlers;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using W32_ACEInterface;

namespace RalroFen
{
    [IntellectObject("RALROFEN")]
    internal class Root : AceTreeBase
    {
        #region Fields

        private readonly AceAPI _api;
        private CancellationTokenSource _cts;
        /// <summary>
        /// Starts as a completed task so the first restart can chain onto it; afterwards it holds
        /// the latest run, which begins only once the previous one has finished.
        /// </summary>
        private Task _task = Task.FromResult(0);
        /// <summary>
        /// Only the most recently started extension session is served; messages from any other
        /// session are ignored.
        /// </summary>
        private ISession _extSession;
        private ApiManager _apiManager;
        private TreeImportManager _treeImportManager;
        private ImportManager _importManager;
        private SyncManager _syncManager;

        #endregion Fields

        #region Constructors

        internal Root(string id, CreateChildDelegate factory)
            : base(id, factory, false, false)
        {
            _cts = new CancellationTokenSource();
            _api = new AceAPI();
            _apiManager = new ApiManager(_api, this);
            _treeImportManager = new TreeImportManager(_api, Core, this);
            _syncManager = new SyncManager(_api, Core, this);
            _importManager = new ImportManager(_api, Core);

            // AceAPI, import and API manager notices surface as SYSTEM_MESSAGE, while sync manager
            // notices use DATA_SYNC_MESSAGE.
            _api.Notice += (s, e) => SendMessage("SYSTEM_MESSAGE", e.Message);
            _importManager.Notice += (s, e) => SendMessage("SYSTEM_MESSAGE", e.Message);
            _syncManager.Notice += (s, e) => SendMessage("DATA_SYNC_MESSAGE", e.Message);
            _apiManager.Notice += (s, e) => SendMessage("SYSTEM_MESSAGE", e.Message);
            _apiManager.ConnectionStateChanged += (s, e) =>
            {
                // Only Connected and Disconnected produce messages; any other ConnectionState
                // value is ignored.
                switch (e.State)
                {
                    case ConnectionState.Connected: SendMessage("CONNECTED", e.Description); break;
                    case ConnectionState.Disconnected: SendMessage("DISCONNECTED", e.Description); break;
                }
            };
            _apiManager.EventChannelStateChanged += (s, e) =>
              {
                  switch (e.State)
                  {
                      case EventChannelState.Open:
                          SendMessage("EVENT_CHANNEL_OPEN", e.Description);
                          // The root state is set first, then every AceTreeBase returned by
                          // FindAllChildren<AceTreeBase>(true) resends its state, and the root's
                          // own state goes last.
                          SetState("CONNECTED");

                          FindAllChildren<AceTreeBase>(true).ForEach(ch => ch.SendState());
                          SendState();
                          break;
                      case EventChannelState.Closed:
                          SendMessage("EVENT_CHANNEL_CLOSED", e.Description);
                          // Closing mirrors opening: the root becomes DISCONNECTED and the same
                          // children resend their states.
                          SetState("DISCONNECTED");

                          FindAllChildren<AceTreeBase>(true).ForEach(ch => ch.SendState());
                          SendState();
                          break;
                  }
              };

            initExtentionManager();

        }
        internal AceAPI GetAceAPI() => _api;

        internal bool DynamicSync => DrarerexParams.GetParamAsBool("dynamic_sync");

        /// <summary>
        /// Returns the token of whichever source is current, so after a restart callers get the new
        /// run's token.
        /// </summary>
        internal CancellationToken Token => _cts.Token;

        #endregion Constructors

        #region Runtime

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            // Passing null makes every old value null, so this call skips starting only when all
            // three current settings also compare equal to null.
            restart(null);
        }

        protected override void onSetParams(Msg oldParms)
        {
            base.onSetParams(oldParms);
            // Restarts only if the guid field, credentials or event endpoint differ from the
            // previous parameters.
            restart(oldParms);
        }

        protected override void onDisable()
        {
            _cts.Cancel();
            base.onDisable();
        }

        protected override void onDelete()
        {
            _cts.Cancel();
            base.onDelete();
        }

        public override void Release()
        {
            // Cancels, waits at most five seconds for the run chain to finish, then disposes the
            // API whether or not it did.
            _cts.Cancel();
            _task.Wait(TimeSpan.FromSeconds(5));
            _api.Dispose();
            base.Release();
        }

        #endregion Runtime

        #region Message processing

        protected override async Task onMessageAsync(Msg message, CancellationToken cancellationToken)
        {
            switch (message.Action)
            {
                // READ_CFG imports the tree with true as the first argument; IMPORT_SPR and
                // WRITE_CFG go to the import and sync managers; anything else reaches AceTreeBase.
                case "READ_CFG":
                    await _treeImportManager.ImportTreeAsync(true, cancellationToken);
                    break;
                case "IMPORT_SPR":
                    await _importManager.ImportSprAsync(cancellationToken);
                    break;
                case "WRITE_CFG":
                    await _syncManager.SyncFullSprAsync(cancellationToken);
                    break;
                default:
                    await base.onMessageAsync(message, cancellationToken);
                    break;
            }
        }

        /// <summary>
        /// A new session replaces any previous one without notice to the old session.
        /// </summary>
        protected override void onExtentionSessionStarted(ISession session, Msg messsage) => _extSession = session;

        protected override async void onExtentionSessionMessage(ISession session, Msg message)
        {
            // Messages from a session other than the current one are dropped.
            if (_extSession != session) return;
                if (message.Action == "SET_PIN")
            {
                // Because the handler is async void, each branch catches its own exceptions,
                // including failures while reading parameters or calling the sync manager.
                try
                {
                    var personGuid = message.GetParamAsGuid("person_guid");
                    var personPIN = message.GetParam("person_pin");
                    var personPINDate = message.GetParam("person_pin_date");

                    // A blank or unparsable date leaves dt null instead of failing the request;
                    // for example, an empty person_pin_date passes null to SetPersonPIN.
                    DateTime? dt = null;
                    DateTime dtemp;
                    if (!String.IsNullOrWhiteSpace(personPINDate))
                    {                      
                        if (DateTime.TryParse(personPINDate, out dtemp))
                        {
                            dt = dtemp;
                        }
                    }
                    var docNumber = await _syncManager.SetPersonPIN(personGuid, personPIN, dt, Token);
                    // Rechecked after the await because the session may have ended or been
                    // replaced meanwhile; no reply is sent then.
                    if (_extSession == session)
                        sendExtentionMessage(session, "SET_PIN_SUCCESS", "param0", docNumber);
                }
                catch (Exception ex)
                {
                    if (_extSession == session)
                        sendExtentionMessage(session, "SET_PIN_ERROR", "param0", ex.Message);
                }
            }
            else if (message.Action == "UNBLOCK_PIN")
            {
                try
                {
                    var personGuid = message.GetParamAsGuid("person_guid");
                    var personPIN = message.GetParam("person_pin");
                    var personPINDate = message.GetParam("person_pin_date");
                    DateTime dt;
                    if (!String.IsNullOrWhiteSpace(personPINDate))
                    {
                        DateTime.TryParse(personPINDate, out dt);
                    }
                    
                    // Success replies with the document number from UnblockPersonCard as param0,
                    // again only if the session is still current.
                    var docNumber = await _syncManager.UnblockPersonCard(personGuid, Token);
                    if (_extSession == session)
                        sendExtentionMessage(session, "UNBLOCK_PIN_SUCCESS", "param0", docNumber);
                }
                catch (Exception ex)
                {
                    if (_extSession == session)
                        sendExtentionMessage(session, "UNBLOCK_PIN_ERROR", "param0", ex.Message);
                }
            }
        }
            

        protected override void onExtentionSessionEnded(ISession session)
        {
            if (_extSession == session)
                _extSession = null;
        }
        #endregion Message processing

        #region internals

        private void restart(Msg oldParms)
        {
            var syncField = DrarerexParams.GetGuidFieldName();
            var credentials = DrarerexParams.GetCredentials();
            var eventsEP = DrarerexParams.GetEventsEndPoint();
            var oldSyncField = oldParms?.GetGuidFieldName();
            var oldCredentials = oldParms?.GetCredentials();
            var oldEventsEP = oldParms?.GetEventsEndPoint();
            // Unchanged settings keep the existing run; changes to other parameters never restart
            // the connection.
            if (oldSyncField == syncField && oldCredentials == credentials && oldEventsEP == eventsEP) return;
            
            Diagnostics.Information();

            // Restart
            _cts.Cancel();
            // The local cts is captured so the continuation uses this restart's token even if _cts
            // is replaced again before it runs.
            var cts = _cts = new CancellationTokenSource();
            // ContinueWith fires whatever the previous task's outcome, and Unwrap makes _task
            // track the inner RunAsync, so runs never overlap: after two quick changes, the second
            // run starts only once the first has returned.
            _task = _task.ContinueWith(_ => _apiManager.RunAsync(credentials, eventsEP, syncField, cts.Token)).Unwrap();
        }

        internal async Task ProcessAceEvent(ACE.AceEvent aceEvent, CancellationToken token)
        {
            // Event types come from the object model; an unknown MsgId is logged as a warning and
            // the event dropped.
            var model = await API.GetObjectModelAsync(false, token);
            if (!model.TryGetEventType(aceEvent.MsgId, out var eventType))
            {
                Diagnostics.Warning($"Unknown event type {aceEvent.ToString()}");
                return;
            }

            // Get source
            var source = string.IsNullOrEmpty(aceEvent.DeviceId)
                ? (AceTreeBase)this
                : FindFirstChild<AceDeviceBase>(d => d.Id == aceEvent.DeviceId, true);
            // An empty DeviceId means the root itself; a DeviceId with no matching descendant
            // AceDeviceBase leaves source null, so the root handles the event.
            var target = source ?? this;

            // Adjust
            var ddi = DdiHelper.Get();
            // The name stays the event type's Symbol unless the device is unknown, giving
            // UNKNOWN_BIS_DEVICE, or ddi.Analyze returns false for the target's CoreType, giving
            // the generic BIS.
            var eventName = eventType.Symbol;
            if (!string.IsNullOrEmpty(aceEvent.DeviceId) && source == null)
                eventName = "UNKNOWN_BIS_DEVICE";
            else if (!ddi.Analyze(target.CoreType, eventType))
                eventName = "BIS";
            if (ddi.HasChanges)
                ddi.SaveChanges();

            // Message params
            var data = aceEvent.Params.ToDictionary(kvp => kvp.Key, kvp => (object)kvp.Value);
            // Optional parameters are copied with an op_ prefix, never overwriting an existing
            // key; for example, optional zone=3 becomes op_zone=3.
            foreach (var kvp in (aceEvent.OptionalParams ?? Enumerable.Empty<KeyValuePair<string, string>>()))
            {
                var key = "op_" + kvp.Key;
                if (!data.ContainsKey(key)) data.Add(key, kvp.Value);
            }
            var msgFormat = eventType.FormatMessage(aceEvent) ?? aceEvent.Text;
            if (msgFormat != null) { 
                // param0 carries the formatted text only when it adds something: when the event
                // was renamed or the text differs from the event type's Name.
                if (eventName != eventType.Symbol || msgFormat != eventType.Name) data.Add("param0", msgFormat);
            }
            if (eventName == "BIS")
            {
                // Generic BIS events keep the original event type details as separate data
                // entries.
                data.Add("AceEventType.EventTypeId", eventType.EventTypeId);
                data.Add("AceEventType.Symbol", eventType.Symbol);
                data.Add("AceEventType.Level", eventType.Level);
                data.Add("AceEventType.IsVisible", eventType.IsVisible);
            }

            try
            {
                // A card known to the model by Cards.cardid wins; otherwise a non-blank CODENR is
                // used with leading exclamation marks trimmed, so !!1234 becomes 1234.
                if (model.Cards.TryGetValue(aceEvent.GetParam("Cards.cardid"), out var card))
                {
                    data.Add("card", card.CodeData.GetCardNumberFromBisCode());
                    data.Add("facility_code", card.CodeData.GetFacilityFromBisCode());
                }
                else if (aceEvent.Params.ContainsKey("CODENR") && !string.IsNullOrWhiteSpace(aceEvent.Params["CODENR"]))
                {
                    var card_code = aceEvent.Params["CODENR"].TrimStart('!');
                    data.Add("card", card_code.GetCardNumberFromBisCode());
                    data.Add("facility_code", card_code.GetFacilityFromBisCode());
                }
            }
            catch (Exception ex)
            {
                // Card parsing failures are only logged; the event is still delivered, with
                // whatever card entries were added before the failure.
                Diagnostics.Error("Card parse error: " + ex.Message);
            }
           
            
            IAcePerson person;
            // A visitor match on Visitors.visid takes precedence over a person match on
            // Persons.persid; param1 is set only when the person's Guid maps to a core user.
            if (model.Visitors.TryGetValue(aceEvent.GetParam("Visitors.visid"), out var visitor))
                person = visitor;
            else
                model.Persons.TryGetValue(aceEvent.GetParam("Persons.persid"), out person);
            var user = person == null ? null : Core.GetUser(person.Guid);
            if (user != null)
                data.Add("param1", user.Id);
            
            target.ProcessAceEvent(eventType, aceEvent, eventName, data);
        }

        /// <summary>
        /// Feeds fixed lists of event types to ddi.Analyze, one list per node type, then saves once
        /// at the end. Each number is ORed with EVENT_TYPE_ID_FLAG and written in decimal to match
        /// the model's ids, so 258 becomes 16777474. Ids missing from the model are collected in
        /// notFound and skipped.
        /// </summary>
        private async Task importDdiAsync(CancellationToken cancellationToken)
        {
            var model = await API.GetObjectModelAsync(false, cancellationToken);
            var ddi = DdiHelper.Get();

            const long EVENT_TYPE_ID_FLAG = 0x01_000000L;
            var notFound = new List<string>();

            foreach (var id in new[] {
                258, 261, 260, 263, 513, 514, 515, 516, 780, 1544, 1545, 522, 523, 532, 533, 534, 535
            }.Select(v => (EVENT_TYPE_ID_FLAG | (long)v).ToString()))
            {
                if (!model.TryGetEventType(id, out var evt)) { notFound.Add(id); continue; }
                ddi.Analyze("RALROFEN_DMS_MAC_AMC_GROUP_DOOR", evt);
            }

            foreach (var id in new[] {
                769, 12, 13, 260, 518, 519, 520, 521, 522, 523, 524, 771, 772, 778, 1540, 1541, 1551, 5, 6,
                28, 773, 775, 779, 1025, 1026, 1027, 1028, 1029, 1030, 1031, 1032, 1033, 1034, 1035, 1036,
                1037, 1038, 1046, 1049, 1281, 1290, 1542, 1543, 1552, 1040, 1041, 1043, 1042, 258, 261, 1053,
                1058, 1059, 1549, 770, 1546, 29, 1301, 1630, 1631, 1632, 1633, 1634, 1635, 1636, 1637, 1044,
                1045, 1624, 1625, 1680, 1681, 1642, 1643, 1644, 1920, 1921, 1922, 1923, 1924, 65537, 65538,
                65539, 65540, 30, 2304, 2311, 2312, 2313, 2316, 2320, 2321, 2322, 1638, 2416, 2417, 2418, 2419,
                2420, 2421, 2422, }.Select(v => (EVENT_TYPE_ID_FLAG | (long)v).ToString()))
            {
                if (!model.TryGetEventType(id, out var evt)) { notFound.Add(id); continue; }
                ddi.Analyze("RALROFEN_DMS_MAC_AMC_GROUP_READER", evt);
            }

            foreach (var id in new[] {
                1, 3, 4, 17, 525, 1282, 1283, 1553, 5, 6, 10, 11, 9, 16, 1285, 770, 1288, 1289, 26, 1039, 1042,
                1043, 1284, 1550, 20, 27, 527, 528, 1047, 529, 530, 1048, 544, 545, 546, 547, 548, 549, 1033,
                1281, 1055, 1056, 1057, 1797, 1798, 1792, 1795, 1936, 1937, 2306, 2307, 2308, 2314, 2305, 2311,}.Select(v => (EVENT_TYPE_ID_FLAG | (long)v).ToString()))
            {
                if (!model.TryGetEventType(id, out var evt)) { notFound.Add(id); continue; }
                ddi.Analyze("RALROFEN_DMS_MAC", evt);
            }

            // This list mixes several prefixes: 5 and 6 under 0x01000000, 1 to 9 under 0x20000000
            // (1 gives 536870913), the single ids 0x01000507 and 0x01000511, fifteen values under
            // 0x00C00000, 1 to 8 under 0x00D00000, and three literal decimal ids.
            var listN = new [] { 5L, 6L }.Select(v => 0x01_000000 | v)
            .Concat(Enumerable.Range(1, 9).Select(v => 0x20_000000 | (long)v))
            .Concat(new[] { 0x0100_0507L })
            .Concat(new[] { 4L, 3L, 2L, 8L, 9L, 12L, 5L, 6L, 1L, 10L, 13L, 11L, 15L, 16L, 17L }.Select(v => 0x00_C00000 | v))
            .Concat(Enumerable.Range(1, 8).Select(v => 0x00_D00000 | (long)v))
            .Concat(new[] { 0x0100_0511L })
            .Concat(new[] {
                142_546_593_076L, 142_546_593_077L,
                142_546_593_024L,
                        }.Select(n => n).ToList())
                        .Select(n => n.ToString());


            foreach (var id in listN)
            {
                if (!model.TryGetEventType(id, out var evt)) { notFound.Add(id); continue; }
                ddi.Analyze("RALROFEN_DMS", evt);
            }

            foreach (var id in new[] {
                5, 6, 12, 13, 257, 259, 522, 523, 524, 531, 1540, 1541, 1547, 1551, 7, 8, 14, 15, 1548, 1555, 525,
                1573, 1574, 1570, 1571, 1572, 1575, 1576, 536, 537, 538, 539, 540, 541,
                1808, 1809, 1810, 1811, 1812, 1813, 1814, 2305, 2309, 2310, 2315,
                }.Select(v => 0x01_000000 | v).Select(n => n.ToString()))
            {
                if (!model.TryGetEventType(id, out var evt)) { notFound.Add(id); continue; }
                ddi.Analyze("RALROFEN_DMS_MAC_AMC", evt);
            }

            foreach (var id in new[] {
                5, 6, 522, 523, 1573,
                1574, 1570, 1571, 1572, 1575, 1576, 536, 537, 538, 539, 524, 525
                }.Select(v => 0x01_000000 | v).Select(n => n.ToString()))
            {
                if (!model.TryGetEventType(id, out var evt)) { notFound.Add(id); continue; }
                ddi.Analyze("RALROFEN_DMS_MAC_AMC_AMCIO", evt);
            }
            ddi.SaveChanges();
        }
        #endregion internals
    }
}
