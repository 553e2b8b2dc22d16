/*
 * Keeps an external access-control API in step with the core tree and the parser's objects.
 * SyncConfigAsync mirrors external devices and their doors into the tree.
 * SyncPredefinedSchedulesAndAccessGroups writes two fixed schedules and two fixed access groups
 * and stores their tokens on the root. Once constructed, the manager listens to four parser change
 * events. Each handler turns a change into a delete or write call on the ExportManager and queues
 * that call through _root.ScheduleSprTask.
 */
using DRAREREX.Misc;
using Newtonsoft.Json;
using QuadeDor.run.Properties;
using QuadeDor.WebAPI;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;

namespace QuadeDor
{
    class SyncManager
    {
        const int DYNAMIC_DELETE_TIMEOUT = 30; // ms

        readonly WebAPIClient _api;

        readonly Root _root;
        readonly ExportManager _exportMgr;

        Core Core { get { return Core.Instance; } }
        SprParser Spr { get { return SprParser.Get(); } }

        internal SyncManager(Root root, WebAPIClient api, ExportManager exportManager)
        {
            if (root == null)
                throw new ArgumentNullException("root");
            if (api == null)
                throw new ArgumentNullException("api");
            if (exportManager == null)
                throw new ArgumentNullException("exportManager");
            _root = root;
            _api = api;
            _exportMgr = exportManager;
           
            // Each constructed instance subscribes its own handlers to these four events.
            Spr.OnTimeZoneDynamic += Spr_OnTimeZoneDynamic;
            Spr.OnLevelDynamic += Spr_OnLevelDynamic;
            Spr.OnDepartmentDynamic += Spr_OnDepartmentDynamic;
            Spr.OnUserDynamic += Spr_OnUserDynamic;
        }

        /// <summary>
        /// Internal nodes whose ObjectToken is missing from the fetched list are deleted first,
        /// then missing ones are created. ToDictionary throws if the fetched list repeats a token.
        /// </summary>
        internal async Task SyncConfigAsync(CancellationToken token)
        {
            var extDevices = (await getDevices(token)).ToDictionary(d => d.Token);
            // delete devices which are not in M2U 
            await Task.WhenAll(
                _root.FindAllChildren<Device>(d => !extDevices.ContainsKey(d.ObjectToken))
                .Select(d => Core.DeleteAsync(d, token)));
            // create devices which do not exist
            foreach (var extDevice in extDevices.Values)
            {
                // An existing device is looked up through the core's token index. A new one is
                // created under the root, and the node found or created receives the doors below.
                var intDevice = Core.TokenIndex.Find<Device>(extDevice.Token) ?? await Core.CreateAsync<Device>(_root.CoreId , extDevice.GetParams(), token);
                var extDoors = (await getDoors(extDevice.Token, token)).ToDictionary(d => d.Token);
                // delete doors which are not in M2U 
                await Task.WhenAll(
                    intDevice.FindAllChildren<Door>(d => !extDoors.ContainsKey(d.ObjectToken))
                    .Select(d => Core.DeleteAsync(d, token)));
                // Doors are created one at a time, and only for tokens the token index does not
                // already hold as a door.
                foreach (var extDoor in extDoors.Values
                    .Where(d => !Core.TokenIndex.Contains<Door>(d.Token)))
                    // create doors which do not exist
                    await Core.CreateAsync<Door>(intDevice.CoreId, extDoor.GetParams(), token);
            }
        }

