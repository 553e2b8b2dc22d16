/*
 * Records who performed an acknowledgement, such as a client, an SDK client, device input or
 * auto-ack, and formats that identity as text. ICloneable gives a shallow copy.
 */
using System;

namespace Rennovio.Cams.Core {
	public class LoggedInUser : ICloneable {
		public AcknowledgementType AcknowledgementType { get; set; }
		public Guid ClientId { get; set; }
		public string Username { get; set; }
		public Guid DeviceInstanceId { get; set; }
		public string DeviceName { get; set; }
		
		public LoggedInUser() {
			AcknowledgementType = AcknowledgementType.CamsClient;
			ClientId = Guid.Empty; // set by the server												
		}

		/// <summary>
		/// ClientId is left at its default of Guid.Empty and Username stays null.
		/// </summary>
		public LoggedInUser(AcknowledgementType ackType) {
			AcknowledgementType = ackType;
		}

		/// <summary>
		/// Chains to the parameterless constructor, then replaces its CamsClient type with
		/// SdkClient.
		/// </summary>
		public LoggedInUser(Guid clientId): this() {
			ClientId= clientId;
			AcknowledgementType = AcknowledgementType.SdkClient;
		}

		public LoggedInUser(Guid clientId, int userId, String username) {
			ClientId = clientId;
			Username = username;
			AcknowledgementType = AcknowledgementType.CamsClient;
		}



		public override string ToString() {
			switch(AcknowledgementType) {
				case AcknowledgementType.CamsClient:
					// {1,15} right-aligns Username in a field at least 15 characters wide, padding
					// shorter names with leading spaces.
					return string.Format("CAMS CLIENT: {0}, {1,15}", ClientId.ToString(), Username);
				case AcknowledgementType.SdkClient:
					return string.Format("SDK CLIENT : {0}", ClientId.ToString());
				case AcknowledgementType.AutoAck:
					return string.Format("AUTOACK TYPE");
				case AcknowledgementType.ControllerAndClientModeAck:
					return string.Format("CONTROLLER AND CLIENT MODE ACK: {0}", ClientId.ToString());
				case AcknowledgementType.DeviceInput:
					return string.Format("DEVICE INPUT ACK: {0}", ClientId.ToString());
				case AcknowledgementType.DeviceInputClientAck:
					return string.Format("DEVICE INPUT CLIENT ACK: {0}", ClientId.ToString());
				// Any AcknowledgementType not listed above yields an empty string.
				default:
					return string.Empty;
			}
		}

		#region ICloneable Members

		public object Clone() {

			return this.MemberwiseClone() as LoggedInUser;

		}

		#endregion
	}
}
