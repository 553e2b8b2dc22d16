using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using QuadeDor.WebAPI;

namespace QuadeDor
{
    internal enum ConnectionState { Disconnected, Connected }

    /// <summary>
    /// Watches the link to the web service: asks it for its device list every CheckInterval and
    /// raises StateChanged when the answer starts or stops coming (the description is the error).
    /// </summary>
    internal class ConnectionManager
    {
        internal static TimeSpan CheckInterval = TimeSpan.FromSeconds(5);

        readonly WebAPIClient _api;

        internal event StateEvent<ConnectionState> StateChanged;

        ConnectionState? _state;

        internal ConnectionState State => _state ?? ConnectionState.Disconnected;

        internal ConnectionManager(WebAPIClient api)
        {
            if (api == null)
                throw new ArgumentNullException(nameof(api));
            _api = api;
        }

        /// <summary>Runs until cancelled; ends disconnected.</summary>
        internal async Task RunAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await _api.DeviceGetList(new DeviceGetListRequest(), token);
                    setState(ConnectionState.Connected, null);
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    break;
                }
                catch (Exception e)
                {
                    Trace.TraceWarning("ConnectionManager: {0}", e.Message);
                    setState(ConnectionState.Disconnected, e.Message);
                }
                try { await Task.Delay(CheckInterval, token); }
                catch (OperationCanceledException) { }
            }
            setState(ConnectionState.Disconnected, null);
        }

        void setState(ConnectionState state, string description)
        {
            if (_state == state) return;
            _state = state;
            StateChanged.Raise(this, state, description);
        }
    }
}
