/*
 * Builds device objects and queues connection-level work for one BioStar1 link. A single
 * ApiAdapter and ConnectionTaskManager are created here and handed to every device and every
 * ConnectionCommand, so device tasks and connection tasks share one queue and one adapter.
 */
using QuadeDor.suprema_run.SDK.BioStar1.API;
using QuadeDor.suprema_run.SDK.BioStar1.Devices;
using QuadeDor.suprema_run.SDK.Base;
using QuadeDor.suprema_run.SDK.Unsupported.Devices;


namespace QuadeDor.suprema_run.SDK.BioStar1
{
    internal class Connection : IConnection
    {

        private ApiAdapter _apiAdapter;
        private ConnectionTaskManager _taskManager;

        public Connection()
        {
            _apiAdapter = new ApiAdapter();
            _taskManager = new ConnectionTaskManager();
        }

        /// <summary>
        /// Returns a new device object on each call; any type other than the three listed gets an
        /// UnsupportedDevice that is given only the task manager.
        /// </summary>
        public IDevice GetDevice(BSDeviceType type, uint id)
        {
            switch (type)
            {
                case BSDeviceType.BioEntryPlus : return new BioentryPlusDevice(type, id, _apiAdapter, _taskManager);
                case BSDeviceType.XPass : return new XPassDevice(type, id, _apiAdapter, _taskManager);
                case BSDeviceType.XStation : return new XStationDevice(type, id, _apiAdapter, _taskManager);
            }
            return new UnsupportedDevice(_taskManager);
        }

        public void AddTask(System.Func<IConnectionCommand, BSError> connectionCommandAction)
        {
            _taskManager.Add( () => 
                connectionCommandAction(new ConnectionCommand(_apiAdapter, _taskManager.ErrorCounter))   
            );
        }
    }
}
