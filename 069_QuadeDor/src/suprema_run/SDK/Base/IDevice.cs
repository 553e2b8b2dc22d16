/*
 * Exposes MaxUsers and queues functions that run against IDeviceCommand.
 */
namespace QuadeDor.suprema_run.SDK.Base {
    using BioStar1.API;

    interface IDevice {
        uint MaxUsers { get; }
        void AddTask(System.Func<IDeviceCommand, BSError> deviceCommandAction);
    }
}
