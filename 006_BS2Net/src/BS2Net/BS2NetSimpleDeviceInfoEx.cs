/*
 * Pairs a BS2Support value with a four-byte reserved array, both exposed read-only.
 */
namespace BS2Net
{
	public class BS2NetSimpleDeviceInfoEx
	{
		BS2Support m_supported;
		byte[] m_reserved;

		public BS2NetSimpleDeviceInfoEx()
		{
			m_reserved = new byte[4];
		}

		public BS2Support Supported { get { return m_supported; } }
		public byte[] Reserved { get { return m_reserved; } }
	}
}
