// The root of the driver (no part holds it; the controllers' host is named in their callers:
// MelsaNiaController's constructor, AddReact, AddSprCommand, Start/StopCommunication,
// ListOfSiteManagers.Init/OnReact, ZoneStorage.Init, BlockedPersonsCache.Initialize/OnReact,
// HashCodesCache.Initialize, KONE.Storage.HandleReact, Scripts.OnReact and IControllersDataQuery).
// Every core message comes here: the system object (CYROVEX) carries the directory, each MELSANIA
// object gets its controller, and the other objects go to the controller they belong to.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using SharpHandlers;

namespace MelsaNia.MelsaNiaRun.Objects
{
    internal class MelsaNiaSystem : IControllersDataQuery
    {
        /// <summary>Extended person fields of the core's "accounts" table, in their column order.</summary>
        internal static readonly Dictionary<int, string> PERSON_EX_PARAMS = new Dictionary<int, string>
        {
            { 0, "surname" },
            { 1, PersonParams.ACCESS_MODE },
            { 2, PersonParams.EXEPT_SUSP_BEH },
            { 3, PersonParams.CYROVEX_ACCESS_CODE },
            { 4, PersonParams.CYROVEX_LOCKED_TIME },
            { 5, PersonParams.CYROVEX_LOCKED_BY_READER },
            { 6, PersonParams.CYROVEX_MOBILE_CARD_ACTION },
            { 7, PersonParams.PERSON_EMAIL },
        };

        private readonly IntellectMessageHandler _handler;
        private readonly MessageSenderWrapper _messageSender;
        private readonly ProtectedObject<Msg> _systemSettings = new ProtectedObject<Msg>();
        private readonly ConcurrentDictionary<string, MelsaNiaController> _controllers = new ConcurrentDictionary<string, MelsaNiaController>();
        /// <summary>The last INIT/SET_PARAMS of every object, by type and id.</summary>
        private readonly ConcurrentDictionary<Tuple<string, string>, Msg> _objects = new ConcurrentDictionary<Tuple<string, string>, Msg>();

        internal MelsaNiaSystem(IntellectMessageHandler handler)
        {
            _handler = handler;
            _messageSender = new MessageSenderWrapper(handler);
            SprParser.Init(PERSON_EX_PARAMS);
            SprParser.Get().OnUserDynamic += (s, e) => onSprChange(new UserSprCommand { OldUser = e.ObjOld, NewUser = e.ObjNew }, () =>
            {
                HashCodesCache.Get().OnUserDynamic(e.ObjOld, e.ObjNew);
                if (e.ObjNew != null) BlockedPersonsCache.Inst.OnUserDynamic(e.ObjNew);
            });
            SprParser.Get().OnLevelDynamic += (s, e) => onSprChange(new LevelSprCommand { OldLevel = e.ObjOld, NewLevel = e.ObjNew },
                () => HashCodesCache.Get().OnLevelDynamic(e.ObjOld, e.ObjNew));
            SprParser.Get().OnTimeZoneDynamic += (s, e) => onSprChange(new TimezoneSprCommand { OldTimezone = e.ObjOld, NewTimezone = e.ObjNew },
                () => HashCodesCache.Get().OnTimezoneDynamic(e.ObjOld, e.ObjNew));
            SprParser.Get().OnHolidaysDynamic += (s, e) => onSprChange(new HolidaySprCommand { Holidays = e.ObjNew }, null);
            StatesManager.Inst.Initialize(_messageSender);
            ZoneStorage.Init(_messageSender);
            ListOfSiteManagers.Instance.Init(_controllers, _messageSender);
        }

