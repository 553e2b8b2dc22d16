/*
 * Transport whose client factory returns a new SerialClient on each call.
 */
using System.IO.Ports;
using log4net;

namespace JaldeRen {
	internal class SerialWorker : Transport {
		internal SerialWorker(ILog log) : base(log) { }

		protected override TransportClient createClient() {
			return new SerialClient();
		}
	}
}
