/*
 * Records how one client views and acknowledges one controller, keyed by the client Guid and the
 * controller ID.
 */
using System;

namespace Rennovio.Cams.Core
{
    public class ClientCtrlHandling
    {
        public Guid ClientId { get; set; }
        public Int32 CtrlId { get; set; }
        public CtrlViewMode ViewMode { get; set; }
        public CtrlAckMode AckMode { get; set; }
        public bool Acknowledged { get; set; }

        public ClientCtrlHandling() { }
        public ClientCtrlHandling(Guid clientId) { this.ClientId = clientId; }
        /// <summary>
        /// Copies every property, so the new instance can be changed without affecting copyMe. A
        /// null copyMe throws.
        /// </summary>
        public ClientCtrlHandling(ClientCtrlHandling copyMe)
        {
            this.ClientId = copyMe.ClientId;
            this.CtrlId = copyMe.CtrlId;
            this.ViewMode = copyMe.ViewMode;
            this.AckMode = copyMe.AckMode;
            this.Acknowledged = copyMe.Acknowledged;
        }
    }
}
