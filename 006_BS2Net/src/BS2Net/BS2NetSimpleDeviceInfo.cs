/*
 * Holds a device's identity, connection settings and a set of capability flags. Every property is
 * get-only, and the constructor is the only member shown that writes the fields. A new instance
 * therefore reports the constructor's defaults.
 */
using System;

namespace BS2Net
{
	public class BS2NetSimpleDeviceInfo
	{
		uint               m_id;
		BS2NetDeviceType   m_type;
		BS2NetConnectionMode m_connectionMode;
		uint               m_ipv4Address;
		ushort             m_port;
		uint               m_maxNumOfUser;
		bool               m_userNameSupported;
		bool               m_userPhotoSupported;
		bool               m_pinSupported;
		bool               m_cardSupported;
		bool               m_fingerSupported;
		bool               m_faceSupported;
		bool               m_wlanSupported;
		bool               m_tnaSupported;
		bool               m_triggerActionSupported;
		bool               m_wiegandSupported;
		bool               m_imageLogSupported;
		bool               m_dnsSupported;
		bool               m_jobCodeSupported;
		bool               m_wiegandMultiSupported;
		BS2NetRS485Mode    m_rs485Mode;
		bool               m_sslSupported;
		bool               m_rootCertExist;
		bool               m_dualIDSupported;
		bool               m_useAlphanumericId;
		/// <summary>
		/// Stored apart from m_ipv4Address; nothing here copies one into the other.
		/// </summary>
		uint               m_connectedIP;
		bool               m_phraseSupported;
		bool               m_card1xSupported;
		bool               m_systemExtSupported;
		bool               m_voipSupported;

		/// <summary>
		/// Sets the device id, addresses, port and user limit to zero and the type to Unknown. It
		/// sets the connection mode to ServerToDevice, the RS485 mode to Standalone, and every
		/// capability flag to false. A caller reading an untouched instance sees "supports
		/// nothing", not an error.
		/// </summary>
		public BS2NetSimpleDeviceInfo()
		{
			m_id = 0;
			m_type = BS2NetDeviceType.Unknown;
			m_connectionMode = BS2NetConnectionMode.ServerToDevice;
			m_ipv4Address = 0;
			m_port = 0;
			m_maxNumOfUser = 0;
			m_userNameSupported = false;
			m_userPhotoSupported = false;
			m_pinSupported = false;
			m_cardSupported = false;
			m_fingerSupported = false;
			m_faceSupported = false;
			m_wlanSupported = false;
			m_tnaSupported = false;
			m_triggerActionSupported = false;
			m_wiegandSupported = false;
			m_imageLogSupported = false;
			m_dnsSupported = false;
			m_jobCodeSupported = false;
			m_wiegandMultiSupported = false;
			m_rs485Mode = BS2NetRS485Mode.Standalone;
			m_sslSupported = false;
			m_rootCertExist = false;
			m_dualIDSupported = false;
			m_useAlphanumericId = false;
			m_connectedIP = 0;
			m_phraseSupported = false;
			m_card1xSupported = false;
			m_systemExtSupported = false;
			m_voipSupported = false;
		}

		/// <summary>
		/// Read-only from outside, since no property here has a setter.
		/// </summary>
		public uint Id { get { return m_id; } }
		public BS2NetDeviceType Type { get { return m_type; } }
		public BS2NetConnectionMode ConnectionMode { get { return m_connectionMode; } }
		/// <summary>
		/// A raw uint; no byte order or conversion is applied in this class.
		/// </summary>
		public uint IPv4Address { get { return m_ipv4Address; } }
		/// <summary>
		/// A ushort, so it holds values from 0 to 65535.
		/// </summary>
		public ushort Port { get { return m_port; } }
		public uint MaxNumOfUser { get { return m_maxNumOfUser; } }
		public bool UserNameSupported { get { return m_userNameSupported; } }
		public bool UserPhotoSupported { get { return m_userPhotoSupported; } }
		public bool PinSupported { get { return m_pinSupported; } }
		public bool CardSupported { get { return m_cardSupported; } }
		public bool FingerSupported { get { return m_fingerSupported; } }
		public bool FaceSupported { get { return m_faceSupported; } }
		public bool WlanSupported { get { return m_wlanSupported; } }
		public bool TnaSupported { get { return m_tnaSupported; } }
		public bool TriggerActionSupported { get { return m_triggerActionSupported; } }
		public bool WiegandSupported { get { return m_wiegandSupported; } }
		public bool ImageLogSupported { get { return m_imageLogSupported; } }
		public bool DnsSupported { get { return m_dnsSupported; } }
		public bool JobCodeSupported { get { return m_jobCodeSupported; } }
		public bool WiegandMultiSupported { get { return m_wiegandMultiSupported; } }
		/// <summary>
		/// One of the two enum-valued settings; it defaults to Standalone rather than to a flag
		/// value.
		/// </summary>
		public BS2NetRS485Mode RS485Mode { get { return m_rs485Mode; } }
		public bool SslSupported { get { return m_sslSupported; } }
		public bool RootCertExist { get { return m_rootCertExist; } }
		public bool DualIDSupported { get { return m_dualIDSupported; } }
		public bool UseAlphanumericId { get { return m_useAlphanumericId; } }
		/// <summary>
		/// Separate from IPv4Address; both start at zero.
		/// </summary>
		public uint ConnectedIP { get { return m_connectedIP; } }
		public bool PhraseSupported { get { return m_phraseSupported; } }
		public bool Card1xSupported { get { return m_card1xSupported; } }
		public bool SystemExtSupported { get { return m_systemExtSupported; } }
		public bool VoipSupported { get { return m_voipSupported; } }
	}
}
