// Missing from the part (written from its caller, Version46's connectSshIfNeeded): an SSH session
// to the controller that forwards local loopback ports to its packet port, database and web
// server, so the link runs through the tunnel.
using System;
using System.IO;
using System.Text;
using Renci.SshNet;

namespace MelsaNia.MelsaNiaRun.Dependency
{
    internal class SshTunnel
    {
        internal class Ports
        {
            internal int TcpPort;
            internal int DbPort;
            internal int WebPort;
        }

        private readonly string _ip;
        private readonly string _login;
        private readonly int _tcpPort;
        private readonly int _dbPort;
        private readonly int _webPort;
        private readonly string _privateKey;
        private SshClient _client;

        internal Ports SshPorts { get; private set; }

        internal SshTunnel(string ip, string login, int tcpPort, int dbPort, int webPort, string privateKey)
        {
            _ip = ip;
            _login = login;
            _tcpPort = tcpPort;
            _dbPort = dbPort;
            _webPort = webPort;
            _privateKey = privateKey;
        }

        internal bool Start(out string reason)
        {
            reason = null;
            try
            {
                var key = new PrivateKeyFile(new MemoryStream(Encoding.ASCII.GetBytes(_privateKey)));
                _client = new SshClient(_ip, _login, key);
                _client.Connect();
                SshPorts = new Ports
                {
                    TcpPort = forward(_tcpPort),
                    DbPort = forward(_dbPort),
                    WebPort = forward(_webPort),
                };
                return true;
            }
            catch (Exception ex)
            {
                reason = ex.Message;
                Stop();
                return false;
            }
        }

        private int forward(int remotePort)
        {
            var port = new ForwardedPortLocal("127.0.0.1", 0, "127.0.0.1", (uint)remotePort);
            _client.AddForwardedPort(port);
            port.Start();
            return (int)port.BoundPort;
        }

        internal void Stop()
        {
            if (_client == null)
                return;
            foreach (var port in _client.ForwardedPorts)
                port.Stop();
            _client.Dispose();
            _client = null;
        }
    }
}
