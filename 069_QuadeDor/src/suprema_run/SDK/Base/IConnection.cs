/*
 * Returns devices by type and id and queues functions over IConnectionCommand.
 */
namespace QuadeDor.suprema_run.SDK.Base {
    using BioStar1.API;

    interface IConnection {
        IDevice GetDevice(BSDeviceType type, uint id);
        void AddTask(System.Func<IConnectionCommand, BSError> connectionComman);
    }
}
