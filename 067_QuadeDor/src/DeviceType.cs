namespace QuadeDor
{
    /// <summary>
    /// Device type codes from the protocol. Values are explicit, so the member order carries no
    /// meaning.
    /// </summary>
    enum DeviceType
    {
        // Omnitrax
        NM_AG_OTRX = 0x201,
        // XFeild
        NM_AG_XFLD = 0x203,
        // Ultralink16
        NM_AG_IO16 = 0x204,
        // PLC4100
        NM_AG_4100 = 0x206,
        // IntelliFLEXsennet
        NM_AG_FLXPS = 0x207,
        // ultraWave
        NM_AG_UWAVE = 0x208,
        // ultraLink
        NM_AG_ULIO = 0x209,

        /// <summary>
        /// The 0x600 range holds the C3 family of devices.
        /// </summary>
        NM_C3_FOST = 0x600,

        NM_C3_GPRU = 0x601,

        NM_C3_SPRU = 0x602,

        NM_C3_VPRU = 0x603,

        NM_C3_YAEL = 0x604,
        // PCL-410
        NM_XF_410 = 1,
        // PCL-420
        NM_XF_420 = 2,

        NM_XF_430 = 3,

        NM_XF_4100 = 4,

        NM_XF_IFLX = 5,

        NM_XF_IFLD = 6,

        // TCP/IP Transponder Unit (TU)
        NM_SN_TU = 0x100,

        // TCP/IP Large Transponder Unit (LTU)
        NM_SN_LTU = 0x101,

        // TCP/IP Sensor Module (SM)
        NM_SN_SM = 0x103,
        // TCP/IP Intrusion Fiber (IF)
        NM_SN_IF = 0x105,
        // TCP/IP Network Controller (NC)
        NM_SN_NC = 0x106,

        //TCP/IP Client Module (CM)
        NM_SX_CM = 0x500,

        //TCP/IP Large Client Module (LCM)
        NM_SX_LTM = 0x501,

        //Perimitrax IP Communicator
        NM_VO_IPCC = 0x400,

        //LM5000 (MPS-4100)
        NM_MX_5000 = 0x300,

        //MX5000 Zone Alarm
        NM_MX_ZN = 0x301,

        // Answer for an address with no device
        NM_MT_UNDEF = 0,
    }
}
