/*
 * Holds the connection parameters shared by every transport kind and gives them value equality, so
 * two settings with the same protocol instance, UDLPass, close timeout and initial log number
 * compare equal.
 */
using DRAREREX.QuadeDor.Protocol;
using log4net;

namespace JaldeRen {
	internal abstract class ConnectionSettings {
		internal readonly IProtocol Protocol;
		internal readonly string UDLPass;
		internal readonly int CloseTimeout;
		internal readonly ushort InitialLogNumber;

		protected ConnectionSettings(IProtocol protocol, string udlPass, int closeTimeOut, ushort initialLogNumber) {
			Protocol = protocol;
			UDLPass = udlPass;
			CloseTimeout = closeTimeOut;
			InitialLogNumber = initialLogNumber;
		}

		public override int GetHashCode() {
			// Weighted sum of the four field hashes, so settings that Equals treats as equal also
			// hash alike.
			return Protocol.GetHashCode() * 9 + UDLPass.GetHashCode() * 44223 + CloseTimeout.GetHashCode() * 500 + InitialLogNumber.GetHashCode() * 61231231;
		}

		public override bool Equals(object obj) {
			if (obj == null || !(obj is ConnectionSettings)) {
				return false;
			}

			if (obj == this) {
				return true;
			}

			var internalSettings = obj as ConnectionSettings;

			// Protocol is compared by reference through its interface type, the strings by value.
			return (internalSettings.Protocol == Protocol) && (internalSettings.UDLPass == UDLPass) && (internalSettings.CloseTimeout == CloseTimeout) && (internalSettings.InitialLogNumber == InitialLogNumber);
		}
	}
}
