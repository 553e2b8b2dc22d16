/*
 * Describes the physical parts of a door as three small records: a relay, a door sensor and an
 * exit button. Each is located by a device id and a port byte. The sensor and the exit button also
 * carry a switch type that starts as NormalOpen; the relay has none.
 */
namespace BS2Net
{
    public class BS2NetDoorRelay
    {
        public BS2NetDoorRelay()
        {
            m_deviceId = 0;
            // Port is a byte, so 0 to 255, and nothing checks that the port exists on the device.
            m_port = 0;
        }

        uint m_deviceId;
        byte m_port;
        public uint DeviceId
        {
            get
            {
                return m_deviceId;
            }
            set
            {
                m_deviceId = value;
            }
        }
        public byte Port
        {
            get
            {
                return m_port;
            }
            set
            {
                m_port = value;
            }
        }
    }

    /// <summary>
    /// Same fields and defaults as BS2NetExitButton. The two types share no base class, so code
    /// handling both must treat them separately.
    /// </summary>
    public class BS2NetDoorSensor
    {
        public BS2NetDoorSensor()
        {
            m_deviceId = 0;
            m_port = 0;
            // A new sensor reports NormalOpen until SwitchType is set.
            m_switchType = BS2NetSwitchType.NormalOpen;
        }

        uint m_deviceId;
        byte m_port;
        BS2NetSwitchType m_switchType;
        public uint DeviceId
        {
            get
            {
                return m_deviceId;
            }
            set
            {
                m_deviceId = value;
            }
        }
        public byte Port
        {
            get
            {
                return m_port;
            }
            set
            {
                m_port = value;
            }
        }
        public BS2NetSwitchType SwitchType
        {
            get
            {
                return m_switchType;
            }
            set
            {
                m_switchType = value;
            }
        }
    }

    /// <summary>
    /// A device id and port pair, both zero by default, that names where the button is read.
    /// </summary>
    public class BS2NetExitButton
    {
        public BS2NetExitButton()
        {
            m_deviceId = 0;
            m_port = 0;
            m_switchType = BS2NetSwitchType.NormalOpen;
        }

        uint m_deviceId;
        byte m_port;
        BS2NetSwitchType m_switchType;
        public uint DeviceId
        {
            get
            {
                return m_deviceId;
            }
            set
            {
                m_deviceId = value;
            }
        }
        public byte Port
        {
            get
            {
                return m_port;
            }
            set
            {
                m_port = value;
            }
        }
        public BS2NetSwitchType SwitchType
        {
            get
            {
                return m_switchType;
            }
            set
            {
                m_switchType = value;
            }
        }
    }
}
