/*
 * Describes one enrolled fingerprint: an index, a flag defaulting to Normal, and two template
 * buffers built by BS2NetUtils.createFingerTemplate.
 */
using System;

namespace BS2Net
{
    /////////////////////////////////////////////////////////////////////////
    public class BS2NetFingerprint
    {
        byte m_index;
        BS2NetFingerprintFlag m_flag;
        BS2NetRefArray<BS2NetValueArray<byte>> m_data;

        public BS2NetFingerprint()
        {
            m_index = 0;
            m_flag = BS2NetFingerprintFlag.Normal;
            // The two-entry template array has no setter; callers edit its entries in place
            // through Data.
            m_data = new BS2NetRefArray<BS2NetValueArray<byte>>(2,
                BS2NetUtils.createFingerTemplate);
        }

        public byte Index
        {
            get { return m_index; }
            set { m_index = value; }
        }

        public BS2NetFingerprintFlag Flag
        {
            get { return m_flag; }
            set { m_flag = value; }
        }

        public BS2NetRefArray<BS2NetValueArray<byte>> Data
        {
            get { return m_data; }
        }
    };
}
