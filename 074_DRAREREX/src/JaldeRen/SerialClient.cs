/*
 * Serial transport client that opens the port named in SerialPortSettings at 9600 baud, no parity,
 * eight data bits and two stop bits, and exposes the port's base stream.
 */
using System.IO;
using System.IO.Ports;
using System.Threading.Tasks;

namespace JaldeRen {
	internal sealed class SerialClient : TransportClient {
		private SerialPort _port;

		internal SerialClient() {
			_port = null;
		}

		public override void Close() {
			if (_port != null && _port.IsOpen) {
				_port.Close();
			}

			_port = null;
		}

		public override Task ConnectAsync(ConnectionSettings settings) {
			var internalSettings = settings as SerialPortSettings;
			_port = new SerialPort(internalSettings.Port, 9600, Parity.None, 8, StopBits.Two);
			_port.Open();
			// Open runs synchronously, so an already completed task is returned.
			return Task.FromResult(0);
		}

		public override void Dispose() {
			if (_port != null) {
				_port.Dispose();
			}
		}

		public override Stream GetStream() {
			return _port.BaseStream;
		}
	}
}
