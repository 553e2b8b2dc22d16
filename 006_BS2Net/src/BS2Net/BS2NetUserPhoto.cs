namespace BS2Net
{
	/// <summary>
	/// Holds a photo's size next to a byte buffer built with 16384; Size is not derived from the
	/// buffer.
	/// </summary>
	public class BS2NetUserPhoto
	{
		uint m_size;
		BS2NetValueArray<byte> m_data;

		public BS2NetUserPhoto()
		{
			m_size = 0;
			m_data = new BS2NetValueArray<byte>(16384);
		}

		public uint Size { get { return m_size; } set { m_size = value; } }
		public BS2NetValueArray<byte> Data { get { return m_data; } }
	}
}
