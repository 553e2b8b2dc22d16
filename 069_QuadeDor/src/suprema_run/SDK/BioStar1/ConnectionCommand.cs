/*
 * Gives a queued connection task its operations. Connect, disconnect, reconnect and device-id
 * lookup pass straight to the shared ApiAdapter, while the error flag and its reset act on the
 * ErrorCounter passed in by Connection.AddTask.
 */
using QuadeDor.suprema_run.SDK.BioStar1.API;
using QuadeDor.suprema_run.SDK.Base;

namespace QuadeDor.suprema_run.SDK.BioStar1
{
    internal class ConnectionCommand : IConnectionCommand
    {
        private ApiAdapter _apiAdapter;
        private ErrorCounter _connectionErrorCount;

        public ConnectionCommand(ApiAdapter apiAdapter, ErrorCounter connectionErrorCount)
        {
            _apiAdapter = apiAdapter;
            _connectionErrorCount = connectionErrorCount;
        }

        public BSError Connect(string ip, int port)
        {
            return _apiAdapter.Connect(ip, port);
        }

        public BSError Disconnect()
        {
            return _apiAdapter.Disconnect();
        }

        public BSError Reconnect()
        {
            return _apiAdapter.Reconnect();
        }

        public BSError GetDeviceId(out BSDeviceType deviceType, out uint deviceId)
        {
            return _apiAdapter.GetDeviceId(out deviceType, out deviceId);
        }

        /// <summary>
        /// Reflects the ErrorCounter handed in at construction; ResetConnectionErrors clears that
        /// same counter.
        /// </summary>
        public bool HasErrorConnection
        {
            get
            {
                return _connectionErrorCount.HasError;
            }
        }

        public void ResetConnectionErrors()
        {
            _connectionErrorCount.Reset();
        }
    }
}
