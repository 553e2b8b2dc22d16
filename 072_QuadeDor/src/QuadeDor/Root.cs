/*
 * Tree root that owns the transport, starts it on endpoints taken from its parameters, and passes
 * device registrations through to it. Parameters are checked against the machine's IPv4 addresses,
 * and the transport is restarted only when a server setting changes. A SEARCH message asks the
 * transport for connected IMEIs and issues create messages for those with no device object yet.
 * Release stops the transport and clears the field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    internal class Root : JalterexTreeBase
    {
        /// <summary>
        /// Bit flags, so a server_mode of 3 enables both TCP and UDP.
        /// </summary>
        [Flags]
        private enum ServerModes : int
        {
            TCP = 1,
            UDP = 2,
        }

        /// <summary>
        /// Created in the constructor and set to null in Release, which is why search checks it for
        /// null.
        /// </summary>
        private JalterexTransport _transport;

        internal Root(string id, CreateChildDelegate creator) : base(id, creator)
        {
            _transport = new JalterexTransport();
        }

        public override void Release()
        {
            _transport.Stop();
            _transport = null;
        }

        private IPEndPoint parseAndValidateEndPoint(string ipParam, string portParam, IEnumerable<IPAddress> validAddresses)
        {
            IPAddress ip;
            ushort port;
            if (!IPAddress.TryParse(DrarerexParams.GetParam(ipParam), out ip) || !ushort.TryParse(DrarerexParams.GetParam(portParam), out port) || port == 0 || !validAddresses.Any(a => a.Equals(ip)))
            {
                return null;
            }
            return new IPEndPoint(ip, port);
        }

        /// <summary>
        /// The transport is stopped first, so a bad mode or bad endpoints leave it stopped. A mode
        /// with neither flag, e.g. 0 or 4, is rejected. If only one protocol's endpoint is valid,
        /// the transport still starts with null for the other.
        /// </summary>
        private void setupServerParameters()
        {
            _transport.Stop();
            ServerModes mode = (ServerModes)DrarerexParams.GetParamAsInt32("server_mode");
            if (!mode.HasFlag(ServerModes.TCP) && !mode.HasFlag(ServerModes.UDP))
            {
                SendSysMessage("Invalid server mode.");
                return;
            }
            // Only IPv4 unicast addresses are collected, so an IPv6 server address never
            // validates.
            List<IPAddress> localAddresses = NetworkInterface.GetAllNetworkInterfaces()
                // Linux (Mono) reports the loopback interface's status as Unknown, never Up.
                .Where(ni => ni.OperationalStatus == OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                .SelectMany(ni => ni.GetIPProperties().UnicastAddresses
                    .Where(ua => ua.Address.AddressFamily == AddressFamily.InterNetwork)
                    .Select(ua => ua.Address))
                .ToList();
            IPEndPoint tcpEndPoint = null;
            IPEndPoint udpEndPoint = null;
            if (mode.HasFlag(ServerModes.TCP))
            {
                tcpEndPoint = parseAndValidateEndPoint("server_tcp_ip", "server_tcp_port", localAddresses);
                if (tcpEndPoint == null)
                {
                    SendSysMessage("Invalid server TCP parameters (or network unavaliable).");
                }
            }
            if (mode.HasFlag(ServerModes.UDP))
            {
                udpEndPoint = parseAndValidateEndPoint("server_udp_ip", "server_udp_port", localAddresses);
                if (udpEndPoint == null)
                {
                    SendSysMessage("Invalid server UDP parameters (or network unavaliable).");
                }
            }
            if (tcpEndPoint != null || udpEndPoint != null)
            {
                _transport.Work(tcpEndPoint, udpEndPoint);
            }
        }

        internal void AddController(Device controller)
        {
            _transport.AddController(controller);
        }

        internal void RemoveController(Device controller)
        {
            _transport.RemoveController(controller);
        }

        protected override void onInit(Msg message)
        {
            setupServerParameters();
        }

        /// <summary>
        /// Other parameter changes leave the transport and its connections untouched; any change to
        /// the five server settings restarts it.
        /// </summary>
        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            if (!Utils.IsAllParamEqual(oldParams, DrarerexParams, "server_mode", "server_tcp_ip", "server_tcp_port", "server_udp_ip", "server_udp_port"))
            {
                setupServerParameters();
            }
        }

        /// <summary>
        /// Devices without an IMEI are ignored. Two devices with the same IMEI make ToDictionary
        /// throw.
        /// </summary>
        private void search()
        {
            if (_transport == null || !_transport.IsReady)
            {
                SendSysMessage("Search failed. Transport is not ready.");
                return;
            }
            Dictionary<string, Device> existing = FindAllChildren<Device>(d => !string.IsNullOrWhiteSpace(d.IMEI), false)
                .ToDictionary(p => p.IMEI, p => p);
            int existedCount = 0;
            List<Msg> createMessages = new List<Msg>();
            foreach (string imei in _transport.GetAllConnectedDevices())
            {
                if (existing.ContainsKey(imei))
                {
                    existedCount++;
                }
                else
                {
                    string name = string.Format("Device {0}", imei);
                    // Codec 142 is 0x8E, the CODEC8Ext value in Codecs.
                    createMessages.Add(CoreMessageHelper.GetCreateObjectMessage("JALTEREX_DEVICE", CoreId, new Dictionary<string, object>
                    {
                        { "imei", imei },
                        { "codec", (byte)142 },
                        { "name", name },
                        { "objname", name }
                    }));
                }
            }
            // Create messages are sent only after the whole list has been scanned, then a summary
            // with both counts follows.
            createMessages.ForEach(m => SendMessage(m));
            SendSysMessage(string.Format("Search completed. Existed: {0}, new: {1}", existedCount, createMessages.Count));
        }

        /// <summary>
        /// Only SEARCH is handled; other actions are ignored.
        /// </summary>
        protected override void onMessage(Msg message)
        {
            string action = message.Action;
            if (action == "SEARCH")
            {
                search();
            }
        }
    }
}