        /// <summary>
        /// Each of the four objects is matched first by the token stored on the root, then by its
        /// resource name; with no match it is written with token 0. A ResultToken of 0 throws and
        /// stops the run. Objects written before that point stay written, but the root gets no
        /// tokens, because it is updated only once at the end.
        /// </summary>
        internal async Task SyncPredefinedSchedulesAndAccessGroups(CancellationToken token)
        {
            #region Schedule - Always / Never
            var updateParms = new Dictionary<string, object>();
            var extSchedules = (await _api.ScheduleGetList(new ScheduleGetListRequest(), token)).Schedule ?? new List<ScheduleDetails>();
            // Always
            var scheduleAlways = extSchedules.Find(s => s.Token == _root.ScheduleAlways)
                ?? extSchedules.Find(s => s.Name == Resources.ScheduleAlwaysName);
            var writeSchedule = new ScheduleSetRequest
            {
                Token = scheduleAlways == null ? 0 : scheduleAlways.Token,
                Name = Resources.ScheduleAlwaysName,
                Period = 1,
                StartDate = DateTime.Now.Date.AddDays(-2),
                Weekly = true,
                Days = new List<DayDetails>
                {
                    new DayDetails
                    {
                        // The always schedule has one weekly day holding a single interval with
                        // Finish 1440. The never schedule below has one default interval and no
                        // Weekly flag.
                        Intervals = new List<IntervalInfo>
                        {
                            new IntervalInfo{ Finish = 1440 }
                        }
                    }
                }
            };
            var scheduleResult = await _api.ScheduleSet(writeSchedule, token);
            if (scheduleResult.ResultToken == 0)
                throw new Exception(string.Format(Resources.ErrorTimezoneWriteFmt, Resources.ScheduleAlwaysName));
            updateParms["schedule_always"] = scheduleResult.ResultToken.ToString();
            // The rules of the "always" group use this token: the root has it only once the core
            // sends the update below back.
            var scheduleAlwaysToken = scheduleResult.ResultToken;
            // Never
            var scheduleNever = extSchedules.Find(s => s.Token == _root.ScheduleNever)
                ?? extSchedules.Find(s => s.Name == Resources.ScheduleNeverName);
            writeSchedule = new ScheduleSetRequest
            {
                Token = scheduleNever == null ? 0 : scheduleNever.Token,
                Name = Resources.ScheduleNeverName,
                Period = 1,
                StartDate = DateTime.Now.Date.AddDays(-2),
                Days = new List<DayDetails>
                {
                    new DayDetails
                    {
                        Intervals = new List<IntervalInfo>{ new IntervalInfo() }
                    }
                }
            };
            scheduleResult = await _api.ScheduleSet(writeSchedule, token);
            if (scheduleResult.ResultToken == 0)
                throw new Exception(string.Format(Resources.ErrorTimezoneWriteFmt, Resources.ScheduleNeverName));
            updateParms["schedule_never"] = scheduleResult.ResultToken.ToString();
            #endregion
            #region Access Group - Always / Never
            var extAccessGroups = (await _api.AccessGroupGetList(new AccessGroupGetListRequest(), token)).AccessGroup ?? new List<AccessGroupDetails>();
            // Always
            var accessGroupAlways = extAccessGroups.Find(ag => ag.Token == _root.AccessGroupAlways)
                ?? extAccessGroups.Find(ag => ag.Name == Resources.AccessGroupAlwaysName);
            var writeAccessGroup = new AccessGroupSetRequest
            {
                Name = Resources.AccessGroupAlwaysName,
                Token = accessGroupAlways == null ? 0 : accessGroupAlways.Token,
                Rules = _root.FindAllChildren<Door>(true)
                    .Select(d => new AccessRuleDetails
                    {
                        DoorToken = d.ObjectToken,
                        ScheduleToken = scheduleAlwaysToken
                    }).ToList()
            };
            var accGroupResult = await _api.AccessGroupSet(writeAccessGroup, token);
            if (accGroupResult.ResultToken == 0)
                throw new Exception(string.Format(Resources.ErrorAccessLevelWriteFmt, Resources.AccessGroupAlwaysName));
            updateParms["access_group_always"] = accGroupResult.ResultToken.ToString(); 
            // Never
            var neverAccessGroup = extAccessGroups.Find(ag => ag.Token == _root.AccessGroupNever)
                ?? extAccessGroups.Find(ag => ag.Name == Resources.AccessGroupNeverName);
            writeAccessGroup = new AccessGroupSetRequest
            {
                Name = Resources.AccessGroupNeverName,
                Token = neverAccessGroup == null ? 0 : neverAccessGroup.Token,
                Rules = new List<AccessRuleDetails>()
            };
            accGroupResult = await _api.AccessGroupSet(writeAccessGroup, token);
            if (accGroupResult.ResultToken == 0)
                throw new Exception(string.Format(Resources.ErrorAccessLevelWriteFmt, Resources.AccessGroupNeverName));
            updateParms["access_group_never"] = accGroupResult.ResultToken.ToString(); 
            #endregion
            // All four tokens go to the root in one update. A later run then matches these objects
            // by token before trying names.
            await Core.UpdateAsync(_root, updateParms, token);
        }

        #region IapsToM2U
        /// <summary>
        /// Pages through devices: StartToken begins at 0 and takes each response's NextToken,
        /// stopping at the first null or empty page. Example: pages of 2, 1 and 0 devices give 3
        /// items after 3 calls.
        /// </summary>
        async Task<IList<DeviceDetails>> getDevices(CancellationToken token)
        {
            var start = 0;
            var result = new List<DeviceDetails>();
            while (true)
            {
                var request = new DeviceGetListRequest { StartToken = start };
                var response = await _api.DeviceGetList(request, token);
                if (response.Device == null || response.Device.Count == 0)
                    break;
                result.AddRange(response.Device);
                start = response.NextToken;
            }
            return result;
        }

