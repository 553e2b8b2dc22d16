/*
 * Declares managed mirrors of native access-control and alarm-host structures that the
 * HCNetSDK.dll calls read and write. None of them carries a StructLayout attribute, so each uses
 * the C# struct default of sequential layout. Field order, field types and every ByValArray
 * SizeConst together therefore fix the byte offsets the native side sees. Event records nest by
 * value: the alarm record embeds its event info. Pictures and extension blocks are reached through
 * IntPtr fields, which must be read separately with Marshal.Copy or Marshal.PtrToStructure.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static DalvaTo.DalvaTo;

namespace DalvaTo
{
    /// <summary>
    /// Alarm record for card access events. struAcsEventInfo is embedded by value, so the full size
    /// of NET_DVR_ACS_EVENT_INFO is part of this layout. The picture and the two extension blocks
    /// are only addresses, each paired with a length or a one-byte field beside it.
    /// </summary>
    internal struct NET_DVR_ACS_ALARM_INFO
    {
        internal uint dwSize;
        internal SDKLogMajorTypesEnum dwMajor;
        internal uint dwMinor;
        internal NET_DVR_TIME struTime;
        /// <summary>
        /// ByValArray copies exactly SizeConst elements inline. When this struct is marshaled to
        /// native memory, a managed array shorter than 16 makes marshaling fail, so allocate new
        /// byte[16] first.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] sNetUser;
        internal NET_DVR_IPADDR struRemoteHostAddr;
        internal NET_DVR_ACS_EVENT_INFO struAcsEventInfo;
        internal uint dwPicDataLen;
        /// <summary>
        /// An IntPtr field copies only the address. The dwPicDataLen bytes behind it must be copied
        /// out with Marshal.Copy while that memory is still valid.
        /// </summary>
        internal IntPtr pPicData;
        internal ushort wInductiveEventType;
        internal byte byPicTransType;
        internal byte byRes1;
        internal uint dwIOTChannelNo;
        /// <summary>
        /// Pointer fields sit between one- and two-byte fields, so sequential layout inserts
        /// alignment padding based on pointer size. The struct's marshaled size therefore differs
        /// between 32-bit and 64-bit processes.
        /// </summary>
        internal IntPtr pAcsEventInfoExtend;
        internal byte byAcsEventInfoExtend;
        internal byte byTimeType;
        internal byte byRes2;
        internal byte byAcsEventInfoExtendV20;
        internal IntPtr pAcsEventInfoExtendV20;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal byte[] byRes;
    }

    /* Card access event parameters */
    internal struct NET_DVR_ACS_EVENT_CFG
    {
        /// <summary>
        /// Same leading fields as NET_DVR_ACS_ALARM_INFO, from dwSize through struRemoteHostAddr,
        /// but this struct embeds NET_DVR_ACS_EVENT_DETAIL instead of NET_DVR_ACS_EVENT_INFO.
        /// </summary>
        public uint dwSize;
        internal SDKLogMajorTypesEnum dwMajor;
        internal uint dwMinor;
        internal NET_DVR_TIME struTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] sNetUser;
        internal NET_DVR_IPADDR struRemoteHostAddr;
        internal NET_DVR_ACS_EVENT_DETAIL struAcsEventInfo;
        internal uint dwPicDataLen;
        /// <summary>
        /// Private, so code outside this struct can see only dwPicDataLen. The field still occupies
        /// a pointer-sized slot in the layout.
        /// </summary>
        private IntPtr pPicData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] byRes;
    }

    /// <summary>
    /// Search condition. dwMajor and dwMinor are plain uint here, unlike the enum-typed fields of
    /// the event records, so any numeric code can be passed.
    /// </summary>
    internal struct NET_DVR_ACS_EVENT_COND
    {
        public uint dwSize;
        internal uint dwMajor;
        internal uint dwMinor;
        internal NET_DVR_TIME struStartTime;
        internal NET_DVR_TIME struEndTime;
        /// <summary>
        /// Before this struct is marshaled out, each ByValArray field must be allocated at its
        /// SizeConst length: 32, 32, 3 and 244 here.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byName;
        internal byte byPicEnable;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes2;
        internal uint dwBeginSerialNo;
        internal uint dwEndSerialNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 244)]
        internal byte[] byRes;
    }

    /// <summary>
    /// Field-for-field the same as NET_DVR_ACS_EVENT_INFO through bySwipeCardType. After that, this
    /// struct has a plain byte where INFO has byMask. It ends in a 112-byte array where INFO
    /// carries four controller bytes and a 4-byte array.
    /// </summary>
    internal struct NET_DVR_ACS_EVENT_DETAIL
    {
        public uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        /// <summary>
        /// An enum-typed field occupies the size of its enum's underlying type. Changing that type
        /// in the enum's declaration shifts every later offset.
        /// </summary>
        internal CardTypesEnum byCardType;
        internal byte byWhiteListNo;
        internal UploadReportChannelsEnum byReportChannel;
        internal CardReaderTypesEnum byCardReaderKind;
        internal uint dwCardReaderNo;
        internal uint dwDoorNo;
        internal uint dwVerifyNo;
        internal uint dwAlarmInNo;
        internal uint dwAlarmOutNo;
        internal uint dwCaseSensorNo;
        internal uint dwRs485No;
        internal uint dwMultiCardGroupNo;
        internal ushort wAccessChannel;
        internal byte byDeviceNo;
        internal byte byDistractControlNo;
        internal uint dwEmployeeNo;
        internal ushort wLocalControllerID;
        internal NetworkPortsEnum byInternetAccess;
        internal ZoneTypesEnum byType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal byte[] byMACAddr;
        internal CardSwipeTypesEnum bySwipeCardType;
        internal byte byRes2;
        internal uint dwSerialNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 112)]
        internal byte[] byRes;
    }

    /// <summary>
    /// Embedded by value in NET_DVR_ACS_ALARM_INFO. Any size change here moves every field that
    /// follows struAcsEventInfo in that struct.
    /// </summary>
    internal struct NET_DVR_ACS_EVENT_INFO
    {
        public uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        internal CardTypesEnum byCardType;
        internal byte byWhiteListNo;
        internal UploadReportChannelsEnum byReportChannel;
        internal CardReaderTypesEnum byCardReaderKind;
        internal uint dwCardReaderNo;
        internal uint dwDoorNo;
        internal uint dwVerifyNo;
        internal uint dwAlarmInNo;
        internal uint dwAlarmOutNo;
        internal uint dwCaseSensorNo;
        internal uint dwRs485No;
        internal uint dwMultiCardGroupNo;
        internal ushort wAccessChannel;
        internal byte byDeviceNo;
        internal byte byDistractControlNo;
        internal uint dwEmployeeNo;
        internal ushort wLocalControllerID;
        internal NetworkPortsEnum byInternetAccess;
        internal ZoneTypesEnum byType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal byte[] byMACAddr;
        internal CardSwipeTypesEnum bySwipeCardType;
        /// <summary>
        /// Takes the slot where NET_DVR_ACS_EVENT_DETAIL keeps a plain byte, typed here as
        /// WearMaskEnum.
        /// </summary>
        internal WearMaskEnum byMask;
        internal uint dwSerialNo;
        internal byte byChannelControllerID;
        internal byte byChannelControllerLampID;
        internal byte byChannelControllerIRAdaptorID;
        internal byte byChannelControllerIREmitterID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        internal byte[] byRes;
    }

    /* Card access event parameters extensions */
    internal struct NET_DVR_ACS_EVENT_INFO_EXTEND
    {
        /// <summary>
        /// byEmployeeNo, byUUID and byDeviceName are fixed buffers of 32, 36 and 64 bytes, not
        /// strings. Turning them into text takes an explicit decode of their bytes.
        /// </summary>
        internal uint dwFrontSerialNo;
        internal byte byUserType;
        /// <summary>
        /// VerifyMethods and AttendanceStatus must keep one-byte underlying types to fit their
        /// slots among the surrounding byte fields.
        /// </summary>
        internal VerifyMethods byCurrentVerifyMode;
        internal byte byCurrentEvent;
        internal byte byRes1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byEmployeeNo;
        internal AttendanceStatus byAttendanceStatus;
        internal byte byStatusValue;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal byte[] byRes2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        internal byte[] byUUID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] byDeviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        internal byte[] byRes;
    }

    /* Card access event parameters extensions V20 */
    internal struct NET_DVR_ACS_EVENT_INFO_EXTEND_V20
    {
        /// <summary>
        /// Three length fields come before three pointers, in the same order: QR code, visible
        /// light, thermal. Each length gives the byte count to copy from the matching pointer.
        /// </summary>
        internal RemoteCheckV20 byRemoteCheck;
        internal ThermometryUnit byThermometryUnit;
        internal ByteToBoolEnum byIsAbnomalTemperature;
        internal byte byRes2;
        /// <summary>
        /// A four-byte float, read together with byThermometryUnit and the ByteToBoolEnum flag
        /// before it.
        /// </summary>
        internal float fCurrTemperature;
        internal NET_VCA_POINT struRegionCoordinates;
        internal uint dwQRCodeInfoLen;
        internal uint dwVisibleLightDataLen;
        internal uint dwThermalDataLen;
        internal IntPtr pQRCodeInfo;
        internal IntPtr pVisibleLightData;
        internal IntPtr pThermalData;
        /// <summary>
        /// The 1024-byte array makes up most of this struct's size and must be allocated at full
        /// length before the struct is marshaled out.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        internal byte[] byRes;
    }

    /* Config parameters types for the access control device */
    internal struct NET_DVR_ACS_PARAM_TYPE
    {
        public uint dwSize;
        /// <summary>
        /// Typed as AcsParamsFlags rather than uint, so only that enum's underlying type decides
        /// the width of this slot.
        /// </summary>
        internal AcsParamsFlags dwParamType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byRes;
    }

    internal struct NET_DVR_ADDRESS
    {
        /// <summary>
        /// An embedded IP struct followed by a two-byte port and a 2-byte array.
        /// </summary>
        internal NET_DVR_IPADDR struIP;
        internal ushort wPort;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal byte[] byRes;
    }

    internal struct NET_DVR_ALARMER
    {
        /// <summary>
        /// Eight ByteToBoolEnum flags come first, and each flag's name matches one of the fields
        /// after it: user ID, serial, version, device name, MAC, link port, device IP and socket
        /// IP.
        /// </summary>
        internal ByteToBoolEnum byUserIDValid;
        internal ByteToBoolEnum bySerialValid;
        internal ByteToBoolEnum byVersionValid;
        internal ByteToBoolEnum byDeviceNameValid;
        internal ByteToBoolEnum byMacAddrValid;
        internal ByteToBoolEnum byLinkPortValid;
        internal ByteToBoolEnum byDeviceIPValid;
        internal ByteToBoolEnum bySocketIPValid;
        internal int lUserID;
        /// <summary>
        /// sSerialNumber, sDeviceName, sDeviceIP and sSocketIP are fixed byte buffers of 48, 32,
        /// 128 and 128 bytes that need decoding before use as text.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        internal byte[] sSerialNumber;
        internal uint dwDeviceVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] sDeviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal byte[] byMacAddr;
        internal short wLinkPort;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        internal byte[] sDeviceIP;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        internal byte[] sSocketIP;
        internal ByteToBoolEnum byIpProtocolV6;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        internal byte[] byRes2;
    }

    /* Capabilities of the alarm host */
    internal struct NET_DVR_ALARMHOST_ABILITY
    {
        /// <summary>
        /// Capability report. Most counts come as total, local and expand triples of ushort,
        /// followed by one-byte counts and ByteToBoolEnum support flags.
        /// </summary>
        public uint dwSize;
        internal ushort wTotalAlarmInNum;
        internal ushort wLocalAlarmInNum;
        internal ushort wExpandAlarmInNum;
        internal ushort wTotalAlarmOutNum;
        internal ushort wLocalAlarmOutNum;
        internal ushort wExpandAlarmOutNum;
        internal ushort wTotalRs485Num;
        internal ushort wLocalRs485Num;
        internal ushort wExpandRs485Num;
        internal ushort wFullDuplexRs485Num;
        internal ushort wTotalSensorNum;
        internal ushort wLocalSensorNum;
        internal ushort wExpandSensorNum;
        internal ushort wAudioOutNum;
        internal ushort wGatewayNum;
        internal ushort wElectroLockNum;
        internal ushort wSirenNum;
        internal ushort wSubSystemNum;
        internal ushort wNetUserNum;
        internal ushort wKeyboardNum;
        internal ushort wOperatorUserNum;
        internal ByteToBoolEnum bySupportDetector;
        internal ByteToBoolEnum bySupportSensitivity;
        internal ByteToBoolEnum bySupportArrayBypass;
        internal ByteToBoolEnum bySupportAlarmInDelay;
        /// <summary>
        /// 16 bytes held inline, allocated at that length when the struct is marshaled out.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] bySupportAlarmInType;
        internal byte byTelNum;
        internal byte byCenterGroupNum;
        internal byte byGPRSNum;
        internal byte byNetNum;
        internal byte byAudioNum;
        internal byte by3GNum;
        internal byte byAnalogVideoChanNum;
        internal byte byDigitalVideoChanNum;
        internal byte bySubSystemArmType;
        internal byte byPublicSubSystemNum;
        /// <summary>
        /// dwSupport1, dwSubSystemEvent, dwOverallEvent and dwFaultType take their widths from
        /// their enums' underlying types. Every field after them depends on those widths staying
        /// unchanged.
        /// </summary>
        internal AbilitySupport1 dwSupport1;
        internal SubSystemEvent dwSubSystemEvent;
        internal OverallEvent dwOverallEvent;
        internal FaultTypes dwFaultType;
        internal byte bySubsysAssocSubsysNum;
        internal byte byOverallKeyboard;
        internal SafetyCabinSupport wSafetyCabinSupport;
        internal byte by485SlotNum;
        internal byte bySubSystemAttrAbility;
        internal ushort wKeyboardAddrNum;
        internal byte byAlarmLampNum;
        /// <summary>
        /// The 117-byte array is the last field, so the struct's total size depends on it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 117)]
        internal byte[] byRes;

    }
}
