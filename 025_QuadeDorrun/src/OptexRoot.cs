/*
 * Root node of the sensor tree that owns the EthernetWorker and receives its callbacks. After init
 * it sends CHECK_INITS; the first INITS_RECEIVED enables CheckWorker, which builds the listener
 * set from the child devices. Packets and ONVIF events go to the first child whose device IP and
 * port match the endpoint; failures become SYSTEM_ERROR messages. Release releases the child
 * sensors and then disposes the worker.
 */
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;
using System;
using System.Linq;
using System.Net;

namespace QuadeDor.run {
    internal sealed class OptexRoot : OptexTreeBase, IRLSManager {
        internal readonly EthernetWorker _worker = null;
        private bool _initsReceived = false;

        internal OptexRoot(string id, CreateChildDelegate createDelegate) : base(id, createDelegate) {
            _worker = new EthernetWorker(this);
        }

        /// <summary>
        /// Does nothing until INITS_RECEIVED has arrived; afterwards each call reconciles the
        /// listeners with the current children, and sensors sharing a port share one worker.
        /// </summary>
        internal void CheckWorker() {
            if(_initsReceived) {
                var liveSensors = FindAllChildren<OptexSensor>(false);
                _worker.SetupTCP(liveSensors.Where(s => s.ConnectionMode == OptexSensor.ConnectionModes.TCP).Select(s => s.Port));
                _worker.SetupUDP(liveSensors.Where(s => s.ConnectionMode == OptexSensor.ConnectionModes.UDP).Select(s => s.Port));
                _worker.SetupOnvif(FindAllChildren<OptexRLS50100V>(false).Where(d => d.ConnectionMode == OptexRLS50100V.ConnectionModes.Onvif).Select(d => Tuple.Create(new IPEndPoint(d.DeviceIP, d.Port), d.Login, d.Password)));
            }
        }

        protected override void onInit(Msg message) {
            base.onInit(message);
            sendMessage("CHECK_INITS", "");
        }

        protected override void onMessage(Msg message) {
            // The flag makes only the first INITS_RECEIVED start the workers.
            if(message.Action == "INITS_RECEIVED" && !_initsReceived) {
                _initsReceived = true;
                CheckWorker();
            }
        }

        public override void Release() {
            FindAllChildren<BaseSensor>(false).ForEach(s => ((IntellectMessageHandler)s).Release());
            _worker.Dispose();
        }

        void IRLSManager.ProcessFailure(IPEndPoint endPoint, Exception ex) {
            var sysError = new Msg(CoreType, CoreId, "SYSTEM_ERROR");
            sysError.SetParam("ex", ex.Message);
            sysError.SetParam("ep", endPoint.ToString());
            TreeBase.SendMessage(sysError);
        }

        /// <summary>
        /// For TCP the endpoint holds the sender's address with the local listening port, so a
        /// sensor matches when its DeviceIP is the sender and its Port is that port; packets with
        /// no matching child are dropped.
        /// </summary>
        void IRLSManager.ProcessPacket(IPEndPoint endpoint, OptexPacket packet) => FindFirstChild<OptexSensor>(c => endpoint.Address.Equals(c.DeviceIP) && c.Port == endpoint.Port, false)?.ProcessOptexPacket(packet);

        void IRLSManager.ProcessOnvifPacket(IPEndPoint endpoint, dralaria.lib.onvif.OnvifEventMessage eMsg)
            => FindFirstChild<OptexRLS50100V>(c => endpoint.Address.Equals(c.DeviceIP) && c.Port == endpoint.Port, false)?.ProcessOnvifEvent(eMsg);

        public void ProcessOnvifConnectionChanged(IPEndPoint endpoint, bool connected)
            => FindFirstChild<OptexRLS50100V>(c => endpoint.Address.Equals(c.DeviceIP) && c.Port == endpoint.Port, false)?.ProcessConnectionChanged(connected);
    }
}