        /// <summary>
        /// Uses the same paging as getDevices, with each request restricted to one device's doors.
        /// </summary>
        async Task<IList<DoorDetails>> getDoors(int deviceToken, CancellationToken token)
        {
            var start = 0;
            var result = new List<DoorDetails>();
            while (true)
            {
                var request = new DoorGetListRequest { StartToken = start, DeviceToken = deviceToken };
                var response = await _api.DoorGetList(request, token);
                if (response.Door == null || response.Door.Count == 0)
                    break;
                result.AddRange(response.Door);
                start = response.NextToken;
            }
            return result; 
        }
        #endregion

        #region Spr Dynamic
        /// <summary>
        /// Acts only in virtual dynamic mode. A deletion is exported only for an object that
        /// already has a token, and a creation only for one still without a token. A change is
        /// written only when the old and new tokens match; any other change does nothing.
        /// </summary>
        void Spr_OnTimeZoneDynamic(object sender, DynamicArgs<Timezone> e)
        {
            if (!_root.IsVirtualDynamic)
                return;
            if (e.ObjNew == null)
            {
                if (e.ObjOld.GetToken() != 0)
                    _root.ScheduleSprTask(t => _exportMgr.DeleteSchedule(e.ObjOld, t));
            }
            else if (e.ObjOld == null)
            {
                if (e.ObjNew.GetToken() == 0)
                    _root.ScheduleSprTask(t => _exportMgr.WriteSchedule(e.ObjNew, t));
            }
            else if (e.ObjNew.GetToken() == e.ObjOld.GetToken())
            {
                // The time window is counted from the event, not from when the queued task starts.
                // A task that starts late checks the map once without spinning.
                var timestamp = DateTime.Now;
                _root.ScheduleSprTask(t =>
                {
                    // WorkAround SPR add/delete at same time - delete processing ...
                    Timezone tmp;
                    var spin = new SpinWait();
                    // Spins while the entry is still in the parser's map, for at most
                    // DYNAMIC_DELETE_TIMEOUT ms. A plain update keeps its entry, so the loop runs
                    // out the window and the write follows. If the entry disappears, TryGetValue
                    // leaves tmp null and the write is dropped.
                    while (Spr.IntellectTimeZones.TryGetValue(e.ObjNew.Number, out tmp) && DateTime.Now - timestamp < TimeSpan.FromMilliseconds(DYNAMIC_DELETE_TIMEOUT))
                        spin.SpinOnce();
                    // This is a reference comparison, so an entry that is missing or replaced by
                    // another object skips the write.
                    if (tmp != e.ObjNew)
                        return Task.FromResult(0);
                    return _exportMgr.WriteSchedule(e.ObjNew, t);
                });
            }
        }

        /// <summary>
        /// Follows the same pattern as the time-zone handler and exports levels as access groups.
        /// Its map is keyed by Number.
        /// </summary>
        void Spr_OnLevelDynamic(object sender, DynamicArgs<Level> e)
        {
            if (!_root.IsVirtualDynamic)
                return;
            if (e.ObjNew == null)
            {
                if (e.ObjOld.GetToken() != 0)
                    _root.ScheduleSprTask(t => _exportMgr.DeleteAccessGroup(e.ObjOld, t));
            }
            else if (e.ObjOld == null)
            {
                if (e.ObjNew.GetToken() == 0)
                    _root.ScheduleSprTask(t => _exportMgr.WriteAccessGroup(e.ObjNew, t));
            }
            else if (e.ObjNew.GetToken() == e.ObjOld.GetToken())
            {
                var timestamp = DateTime.Now;
                _root.ScheduleSprTask(t =>
                {
                    // WorkAround SPR add/delete at same time - delete processing ...
                    Level tmp;
                    var spin = new SpinWait();
                    while (Spr.IntellectLevels.TryGetValue(e.ObjNew.Number, out tmp) && DateTime.Now - timestamp < TimeSpan.FromMilliseconds(DYNAMIC_DELETE_TIMEOUT))
                        spin.SpinOnce();
                    if (tmp != e.ObjNew)
                        return Task.FromResult(0);
                    return _exportMgr.WriteAccessGroup(e.ObjNew, t);
                });
            }
        }
        
