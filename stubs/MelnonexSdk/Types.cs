// Stands in for the types of the access controllers' managed network SDK (namespace NetSDKCS) that part 010
// uses: only the members its SDKRuntime reads or writes, laid out so that Marshal can copy them (the stand-in's
// own layout, not the maker's).
using System;
using System.Runtime.InteropServices;

namespace NetSDKCS
{
    public delegate bool fMessCallBackEx(int lCommand, IntPtr lLoginID, IntPtr pBuf, uint dwBufLen, IntPtr pchDVRIP, int nDVRPort, bool bAlarmAckFlag, int nEventID, IntPtr dwUser);
    public delegate void fDisConnectCallBack(IntPtr lLoginID, IntPtr pchDVRIP, int nDVRPort, IntPtr dwUser);
    public delegate int fAnalyzerDataCallBack(IntPtr lAnalyzerHandle, uint dwAlarmType, IntPtr pAlarmInfo, IntPtr pBuffer, uint dwBufSize, IntPtr dwUser, int nSequence, IntPtr reserved);
    public delegate void fSearchDevicesCBEx(IntPtr lSearchHandle, IntPtr pDevNetInfo, IntPtr pUserData);

    public enum EM_ErrorCode { NET_NOERROR = 0, NET_ERROR = 1, NET_NETWORK_ERROR = 2, NET_ILLEGAL_PARAM = 3, NET_INVALID_HANDLE = 4, NET_NO_RECORD_FOUND = 5,
        NET_ERROR_GET_INSTANCE = 6, NET_LOGIN_ERROR_PASSWORD = 100, NET_LOGIN_ERROR_USER = 101, NET_LOGIN_ERROR_USER_OR_PASSOWRD = 102, NET_LOGIN_ERROR_CONNECT = 103 }
    public enum EM_LOGIN_SPAC_CAP_TYPE { TCP = 0 }
    public enum EM_ALARM_TYPE { ALARM_FINGER_PRINT = 1, ALARM_ACCESS_CTL_STATUS, ALARM_ACCESS_CTL_EVENT, ALARM_ACCESS_CTL_NOT_CLOSE, ALARM_ACCESS_CTL_BREAK_IN,
        ALARM_ACCESS_CTL_REPEAT_ENTER, ALARM_ACCESS_CTL_DURESS, ALARM_CHASSISINTRUDED, ALARM_ALARM_EX2, ALARM_ACCESS_CTL_MALICIOUS }
    public enum EM_EVENT_IVS_TYPE { ALL = 0, ACCESS_CTL = 1 }
    public enum EM_ACCESS_CTL_EVENT_TYPE { UNKNOWN, ENTRY, EXIT }
    public enum EM_DIRECTION_ACCESS_CTL { UNKNOWN, ENTRY, EXIT }
    public enum EM_ACCESS_DOOROPEN_METHOD { UNKNOWN, PWD_ONLY, CARD, CARD_FIRST, PWD_FIRST, REMOTE, BUTTON, FINGERPRINT, FACE_RECOGNITION, KEY }
    public enum EM_HUMAN_TEMPERATURE_UNIT { UNKNOWN = -1, CENTIGRADE, FAHRENHEIT, KELVIN }
    public enum EM_MASK_STATE_TYPE { UNKNOWN, NODISTI, NOMASK, WEAR }
    public enum EM_ACCESS_CTL_STATUS_TYPE { UNKNOWN, OPEN, CLOSE, ABNORMAL }
    public enum EM_NET_DOOR_STATUS_TYPE { UNKNOWN, OPEN, CLOSE, BREAK }
    public enum EM_NET_RECORD_TYPE { UNKNOWN, ACCESSCTLCARD, ACCESSCTLCARDREC_EX, ACCESS_ALARMRECORD }
    public enum EM_RECORD_ACCESS_ALARM_TYPE { UNKNOWN, DOOR_NOTCLOSE, BREAK_IN, REPEAT_ENTER, DURESS, ALARMLOCAL, CHASSIS_INTRUDED, MALICIOUS }
    public enum EM_ALARM_DEFENCEAREA_TYPE { UNKNOWN, ALWAYS, DELAY, INSTANT }
    public enum EM_ALARM_SENSE_METHOD { UNKNOWN, DOOR, PASSIVEINFRA, GAS, SMOKING, WATER, ACTIVEFRA, GLASS, EMERGENCYSWITCH, SHOCK }
    public enum EM_ACCESSCTLCARD_STATE { UNKNOWN = -1, NORMAL = 0, LOSE = 1, LOGOFF = 2, FREEZE = 4 }
    public enum EM_ACCESSCTLCARD_TYPE { UNKNOWN = -1, GENERAL = 0, VIP, GUEST, PATROL, BLACKLIST, CORCE, POLLING }
    public enum EM_USER_TYPE { UNKNOWN = -1, NORMAL = 0, BLACKLIST, GUEST, PATROL, VIP, DISABLE }
    public enum EM_CFG_ACCESS_STATE { NORMAL, CLOSEALWAYS, OPENALWAYS, NOPERSONNC, NOPERSONNO }
    public enum EM_CFG_DOOR_OPEN_METHOD { UNKNOWN, PWD_ONLY, CARD, PWD_OR_CARD, CARD_FIRST, PWD_FIRST, SECTION }
    public enum EM_CFG_TIME_ZONE_TYPE { ZONE_0, ZONE_1, ZONE_2, ZONE_3, ZONE_4, ZONE_5, ZONE_6, ZONE_7, ZONE_8, ZONE_9, ZONE_10, ZONE_11, ZONE_12,
        ZONE_13, ZONE_14, ZONE_15, ZONE_16, ZONE_17, ZONE_18, ZONE_19, ZONE_20, ZONE_21, ZONE_22, ZONE_23, ZONE_24, ZONE_25, ZONE_26, ZONE_27,
        ZONE_28, ZONE_29, ZONE_30, ZONE_31, ZONE_32, ZONE_33, ZONE_34, ZONE_35, ZONE_36, ZONE_37, ZONE_38, ZONE_39 }
    public enum EM_CtrlType { RECORDSET_INSERT, RECORDSET_INSERT_EX, RECORDSET_UPDATE, RECORDSET_UPDATE_EX, RECORDSET_REMOVE, RECORDSET_CLEAR,
        ACCESS_OPEN, ACCESS_CLOSE, CAPTURE_FINGER_PRINT }
    public enum EM_DEVICE_STATE { SOFTWARE = 1, NETINTERFACE = 2, DOOR_STATE = 3 }
    public enum EM_DEVCAP_TYPE { ACCESSCONTROL_CAPS, FACEINFO_CAPS }
    public enum EM_NET_DEVICE_TYPE : byte { NET_PRODUCT_NONE, NET_BSC_SERIAL, NET_ASC_SERIAL, NET_ASI_SERIAL }
    public enum EM_SEND_SEARCH_TYPE { MULTICAST_AND_BROADCAST, MULTICAST, BROADCAST }
    public enum EM_OPEN_DOOR_TYPE { UNKNOWN, REMOTE, LOCAL_PASSWORD, LOCAL_CARD, LOCAL_BUTTON }
    public enum EM_REMOTE_CHECK_CODE { EM_REMOTE_CHECK_CODE_UNKNOWN, EM_REMOTE_CHECK_CODE_SUCCESS, EM_REMOTE_CHECK_CODE_FAIL }
    public enum EM_FAILCODE { NOERROR, UNKNOWN, INVALID_PARAM, INVALID_PASSWORD, INVALID_FP, INVALID_FACE, INVALID_CARD, INVALID_USER,
        NO_RECORD = 16, RECORD_ALREADY_EXISTS = 18, MAX_FP_PERUSER = 19, MAX_CARD_PERUSER = 20 }
    public enum EM_ACCESS_CTL_FINGERPRINT_SERVICE { INSERT, GET, UPDATE, REMOVE, CLEAR }
    public enum EM_NET_ACCESS_CTL_FACE_SERVICE { INSERT, GET, UPDATE, REMOVE, CLEAR }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_TIME
    {
        public uint dwYear, dwMonth, dwDay, dwHour, dwMinute, dwSecond;