        internal void OnMessage(Msg msg)
        {
            Program.Log.InfoFormat("IN: {0}", msg);
            var key = Tuple.Create(msg.SourceType, msg.SourceId);
            if (msg.Action == "INIT" || msg.Action == "SET_PARAMS")
                _objects[key] = msg;
            else if (msg.Action == "DELETE")
                _objects.TryRemove(key, out _);

            // The directory's changes (SETUP_PERSON, SETUP_LEVEL, ...) come on the system object too.
            if (msg.Action.StartsWith("SETUP_") || msg.Action == "USER_REMOVED")
            {
                SprParser.Get().OnDynamic(msg, _handler.MessageSender);
                return;
            }
            if (msg.SourceType == ObjectType.CYROVEX)
            {
                onSystemMessage(msg);
                return;
            }

            switch (msg.SourceType)
            {
                case ObjectType.CONTROLLER:
                    onControllerMessage(msg);
                    break;
                case ObjectType.SITE:
                    ListOfSiteManagers.Instance.OnReact(msg);
                    break;
                case ObjectType.SCRIPT:
                    Scripts.Inst.OnReact(msg);
                    forEachController(c => c.AddReact(new Msg(msg.ToString())));
                    break;
                case ObjectType.ZONE:
                    ZoneStorage.Instance.OnNewEvent(new IntellectMsgReceivedEvent(msg));
                    // The zone goes to the controllers its tables name (from its last settings, as
                    // the zone storage takes them on its own thread).
                    Msg zoneSettings;
                    var zone = _objects.TryGetValue(key, out zoneSettings) ? new Zone(zoneSettings, _messageSender) : null;
                    forEachController(c => { if (zone != null && zone.ContainsController(c.Params.Value.SourceId)) c.AddReact(new Msg(msg.ToString())); });
                    break;
                case ObjectType.KONE_GROUP:
                case ObjectType.KONE_GROUP_CONTROLLER:
                case ObjectType.KONE_GROUP_FLOOR:
                case ObjectType.KONE_GROUP_DOP:
                case ObjectType.KONE_GROUP_DOP_CT:
                case ObjectType.KONE_GROUP_COP:
                case ObjectType.KONE_GROUP_CT:
                    KONE.Storage.Inst.HandleReact(msg);
                    if (msg.SourceType == ObjectType.KONE_GROUP)
                        forEachController(c => { if (c.Params.Value.GetParam("_kone_group") == msg.SourceId) c.AddReact(new Msg(msg.ToString())); });
                    break;
                default:
                    if (msg.SourceType == ObjectType.READER)
                        BlockedPersonsCache.Inst.OnReact(msg);
                    MelsaNiaController controller = findController(msg);
                    if (controller != null)
                        controller.AddReact(msg);
                    else
                        Program.Log.WarnFormat("No controller for {0} {1}", msg.SourceType, msg.SourceId);
                    break;
            }
        }

        internal void Stop()
        {
            forEachController(c => c.StopCommunication());
            BlockedPersonsCache.Inst.Stop();
            ZoneStorage.Instance.Stop();
        }

        private void onSystemMessage(Msg msg)
        {
            if (msg.Action != "INIT" && msg.Action != "SET_PARAMS") return;
            _systemSettings.Value = msg;
            SprParser.Get().ParseSPRConfig(msg);
            HashCodesCache.Get().Initialize();
            BlockedPersonsCache.Inst.Initialize(_messageSender);
        }

        private void onControllerMessage(Msg msg)
        {
            MelsaNiaController controller;
            switch (msg.Action)
            {
                case "INIT":
                    if (_controllers.TryRemove(msg.SourceId, out controller))
                        controller.StopCommunication();
                    controller = new MelsaNiaController(msg.SourceId, _systemSettings, _handler, this);
                    controller.AddReact(msg);
                    _controllers[msg.SourceId] = controller;
                    ListOfSiteManagers.Instance.OnReact(msg);
                    controller.StartCommunication();
                    break;
                case "DELETE":
                case "DISABLE_OBJ":
                    if (_controllers.TryRemove(msg.SourceId, out controller))
                        controller.StopCommunication();
                    ListOfSiteManagers.Instance.OnReact(msg);
                    break;
                default:
                    if (_controllers.TryGetValue(msg.SourceId, out controller))
                    {
                        controller.AddReact(msg);
                        ListOfSiteManagers.Instance.OnReact(msg);
                    }
                    break;
            }
        }

        /// <summary>The controller an object belongs to, found up its parent_id chain.</summary>
        private MelsaNiaController findController(Msg msg)
        {
            string parentId = msg.GetParam("parent_id");
            for (int depth = 0; depth < 5 && !string.IsNullOrEmpty(parentId); depth++)
            {
                MelsaNiaController controller;
                if (_controllers.TryGetValue(parentId, out controller))
                    return controller;
                Msg parent = _objects.Where(o => o.Key.Item2 == parentId).Select(o => o.Value).FirstOrDefault();
                parentId = parent == null ? null : parent.GetParam("parent_id");
            }
            // A react carries no parent_id: the object's last INIT names it.
            Msg known;
            if (!msg.ContainsParam("parent_id") && _objects.TryGetValue(Tuple.Create(msg.SourceType, msg.SourceId), out known) && known != msg)
                return findController(known);
            return null;
        }

        private void onSprChange(BaseSprCommand command, Action cacheUpdate)
        {
            cacheUpdate?.Invoke();
            forEachController(c => c.AddSprCommand(command));
        }

        private void forEachController(Action<MelsaNiaController> action)
        {
            foreach (var controller in _controllers.Values)
                action(controller);
        }

        public bool tryGetControllerNumberByIntellectId(string id, out int number)
        {
            number = 0;
            Msg settings;
            return _objects.TryGetValue(Tuple.Create(ObjectType.CONTROLLER, id), out settings) &&
                   int.TryParse(settings.GetParam("_number"), out number);
        }

        public bool tryGetChildParams(string type, string id, out Msg childParams)
        {
            return _objects.TryGetValue(Tuple.Create(type, id), out childParams);
        }
    }
}
