/*
 * Contract for transport clients: connect from settings, expose a stream, close and dispose.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace JaldeRen {
	internal abstract class TransportClient : IDisposable {
		public abstract Task ConnectAsync(ConnectionSettings settings);

		public abstract void Dispose();

		public abstract void Close();

		public abstract Stream GetStream();
	}
}
