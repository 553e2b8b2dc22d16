/*
 * Keeps a command session with the panel open and relays its events and log records. Start
 * launches workerTask, which connects through the client from createClient, starts
 * streamReaderTask to cut incoming bytes into frames, then logs on, checks the protocol version
 * and reads the panel identification. It then loops, running commands queued by Push one at a time
 * through doCommandAsync and fetching raw log records in batches of up to ten. The reader and
 * doCommandAsync meet only through _responseQueue; lost replies and I/O errors lead to a reconnect
 * until Stop cancels.
 */
using System;
using System.Collections.Generic;
using System.Net;
using log4net;

using DRAREREX.QuadeDor.Utils;
using DRAREREX.QuadeDor.Consts;
using DRAREREX.QuadeDor.Intellect;
using DRAREREX.QuadeDor.Intellect.Objects;
using DRAREREX.QuadeDor.Protocol;
using DRAREREX.QuadeDor.Protocol.Consts;
using DRAREREX.QuadeDor.Protocol.Messages;
using DRAREREX.QuadeDor.Protocol.Messages.Commands;
using DRAREREX.QuadeDor.Protocol.Messages.Structs;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.IO;

namespace JaldeRen
{
    /// <summary>
    /// Codes are explicit, 0 to 9, so reordering members keeps every number; AccessAllowed, being
    /// 0, is also the default.
    /// </summary>
    internal enum AccessState : int
    {
        AccessAllowed           = 0,        // Доступ разрешен *
        UserBlocked             = 1,        // Пользователь заблокирован
        DateHasNotCome          = 2,        // Дата события раньше чем дата начала действия *
        CardExpired             = 3,        // Дата события позже чем дата окончания действия карты *
        WrongAccessPoint        = 4,        // Неверная зона межкомнатного антипассбэка
        WrongTimezone           = 5,        // Событие в запрещенное время *
        NeverLevel              = 6,        // Служебный уровень никогда
        WrongLevel              = 7,        // Эта карта не относится к данной области *
        NotActive               = 8,        // Объект не активированл
        Antipassback            = 9,        // Проход по настоящее время невозможен
    };

    /// <summary>
    /// Settings for Socket connection (DevType2).
    /// </summary>
    class SocketSettings : ConnectionSettings
    {
        internal readonly IPEndPoint EndPoint;

        internal SocketSettings(IProtocol protocol, IPEndPoint endPoint, string udlPass, int closeTimeOut, ushort initialLogNumber) :
            base(protocol, udlPass, closeTimeOut, initialLogNumber)
        {
            EndPoint = endPoint;
        }

        public override int GetHashCode()
        {
            // Uses the same two parts that Equals compares, the endpoint hash scaled by 6767; an
            // overflowing product wraps in the default unchecked context.
            return base.GetHashCode() - EndPoint.GetHashCode() * 6767;
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;
            // Whatever base.Equals decided about other types, this cast makes the result false for
            // any obj that is not a SocketSettings.
            var socketSettings = obj as SocketSettings;
            if (socketSettings == null)
                return false;
            if (socketSettings == this)
                return true;
            return socketSettings.EndPoint.Equals(EndPoint);
        }
    }

    abstract class Transport
    {
        /// <summary>
        /// One stopwatch serves all commands, which works because workerTask awaits each
        /// doCommandAsync before the next.
        /// </summary>
        private readonly Stopwatch _timeoutStopwatch;

        private ILog _log;
        /// <summary>
        /// workerTask replaces this with an empty queue at each connect, so commands still waiting
        /// from an earlier session are dropped.
        /// </summary>
        private ConcurrentQueue<CommandResponseProcess> _commandsQueue;
        /// <summary>
        /// Filled by the reader, emptied by doCommandAsync, which first discards leftovers so a
        /// late reply to an earlier command is not taken for the current one.
        /// </summary>
        private ConcurrentQueue<ResponseMessage> _responseQueue;

        /// <summary>
        /// Cancelled by Stop; workerTask registers client.Close on its token, so a pending connect
        /// or read is cut short.
        /// </summary>
        private CancellationTokenSource _workerCts;
        private Task _streamReaderTask;
        private Task _workerTask;

        protected Transport(ILog log)
        {
            _log = log;
            _workerCts = null;
            _streamReaderTask = null;
            _workerTask = null;
            _commandsQueue = new ConcurrentQueue<CommandResponseProcess>();
            _responseQueue = new ConcurrentQueue<ResponseMessage>();
            _timeoutStopwatch = new Stopwatch();
        }

        protected abstract TransportClient createClient();

