/*
 * Discovers devices on the local network over UDP. Search sends one discovery packet from each
 * IPv4 address of this host, in parallel, and merges the replies. Each per-address search keeps
 * receiving replies and turning them into DeviceSettings until the caller's token is cancelled.
 * Cancelling closes the socket, which makes the pending receive throw, and that throw is what ends
 * the loop and returns the replies gathered so far.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using System.Net.Sockets;
using System;
using System.Threading;
using System.Linq;
using System.Diagnostics;
using ZKTransport;

namespace zk.run
{
    internal class DeviceFinder
    {
        private static DeviceFinder _instance;
        internal static DeviceFinder Get()
        {
            if (_instance == null)
            {
                _instance = new DeviceFinder();
            }
            return _instance;
        }

        private DeviceFinder() { }

        /// <summary>
        /// The receive does not watch the token itself, so this task only completes once the token
        /// is cancelled or a receive fails.
        /// </summary>
        private async Task<IReadOnlyList<DeviceSettings>> search(IPAddress bindIp, CancellationToken token)
        {
            UdpClient client = new UdpClient(new IPEndPoint(bindIp, 0));
            CancellationTokenRegistration registration = token.Register(client.Close);

            byte[] CallSecurityDeviceData = new Packet(Commands.CallSecurityDevice, "CallSecurityDevice").GetRawData(false);

            List<DeviceSettings> settingsList = new List<DeviceSettings>();
            try
            {
                // To everyone on the network, or where the core's "ZK Search Address" points.
                IPAddress target = IPAddress.Parse(DRAREREX.Misc.DRAREREXRegInfo.GetValue("ZK Search Address", IPAddress.Broadcast.ToString()));
                // Sent once, to port 65535, and replies come back to the ephemeral port bound
                // above.
                await client.SendAsync(CallSecurityDeviceData, CallSecurityDeviceData.Length, new IPEndPoint(target, 65535));

                while (!token.IsCancellationRequested)
                {
                    byte[] buffer = (await client.ReceiveAsync()).Buffer;
                    Packet packet;
                    // Replies that fail to parse as a packet, or whose text lacks the required
                    // keys so that Parse returns null, are skipped without ending the loop.
                    if (Packet.TryParse(buffer, false, out packet))
                    {
                        DeviceSettings settings = DeviceSettings.Parse(Encoding.ASCII.GetString(packet.Data.ToArray()));
                        if(settings != null)
                            settingsList.Add(settings);
                    }
                }
            }
            catch (ObjectDisposedException) { Trace.WriteLine("zk search. ex. ObjectDisposedException"); } // Это не проблема -  мы отменили операцию
            catch (SocketException) { Trace.WriteLine("zk search. ex. SocketException"); } // Пришло что-то ненормальное, просто игнорируем
            catch (Exception exc) { Trace.WriteLine($"zk search. ex. Exception {exc.Message}"); } // Пришло что-то ненормальное, просто игнорируем
            finally { registration.Dispose(); }
            return settingsList;
        }

        internal async Task<IReadOnlyList<DeviceSettings>> Search(CancellationToken token)
        {
            IPAddress[] ipA = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            // One task runs per IPv4 address, so a host with no IPv4 address returns an empty
            // list.
            var searchRes = await Task.WhenAll(ipA.Where(address => address.AddressFamily == AddressFamily.InterNetwork).Select(address => search(address, token)));
            return searchRes.SelectMany(setting => setting).ToList();
        }
    }
}
