using System;

namespace BS2Net
{
	/// <summary>
	/// Holds a user's validity period and per-credential authentication modes. StartTime and
	/// EndTime both start at BS2NetUtils.TimeZero, the three auth modes start at Undefined and the
	/// security level starts at Default. All six values are freely settable.
	/// </summary>
	public class BS2NetUserSetting
	{
		DateTime m_startTime;
		DateTime m_endTime;
		BS2NetUserFingerAuthMode m_fingerAuthMode;
		BS2NetUserCardAuthMode m_cardAuthMode;
		BS2NetUserIdAuthMode m_idAuthMode;
		BS2NetUserSecurityLevel m_securityLevel;

		public BS2NetUserSetting()
		{
			// Both bounds share one start value, so a new setting has an empty period until a
			// caller sets it.
			m_startTime = BS2NetUtils.TimeZero;
			m_endTime = BS2NetUtils.TimeZero;
			m_fingerAuthMode = BS2NetUserFingerAuthMode.Undefined;
			m_cardAuthMode = BS2NetUserCardAuthMode.Undefined;
			m_idAuthMode = BS2NetUserIdAuthMode.Undefined;
			m_securityLevel = BS2NetUserSecurityLevel.Default;
		}

		public DateTime StartTime { get { return m_startTime; } set { m_startTime = value; } }
		public DateTime EndTime { get { return m_endTime; } set { m_endTime = value; } }
		public BS2NetUserFingerAuthMode FingerAuthMode { get { return m_fingerAuthMode; } set { m_fingerAuthMode = value; } }
		public BS2NetUserCardAuthMode CardAuthMode { get { return m_cardAuthMode; } set { m_cardAuthMode = value; } }
		public BS2NetUserIdAuthMode IdAuthMode { get { return m_idAuthMode; } set { m_idAuthMode = value; } }
		public BS2NetUserSecurityLevel SecurityLevel { get { return m_securityLevel; } set { m_securityLevel = value; } }
	}
}
