/*
 * Models the three supported BioStar1 device families on top of the connection's shared ApiAdapter
 * and ConnectionTaskManager. Each device holds only its type, its id and those two shared objects.
 * Work is done by queuing a delegate that, when the task manager runs it, receives a new
 * model-specific command object bound to this device. The subclasses differ only in the command
 * class they build and the MaxUsers figure they report.
 */
using QuadeDor.suprema_run.SDK.BioStar1.API;
using QuadeDor.suprema_run.SDK.BioStar1.Devices.DeviceCommands;
using QuadeDor.suprema_run.SDK.Base;

namespace QuadeDor.suprema_run.SDK.BioStar1.Devices 
{
    internal abstract class BaseDevice : IDevice
    {
        public BSDeviceType DeviceType { get; private set; }
        public uint DeviceId { get; private set; }
        protected ApiAdapter ApiAdapter { get; private set; }
        protected ConnectionTaskManager TaskManager { get; private set; }

        public BaseDevice(BSDeviceType deviceType, uint deviceId, ApiAdapter apiAdapter, ConnectionTaskManager taskManager)
        {
            DeviceType = deviceType;
            DeviceId = deviceId;
            ApiAdapter = apiAdapter;
            TaskManager = taskManager;
        }

        /// <summary>
        /// The base class reports 0; each subclass overrides it with its own capacity (200000,
        /// 40000 or 5000).
        /// </summary>
        public virtual uint MaxUsers { get { return 0; } }

        /// <summary>
        /// Implementations only enqueue: the command object is created inside the lambda, so
        /// nothing reaches the device until the task manager runs it.
        /// </summary>
        public abstract void AddTask(System.Func<IDeviceCommand, BSError> deviceCommandAction);
    }

    internal class XStationDevice : BaseDevice
    {
        public XStationDevice(BSDeviceType deviceType, uint deviceId, ApiAdapter apiAdapter, ConnectionTaskManager taskManager)
            : base(deviceType, deviceId, apiAdapter, taskManager)
        {
        }

        public override uint MaxUsers { get { return 200000; } }

        public override void AddTask(System.Func<IDeviceCommand, BSError> deviceCommandAction)
        {
            // XStation work goes through XStationDeviceCommand, which wraps each write in a
            // disable/enable pair.
            TaskManager.Add(() =>
                deviceCommandAction(new XStationDeviceCommand(DeviceType, DeviceId, ApiAdapter))
            );
        }
    }

    internal class XPassDevice : BaseDevice
    {
        public XPassDevice(BSDeviceType deviceType, uint deviceId, ApiAdapter apiAdapter, ConnectionTaskManager taskManager)
            : base(deviceType, deviceId, apiAdapter, taskManager)
        {
        }

        public override uint MaxUsers { get { return 40000; } }

        public override void AddTask(System.Func<IDeviceCommand, BSError> deviceCommandAction)
        {
            TaskManager.Add(() =>
                deviceCommandAction(new XPassDeviceCommand(DeviceType, DeviceId, ApiAdapter))
            );
        }
    }

    internal class BioentryPlusDevice : BaseDevice
    {
        public BioentryPlusDevice(BSDeviceType deviceType, uint deviceId, ApiAdapter apiAdapter, ConnectionTaskManager taskManager)
            : base(deviceType, deviceId, apiAdapter, taskManager)
        {
        }

        public override uint MaxUsers { get { return 5000; } }

        public override void AddTask(System.Func<IDeviceCommand, BSError> deviceCommandAction)
        {
            TaskManager.Add(() =>
                deviceCommandAction(new BioentryPlusDeviceCommand(DeviceType, DeviceId, ApiAdapter))
            );
        }
    }
}
