 
/*
 * Carries the same user bundle as BS2NetUserBlobEx and adds two fields: an extended settings
 * object from BS2NetEx and a list of extended face entries. All sub-objects are built in the
 * constructor and never reassigned, so callers edit them through the getters. The basic and
 * extended settings are separate objects, and nothing here keeps them consistent.
 */
namespace BS2Net
{
	public class BS2NetUserFaceExBlob
	{
		BS2NetUser m_user;
		BS2NetUserSetting m_setting;
		string m_userName;
		BS2NetUserPhoto m_userPhoto;
		BS2NetValueArray<byte>  m_pin;
		BS2NetList<BS2NetCSNCard> m_cardObjs;
		BS2NetList<BS2NetFingerprint> m_fingerObjs;
		BS2NetList<BS2NetFace> m_faceObjs;
		BS2NetJob m_job;
		string m_phrase;
		BS2NetValueArray<uint>  m_accessGroupId;
		BS2NetEx.BS2NetUserSettingEx m_settingEx;
		BS2NetList<BS2NetFaceEx> m_faceExObjs;

		public BS2NetUserFaceExBlob()
		{
			m_user = new BS2NetUser();
			m_setting = new BS2NetUserSetting();
			m_userName = string.Empty;
			m_userPhoto = new BS2NetUserPhoto();
			m_pin = new BS2NetValueArray<byte>(32);
			m_cardObjs = new BS2NetList<BS2NetCSNCard>();
			m_fingerObjs = new BS2NetList<BS2NetFingerprint>();
			m_faceObjs = new BS2NetList<BS2NetFace>();
			m_job = new BS2NetJob();
			m_phrase = string.Empty;
			m_accessGroupId = new BS2NetValueArray<uint>(16);
			// Created next to m_setting rather than in its place, so both settings objects exist
			// together.
			m_settingEx = new BS2NetEx.BS2NetUserSettingEx();
			// Kept apart from m_faceObjs; adding to one list does not change the other.
			m_faceExObjs = new BS2NetList<BS2NetFaceEx>();
		}

		public BS2NetUser User { get { return m_user; } }
		public BS2NetUserSetting Setting { get { return m_setting; } }
		public string UserName { get { return m_userName; } set { m_userName = value; } }
		public BS2NetUserPhoto UserPhoto { get { return m_userPhoto; } }
		public BS2NetValueArray<byte>  Pin { get { return m_pin; } }
		public BS2NetList<BS2NetCSNCard> CardObjs { get { return m_cardObjs; } }
		public BS2NetList<BS2NetFingerprint> FingerObjs { get { return m_fingerObjs; } }
		public BS2NetList<BS2NetFace> FaceObjs { get { return m_faceObjs; } }
		public BS2NetJob Job { get { return m_job; } }
		public string Phrase { get { return m_phrase; } set { m_phrase = value; } }
		public BS2NetValueArray<uint>  AccessGroupId { get { return m_accessGroupId; } }
		public BS2NetEx.BS2NetUserSettingEx SettingEx { get { return m_settingEx; } }
		public BS2NetList<BS2NetFaceEx> FaceExObjs { get { return m_faceExObjs; } }
	}
}
