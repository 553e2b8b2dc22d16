/*
 * Callbacks through which workers report to their owner: failures, parsed packets, ONVIF events
 * and ONVIF connection changes, each tagged with its endpoint.
 */
using dralaria.lib.onvif;
using System.Net;

namespace QuadeDor.run {
    internal interface IRLSManager {
        void ProcessFailure(IPEndPoint endpoint, System.Exception ex);
        void ProcessPacket(IPEndPoint endpoint, OptexPacket packet);
        void ProcessOnvifPacket(IPEndPoint endpoint, OnvifEventMessage eMsg);
        void ProcessOnvifConnectionChanged(IPEndPoint endpoint, bool connected);
    }
}
