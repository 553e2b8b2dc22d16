/*
 * Holds the state of one RS-485 slave device: its ID, its device type, whether OSDP is enabled and
 * whether it is connected. All four are get/set properties, defaulting to 0, Unknown, false and
 * false.
 */
using System;
using System.Runtime.InteropServices;

namespace BS2Net
{
    /////////////////////////////////////////////////////////////////////////
    public class BS2NetRs485SlaveDevice
    {
        uint m_deviceId;            // Device ID
        BS2NetDeviceType m_deviceType;          // Device type
        /// <summary>
        /// The U1 attributes mark both bools as one-byte values for marshalling, while the
        /// properties expose them as ordinary Boolean values.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        bool m_enableOSDP;          // Support OSDP
        [MarshalAs(UnmanagedType.U1)]
        bool m_connected;           // Is Device working?

        public BS2NetRs485SlaveDevice()
        {
            m_deviceId = 0;
            m_deviceType = BS2NetDeviceType.Unknown;
            m_enableOSDP = false;
            m_connected = false;
        }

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

        public BS2NetDeviceType DeviceType
        {
            get
            {
                return m_deviceType;
            }
            set
            {
                m_deviceType = value;
            }
        }

        public Boolean EnableOSDP
        {
            get
            {
                return m_enableOSDP;
            }
            set
            {
                m_enableOSDP = value;
            }
        }

        public Boolean Connected
        {
            get
            {
                return m_connected;
            }
            set
            {
                m_connected = value;
            }
        }
    };
}
