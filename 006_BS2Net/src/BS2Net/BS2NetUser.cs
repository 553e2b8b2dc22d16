/*
 * Holds the core of one user record: a string id, flags, and byte counts of cards, fingerprints
 * and faces.
 */
namespace BS2Net
{
	public class BS2NetUser
	{
		string        m_userId;
		BS2NetUserFlag m_flag;
		byte          m_numCards;
		byte          m_numFingers;
		byte          m_numFaces;

		/// <summary>
		/// Starts with an empty id, no flags and zero counts.
		/// </summary>
		public BS2NetUser()
		{
			m_userId = string.Empty;
			m_flag = BS2NetUserFlag.None;
			m_numCards = 0;
			m_numFingers = 0;
			m_numFaces = 0;
		}

		public string UserId { get { return m_userId; } set { m_userId = value; } }
		public BS2NetUserFlag Flag { get { return m_flag; } set { m_flag = value; } }
		/// <summary>
		/// Each count is set independently and is not derived from any credential list.
		/// </summary>
		public byte NumCards { get { return m_numCards; } set { m_numCards = value; } }
		public byte NumFingers { get { return m_numFingers; } set { m_numFingers = value; } }
		public byte NumFaces { get { return m_numFaces; } set { m_numFaces = value; } }
	}
}