        public static NET_TIME FromDateTime(DateTime t)
        {
            return new NET_TIME { dwYear = (uint)t.Year, dwMonth = (uint)t.Month, dwDay = (uint)t.Day, dwHour = (uint)t.Hour, dwMinute = (uint)t.Minute, dwSecond = (uint)t.Second };
        }

        public DateTime ToDateTime()
        {
            try { return new DateTime((int)dwYear, (int)dwMonth, (int)dwDay, (int)dwHour, (int)dwMinute, (int)dwSecond); }
            catch (ArgumentOutOfRangeException) { return DateTime.MinValue; }
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_MAN_TEMPERATURE_INFO
    {
        public float fCurrentTemperature;
        public EM_HUMAN_TEMPERATURE_UNIT emTemperatureUnit;
        public bool bIsOverTemperature;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_DEVICEINFO_Ex
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string sSerialNumber;
        public int nChanNum;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_DEV_EVENT_ACCESS_CTL_INFO
    {
        public int nChannelID;
        public NET_TIME UTC;
        public EM_ACCESS_CTL_EVENT_TYPE emEventType;
        public bool bStatus;
        public EM_ACCESS_DOOROPEN_METHOD emOpenMethod;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szCardNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szUserID;
        public int nErrorCode;
        public bool bManTemperature;
        public NET_MAN_TEMPERATURE_INFO stuManTemperatureInfo;
        public EM_MASK_STATE_TYPE emMask;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_ALARM_CAPTURE_FINGER_PRINT_INFO
    {
        public int nChannelID;
        public NET_TIME stuTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szReaderID;
        public int nPacketLen;
        public int nPacketNum;
        public IntPtr szFingerPrintInfo;
        public bool bCollectResult;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szCardNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szUserID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_ALARM_ACCESS_CTL_STATUS_INFO
    {
        public int nDoor;
        public NET_TIME stuTime;
        public EM_ACCESS_CTL_STATUS_TYPE emStatus;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_ALARM_ACCESS_CTL_EVENT_INFO
    {
        public int nDoor;
        public NET_TIME stuTime;
        public bool bStatus;
        public EM_ACCESS_DOOROPEN_METHOD emOpenMethod;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public byte[] szUserID;
        public int nErrorCode;
        public bool bManTemperature;
        public NET_MAN_TEMPERATURE_INFO stuManTemperatureInfo;
        public EM_MASK_STATE_TYPE emMask;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_ALARM_ACCESS_CTL_NOT_CLOSE_INFO { public int nDoor; public NET_TIME stuTime; public int nAction; }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_ALARM_ACCESS_CTL_BREAK_IN_INFO { public int nDoor; public NET_TIME stuTime; }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_ALARM_ACCESS_CTL_REPEAT_ENTER_INFO
    {
        public int nDoor;
        public NET_TIME stuTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szCardNo;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_ALARM_ACCESS_CTL_DURESS_INFO
    {
        public int nDoor;
        public NET_TIME stuTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szCardNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szUserID;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_ALARM_CHASSISINTRUDED_INFO
    {
        public int nAction;
        public NET_TIME stuTime;
        public int nChannelID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szReaderID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_ALARM_ALARM_INFO_EX2
    {
        public int nChannelID;
        public int nAction;
        public NET_TIME stuTime;
        public EM_ALARM_SENSE_METHOD emSenseType;
        public EM_ALARM_DEFENCEAREA_TYPE emDefenceAreaType;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_ALARM_ACCESS_CTL_MALICIOUS
    {
        public int nChannel;
        public int nAction;
        public NET_TIME stuTime;
        public EM_ACCESS_DOOROPEN_METHOD emMethod;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_FIND_RECORD_ACCESSCTLCARDREC_CONDITION_EX
    {
        public uint dwSize;
        public bool bTimeEnable;
        public NET_TIME stStartTime;
        public NET_TIME stEndTime;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_RECORDSET_ACCESS_CTL_CARDREC
    {
        public uint dwSize;
        public int nRecNo;
        public NET_TIME stuTime;
        public int nDoor;
        public bool bStatus;
        public EM_DIRECTION_ACCESS_CTL emDirection;
        public EM_ACCESS_DOOROPEN_METHOD emMethod;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szCardNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szUserID;
        public int nErrorCode;
        public NET_MAN_TEMPERATURE_INFO stuManTemperatureInfo;
        public EM_MASK_STATE_TYPE emMask;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_FIND_NET_RECORD_ACCESS_ALARMRECORD_INFO_CONDITION
    {
        public uint dwSize;
        public NET_TIME stStartTime;
        public NET_TIME stEndTime;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_RECORD_ACCESS_ALARMRECORD_INFO
    {
        public uint dwSize;
        public int nRecNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szUserID;
        public NET_TIME stuTime;
        public int nChannel;
        public EM_RECORD_ACCESS_ALARM_TYPE emAlarmType;
        public EM_ACCESS_DOOROPEN_METHOD emAlarmOpenMethod;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DOOR_STATUS_INFO
    {
        public uint dwSize;
        public int nChannel;
        public EM_NET_DOOR_STATUS_TYPE emStateType;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_DEVICE_NET_INFO_EX
    {
        public int iIPVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szIP;
        public int nPort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szSubmask;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szGateway;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)] public string szMac;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szDeviceType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szDetailType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string szSerialNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szDevSoftVersion;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_DEVICE_NET_INFO_EX2
    {
        public NET_DEVICE_NET_INFO_EX stuDevInfo;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_IN_STARTSERACH_DEVICE
    {
        public uint dwSize;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szLocalIp;
        public fSearchDevicesCBEx cbSearchDevices;
        public IntPtr pUserData;
        public EM_SEND_SEARCH_TYPE emSendType;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_OUT_STARTSERACH_DEVICE { public uint dwSize; }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_CTRL_RECORDSET_PARAM
    {
        public uint dwSize;
        public EM_NET_RECORD_TYPE emType;
        public IntPtr pBuf;
        public int nBufLen;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_CTRL_RECORDSET_INSERT_IN
    {
        public uint dwSize;
        public EM_NET_RECORD_TYPE emType;
        public IntPtr pBuf;
        public int nBufLen;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_CTRL_RECORDSET_INSERT_OUT { public uint dwSize; public int nRecNo; }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_CTRL_RECORDSET_INSERT_PARAM
    {
        public uint dwSize;
        public NET_CTRL_RECORDSET_INSERT_IN stuCtrlRecordSetInfo;
        public NET_CTRL_RECORDSET_INSERT_OUT stuCtrlRecordSetResult;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_ACCESSCTLCARD_FINGERPRINT_PACKET_EX
    {
        public int nLength;
        public int nCount;
        public IntPtr pPacketData;
        public int nPacketLen;
        public int nRealPacketLen;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_RECORDSET_ACCESS_CTL_CARD
    {
        public uint dwSize;
        public int nRecNo;
        public NET_TIME stuCreateTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szCardNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szUserID;
        public EM_ACCESSCTLCARD_STATE emStatus;
        public EM_ACCESSCTLCARD_TYPE emType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szPsw;
        public int nUseTime;
        public NET_TIME stuValidStartTime;
        public NET_TIME stuValidEndTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szCardName;
        public bool bNewDoor;
        public int nNewDoorNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)] public int[] nNewDoors;
        public int nNewTimeSectionNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)] public int[] nNewTimeSectionNo;
        public bool bEnableExtended;
        public NET_ACCESSCTLCARD_FINGERPRINT_PACKET_EX stuFingerPrintInfoEx;
    }

    public struct NET_CFG_AUTO_REMOTE_CHECK_INFO { public bool bEnable; public int nTimeSechdule; }

    public struct NET_CFG_ACCESS_EVENT_INFO
    {
        public string szChannelName;
        public EM_CFG_ACCESS_STATE emState;
        public EM_CFG_DOOR_OPEN_METHOD emDoorOpenMethod;
        public int nUnlockHoldInterval;
        public int nCloseTimeout;
        public int nOpenAlwaysTimeIndex;
        public int nCloseAlwaysTimeIndex;
        public bool bRepeatEnterAlarm;
        public bool bDoorNotClosedAlarmEnable;
        public bool bDuressAlarmEnable;
        public bool bBreakInAlarmEnable;
        public bool bSensorEnable;
        public bool bUnAuthorizedMaliciousSwipEnable;
        public NET_CFG_AUTO_REMOTE_CHECK_INFO stuAutoRemoteCheck;
    }

    public struct NET_CFG_TIME_SECTION { public uint dwRecordMask; public int nBeginHour, nBeginMin, nBeginSec, nEndHour, nEndMin, nEndSec; }

    public struct NET_CFG_ACCESS_TIMESCHEDULE_INFO
    {
        public bool bEnable;
        public string szName;
        public NET_CFG_TIME_SECTION[] stuTime;
    }

    public struct NET_CFG_NTP_INFO
    {
        public bool bEnable;
        public string szAddress;
        public int nPort;
        public EM_CFG_TIME_ZONE_TYPE emTimeZoneType;
        public string szTimeZoneDesc;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_DEV_VERSION_INFO
    {
        public byte byDevType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string szDevSerialNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szDetailType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szSoftWareVersion;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_DEV_NETINTERFACE_INFO
    {
        public int dwSize;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string szName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)] public string szMAC;
    }

    public struct NET_SPECIALDAYS_SCHEDULE_CAPS
    {
        public bool bSupport;
        public int nMaxSpecialDaysSchedules, nMaxTimePeriodsPerDay, nMaxSpecialDayGroups, nMaxDaysInSpecialDayGroup;
    }

    public struct CFG_CAP_ACCESSCONTROL
    {
        public int nAccessControlGroups;
        public bool bSupAccessControlAlarmRecord, bAsynAuth, bSupportCallLift, bOnlySingleDoorAuth, bSupportMultiUserMultiTypeAuth;
        public int emSupportFingerPrint;
        public int emCustomPasswordEncryption;
        public NET_SPECIALDAYS_SCHEDULE_CAPS stSpecialDaysSchedule;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_IN_AC_CAPS { public uint dwSize; }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_AC_CAPS
    {
        public int nChannels;
        public bool bSupAccessControlAlarmRecord;
        public int nCustomPasswordEncryption;
        public int nSupportFingerPrint;
        public bool bHasFaceAuth, bHasCardAuth, bAsynAuth, bUserlsoLate, bOnlySingleDoorAuth;
        public int nMaxInsertRate;
        public NET_SPECIALDAYS_SCHEDULE_CAPS stuSpecialDaysSchedule;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_ACCESS_USER_CAPS { public int nMaxInsertRate, nMaxUsers, nMaxFingerPrintsPerUser, nMaxCardsPerUser; }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_ACCESS_CARD_CAPS { public int nMaxInsertRate, nMaxCards; }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_ACCESS_FINGERPRINT_CAPS { public int nMaxInsertRate, nMaxFingerprintSize, nMaxFingerprint; }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_ACCESS_FACE_CAPS
    {
        public int nMaxInsertRate, nMaxFace, nRecognitionType, nRecognitionAlgorithm;
        public uint dwRecognitionVersion;
        public int nMinPhotoSize, nMaxPhotoSize;
        public bool bIsSupportGetPhoto;
        public int nMaxGetPhotoNumber;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_OUT_AC_CAPS
    {
        public uint dwSize;
        public NET_AC_CAPS stuACCaps;
        public NET_ACCESS_USER_CAPS stuUserCaps;
        public NET_ACCESS_CARD_CAPS stuCardCaps;
        public NET_ACCESS_FINGERPRINT_CAPS stuFingerprintCaps;
        public NET_ACCESS_FACE_CAPS stuFaceCaps;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_CTRL_ACCESS_OPEN
    {
        public uint dwSize;
        public int nChannelID;
        public IntPtr szTargetID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szUserID;
        public EM_OPEN_DOOR_TYPE emOpenDoorType;
        public EM_REMOTE_CHECK_CODE emRemoteCheckCode;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_CTRL_ACCESS_CLOSE { public uint dwSize; public int nChannelID; }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_CTRL_CAPTURE_FINGER_PRINT
    {
        public uint dwSize;
        public int nChannelID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szReaderID;
    }

    public struct NET_ACCESS_USER_INFO
    {
        public string szUserID;
        public string szName;
        public EM_USER_TYPE emUserType;
        public string szPsw;
        public int nDoorNum;
        public int[] nDoors;
        public int nTimeSectionNum;
        public int[] nTimeSectionNo;
        public NET_TIME stuValidStartTime;
        public NET_TIME stuValidEndTime;
    }

    public struct NET_EM_FAILCODE { public EM_FAILCODE emCode; }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_ACCESS_CARD_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szCardNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szUserID;
        public EM_ACCESSCTLCARD_TYPE emType;
    }

    public struct NET_ACCESS_FINGERPRINT_INFO
    {
        public string szUserID;
        public int nPacketLen;
        public int nPacketNum;
        public IntPtr szFingerPrintInfo;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_IN_CARDINFO_START_FIND
    {
        public uint dwSize;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szUserID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_OUT_CARDINFO_START_FIND { public uint dwSize; public int nTotalCount; public int nCapNum; }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_IN_CARDINFO_DO_FIND { public uint dwSize; public int nStartNo; public int nCount; }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_OUT_CARDINFO_DO_FIND { public uint dwSize; public int nMaxNum; public IntPtr pstuInfo; public int nRetNum; }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_IN_ACCESS_FINGERPRINT_SERVICE_GET
    {
        public uint dwSize;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szUserID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_OUT_ACCESS_FINGERPRINT_SERVICE_GET
    {
        public uint dwSize;
        public int nMaxFingerDataLength;
        public IntPtr pbyFingerData;
        public int nRetFingerPrintCount;
        public int nSinglePacketLength;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_ACCESS_FACE_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string szUserID;
        public int nFacePhoto;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)] public int[] nInFacePhotoLen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)] public int[] nOutFacePhotoLen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)] public IntPtr[] pFacePhoto;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_IN_ACCESS_FACE_SERVICE_UPDATE { public uint dwSize; public int nFaceInfoNum; public IntPtr pFaceInfo; }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_OUT_ACCESS_FACE_SERVICE_UPDATE { public uint dwSize; public int nMaxRetNum; public IntPtr pFailCode; }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_IN_ACCESS_FACE_SERVICE_UserID
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string userID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_IN_ACCESS_FACE_SERVICE_GET
    {
        public uint dwSize;
        public int nUserNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)] public NET_IN_ACCESS_FACE_SERVICE_UserID[] szUserID;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct NET_OUT_ACCESS_FACE_SERVICE_GET { public uint dwSize; public int nMaxRetNum; public IntPtr pFaceInfo; public IntPtr pFailCode; }
}
