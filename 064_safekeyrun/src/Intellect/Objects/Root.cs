/*
 * Root of the synchronized object tree for one cabinet connection. Parameter updates decide when
 * to drop and reopen the connection. The connection loop then polls place, key and log status
 * every second and pushes the results into child Block and Key objects. SYNC and SEND_USERS
 * messages start tree synchronization and a full user upload over the same provider. Other
 * messages go to SprParser, whose user, level and time zone events trigger per-user uploads while
 * _internal_dynamic is on. _provider and _cancellation are the shared state: each connect replaces
 * the provider, and disconnect cancels the running loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using safekey.run.Contracts.Transport;
using safekey.run.Protocol;
using safekey.run.Protocol.Impl;
using safekey.run.Transport;
using safekey.run.Properties;
using CSharpRunUtils;
using CSharpRunUtils.IntellectTree.Synchronization;
using DRAREREX.Misc;
using JaldeRen;

namespace safekey.run.Intellect.Objects
{
    internal class Root : SyncIntellectObject
    {
        /// <summary>
        /// Replaced on every connect attempt and read by polling, synchronize, sprProcess and
        /// sprDynamicProcess, which all use whichever provider was created last.
        /// </summary>
        private IServiceDataProvider _provider;
        private readonly string _id;
        /// <summary>
        /// Created anew by each connectionProcess run; disconnect cancels it, which ends both the
        /// connect retries and the polling loop.
        /// </summary>
        private CancellationTokenSource _cancellation;

        /// <summary>
        /// Points to the most recently constructed Root.
        /// </summary>
        internal static Root Instance { get; private set; }

        internal Root(string id, CreateChildDelegate creator) : base(id, creator)
        {
            _id = id;
            Instance = this;
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            SprParser.Get().ParseSPRConfig(message, "time_zones", "access_levels", "accounts", "departments", "holidays");
        }

        protected override void onMessage(Msg message)
        {
            base.onMessage(message);

            // SYNC and SEND_USERS start their tasks without awaiting them, so onMessage returns
            // immediately. Both methods catch their own exceptions and report them as messages.
            switch (message.Action)
            {
                case "SYNC":
                    synchronize().ConfigureAwait(false);
                    break;
                case "SEND_USERS":
                    sprProcess().ConfigureAwait(false);
                    break;
                default:
                    SprParser.Get().OnDynamic(message, MessageSender);
                    break;
            }
        }

        /// <summary>
        /// On the first call (oldParams null) the method waits 3 s, then subscribes or unsubscribes
        /// and connects unconditionally. On later calls each step runs only when its parameters
        /// change. Example: if only _cabinet_port changes from 5000 to 5001, the subscriptions stay
        /// as they are, the old loop is cancelled and a new connection to ip:5001 starts after 1 s.
        /// </summary>
        protected override async Task OnUpdateParams(Msg oldParams, Msg newParams)
        {
            await base.OnUpdateParams(oldParams, newParams);

            if (oldParams == null)
            {
                await Task.Delay(3000); //необходимо для завершения инициализаци Root
            }

            bool sprDynamicNew = newParams.GetParamAsBool("_internal_dynamic");

            // Comparing the flag with its old value keeps repeated updates from adding the same
            // handlers twice.
            if ((oldParams == null) || (oldParams.GetParamAsBool("_internal_dynamic") != sprDynamicNew))
            {
                if (sprDynamicNew)
                    subscribeSprDynamic();
                else
                    unsubscribeSprDynamic();
            }

            string ip = newParams.GetParam("_cabinet_ip");
            int port = newParams.GetParamAsInt32("_cabinet_port");
            string password = newParams.GetParam("_password");

            if (oldParams == null ||
                !ip.Equals(oldParams.GetParam("_cabinet_ip")) ||
                !port.Equals(oldParams.GetParamAsInt32("_cabinet_port")) ||
                !password.Equals(oldParams.GetParam("_password")))
            {
                // Cancelling before connectionProcess creates its new token source stops the old
                // polling loop from running alongside the new one.
                disconnect();
                await Task.Delay(1000);
                // This await finishes only when the connection loop ends, so the update task stays
                // pending while connected.
                await connectionProcess(ip, port, password);
            }
        }

        private void subscribeSprDynamic()
        {
            SprParser.Get().OnUserDynamic += onUserDynamic;
            SprParser.Get().OnLevelDynamic += onLevelDynamic;
            SprParser.Get().OnTimeZoneDynamic += onTimeZoneDynamic;
        }

        private void unsubscribeSprDynamic()
        {
            SprParser.Get().OnUserDynamic -= onUserDynamic;
            SprParser.Get().OnLevelDynamic -= onLevelDynamic;
            SprParser.Get().OnTimeZoneDynamic -= onTimeZoneDynamic;
        }

        public override void Release()
        {
            base.Release();

            // Both calls are harmless when nothing is subscribed or connected: removing absent
            // handlers has no effect, and disconnect checks for null.
            unsubscribeSprDynamic();
            disconnect();
        }

        //+CSk-35922 - Пересинхронизация всех пользователей, чей уровень использует этот часовой пояс
        private async void onTimeZoneDynamic(object sender, DynamicArgs<Timezone> e)
        {
            // The old object's number is used when present, otherwise the new one's, so additions,
            // changes and removals all resolve to a time zone number.
            var id = e.ObjOld != null ? e.ObjOld.Number : e.ObjNew.Number;

            // Task.FromResult wraps an already computed list, so these awaits complete
            // immediately. The users affected are those whose active levels contain an access
            // point in this time zone, and they are re-uploaded one after another.
            var levels = await Task.FromResult(SprParser.Get().IntellectLevels
                .Where(l => l.Value.AccessPoints.Any(p => p.TimeZone == id)).Select(p => p.Key).ToList());

            var users = await Task.FromResult(SprParser.Get().IntellectUsers
                .Where(u => u.Value.ActiveLevelIds.Intersect(levels).Any()).ToList());

            foreach (var item in users)
                await sprDynamicProcess(item.Key, item.Value).ConfigureAwait(false);
        }
        //-CSk-35922

        //+CSk-35922 - Пересинхронизация всех пользователей, которые имеют данный уровень
        private async void onLevelDynamic(object sender, DynamicArgs<Level> e)
        {
            var id = e.ObjOld != null ? e.ObjOld.Number : e.ObjNew.Number;
            var users = await Task.FromResult(SprParser.Get().IntellectUsers.Where(u => u.Value.ActiveLevelIds.Contains(id)).ToList());

            foreach (var item in users)
                await sprDynamicProcess(item.Key, item.Value).ConfigureAwait(false);
        }
        //-CSk-35922

        //+CSk-34053 - обработка событий изменения, добавления, удаления пользователей
        private async void onUserDynamic(object sender, DynamicArgs<User> e)
        {
            // The id comes from the old user if present, otherwise from the new one, while the new
            // object is passed on unchanged.
            var id = e.ObjOld != null ? e.ObjOld.Id : e.ObjNew.Id;

            await sprDynamicProcess(id, e.ObjNew).ConfigureAwait(false);
        }
        //-CSk-34053

        private async Task connectionProcess(string ip, int port, string password)
        {
            var cabinet = string.Format("{0}:{1}", ip, port);
            _cancellation = new CancellationTokenSource();

            // A CommunicationException restarts the loop with a fresh connect. A normal return, a
            // failed connect, or any other exception ends it. The finally block runs on every
            // pass, so each retry also reports DISCONNECTED.
            while (true)
            {
                try
                {
                    if (await connect(cabinet, password, _cancellation.Token))
                    {
                        SendState("CONNECTED");
                        await SendMessageAsync("CONNECTED", ""); //CSk-20100

                        await process(_provider, _cancellation.Token);
                    }
                    break;
                }
                catch (CommunicationException ex)
                {
                    Logging.Error("[connectionProcess] {0}", ex);
                    continue;
                }
                catch (Exception ex)
                {
                    Logging.Error("[connectionProcess] {0}", ex);
                    break;
                }
                finally
                {
                    SendMessage("DISCONNECTED", "");
                    SendState("DISCONNECTED");
                }
            }
        }

        private async Task<bool> connect(string cabinet, string password, CancellationToken token)
        {
            // A fresh provider is built on every attempt, so a retry never reuses a provider that
            // failed.
            _provider = new GARROLIAProvider(new XmlSerializer(), new Crc32Calculator(), _id);
            _provider.Password = password;
            // An address the provider rejects is reported once, and connectionProcess stops
            // without retrying.
            if (!_provider.SetAddress(cabinet))
            {
                var error = string.Format(Resources.CabinetErrorFormat, cabinet);

                await SendMessageAsync("CONNECTION_ERROR", error);

                return false;
            }
            token.ThrowIfCancellationRequested();

            SendState("CONNECTING");
            await SendMessageAsync("CONNECTING", cabinet); //CSk-20100

            // Polls every 10 s until the cabinet answers or the token is cancelled.
            return await connectContinuously(10000, token);
        }

        private async Task<bool> connectContinuously(int repeatPeriod, CancellationToken token)
        {
            string error = null;

            while (!token.IsCancellationRequested)
            {
                try
                {
                    if (await _provider.CheckConnection())
                    {
                        return true;
                    }
                }
                catch (CommunicationException ex)
                {
                    // Only a change of error text is sent. For example, two timeouts in a row
                    // produce one message, and a following refusal produces another. Every
                    // occurrence is still logged.
                    if (error != ex.Message)
                        SendMessage("CONNECTION_ERROR", ex.Message);

                    error = ex.Message;
                    Logging.Error("[connectContinuously] with error {0}", ex);
                }
                catch (TaskCanceledException)
                {
                    return false;
                }
                catch (OperationCanceledException)
                {
                    return false;
                }
                catch (Exception ex)
                {
                    Logging.Error("[connectContinuously] with error {0}", ex);
                    return false;
                }

                // This delay is outside the try, so cancellation during the wait throws to
                // connectionProcess. There the general catch logs it and ends the loop.
                await Task.Delay(repeatPeriod, token);
            }

            return false;
        }

        private void disconnect()
        {
            if (_cancellation != null)
                _cancellation.Cancel();
        }

        /// <summary>
        /// Each cycle updates blocks, then keys, then handles new logs, then waits 1 s.
        /// CommunicationException is rethrown so connectionProcess reconnects. Cancellation returns
        /// quietly. CRC and other failures send a message and return normally, which ends the
        /// connection loop with no retry.
        /// </summary>
        private async Task process(IServiceDataProvider provider, CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    token.ThrowIfCancellationRequested();
                    // Places are grouped by block number, so places with Block 1, 1 and 2 give two
                    // groups, and each direct Block child with a matching Id receives its whole
                    // group.
                    foreach (var block in (await provider.GetPlacesStatusAsync()).GroupBy(place => place.Block, place => place))
                    {
                        token.ThrowIfCancellationRequested();
                        FindAllChildren<Block>(c => c.Id == block.Key, false).ForEach(b => b.SetState(block));
                    }

                    token.ThrowIfCancellationRequested();
                    foreach (var key in await provider.GetKeysStatusAsync())
                    {
                        token.ThrowIfCancellationRequested();
                        FindAllChildren<Key>(c => c.Id == key.Id, false).ForEach(k => k.SetState(key));
                    }

                    token.ThrowIfCancellationRequested();
                    // All logs from one poll are processed concurrently, and the next cycle waits
                    // for every one of them.
                    await Task.WhenAll((await provider.GetLogListAsync()).Select(l => ProcessLog(l)));

                    await Task.Delay(1000, token);
                }
            }
            catch (CommunicationException)
            {
                throw;
            }
            catch (TaskCanceledException)
            {
                return;
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (InvalidCrcException ex)
            {
                SendMessage("CONNECTION_ERROR", Resources.PasswordError);
                Logging.Error("[process] Main process exception {0}", ex);
            }
            catch (Exception ex)
            {
                SendMessage("CONNECTION_ERROR", Resources.UnexpectedError);
                Logging.Error("[process] Main process terminated unexpectedly {0}", ex);
            }
        }

        private async Task synchronize()
        {
            try
            {
                Logging.Info("[synchronize] begin");
                await SendMessageAsync("SYNC_BEGIN", "");
                var intellectRoot = await Task.FromResult(GetSyncObject());
                var cabinetRoot = await ConfigBuilder.BuildTreeAsync(_provider);
                // Each message produced by comparing the local tree with the tree built from the
                // cabinet is sent through TreeBase.SendMessage.
                Synchronizer.Synchronize(intellectRoot, cabinetRoot).ForEach(TreeBase.SendMessage);

                Logging.Info("[synchronize] success");
                await SendMessageAsync("SYNC_END", "");
            }
            catch (Exception ex)
            {
                Logging.Error("[synchronize] {0}", ex);
                SendMessage("SYNC_ERROR", ex.Message);
                Console.WriteLine(ex);
            }
        }

        private async Task sprProcess()
        {
            try
            {
                await SendMessageAsync("USERS_STATIC_BEGIN", "");

                var forceSpr = DrarerexParams.GetParamAsBool("_force_spr");
                var commands = await SprBuilder.BuildCommandsAsync(_provider, forceSpr);
                bool globalResult = false;
                // The non-short-circuit | makes every command run even after a failure. For
                // example, results true, false, true give false|true|false, so globalResult is
                // true and USERS_STATIC_ERROR is sent.
                foreach (var command in commands)
                    globalResult = globalResult |
                                   (!await command.ExecuteAsync());

                //CSk-34505 - Возвращян возврат ошибки при синхронизации сотрудников в адйной из зон СКУД
                if (globalResult)
                {
                    await SendMessageAsync("USERS_STATIC_ERROR", "");
                    Logging.Error("[sprProcess] with error!");
                    return;
                }

                Logging.Info("[sprProcess] Success");
                await SendMessageAsync("USERS_STATIC_END", "");
            }
            catch (Exception ex)
            {
                SendMessage("USERS_STATIC_ERROR", ex.Message);
                Logging.Error("[sprProcess] {0}", ex);
            }
        }

        private async Task sprDynamicProcess(string id, User user)
        {
            try
            {
                var param = new Dictionary<string, object>
                {
                    {"person_id", id}
                };
                var forceSpr = DrarerexParams.GetParamAsBool("_force_spr");
                IAsyncCommand<bool> command = await SprBuilder.BuildCommandAsync(_provider, id, user, forceSpr);

                // A null command means there is nothing to upload for this user, so no completion
                // or error message is sent.
                if (command == null)
                    return;

                if (!await command.ExecuteAsync())
                {
                    await SendMessageAsync("USER_DYNAMIC_ERROR", param);
                    Logging.Error("[sprDynamicProcess] with error {0}", id);
                    return;
                }

                Logging.Info("[sprDynamicProcess] success {0}", id);
                await SendMessageAsync("USER_DYNAMIC_COMPLETE", param);
            }
            catch (Exception ex)
            {
                // Unlike a failed command, an exception reports its message text instead of the
                // person_id parameter.
                SendMessage("USER_DYNAMIC_ERROR", ex.Message);
                Logging.Error("[sprDynamicProcess] {0}", ex);
            }
        }

        public override async Task ProcessLog(Log log)
        {
            // Logs with a nonzero block go to every matching Block anywhere in the subtree,
            // processed concurrently; block 0 logs are handled by the base class.
            if (log.Block != 0)
                await Task.WhenAll(FindAllChildren<Block>(b => b.Id == log.Block, true).Select(b => b.ProcessLog(log)));
            else
                await base.ProcessLog(log);
        }
    }
}