        internal event Action<string> OnLinkLost;
        internal event Action<PanelInfo> OnLinkOk;
        /// <summary>
        /// Raised inline by the reader loop, so a slow handler delays every later reply.
        /// </summary>
        internal event Action<EventMessage> OnEventReceived;
        /// <summary>
        /// Carries the index of the next log record the worker will request.
        /// </summary>
        internal event Action<int> OnCurrentLogChanged;
        internal event Action<List<RawLogMessage>> OnRawLogs;

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Started once per connection and not awaited; its read takes no token, so besides a
        /// zero-byte read it ends when cancellation closes the client.
        /// </summary>
        private async Task streamReaderTask(SessionData sessionData)
        {
            var buffer = new byte[4096];
            var pending = new List<byte>();
            while (!sessionData.Token.IsCancellationRequested)
            {
                int count = await sessionData.Stream.ReadAsync(buffer, 0, buffer.Length);
                // The panel closed the link: stop reading; the worker's next command fails and reconnects.
                if (count == 0) break;
                if (count > 0)
                {
                    // Whole frames (each steps by its length byte) are parsed; the bytes of a frame
                    // whose end has not come yet wait for the next read, and bytes that start no
                    // frame are dropped, as the parse drops them.
                    pending.AddRange(buffer.Take(count));
                    int complete = 0;
                    // Example: with 12 bytes pending and 7 at index 2, complete becomes 7; the
                    // length byte at index 9 reads 8 but only 5 bytes remain, so the scan stops
                    // and those 5 wait.
                    while (pending.Count - complete >= 3 && pending[complete + 2] >= 5 && pending[complete + 2] <= pending.Count - complete)
                        complete += pending[complete + 2];
                    var frames = pending.Take(complete).ToArray();
                    pending.RemoveRange(0, complete);
                    // A tail whose length byte is under 5 would halt the scan above at the same
                    // spot on every read, and one not starting with MessageStart begins no frame,
                    // so either is cleared.
                    if (pending.Count > 0 && (pending[0] != Message.MessageStart || pending.Count >= 3 && pending[2] < 5))
                        pending.Clear();
                    foreach (var msg in Message.Parse(frames, sessionData.Protocol))
                    {
                        if (msg is ResponseMessage)
                            _responseQueue.Enqueue(msg as ResponseMessage);
                        else if (msg is EventMessage)
                            OnEventReceived?.Invoke(msg as EventMessage);
                        else
                            _log.WarnFormat("Unexpected message from controller {0}", msg);
                    }
                }
            }
        }