        /// <summary>
        /// Follows the same pattern for departments, with the map keyed by Id instead of Number.
        /// </summary>
        void Spr_OnDepartmentDynamic(object sender, DynamicArgs<Department> e)
        {
            if (!_root.IsVirtualDynamic)
                return;
            if (e.ObjNew == null)
            {
                if (e.ObjOld.GetToken() != 0)
                    _root.ScheduleSprTask(t => _exportMgr.DeleteDepartment(e.ObjOld, t));
            }
            else if (e.ObjOld == null)
            {
                if (e.ObjNew.GetToken() == 0)
                    _root.ScheduleSprTask(t => _exportMgr.WriteDepartment(e.ObjNew, t));
            }
            else if (e.ObjNew.GetToken() == e.ObjOld.GetToken()) // Sometime SPR changes ID 
            {
                var timestamp = DateTime.Now;
                _root.ScheduleSprTask(t =>
                {
                    // WorkAround SPR add/delete at same time - delete processing ...
                    Department tmp;
                    var spin = new SpinWait();
                    while (Spr.IntellectDepartments.TryGetValue(e.ObjNew.Id, out tmp) && DateTime.Now - timestamp < TimeSpan.FromMilliseconds(DYNAMIC_DELETE_TIMEOUT))
                        spin.SpinOnce();
                    if (tmp != e.ObjNew)
                        return Task.FromResult(0);
                    return _exportMgr.WriteDepartment(e.ObjNew, t);
                });
            }
        }

        /// <summary>
        /// Card removals are queued before any person task, whatever the event kind. A deleted
        /// person yields all of its old cards and a new person yields none. The person is then
        /// handled by the same token rules as the other handlers, and each branch writes a trace
        /// line.
        /// </summary>
        void Spr_OnUserDynamic(object sender, DynamicArgs<User> e)
        {
            if (!_root.IsVirtualDynamic)
                return;
            var token = (e.ObjNew ?? e.ObjOld).GetToken();
            // удалены карты
            var oldCards = e.ObjOld == null ? Enumerable.Empty<User.Card>() : e.ObjOld.Cards;
            var newCards = e.ObjNew == null ? Enumerable.Empty<User.Card>() : e.ObjNew.Cards;
            // A card is removed when no new card has its facility code and code (User.Card has no
            // equality of its own: by reference every card of a resent person counted as removed).
            foreach (var deletedCard in oldCards.Where(o => !newCards.Any(n => n.Facility == o.Facility && n.Code == o.Code)))
                _root.ScheduleSprTask(t => _exportMgr.DeleteCard(deletedCard, t));
            if (e.ObjNew == null)
            {
                Trace.TraceInformation("DYNAMIC:OBJ_PERSON:DELETE:OldToken={0}", e.ObjOld.GetToken());
                // удален бывший сотрудник
                if (e.ObjOld.GetToken() != 0)
                    _root.ScheduleSprTask(t => _exportMgr.DeleteEmployee(e.ObjOld, t));
            }
            else if (e.ObjOld == null)
            {
                Trace.TraceInformation("DYNAMIC:OBJ_PERSON:CREATE:NewToken={0}", e.ObjNew.GetToken());
                // новый сотрудник
                if (e.ObjNew.GetToken() == 0)
                    _root.ScheduleSprTask(t => _exportMgr.WriteEmployee(e.ObjNew, t));
            }
            // обновлен сотрудник
            else if (e.ObjOld.GetToken() == e.ObjNew.GetToken())
            {
                Trace.TraceInformation("DYNAMIC:OBJ_PERSON:UPDATE:OldToken={0}:NewToken={1}", e.ObjOld.GetToken(), e.ObjNew.GetToken());
                var timestamp = DateTime.Now;
                _root.ScheduleSprTask(t =>
                {
                    // WorkAround SPR add/delete at same time - delete processing ...
                    User tmp;
                    var spin = new SpinWait();
                    // The map is keyed by Id, and the same spin-and-compare check as above decides
                    // whether the employee is written.
                    while (Spr.IntellectUsers.TryGetValue(e.ObjNew.Id, out tmp) && DateTime.Now - timestamp < TimeSpan.FromMilliseconds(DYNAMIC_DELETE_TIMEOUT))
                        spin.SpinOnce();
                    if (tmp != e.ObjNew)
                        return Task.FromResult(0);
                    return _exportMgr.WriteEmployee(e.ObjNew, t);
                });
            }
            else
                Trace.TraceInformation("DYNAMIC:OBJ_PERSON:NULL");
        }
        #endregion
    }
}
