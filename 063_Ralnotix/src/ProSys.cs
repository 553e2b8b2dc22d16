/*
 * Keeps one node connected to a panel at the address and port from its parameters: it logs in with
 * an access code, queries the status of itself and its child nodes, then reads the clock every 10
 * seconds until the connection fails, and reconnects after 3 seconds. onInit and onSetParams call
 * restart, which cancels the current run and chains a new runAsync after it on _runTask, so
 * connection loops run one after another. Incoming packets reach processEvent, which routes status
 * messages to this node or a child by type letter and number. Commands from OnReactAsync go
 * through the Transport property, which throws unless a live connection has been published in
 * _transport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using Ralnotix.Communication;
using JaldeRen;
using JaldeRen.Extensions;

namespace Ralnotix
{
    class ProSys : ProSysTreeBase
    {
        /// <summary>
        /// Stops repeated onInit calls from restarting the loop; onDelete and Release reset it so a
        /// later onInit starts again.
        /// </summary>
        bool _isInitialized = false;

        /// <summary>
        /// Cancels the current runAsync loop; restart replaces it with a fresh source after
        /// cancelling it.
        /// </summary>
        CancellationTokenSource _runCts = new CancellationTokenSource();
        /// <summary>
        /// Tail of the chain of run loops; it starts as a completed task, so the first ContinueWith
        /// in restart runs at once.
        /// </summary>
        Task _runTask = Task.FromResult(0);

        /// <summary>
        /// Set only after a successful handshake and cleared in the finally of every connection
        /// cycle.
        /// </summary>
        Transport _transport;

        protected override string StatusCmdFmt => "SSTT";

        protected override string DefaultState => "DISCONNECTED";

        internal Transport Transport
        {
            get
            {
                // Read once into a local so the check and the return use the same instance even if
                // the run loop clears the field at the same moment.
                var transport = _transport;
                if (transport == null || transport.IsAlive == false)
                    throw new Exception(run.Properties.Resources.ErrorNoConnection);
                else
                    return transport;
            }
        }

        internal ProSys(Msg parms) : base(parms) { }

        protected override void onInit(Msg message)
        {
            if (_isInitialized)
                return;
            _isInitialized = true;
            Log.InfoFormat($"{CoreId}:init");
            base.onInit(message);
            restart();
        }

        protected override void onSetParams(Msg oldParams)
        {
            Log.InfoFormat($"{CoreId}:set_params");
            base.onSetParams(oldParams);
            restart();
        }

        void restart()
        {
            // The old loop is cancelled before validation, so invalid parameters leave the node
            // with no running loop until valid ones arrive.
            _runCts.Cancel();

            _runCts = new CancellationTokenSource();
            var runToken = _runCts.Token;

            var hostOrIp = DrarerexParams.GetParam("ip");
            var port = DrarerexParams.GetParamAsInt32("port");
            var accessCode = DrarerexParams.GetParamAsInt32("access_code");

            if (System.Net.IPAddress.TryParse(hostOrIp, out var ip) == false || ip.Equals(System.Net.IPAddress.Loopback) || ip.Equals(System.Net.IPAddress.Any))
            {
                SendMessage("SYSTEM_MESSAGE", string.Format(run.Properties.Resources.ErrorInvalidIPAddressFmt, hostOrIp));
                return;
            }

            // Ports 0 through 65535 inclusive pass.
            if (port < 0 || port > 65535)
            {
                SendMessage("SYSTEM_MESSAGE", string.Format(run.Properties.Resources.ErrorInvalidIPPortFmt, port));
                return;
            }

            // ContinueWith runs whether the previous loop faulted, was cancelled or finished, and
            // Unwrap makes _runTask stand for the inner runAsync, so the new loop starts only
            // after the old one has stopped.
            _runTask = _runTask.ContinueWith(_ => runAsync(ip, port, accessCode, runToken)).Unwrap();
        }

        /// <summary>
        /// READ_CONFIG creates child objects from the panel's maps; the arm and disarm actions are
        /// sent as commands named after the action; other actions are ignored. Both paths throw
        /// through Transport when no connection is live.
        /// </summary>
        protected override async Task OnReactAsync(Msg react)
        {
            switch (react.Action)
            {
                case "READ_CONFIG":
                    await readConfigAsync();
                    break;
                case "ARM":
                case "STAY":
                case "DISARM":
                case "GARM1":
                case "GARM2":
                case "GARM3":
                case "GARM4":
                    await Transport.CmdAsync(react.Action);
                    break;
            }
        }

        protected override void onDelete()
        {
            Log.InfoFormat("{0}:disabled or deleted", CoreId);
            _runCts.Cancel();
            _isInitialized = false;
        }

        public override void Release()
        {
            Log.InfoFormat("{0}:Release", CoreId);
            _runCts.Cancel();
            _isInitialized = false;
        }

        /// <summary>
        /// Clears the status of this node and of the children found with the recursive flag before
        /// the first connection attempt.
        /// </summary>
        private async Task runAsync(System.Net.IPAddress ip, int port, int accessCode, CancellationToken token)
        {
            UpdateStatus(null);
            FindAllChildren<ProSysTreeBase>(true).ForEach(c =>
            {
                c.UpdateStatus(null);
            });

            string lastMsg = null;
            var errCount = 0;

            // Each pass is one connection cycle. The loop has no normal exit: once token is
            // cancelled, the Task.Delay in the finally throws, and that ends runAsync.
            while (true)
            {
                try
                {
                    try
                    {
                        using (var transport = new Transport(new System.Net.IPEndPoint(ip, port)))
                        using (var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(token))
                        {
                            Log.Debug($"[{CoreId}] {ip}:{port} connect begin");
                            await transport.ConnectAsync(token);
                            Log.Debug($"[{CoreId}] {ip}:{port} connect end");

                            Log.Debug($"[{CoreId}] {ip}:{port} transport begin");
                            // RunAsync lasts as long as the connection and answers each packet
                            // through processEvent; every later step is raced against it so that a
                            // dropped connection ends the step.
                            var taskTransport = transport.RunAsync(processEvent, tokenSource.Token);

                            Log.Debug($"[{CoreId}] {ip}:{port} handshake begin");
                            var taskHandshake = handshakeAsync(transport, accessCode, tokenSource.Token);
                            var taskEnd = await Task.WhenAny(taskTransport, taskHandshake);
                            Log.Debug($"[{CoreId}] {ip}:{port} {(taskEnd == taskHandshake ? "handshake" : "transport")} end");

                            // If the handshake did not succeed, the linked token is cancelled and
                            // both tasks are awaited until they stop; awaiting taskEnd then
                            // rethrows the fault of whichever finished first.
                            if (taskHandshake.Status != TaskStatus.RanToCompletion)
                            {
                                tokenSource.Cancel();
                                // WhenAny over a single task returns once that task completes and
                                // does not rethrow its exception, so this waits for both tasks to
                                // stop while ignoring their faults.
                                await Task.WhenAny(Task.WhenAll(taskTransport, taskHandshake));
                                Log.Debug($"[{CoreId}] {ip}:{port} {(taskEnd != taskHandshake ? "handshake" : "transport")} end");
                            }
                            await taskEnd;

                            Log.Info($"[{CoreId}] {ip}:{port} connected");
                            // Resets failure tracking after a successful login, so the next
                            // failure is reported even if it has the same message as an earlier
                            // one.
                            lastMsg = null;
                            errCount = 0;
                            // Published only after login, so commands from OnReactAsync never use
                            // a connection that has not been logged in.
                            _transport = transport;
                            SendMessage("CONNECTED", $"{ip}:{port}");

                            var tm = DateTime.Now;
                            Log.Debug($"[{CoreId}] {ip}:{port} status query begin");
                            var task = QueryStatusAsync(transport, tokenSource.Token);
                            taskEnd = await Task.WhenAny(taskTransport, task);
                            Log.Debug($"[{CoreId}] {ip}:{port} {(taskEnd == task ? "status query" : "transport")} end");

                            if (task.Status != TaskStatus.RanToCompletion)
                            {
                                tokenSource.Cancel();
                                await Task.WhenAny(Task.WhenAll(taskTransport, task));
                                Log.Debug($"[{CoreId}] {ip}:{port} {(taskEnd != task ? "status query" : "transport")} end");
                            }
                            await taskEnd;

                            Log.Debug($"[{CoreId}] {ip}:{port} child status query begin");
                            // Child queries run one at a time, each raced against the transport in
                            // the same way as the handshake.
                            foreach (var n in FindAllChildren<ProSysTreeBase>(false))
                            {
                                task = n.QueryStatusAsync(transport, tokenSource.Token);
                                taskEnd = await Task.WhenAny(taskTransport, task);
                                Log.Debug($"[{CoreId}] {ip}:{port} {(taskEnd == task ? "child status query" : "transport")} end");

                                if (task.Status != TaskStatus.RanToCompletion)
                                {
                                    tokenSource.Cancel();
                                    await Task.WhenAny(Task.WhenAll(taskTransport, task));
                                    Log.Debug($"[{CoreId}] {ip}:{port} {(taskEnd != task ? "child status query" : "transport")} end");
                                }
                                await taskEnd;
                            }
                            Log.Debug($"[{CoreId}] {ip}:{port} child status query end {(DateTime.Now - tm).TotalSeconds}s");

                            Log.Debug($"[{CoreId}] {ip}:{port} clock begin");
                            // runClock only ends by throwing, so this wait returns when the clock
                            // faults, the transport ends or the token is cancelled.
                            var taskClock = runClock(transport, tokenSource.Token);
                            taskEnd = await Task.WhenAny(taskTransport, taskClock);
                            Log.Debug($"[{CoreId}] {ip}:{port} {(taskEnd == taskClock ? "clock" : "transport")} end");
                            tokenSource.Cancel();

                            await Task.WhenAny(Task.WhenAll(taskTransport, taskClock));
                            Log.Debug($"[{CoreId}] {ip}:{port} {(taskEnd != taskClock ? "clock" : "transport")} end");

                            await taskEnd;
                            // Reached only if the first task to finish completed without a fault;
                            // the cycle is still turned into an error so that it reconnects.
                            Log.Warn($"[{CoreId}] {ip}:{port} work cycle stopped unexpectedly");
                            throw new Exception("Unknown error");
                        }
                    }
                    catch (Exception) when (token.IsCancellationRequested)
                    {
                        Log.Info($"[{CoreId}] {ip}:{port} cycle ended by token");
                        SendMessage("DISCONNECTED", "");
                    }
                    catch (Exception e)
                    {
                        // A failure with the same message as the last one is logged at debug level
                        // only and not sent again, so a panel that stays unreachable does not
                        // flood messages.
                        if (lastMsg != e.Message)
                        {
                            lastMsg = e.Message;
                            Log.Error($"[{CoreId}] {ip}:{port} cycle ended with {lastMsg}", e);
                            SendMessage("DISCONNECTED", lastMsg);
                        }
                        else
                            Log.Debug($"[{CoreId}] {ip}:{port} cycle ended with {lastMsg}", e);

                        // errCount counts consecutive timeouts. At the third timeout the loop adds
                        // a one-minute pause to the 3 second delay; the fourth and later timeouts
                        // give 4, 5 and so on, never 3 again. As a result only one long pause
                        // happens until a success or a different error resets the count.
                        if (e is TimeoutException)
                        {
                            if (++errCount == 3)
                                await Task.Delay(TimeSpan.FromMinutes(1), token);
                        }
                        else
                            errCount = 0;
                    }
                }
                finally
                {
                    // Runs on every exit, including cancellation, so commands fail fast while the
                    // node is not connected.
                    _transport = null;
                    UpdateStatus(null);
                    await Task.Delay(TimeSpan.FromSeconds(3), token);
                }
            }
        }

        private async Task handshakeAsync(Transport transport, int accessCode, CancellationToken token)
        {
            string lastError = null;
            // Retries login every 3 seconds while the panel rejects it with RalnotixException. Any
            // other exception ends the handshake and with it the connection attempt.
            while (true)
            {
                token.ThrowIfCancellationRequested();

                try
                {
                    await transport.HandshakeAsync(accessCode, token);
                    break;
                }
                catch (RalnotixException rie)
                {
                    if (lastError != rie.Message)
                    {
                        lastError = rie.Message;
                        Log.Warn($"[{CoreId}] {transport.EndPoint} handshake failed with {lastError}", rie);
                        SendMessage("DISCONNECTED", lastError);
                    }
                    else
                        Log.Debug($"[{CoreId}] {transport.EndPoint} handshake failed with {lastError}", rie);
                    await Task.Delay(TimeSpan.FromSeconds(3), token);
                }
                catch (Exception e) when (!token.IsCancellationRequested)
                {
                    Log.Error($"[{CoreId}] {transport.EndPoint} handshake failed with {lastError}", e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Panel rejections (RalnotixException) are logged once per distinct message and the
        /// polling goes on; any other error is rethrown. Cancellation during the delay fails the
        /// filter and ends the task.
        /// </summary>
        private async Task runClock(Transport transport, CancellationToken token)
        {
            string lastError = null;
            while (true)
            {
                try
                {
                    await Task.Delay(TimeSpan.FromSeconds(10), token);
                    var tm = await transport.ReadAsync<string>("CLOCK");
                    Log.Info($"[{CoreId}] clock {tm}");
                }
                catch (RalnotixException rie)
                {
                    if (lastError != rie.Message)
                    {
                        lastError = rie.Message;
                        Log.Warn($"[{CoreId}] clock failed with {rie.Message}", rie);
                    }
                    else
                        Log.Debug($"[{CoreId}] clock failed with {rie.Message}", rie);
                }
                catch (Exception e) when (!token.IsCancellationRequested)
                {
                    Log.Error($"[{CoreId}] clock failed with {e.Message}", e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Each map is a string of hex digits, each digit a four-bit mask. Bit i of the digit at
        /// position k stands for number k*4+i+1. For example, "38" gives 1 and 2 from '3' and 8
        /// from '8' (offset 4, bit 3). A character that is not a hex digit makes byte.Parse throw.
        /// Partitions are created before zones.
        /// </summary>
        private async Task readConfigAsync()
        {
            var zoneMap = await Transport.ReadAsync<string>("ZALOC&");
            var partMap = await Transport.ReadAsync<string>("PARTALOC&");

            Func<string, IEnumerable<int>> enumerate = map =>
                map
                .Select((ch, i) => new
                {
                    Offset = i * 4,
                    Nibble = byte.Parse($"{ch}", System.Globalization.NumberStyles.HexNumber)
                })
                .SelectMany(e => Enumerable.Range(0, 4)
                    .Where(i => (e.Nibble & (1 << i)) > 0)
                    .Select(i => i + e.Offset + 1)
                );

            enumerate(partMap).ForEach(n => createNumberedObject("RALNOTIX_PROSYSPLUS_PARTITION", n));
            enumerate(zoneMap).ForEach(n => createNumberedObject("RALNOTIX_PROSYSPLUS_ZONE", n));
        }

        private void createNumberedObject(string coreType, int number)
        {
            var childId = $"{CoreId}.{number}";
            // Only sends a create request when no child of the same type and number exists, so
            // running READ_CONFIG again creates no duplicates.
            if (FindFirstChild<ProSysTreeBase>(c => c.Number == number && c.CoreType == coreType) == null)
                TreeBase.SendMessage(CoreMessageHelper.GetCreateObjectMessage(coreType, childId, CoreId, null));
        }

        /// <summary>
        /// Every packet gets an ACK. A status message with type P, Z or S updates the partition,
        /// the zone or this node. An unknown type, or a child that does not exist, is acknowledged
        /// and dropped. Other packets that carry a value, except clock replies, are forwarded as
        /// SYSTEM_MESSAGE.
        /// </summary>
        private RalnotixMsg processEvent(Packet packet)
        {
            if (Protocol.TryParseStatusMsg(packet.Body, out var sType, out var idx))
            {
                var coreType = sType == "P" ? "RALNOTIX_PROSYSPLUS_PARTITION" : sType == "Z" ? "RALNOTIX_PROSYSPLUS_ZONE" : (sType == "S" ? "RALNOTIX_PROSYSPLUS" : null);
                var status = packet.Body.GetValue<string>();
                if (coreType == null)
                    return new RalnotixMsg("ACK");

                ProSysTreeBase node;
                if (coreType == "RALNOTIX_PROSYSPLUS")
                    node = this;
                else
                    node = FindFirstChild<ProSysTreeBase>(c => c.CoreType == coreType && c.Number == idx);
                if (node == null)
                    return new RalnotixMsg("ACK");
                node.UpdateStatus(status);
            }
            else if (packet.Body.Value != null && packet.Body.Cmd != "CLOCK")
                SendMessage("SYSTEM_MESSAGE", packet.Body.GetValue<string>());
            return new RalnotixMsg("ACK");
        }

        /// <summary>
        /// Returns null for 'F' and 'S' instead of the base mapping; every other status character
        /// uses the base method.
        /// </summary>
        protected override string statusToState(char status)
        {
            switch (status)
            {
                case 'F':
                case 'S':
                    return null;
                default:
                    return base.statusToState(status);
            }
        }

        protected override void onStateChanged(string[] oldState, string[] newState)
        {
            // An empty state array becomes NORMAL, while null is passed on unchanged.
            if (newState != null && newState.Length == 0)
                newState = new string[] { "NORMAL" };
            base.onStateChanged(oldState, newState);
        }
    }
}
