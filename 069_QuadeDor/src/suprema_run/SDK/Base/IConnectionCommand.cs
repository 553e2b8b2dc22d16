/*
 * Connection operations return a BSError, the device id comes back through out parameters, and a
 * connection-error flag can be read and reset.
 */
namespace QuadeDor.suprema_run.SDK.Base {
    using BioStar1.API;

    interface IConnectionCommand {
        BSError Connect(string ip, int port);
        BSError Disconnect();
        BSError Reconnect();
        BSError GetDeviceId(out BSDeviceType deviceType, out uint deiceId);

        bool HasErrorConnection { get; }
        void ResetConnectionErrors();
    }
}