        /// <summary>
        /// Up to six writes of the same bytes, each followed by up to 10 s of polling, about 60 s
        /// in all. A reply counts only if it carries the current sequence number and IsValidReply
        /// accepts it; only then does the sequence advance.
        /// </summary>
        private async Task<ResponseMessage> doCommandAsync(SessionData sessionData, CommandMessage command)
        {
            while (_responseQueue.TryDequeue(out var oldQueueResponse))
            {
                _log.Warn($"previous response skipped! {oldQueueResponse}");
            }

            var commandData = command.GetRawData(sessionData.Sequence, sessionData.Protocol);
            for (int attempt = 0; attempt < 6 && !sessionData.Token.IsCancellationRequested; ++attempt)
            {
                await sessionData.Stream.WriteAsync(commandData, 0, commandData.Length, sessionData.Token);
                _timeoutStopwatch.Restart();
                while(_timeoutStopwatch.ElapsedMilliseconds < 10000)
                {
                    // Non-matching replies are dropped and the queue checked again at once; only
                    // an empty queue causes the 50 ms wait.
                    if (_responseQueue.TryDequeue(out var response))
                    {
                        if (response.SequenceNumber == sessionData.Sequence && command.IsValidReply(response))
                        {
                            sessionData.IncrementSequence();
                            return response;
                        }
                    }
                    else
                    {
                        await Task.Delay(50, sessionData.Token);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true when all three steps succeed, null when one gets no reply so the caller
        /// retries, and false when the panel answers NAK or a malformed version, which ends the
        /// worker. Timeouts reach OnLinkLost only when firstAttempt is set, so a run of failed
        /// reconnects is reported once.
        /// </summary>
        private async Task<bool?> initializationRoutine(SessionData sessionData, bool firstAttempt)
        {
            ResponseMessage response = await doCommandAsync(sessionData, new LogOn(sessionData.UDLPass));
            if (response == null)
            {
                if (firstAttempt)
                {
                    OnLinkLost?.Invoke($"Panel initialization failed. ('Log On').");
                }
                return null;
            }
            if (response.IsNak())
            {
                OnLinkLost?.Invoke($"Panel UDL password rejected. Transport stopped.");
                return false;
            }


            ResponseMessage protoVerAsw = await doCommandAsync( sessionData, new CommandMessage( Command.GetProtocolVersion ) );
            if (protoVerAsw == null)
            {
                if (firstAttempt)
                {
                    OnLinkLost?.Invoke($"Panel initialization failed. ('Get Protocol Version').");
                }
                return null;
            }
            // Exactly two bytes are required because they are printed below as major.minor; bytes
            // 4 and 1 give 4.1.
            if (protoVerAsw.IsNak() || protoVerAsw.Data.Count() != 2)
            {
                OnLinkLost?.Invoke($"Panel protocol request rejected. Transport stopped.");
                return false;
            }


            var panIdResp = await doCommandAsync( sessionData, new CommandMessage( Command.GetPanelIdentification ) );
            if (panIdResp == null)
            {
                if (firstAttempt)
                {
                    OnLinkLost?.Invoke($"Panel initialization failed. ('Get Panel Identification').");
                }
                return null;
            }
            if (panIdResp.IsNak())
            {
                OnLinkLost?.Invoke($"Panel identification request rejected. Transport stopped.");
                return false;
            }

            var ver = protoVerAsw.Data.ToArray();
            OnLinkOk?.Invoke(new PanelInfo(System.Text.Encoding.ASCII.GetString(panIdResp.Data.ToArray()).Replace(">","").Replace("<","").Replace("|",""), $"{ver[0]}.{ver[1]}"));

            return true;
        }

        /// <summary>
        /// I/O and socket errors are caught and retried after 1 s; other exception types escape and
        /// end the task. currentLogNumber starts at InitialLogNumber and survives reconnects, while
        /// deviceLogNumber is cleared after a session so the pointer is queried afresh.
        /// </summary>
        private async Task workerTask(ConnectionSettings settings, CancellationToken token)
        {

            bool firstConnectFlag = true;
            ushort? deviceLogNumber = null;
            ushort currentLogNumber = settings.InitialLogNumber;
            while (!token.IsCancellationRequested)
            {
                try
                {
                    using (TransportClient client = createClient())
                    using (token.Register(client.Close))
                    {
                        await client.ConnectAsync(settings);
                        Stream sourceStream = client.GetStream();
                        _commandsQueue = new ConcurrentQueue<CommandResponseProcess>();
                        var sessionData = new SessionData(settings.Protocol, settings.UDLPass, sourceStream, token);
                        // The reader must run before the first command, since doCommandAsync only
                        // sees replies the reader has queued.
                        var t = streamReaderTask(sessionData);
                        var initResult = await initializationRoutine(sessionData, firstConnectFlag);
                        if (initResult == false)
                        {
                            return;
                        }
                        if (initResult == null)
                        {
                            firstConnectFlag = false;
                            await Task.Delay(1000, token);

                            continue;
                        }
                        firstConnectFlag = true;
                        while (!token.IsCancellationRequested)
                        {
                            bool commandFailed = false;
                            CommandResponseProcess crp;
                            while (_commandsQueue.TryDequeue(out crp))
                            {
                                var response = await doCommandAsync(sessionData, crp.Command);
                                // No reply ends the session and forces a reconnect; this command's
                                // Process is not called and it is not requeued. NAK replies still
                                // reach Process.
                                if (response == null)
                                {
                                    commandFailed = true;
                                    break;
                                }
                                crp.Process(response);
                            }
                            if (commandFailed)
                            {
                                break;
                            }

                            bool needLogUpdate = false;

                            if (deviceLogNumber == null || currentLogNumber == deviceLogNumber.Value)
                            {
                                needLogUpdate = true; // query for log number 
                            }
                            else
                            {
                                // An index of 0, or one past the panel's pointer, jumps to the
                                // pointer and skips older records: current 500 with pointer 30
                                // becomes 30 and the pointer is queried again.
                                if (currentLogNumber == 0 || currentLogNumber > deviceLogNumber.Value)
                                {
                                    currentLogNumber = deviceLogNumber.Value;
                                    OnCurrentLogChanged?.Invoke(currentLogNumber);
                                    needLogUpdate = true;
                                }
                            }

                            if (needLogUpdate)
                            {
                                var logPointerResponse = await doCommandAsync(sessionData, new CommandMessage(Command.GetLogPointer));
                                if (logPointerResponse == null || logPointerResponse.IsNak())
                                {
                                    commandFailed = true;
                                    break;
                                }
                                // BitConverter reads the first two reply bytes in host byte order,
                                // low byte first on little-endian machines.
                                deviceLogNumber = BitConverter.ToUInt16(logPointerResponse.Data.ToArray(), 0);
                            }

                            if (deviceLogNumber.Value > currentLogNumber)
                            {
                                const byte maxLogsWithOneRequest = 10;
                                // Current 100 with pointer 125 gives requests of 10, 10 and 5 if
                                // each reply holds all it was asked for; the difference is
                                // positive here, so the byte cast sees at most 10.
                                var eventLogResponse = await doCommandAsync(
                                    sessionData, 
                                    new GetRawLogEvent(
                                        currentLogNumber, 
                                        (byte)Math.Min(deviceLogNumber.Value - currentLogNumber, maxLogsWithOneRequest))
                                    );
                                if (eventLogResponse == null || eventLogResponse.IsNak())
                                {
                                    commandFailed = true;
                                    break;
                                }
                                var messages = sessionData.Protocol.GetRawLogMessages(eventLogResponse.Data.ToArray()).ToList();
                                // Advances by records actually parsed, so records missing from a
                                // short reply are requested again next pass.
                                currentLogNumber += (ushort)messages.Count;
                                OnCurrentLogChanged?.Invoke(currentLogNumber);
                                OnRawLogs?.Invoke(messages);
                            }
                            else
                            {
                                await Task.Delay(500, token);
                            }
                        }
                        // Reached when a command fails or cancellation is seen at the loop test;
                        // unless cancelled, the outer loop reconnects at once.
                        OnLinkLost?.Invoke("Session closed");
                    }
                }
                catch (Exception e) when (e is IOException || e is System.Net.Sockets.SocketException)
                {
                    // Only the first error of a run is reported; a successful logon sets the flag
                    // again.
                    if (firstConnectFlag)
                    {
                        firstConnectFlag = false;
                        OnLinkLost?.Invoke(e.Message);
                    }
                    // A refused connect fails at once, so the next try waits 1 s as after a failed logon.
                    token.WaitHandle.WaitOne(1000);
                }
                catch (OperationCanceledException)
                { }
                deviceLogNumber = null;
            }
        }

        private sealed class SessionData
        {
            private static readonly byte INITIAL_SEQUENCE = 1;
            internal readonly IProtocol Protocol;
            internal readonly Stream Stream;
            internal readonly string UDLPass;
            internal readonly CancellationToken Token;

            internal byte Sequence { get; private set; }

            internal SessionData(IProtocol protocol, string udlPass, Stream stream, CancellationToken token)
            {
                Protocol = protocol;
                UDLPass = udlPass;
                Stream = stream;
                Token = token;
                Sequence = INITIAL_SEQUENCE;
            }

            /// <summary>
            /// Byte arithmetic wraps 255 to 0 in the default unchecked context and 0 is skipped, so
            /// sequences run 1 to 255, then 1 again.
            /// </summary>
            internal void IncrementSequence()
            {
                ++Sequence;
                if (Sequence == 0)
                    Sequence = INITIAL_SEQUENCE;
            }

            internal void ResetSequence()
            {
                Sequence = INITIAL_SEQUENCE;
            }
        }

        /// <summary>
        /// Task.Wait with a timeout returns false rather than throwing, so Stop can return after
        /// about 1 s while the worker is still finishing.
        /// </summary>
        internal void Stop()
        {
            _workerCts?.Cancel();
            if(_workerTask != null && !_workerTask.IsCompleted)
                _workerTask.Wait(1000);
            if (_streamReaderTask != null && !_streamReaderTask.IsCompleted)
                _streamReaderTask.Wait(1000);
        }

        /// <summary>
        /// workerTask runs on this thread until its first unfinished await, so createClient and the
        /// start of ConnectAsync happen here.
        /// </summary>
        internal void Start(ConnectionSettings settings)
        {
            Stop();
            _workerCts = new CancellationTokenSource();
            _workerTask = workerTask(settings, _workerCts.Token);
        }

        /// <summary>
        /// The queue is concurrent, so any thread may call this; the command runs when the worker
        /// next drains the queue.
        /// </summary>
        internal void Push(CommandResponseProcess process)
        {
            _commandsQueue.Enqueue(process);
        }
    }

    sealed class SocketWorker : Transport
    {
        internal SocketWorker(ILog log) : base(log)
        { }

        protected override TransportClient createClient()
        {
            return new NetworkClient();
        }
    }
}
