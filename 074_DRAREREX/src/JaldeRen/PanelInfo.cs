/*
 * Immutable pair of a panel identification string and a protocol version string.
 */
namespace JaldeRen {
	internal sealed class PanelInfo {
		internal readonly string Identification;
		internal readonly string ProtocolVersion;

		internal PanelInfo(string identification, string protocolVersion) {
			Identification = identification;
			ProtocolVersion = protocolVersion;
		}
	}
}
