/*
 * Holds extended per-user authentication modes for face, fingerprint, card and id, plus a reserved
 * byte array. Each mode starts at Undefined and can be set, while the reserved array is read-only.
 */
using BS2Net;

namespace BS2NetEx
{
	public class BS2NetUserSettingEx
	{
		BS2NetFaceAuthMode m_faceAuthMode;
		BS2NetFingerprintAuthMode m_fingerAuthMode;
		BS2NetCardAuthMode m_cardAuthMode;
		BS2NetIdAuthMode m_idAuthMode;
		BS2NetValueArray<byte> m_reserved;

		public BS2NetUserSettingEx()
		{
			m_faceAuthMode = BS2NetFaceAuthMode.Undefined;
			m_fingerAuthMode = BS2NetFingerprintAuthMode.Undefined;
			m_cardAuthMode = BS2NetCardAuthMode.Undefined;
			m_idAuthMode = BS2NetIdAuthMode.Undefined;
			// Built with the argument 28 and exposed without a setter.
			m_reserved = new BS2NetValueArray<byte>(28);
		}

		public BS2NetFaceAuthMode FaceAuthMode { get { return m_faceAuthMode; } set { m_faceAuthMode = value; } }
		public BS2NetFingerprintAuthMode FingerAuthMode { get { return m_fingerAuthMode; } set { m_fingerAuthMode = value; } }
		public BS2NetCardAuthMode CardAuthMode { get { return m_cardAuthMode; } set { m_cardAuthMode = value; } }
		public BS2NetIdAuthMode IdAuthMode { get { return m_idAuthMode; } set { m_idAuthMode = value; } }
		public BS2NetValueArray<byte> Reserved { get { return m_reserved; } }
	}
}
