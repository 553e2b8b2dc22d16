using System;
using System.Net.Sockets;

namespace CyrovexEw2.CyrovexEw2Run.Channel {
    /// <summary>The bus behind a serial-to-Ethernet converter: one TCP connection.</summary>
    internal class TcpChannel : BaseChannel {
        internal class TcpSettings : ChannelSettings {
            internal string Ip { get; set; }
            internal int Port { get; set; }
        }

        private TcpClient _client;
        private NetworkStream _stream;

        internal override bool Connected {
            get {
                if (_client == null || !_client.Connected) {
                    return false;
                }
                try {
                    // Readable with nothing to read means the other side has closed.
                    Socket s = _client.Client;
                    return !(s.Poll(0, SelectMode.SelectRead) && s.Available == 0);
                } catch (Exception) {
                    return false;
                }
            }
        }

        internal override bool SomethingToRead {
            get {
                try {
                    return _client != null && _client.Available > 0;
                } catch (Exception) {
                    return false;
                }
            }
        }

        internal override void Open() {
            TcpSettings settings = (TcpSettings)Settings;
            try {
                _client = new TcpClient();
                _client.Connect(settings.Ip, settings.Port);
                _stream = _client.GetStream();
            } catch (Exception ex) {
                Close();
                throw new ChannelException(string.Format("Failed to connect to {0}:{1}", settings.Ip, settings.Port), ex);
            }
        }

        internal override void Close() {
            if (_client != null) {
                _client.Close();
            }
            _client = null;
            _stream = null;
        }

        internal override void Write(byte[] buffer, int offset, int count) {
            try {
                _stream.Write(buffer, offset, count);
            } catch (Exception ex) {
                throw new ChannelException("Failed to write", ex);
            }
        }

        internal override int ReadByte() {
            try {
                return _stream.ReadByte();
            } catch (Exception ex) {
                throw new ChannelException("Failed to read", ex);
            }
        }
    }
}
