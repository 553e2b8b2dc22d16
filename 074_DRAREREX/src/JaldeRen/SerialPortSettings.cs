/*
 * Adds a serial port name to the shared connection settings and extends equality and hashing to
 * include it.
 */
using Protocol = DRAREREX.QuadeDor.Protocol;

namespace JaldeRen {
	internal class SerialPortSettings : ConnectionSettings {
		internal string Port { get; private set; }

		internal SerialPortSettings(Protocol.IProtocol protocol, string port, string udlPass, int closeTimeOut, ushort initialLogNumber) : base(protocol, udlPass, closeTimeOut, initialLogNumber) {
			Port = port;
		}

		public override int GetHashCode() {
			return base.GetHashCode() - Port.GetHashCode() * 12121;
		}

		public override bool Equals(object obj) {
			// Base equality runs first, so the shared fields must match before the port names are
			// compared ordinally.
			if (!base.Equals(obj)) {
				return false;
			}

			var serialSettings = obj as SerialPortSettings;

			if (serialSettings == null) {
				return false;
			}

			if (obj == this) {
				return true;
			}

			return (serialSettings.Port == Port);
		}
	}
}
