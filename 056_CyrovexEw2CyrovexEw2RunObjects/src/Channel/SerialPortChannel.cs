using System;
using System.IO.Ports;

namespace CyrovexEw2.CyrovexEw2Run.Channel {
    /// <summary>The bus on a serial port (9600 8N1).</summary>
    internal class SerialPortChannel : BaseChannel {
        internal class SerialChannelSettings : ChannelSettings {
            internal string Port { get; set; }
        }

        private SerialPort _port;

        internal override bool Connected {
            get { return _port != null && _port.IsOpen; }
        }

        internal override bool SomethingToRead {
            get {
                try {
                    return Connected && _port.BytesToRead > 0;
                } catch (Exception) {
                    return false;
                }
            }
        }

        internal override void Open() {
            SerialChannelSettings settings = (SerialChannelSettings)Settings;
            try {
                _port = new SerialPort(settings.Port, 9600, Parity.None, 8, StopBits.One);
                _port.Open();
            } catch (Exception ex) {
                _port = null;
                throw new ChannelException(string.Format("Failed to open {0}", settings.Port), ex);
            }
        }

        internal override void Close() {
            try {
                if (_port != null) {
                    _port.Close();
                }
            } catch (Exception ex) {
                throw new ChannelException("Failed to close", ex);
            } finally {
                _port = null;
            }
        }

        internal override void Write(byte[] buffer, int offset, int count) {
            try {
                _port.Write(buffer, offset, count);
            } catch (Exception ex) {
                throw new ChannelException("Failed to write", ex);
            }
        }

        internal override int ReadByte() {
            try {
                return _port.ReadByte();
            } catch (Exception ex) {
                throw new ChannelException("Failed to read", ex);
            }
        }
    }
}
