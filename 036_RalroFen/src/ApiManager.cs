using RalroFen.ACE;
using RalroFen.Infrastructure;
using RalroFen.run.Properties;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace RalroFen
{
    /// <summary>
    /// Keeps the driver connected to the access engine: logs in, loads the object model, listens at
    /// the events end point, asks the engine to distribute its events there and hands each event to
    /// the root, until cancelled; after a failure it logs out and starts again.
    /// </summary>
    internal class ApiManager
    {
        /// <summary>Pause before a new attempt after the connection or the event channel failed.</summary>
        internal static TimeSpan RetryDelay = TimeSpan.FromSeconds(10);

        /// <summary>How long the engine has to open the event channel after the request.</summary>
        internal static TimeSpan ChannelOpenTimeout = TimeSpan.FromSeconds(30);

        private static readonly Diagnostics Diagnostics = Diagnostics.Get(typeof(ApiManager).Name);

        private readonly AceAPI _api;
        private readonly Root _root;
        private uint _lastLogNumber;

        internal event NoticeEventHandler Notice;
        internal event StateEventHandler<ConnectionState> ConnectionStateChanged;
        internal event StateEventHandler<EventChannelState> EventChannelStateChanged;

        internal ApiManager(AceAPI api, Root root)
        {
            if (api == null) throw new ArgumentNullException(nameof(api));
            if (root == null) throw new ArgumentNullException(nameof(root));
            _api = api;
            _root = root;
        }

        internal async Task RunAsync(Credentials credentials, EventsEndPoint eventsEP, string syncField, CancellationToken token)
        {
            // Settings that fail their checks are reported once; nothing is attempted with them.
            var valid = credentials.Validate(e => Notice.Raise(this, e));
            valid = eventsEP.Validate(e => Notice.Raise(this, e)) && valid;
            if (string.IsNullOrWhiteSpace(syncField))
            {
                Notice.Raise(this, Resources.ErrorAceFieldIsNotSpecified);
                valid = false;
            }
            if (!valid) return;

            while (!token.IsCancellationRequested)
            {
                try
                {
                    await runOnceAsync(credentials, eventsEP, syncField, token);
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                }
                catch (Exception ex)
                {
                    Diagnostics.Error(ex.Message);
                    Notice.Raise(this, Resources.CmdErrorFmt, ex.Message);
                }
                finally
                {
                    await disconnectAsync();
                }
                try { await Task.Delay(RetryDelay, token); }
                catch (OperationCanceledException) { }
            }
        }

        private async Task runOnceAsync(Credentials credentials, EventsEndPoint eventsEP, string syncField, CancellationToken token)
        {
            Notice.Raise(this, Resources.AceConnectingToFmt, credentials.Computer);
            _api.SyncFieldName = syncField;
            try
            {
                await _api.LoginAsync(credentials, token);
            }
            catch (AceException ex)
            {
                ConnectionStateChanged.Raise(this, ConnectionState.Disconnected, ex.Message);
                throw new Exception(Resources.ErrorUnauthorizedConnection + " " + ex.Message, ex);
            }
            ConnectionStateChanged.Raise(this, ConnectionState.Connected, credentials.Computer);

            await _api.GetObjectModelAsync(true, token);

            IPEndPoint ep = eventsEP;
            var listener = new TcpListener(ep);
            listener.Start();
            try
            {
                var accept = listener.AcceptTcpClientAsync();
                if (!await _api.SubscribeAsync(_lastLogNumber, eventsEP.Host, eventsEP.Port.ToString(), 0))
                    throw new Exception(Resources.ErrorUnableToStartEventMessageDistribution);

                var timeout = Task.Delay(ChannelOpenTimeout, token);
                if (await Task.WhenAny(accept, timeout) != accept)
                {
                    token.ThrowIfCancellationRequested();
                    throw new TimeoutException(Resources.ErrorEventChannelOpenTimeout);
                }
                using (var client = await accept)
                using (var reader = new AceEventReader(client.GetStream()))
                using (token.Register(() => client.Close()))
                {
                    EventChannelStateChanged.Raise(this, EventChannelState.Open, eventsEP.ToString());
                    try
                    {
                        await readEventsAsync(reader, token);
                    }
                    finally
                    {
                        EventChannelStateChanged.Raise(this, EventChannelState.Closed, eventsEP.ToString());
                    }
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        private async Task readEventsAsync(AceEventReader reader, CancellationToken token)
        {
            while (true)
            {
                AceMsgType type;
                try
                {
                    type = await reader.ReadNextAsync(token);
                }
                catch (TimeoutException)
                {
                    // the engine sends ALIVE lines; a silent channel is a lost one
                    throw new TimeoutException(Resources.ErrorEventReceiveTimeout);
                }
                catch (Exception) when (token.IsCancellationRequested)
                {
                    throw new OperationCanceledException(token);
                }
                switch (type)
                {
                    case AceMsgType.Start:
                        var start = reader.ReadStart();
                        Diagnostics.Information($"START {start?.Number}");
                        break;
                    case AceMsgType.Alive:
                        reader.ReadAlive();
                        break;
                    case AceMsgType.Event:
                        try
                        {
                            var aceEvent = reader.ReadEvent();
                            if (aceEvent.LogNumber > _lastLogNumber) _lastLogNumber = aceEvent.LogNumber;
                            await _root.ProcessAceEvent(aceEvent, token);
                        }
                        catch (Exception ex) when (!(ex is OperationCanceledException))
                        {
                            // one bad record is reported and skipped; the channel stays open
                            Diagnostics.Error(ex.Message);
                            Notice.Raise(this, Resources.ErrorEventProcessingError + " " + ex.Message);
                        }
                        break;
                }
            }
        }

        private async Task disconnectAsync()
        {
            if (!_api.IsConnected) return;
            try { await _api.UnsubscribeAsync(); } catch (Exception ex) { Diagnostics.Error(ex.Message); }
            try { await _api.LogoutAsync(); } catch (Exception ex) { Diagnostics.Error(ex.Message); }
            ConnectionStateChanged.Raise(this, ConnectionState.Disconnected, string.Empty);
        }
    }
}
