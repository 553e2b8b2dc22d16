/*
 * Represents a card as a smart-card flag wrapped around a CSN card record. That record holds a
 * card type, a byte size and a fixed 32-byte data buffer. BS2NetCard builds its BS2NetCSNCard in
 * the constructor and exposes it get-only.
 */
using System;
using System.Runtime.InteropServices;

namespace BS2Net
{
    public class BS2NetCSNCard
    {
        public BS2NetCSNCard()
        {
            m_type = BS2NetCardType.Unknown;
            m_size = 0;
            // Always 32 bytes of zeros. Size is stored separately and not checked, so a Size of 8
            // still leaves all 32 bytes in Data.
            m_data = new BS2NetValueArray<byte>(32);
        }

        BS2NetCardType m_type;
        byte m_size;
        BS2NetValueArray<byte> m_data;
        public BS2NetCardType Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }
        public byte Size
        {
            get
            {
                return m_size;
            }
            set
            {
                m_size = value;
            }
        }
        public BS2NetValueArray<byte> Data
        {
            get
            {
                return m_data;
            }
        }
    }

    public class BS2NetCard
    {
        public BS2NetCard()
        {
            m_isSmartCard = false;
            m_card = new BS2NetCSNCard();
        }

        bool m_isSmartCard;
        BS2NetCSNCard m_card;
        public bool IsSmartCard
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_isSmartCard;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_isSmartCard = value;
            }
        }
        public BS2NetCSNCard Card
        {
            get
            {
                return m_card;
            }
        }
    }
}
