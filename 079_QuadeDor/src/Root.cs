using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.WebAPI;

namespace QuadeDor
{
    /// <summary>
    /// The web service (the core's root object): its address in "ip" and "port", the service's
    /// tokens of the fixed schedules and access groups (schedule_always, schedule_never,
    /// access_group_always, access_group_never, written back by SyncManager), "dynamic" = 1 to pass
    /// the directory's changes on as they come, "sync_photos" = 1 to send the persons' photos.
    /// It holds the core's directory (INIT's tables, then SETUP_*/USER_* changes), watches the link
    /// to the service and, once connected, mirrors the service's devices and doors into the tree
    /// and writes the fixed schedules and groups; READ_CFG mirrors the devices and doors again,
    /// WRITE_CFG writes the whole directory to the service. Every write to the service runs in
    /// one queue, in order.
    /// </summary>
    internal class Root : CommonTreeBase
    {
        readonly WebAPIClient _api = new WebAPIClient();
        readonly ConnectionManager _connectionMgr;
        readonly ExportManager _exportMgr;
        readonly SyncManager _syncMgr;
        readonly object _sprSync = new object();
        Task _sprTasks = Task.FromResult(0);
        Task _connection = Task.FromResult(0);
        CancellationTokenSource _cts = new CancellationTokenSource();

        internal Root(string id, CreateChildDelegate creator)
            : base(id, creator)
        {
            // The extended parameters by their position in the core's tables.
            SprParser.Init(new Dictionary<int, string>
            {
                { 0, "surname" }, { 1, "patronymic" }, { 2, "post" }, { 3, "tabnum" }, { 4, "email" }, { 5, "pin" },
                { 6, "uprox_disalarm" }, { 7, "uprox_vip" }, { 8, "uprox_security" }, { 9, "uprox_token" }
            }, new Dictionary<int, string> { { 0, "uprox_token" } });
            SprParser.InitTimeZoneExParams(new Dictionary<int, string> { { 0, "name" }, { 1, "uprox_token" } });
            SprParser.InitAccessLevelExParams(new Dictionary<int, string> { { 0, "name" }, { 1, "uprox_token" } });

            _connectionMgr = new ConnectionManager(_api);
            _exportMgr = new ExportManager(this, _api, _connectionMgr);
            _syncMgr = new SyncManager(this, _api, _exportMgr);
            _connectionMgr.StateChanged += (s, e) =>
            {
                UpdateState(e.State == ConnectionState.Connected ? "CONNECTED" : "DISCONNECTED");
                if (e.State != ConnectionState.Connected) return;
                ScheduleSprTask(_syncMgr.SyncConfigAsync);
                ScheduleSprTask(_syncMgr.SyncPredefinedSchedulesAndAccessGroups);
            };
        }

        internal new SprParser Spr => SprParser.Get();
        internal new WebAPIClient Api => _api;
        internal CancellationToken Token => _cts.Token;

        internal int ScheduleAlways => DrarerexParams.GetParamAsInt32("schedule_always");
        internal int ScheduleNever => DrarerexParams.GetParamAsInt32("schedule_never");
        internal int AccessGroupAlways => DrarerexParams.GetParamAsInt32("access_group_always");
        internal int AccessGroupNever => DrarerexParams.GetParamAsInt32("access_group_never");
        internal bool IsVirtualDynamic => DrarerexParams.GetParamAsInt32("dynamic") == 1;
        internal bool SyncPhotos => DrarerexParams.GetParamAsInt32("sync_photos") == 1;

        /// <summary>Runs the task after those queued before it; a failure is logged and the queue goes on.</summary>
        internal Task ScheduleSprTask(Func<CancellationToken, Task> task)
        {
            lock (_sprSync)
            {
                var token = Token;
                var next = _sprTasks.ContinueWith(_ => task(token), TaskScheduler.Default).Unwrap();
                _sprTasks = next.ContinueWith(t =>
                {
                    if (t.IsFaulted)
                        Trace.TraceError("{0}:{1}:{2}", CoreType, CoreId, t.Exception.GetBaseException().Message);
                }, TaskScheduler.Default);
                return next;
            }
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            Spr.ParseSPRConfig(message);
            restart(null);
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            Core.Notify();
            restart(oldParams);
        }

        protected override void onDelete()
        {
            _cts.Cancel();
            foreach (var child in FindAllChildren<CommonTreeBase>(true))
                Core.TokenIndex.Remove(child);
            base.onDelete();
        }

        public override void Release()
        {
            _cts.Cancel();
            base.Release();
        }

        protected override Task onMessageAsync(Msg message, CancellationToken token)
        {
            switch (message.Action)
            {
                case "READ_CFG":
                    return ScheduleSprTask(_syncMgr.SyncConfigAsync);
                case "WRITE_CFG":
                    return ScheduleSprTask(t => _exportMgr.WriteSpr(Spr.IntellectTimeZones.Values.ToList(), Spr.IntellectLevels.Values.ToList(),
                        Spr.IntellectDepartments.Values.ToList(), Spr.IntellectUsers.Values.ToList(), t));
            }
            // The directory's changes (SETUP_*, USER_REMOVED): SprParser raises them to SyncManager.
            if (Spr.OnDynamic(message, MessageSender))
                Core.Notify();
            return base.onMessageAsync(message, token);
        }

        /// <summary>Starts watching the link again when the service's address changed (always at INIT).</summary>
        void restart(Msg oldParams)
        {
            var address = new Uri(string.Format("http://{0}:{1}/", DrarerexParams.GetParam("ip"), DrarerexParams.GetParamAsInt32("port")));
            if (oldParams != null && oldParams.GetParam("ip") == DrarerexParams.GetParam("ip") && oldParams.GetParam("port") == DrarerexParams.GetParam("port"))
                return;
            _cts.Cancel();
            var cts = _cts = new CancellationTokenSource();
            _connection = _connection.ContinueWith(_ =>
            {
                _api.BaseAddress = address;
                return _connectionMgr.RunAsync(cts.Token);
            }, TaskScheduler.Default).Unwrap();
        }
    }
}
