/*
 * TCP transport client: ConnectAsync builds a fresh TcpClient and connects it to the
 * SocketSettings endpoint, and GetStream, Close and Dispose act on whichever TcpClient is current.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace JaldeRen {
	internal sealed class NetworkClient : TransportClient {
		private TcpClient _nativeClient;

		internal NetworkClient() {
			// Created up front so Close and Dispose have an object even before the first connect.
			_nativeClient = new TcpClient();
		}

		public override void Close() {
			_nativeClient.Close();
		}

		public override Task ConnectAsync(ConnectionSettings settings) {
			_nativeClient = new TcpClient();
			var internalSettings = settings as SocketSettings;
			return _nativeClient.ConnectAsync(internalSettings.EndPoint.Address, internalSettings.EndPoint.Port);
		}

		public override void Dispose() {
			((IDisposable)_nativeClient).Dispose();
		}

		public override Stream GetStream() {
			return _nativeClient.GetStream();
		}
	}
}
