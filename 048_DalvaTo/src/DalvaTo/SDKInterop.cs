// Interop declarations of the door terminals' native SDK (HCNetSDK) that the part's calls and
// structures name and no file of the part declares: written from their callers. Values the code
// shows are kept; the others are this file's own numbering, which the SDK stand-in
// (stubs/HCNetSdk) follows.
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal enum AbilitySupport1 : uint
    {
    }

    [Flags]
    internal enum AcsParamsFlags : uint
    {
        CARD = 0x0001,
        CARD_PASSWD_CFG = 0x0002,
    }

    internal enum AttendanceStatus : byte
    {
        CHECK_IN = 0,
        CHECK_OUT = 1,
        BREAK_OUT = 2,
        BREAK_IN = 3,
        OVERTIME_IN = 4,
        OVERTIME_OUT = 5,
    }

    internal enum BatteryChargeStatus : byte
    {
    }

    internal enum ByteToAlarmEnum : byte
    {
        NO_ALARM = 0,
        ALARM = 1,
    }

    internal enum ByteToArmDisarm : byte
    {
        DISARMED = 0,
        ARMED = 1,
    }

    internal enum ByteToBoolEnum : byte
    {
        NO = 0,
        YES = 1,
    }

    internal enum ByteToOnlineEnum : byte
    {
        OFFLINE = 0,
        ONLINE = 1,
    }

    internal enum ByteToOpenCloseEnum : byte
    {
        CLOSE = 0,
        OPEN = 1,
    }

    internal enum CardReaderTypesEnum : byte
    {
    }

    internal enum CardSwipeTypesEnum : byte
    {
    }

    internal enum CardTypesEnum : byte
    {
        ORDINARY_CARD = 0,
        DISABLE_CARD = 1,
        BLACK_LIST_CARD = 2,
        PATROL_CARD = 3,
        STRESS_CARD = 4,
        SUPER_CARD = 5,
        CLIENT_CARD = 6,
        EMERGENCY_CARD = 7,
    }

    internal enum DoorLockStatus : byte
    {
        NORMAL = 0,
        ABNORMAL_ALARM = 1,
        DAMAGE_SHORT = 2,
        DAMAGE_BREAKING = 3,
    }

    internal enum DoorStatus : byte
    {
        INVALID = 0,
        SLEEP = 1,
        NORMALLY_OPEN = 2,
        NORMALLY_CLOSED = 3,
        NORMAL = 4,
    }

    internal enum DoorStatusModes : byte
    {
        INVAILD = 0,
    }

    internal enum ErrorsEnum : uint
    {
        NET_DVR_NOERROR = 0,
        NET_DVR_PASSWORD_ERROR = 1,
        NET_DVR_NETWORK_RECV_TIMEOUT = 2,
        NET_DVR_NETWORK_ERRORDATA = 3,
        NET_DVR_COMMANDTIMEOUT = 4,
        NET_DVR_USERNOTEXIST = 5,
        NET_DVR_USER_NOT_SUCC_LOGIN = 6,
        NET_DVR_PASSWORD_FORMAT_ERROR = 7,
        NET_ERR_USERNAME_LOCKED = 8,
        SADP_TIMEOUT = 9,
        SDK_SUCCESS = 10,
    }

    internal enum FaultTypes : uint
    {
    }

    internal enum FireAlarmStatus : byte
    {
    }

    internal enum NetSDKCallbackTypesEnum : uint
    {
        STATUS = 0,
        PROGRESS = 1,
        DATA = 2,
    }

    internal enum NetworkPortsEnum : byte
    {
    }

    internal enum OutputControlState : int
    {
        OFF = 0,
        ON = 1,
    }

    internal enum OverallEvent : uint
    {
    }

    internal enum PowerSupplyStatus : byte
    {
        INVALID = 0,
        ALTERNATING_CURRENT_SUPPLY = 1,
        BATTERY_SUPPLY = 2,
    }

    internal enum RemoteCheckV20 : byte
    {
    }

    internal enum SDKAlarmsEnum : int
    {
        ALARM_ACS = 0,
        ALARM_VIDEO_INTERCOM = 1,
        UPLOAD_VIDEO_INTERCOM_EVENT = 2,
        ISAPI_ALARM = 3,
    }

    internal enum SDKGatewayCtrlCmdEnum : uint
    {
        CLOSE = 0,
        OPEN = 1,
        REMAIN_OPEN = 2,
        REMAIN_CLOSE = 3,
    }

    internal enum SDKGatewayNumberEnum : int
    {
    }

    // Numbered from 1 (0 is no type); an access event is major 5, as KBase's event names tell
    // ("major 5 with minor 0x4B gives EVENT0005004B").
    internal enum SDKLogMajorTypesEnum : uint
    {
        MAJOR_ALARM = 1,
        MAJOR_EXCEPTION = 2,
        MAJOR_OPERATION = 3,
        MAJOR_INFORMATION = 4,
        MAJOR_EVENT = 5,
    }

    internal enum SDKRLogTypesEnum : int
    {
    }

    internal enum SafetyCabinSupport : uint
    {
    }

    internal enum SubSystemEvent : uint
    {
    }

    internal enum ThermometryUnit : byte
    {
        CELSIUS = 0,
        FAHRENHEIT = 1,
        KELVIN = 2,
        RESERVE = 3,
    }

    internal enum UploadReportChannelsEnum : byte
    {
    }

    internal enum VerifyMethods : byte
    {
        INVAILD = 0,
        CARD = 1,
    }

    internal enum WearMaskEnum : byte
    {
        UNKNOWN = 0,
        NO = 1,
        YES = 2,
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_ALARMIN_PARAM_V50
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byName;
        internal DetectorType wDetectorType;
        internal ZoneTypesEnum byType;
        internal AlarmInSensivity bySensitivityParam;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_ALARMIN_SETUP
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        internal ByteToBoolEnum[] byAssiciateAlarmIn;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_ALARMOUT_PARAM
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byName;
        internal ushort wDelay;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 62)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_ALARM_DEVICE_USER
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] sUserName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] sPassword;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_ANTI_SNEAK_CFG
    {
        internal uint dwSize;
        internal ByteToBoolEnum byEnable;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        internal uint dwStartCardReaderNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] byRes2;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_CAPTURE_FACE_CFG
    {
        internal uint dwSize;
        internal uint dwFaceTemplate1Size;
        internal IntPtr pFaceTemplate1Buffer;
        internal uint dwFaceTemplate2Size;
        internal IntPtr pFaceTemplate2Buffer;
        internal uint dwFacePicSize;
        internal IntPtr pFacePicBuffer;
        internal byte byFaceQuality1;
        internal byte byFaceQuality2;
        internal byte byCaptureProgress;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 125)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_CAPTURE_FINGERPRINT_CFG
    {
        internal uint dwSize;
        internal uint dwFingerPrintDataSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 768)]
        internal byte[] byFingerData;
        internal uint dwFingerPrintPicSize;
        internal IntPtr pFingerPrintPicBuffer;
        internal byte byFingerNo;
        internal byte byFingerPrintQuality;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 62)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_CARD_CFG_V50
    {
        internal uint dwSize;
        internal CardParamEnum dwModifyParamType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        internal ByteToBoolEnum byCardValid;
        internal CardTypesEnum byCardType;
        internal ByteToBoolEnum byLeaderCard;
        internal byte byRes1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        internal byte[] byDoorRight;
        internal NET_DVR_VALID_PERIOD_CFG struValid;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        internal byte[] byBelongGroup;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal byte[] byCardPassword;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        internal ushort[] wCardRightPlan;
        internal uint dwMaxSwipeTime;
        internal uint dwSwipeTime;
        internal ushort wRoomNumber;
        internal short wFloorNumber;
        internal uint dwEmployeeNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byName;
        internal ushort wDepartmentNo;
        internal ushort wSchedulePlanNo;
        internal SchedulePlanTypesEnum bySchedulePlanType;
        internal RightTypesEnum byRightType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal byte[] byRes2;
        internal uint dwLockID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal byte[] byLockCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal byte[] byRoomCode;
        internal uint dwCardRight;
        internal uint dwPlanTemplate;
        internal uint dwCardUserId;
        internal CardModelTypesEnum byCardModelType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 83)]
        internal byte[] byRes3;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_CARD_PASSWD_CFG
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal byte[] byCardPassword;
        internal uint dwErrorCode;
        internal ByteToBoolEnum byCardValid;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 23)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_CARD_READER_ANTI_SNEAK_CFG
    {
        internal uint dwSize;
        internal ByteToBoolEnum byEnable;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal uint[] dwFollowUpCardReader;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byRes2;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_CARD_READER_CFG_V50
    {
        internal uint dwSize;
        internal ByteToBoolEnum byEnable;
        internal CardReaderTypesEnum byCardReaderType;
        internal Polarity byOkLedPolarity;
        internal Polarity byErrorLedPolarity;
        internal Polarity byBuzzerPolarity;
        internal byte bySwipeInterval;
        internal byte byPressTimeout;
        internal ByteToBoolEnum byEnableFailAlarm;
        internal byte byMaxReadCardFailNum;
        internal ByteToBoolEnum byEnableTamperCheck;
        internal byte byOfflineCheckTime;
        internal FPRecognitionLevel byFingerPrintCheckLevel;
        internal ByteToBoolEnum byEnableReverseCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardReaderDescription;
        internal byte byFaceMatchThresholdN;
        internal byte byFaceQuality;
        internal byte byFaceRecogizeTimeOut;
        internal byte byFaceRecogizeInterval;
        internal HumanDetection byLivingBodyDetect;
        internal LiveDetectLevel byLiveDetLevelSet;
        internal FaceMatchLevel byFaceMatch1SecurityLevel;
        internal FaceMatchLevel byFaceMatchNSecurityLevel;
        internal EnvirMode byEnvirMode;
        internal byte byFaceMatchThreshold1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 223)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_CONTROL_GATEWAY
    {
        internal uint dwSize;
        internal uint dwGatewayIndex;
        internal ByteToOpenCloseEnum byCommand;
        internal IComLockTypes byLockType;
        internal ushort wLockID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byControlSrc;
        internal ControlDoorTypes byControlType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes3;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] byPassword;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 108)]
        internal byte[] byRes2;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_DEVICECFG_V50
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] sDVRName;
        internal uint dwDVRID;
        internal uint dwRecycleRecord;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        internal byte[] sSerialNumber;
        internal uint dwSoftwareVersion;
        internal uint dwSoftwareBuildDate;
        internal uint dwDSPSoftwareVersion;
        internal uint dwDSPSoftwareBuildDate;
        internal uint dwPanelVersion;
        internal uint dwHardwareVersion;
        internal ushort wDevType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] byDevTypeName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 190)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_DEVICEINFO_V30
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        internal byte[] sSerialNumber;
        internal byte byAlarmInPortNum;
        internal byte byAlarmOutPortNum;
        internal byte byDiskNum;
        internal byte byDVRType;
        internal byte byChanNum;
        internal byte byStartChan;
        internal byte byAudioChanNum;
        internal byte byIPChanNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        internal byte[] byRes1;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_DEVICEINFO_V40
    {
        internal NET_DVR_DEVICEINFO_V30 struDeviceV30;
        internal byte bySupportLock;
        internal byte byRetryLoginTime;
        internal byte byPasswordLevel;
        internal byte byRes1;
        internal uint dwSurplusLockTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        internal byte[] byRes2;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_DOOR_CFG
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byDoorName;
        internal CommonInputMode byMagneticType;
        internal CommonInputMode byOpenButtonType;
        internal byte byOpenDuration;
        internal byte byDisabledOpenDuration;
        internal byte byMagneticAlarmTimeout;
        internal ByteToBoolEnum byEnableDoorLock;
        internal ByteToBoolEnum byEnableLeaderCard;
        internal LeaderCardMode byLeaderCardMode;
        internal uint dwLeaderCardOpenDuration;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal byte[] byStressPassword;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal byte[] bySuperPassword;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal byte[] byUnlockPassword;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 56)]
        internal byte[] byRes2;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_FACE_PARAM_CFG
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        internal uint dwFaceLen;
        internal IntPtr pFaceBuffer;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        internal ByteToValidEnum[] byEnableCardReader;
        internal byte byFaceID;
        internal FaceDataTypeEnum byFaceDataType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 126)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_GROUP_CFG
    {
        internal uint dwSize;
        internal ByteToBoolEnum byEnable;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        internal NET_DVR_VALID_PERIOD_CFG struValidPeriodCfg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byGroupName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byRes2;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_IPADDR
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] sIpV4;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        internal byte[] byIPv6;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_LOG_V30
    {
        internal NET_DVR_TIME strLogTime;
        internal uint dwMajorType;
        internal uint dwMinorType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] sPanelUser;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] sNetUser;
        internal NET_DVR_IPADDR struRemoteHostAddr;
        internal uint dwParaType;
        internal uint dwChannel;
        internal uint dwDiskNumber;
        internal uint dwAlarmInPort;
        internal uint dwAlarmOutPort;
        internal uint dwInfoLen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11840)]
        internal byte[] sInfo;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_MULTI_CARD_CFG_V50
    {
        internal uint dwSize;
        internal ByteToBoolEnum byEnable;
        internal byte bySwipeIntervalTimeout;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal byte[] byRes1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        internal NET_DVR_MULTI_CARD_GROUP_CFG_V50[] struGroupCfg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byRes2;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_MULTI_CARD_GROUP_CFG_V50
    {
        internal ByteToBoolEnum byEnable;
        internal ByteToBoolEnum byEnableOfflineVerifyMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal byte[] byRes1;
        internal uint dwTemplateNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        internal NET_DVR_GROUP_COMBINATION_INFO_V50[] struGroupCombination;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_PLAN_TEMPLATE
    {
        internal uint dwSize;
        internal ByteToBoolEnum byEnable;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byTemplateName;
        internal uint dwWeekPlanNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal uint[] dwHolidayGroupNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byRes2;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_SETUPALARM_PARAM
    {
        internal uint dwSize;
        internal ArmingPriority byLevel;
        internal ITSAlarmInfoType byAlarmInfoType;
        internal RetrunAlarmTypeV40 byRetAlarmTypeV40;
        internal RetDevInfoVersion byRetDevInfoVersion;
        internal RetVQDAlarmType byRetVQDAlarmType;
        internal FaceAlarmDetection byFaceAlarmDetection;
        internal AlarmSupportSupport bySupport;
        internal BrokenNetHTTP byBrokenNetHttp;
        internal ushort wTaskNo;
        internal DeployType byDeployType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        internal AlarmTypeURL byAlarmTypeURL;
        internal CustomCtrlCopilot byCustomCtrl;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_SETUPALARM_PARAM_V50
    {
        internal uint dwSize;
        internal ArmingPriority byLevel;
        internal ITSAlarmInfoType byAlarmInfoType;
        internal RetrunAlarmTypeV40 byRetAlarmTypeV40;
        internal RetDevInfoVersion byRetDevInfoVersion;
        internal RetVQDAlarmType byRetVQDAlarmType;
        internal FaceAlarmDetection byFaceAlarmDetection;
        internal AlarmSupportSupport bySupport;
        internal BrokenNetHTTP byBrokenNetHttp;
        internal ushort wTaskNo;
        internal DeployType byDeployType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        internal AlarmTypeURL byAlarmTypeURL;
        internal CustomCtrlCopilot byCustomCtrl;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        internal byte[] byRes4;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_USER_LOGIN_INFO
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 129)]
        internal byte[] sDeviceAddress;
        internal byte byUseTransport;
        internal ushort wPort;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] sUserName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] sPassword;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        internal DalvaTo.fLoginResultCallBack cbLoginResult;
        internal IntPtr pUser;
        internal int bUseAsynLogin;
        internal byte byProxyType;
        internal byte byUseUTCTime;
        internal LoginModesEnum byLoginMode;
        internal LoginHTTPSEnum byHttps;
        internal int iProxyID;
        internal byte byVerifyMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 119)]
        internal byte[] byRes3;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_VIDEO_INTERCOM_ALARM
    {
        internal uint dwSize;
        internal NET_DVR_TIME_EX struTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byDevNumber;
        internal SDKIComAlarmTypesEnum byAlarmType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        internal byte[] uAlarmInfo;
        internal ushort wLockID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 254)]
        internal byte[] byRes2;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_VIDEO_INTERCOM_EVENT
    {
        internal uint dwSize;
        internal NET_DVR_TIME_EX struTime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byDevNumber;
        internal SDKIComEventTypesEnum byEventType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        internal byte[] uEventInfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        internal byte[] byRes2;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_VIS_DEV_INFO
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] szDevNumber;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_WEEK_PLAN_CFG
    {
        internal uint dwSize;
        internal ByteToBoolEnum byEnable;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 56)]
        internal NET_DVR_SINGLE_PLAN_SEGMENT[] struPlanCfg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] byRes2;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_VCA_POINT
    {
        internal float fX;
        internal float fY;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SADP_DEVICE_INFO
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        internal byte[] szSeries;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        internal byte[] szSerialNO;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        internal byte[] szMAC;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] szIPv4Address;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] szIPv4SubnetMask;
        internal uint dwDeviceType;
        internal uint dwPort;
        internal uint dwNumberOfEncoders;
        internal uint dwNumberOfHardDisk;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        internal byte[] szDeviceSoftwareVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        internal byte[] szDSPVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        internal byte[] szBootTime;
        internal InfoResultEnum iResult;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        internal byte[] szDevDesc;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        internal byte[] szOEMinfo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] szIPv4Gateway;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 46)]
        internal byte[] szIPv6Address;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 46)]
        internal byte[] szIPv6Gateway;
        internal byte byIPv6MaskLen;
        internal byte bySupport;
        internal ByteToBoolEnum byDhcpEnabled;
        internal byte byDeviceAbility;
        internal ushort wHttpPort;
        internal ushort wDigitalChannelNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] szCmsIPv4;
        internal ushort wCmsPort;
        internal byte byOEMCode;
        internal ByteToBoolEnum byActivated;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        internal byte[] szBaseDesc;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SADP_DEV_NET_PARAM
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] szIPv4Address;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] szIPv4SubNetMask;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal byte[] szIPv4Gateway;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        internal byte[] szIPv6Address;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        internal byte[] szIPv6Gateway;
        internal ushort wPort;
        internal byte byIPv6MaskLen;
        internal ByteToBoolEnum byDhcpEnable;
        internal ushort wHttpPort;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 126)]
        internal byte[] byRes;
    }

    internal enum AlarmMinorEventEnum : uint
    {
        STRESS_ALARM = 1,
    }

    internal enum AlarmSupportSupport : byte
    {
        UNKNOWN_SUPPORT = 0,
    }

    internal enum AlarmTypeURL : byte
    {
        BINARY = 0,
    }

    internal enum ArmingPriority : byte
    {
        HIGH = 0,
    }

    internal enum BIODeleteModes : byte
    {
        BY_CARD = 0,
        BY_READER = 1,
    }

    internal enum BrokenNetHTTP : byte
    {
        NONE = 0,
    }

    internal enum ByteToValidEnum : byte
    {
        Invalid = 0,
        Valid = 1,
    }

    internal enum CallbackStatus : uint
    {
        SUCCESS = 0,
        PROCESSING = 1,
        FAILED = 2,
    }

    internal enum CardModelTypesEnum : byte
    {
        EMPTY = 0,
    }

    internal enum CommandsEnum : uint
    {
        NET_DVR_JSON_CONFIG = 2550,
    }

    internal enum ControlDoorTypes : byte
    {
        CALLING = 0,
    }

    internal enum CustomCtrlCopilot : byte
    {
        UPLOAD = 0,
    }

    internal enum DeployType : byte
    {
        CLIENT_DEPLOY = 0,
        REAL_TIME_DEPLOY = 1,
    }

    internal enum DeviceCallbackModesEnum : byte
    {
        FINISHED_PARTIALY = 0,
    }

    internal enum EventMinorEventEnum : uint
    {
        LEGAL_CARD_PASS = 1,
        CARD_AND_PSW_PASS = 2,
        INVALID_CARD = 3,
        FINGERPRINT_COMPARE_PASS = 4,
        CARD_FINGERPRINT_VERIFY_PASS = 5,
        CARD_FINGERPRINT_PASSWD_VERIFY_PASS = 6,
        FINGERPRINT_PASSWD_VERIFY_PASS = 7,
        FACE_AND_FP_VERIFY_PASS = 8,
        FACE_AND_PW_VERIFY_PASS = 9,
        FACE_AND_CARD_VERIFY_PASS = 10,
        FACE_AND_PW_AND_FP_VERIFY_PASS = 11,
        FACE_CARD_AND_FP_VERIFY_PASS = 12,
        EMPLOYEENO_AND_FP_VERIFY_PASS = 13,
        EMPLOYEENO_AND_FP_AND_PW_VERIFY_PASS = 14,
        FACE_VERIFY_PASS = 15,
        EMPLOYEENO_AND_FACE_VERIFY_PASS = 16,
        EMPLOYEENO_AND_PW_PASS = 17,
        PEOPLE_AND_ID_CARD_COMPARE_PASS = 18,
        COMBINED_VERIFY_PASS = 19,
        PASSWD_VERIFY_PASS = 20,
    }

    internal enum ExtDevTypes : byte
    {
        ALL = 0,
    }

    internal enum FaceAlarmDetection : byte
    {
        FACE_DETECTION = 0,
    }

    internal enum FaceDataTypeEnum : byte
    {
        TEMPLATE = 0,
        PICTURE = 1,
    }

    internal enum FingerPrintIDEnum : byte
    {
        ALL = 0,
    }

    internal enum FingerTypeEnum : byte
    {
        NORMAL = 0,
    }

    internal enum RetDevInfoVersion : byte
    {
        COMM_ALARM_DEVICE_V40 = 0,
    }

    internal enum RetVQDAlarmType : byte
    {
        NET_DVR_VQD_ALARM = 0,
    }

    internal enum RetrunAlarmTypeV40 : byte
    {
        V40 = 0,
    }

    internal enum RightTypesEnum : byte
    {
        CARD_RIGHT = 0,
    }

    internal enum SDKIComAlarmTypesEnum : byte
    {
        ZONE_ALARM = 0,
    }

    internal enum SDKIComEventTypesEnum : byte
    {
        ICOM_UNLOCK = 0,
        ICOM_RECEIPT = 1,
        ILLEGAL_CARD = 2,
        ISSUED_CARD_LOG = 3,
        ICOM_AUTH_INFO = 4,
        ICOM_PLATE_INFO = 5,
    }

    internal enum SchedulePlanTypesEnum : byte
    {
        NO_MEAN = 0,
    }

    internal enum AlarmInSensivity : byte
    {
    }

    internal enum CommonInputMode : byte
    {
    }

    internal enum DetectorType : ushort
    {
    }

    internal enum EnvirMode : byte
    {
    }

    internal enum ExceptionMinorEventEnum : uint
    {
    }

    internal enum FPRecognitionLevel : byte
    {
    }

    internal enum FaceMatchLevel : byte
    {
    }

    internal enum OperationMinorEventEnum : uint
    {
    }

    internal enum Polarity : byte
    {
    }

    [Flags]
    internal enum CardParamEnum : uint
    {
        PARAM_CARD_VALID = 1u << 0,
        PARAM_VALID = 1u << 1,
        PARAM_CARD_TYPE = 1u << 2,
        PARAM_DOOR_RIGHT = 1u << 3,
        PARAM_LEADER_CARD = 1u << 4,
        PARAM_SWIPE_NUM = 1u << 5,
        PARAM_GROUP = 1u << 6,
        PARAM_PASSWORD = 1u << 7,
        PARAM_RIGHT_PLAN = 1u << 8,
        PARAM_SWIPED_NUM = 1u << 9,
        PARAM_EMPLOYEE_NO = 1u << 10,
        PARAM_NAME = 1u << 11,
        PARAM_DEPARTMENT_NO = 1u << 12,
        SCHEDULE_PLAN_NO = 1u << 13,
        SCHEDULE_PLAN_TYPE = 1u << 14,
        ROOM_NUMBER = 1u << 15,
    }


    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_ALARM_ISAPI_INFO
    {
        internal IntPtr pAlarmData;
        internal uint dwAlarmDataLen;
        internal byte byDataType;
        internal byte byPicturesNumber;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal byte[] byRes;
        internal IntPtr pPicPackData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byRes1;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_CAPTURE_FACE_COND
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_CAPTURE_FINGERPRINT_COND
    {
        internal uint dwSize;
        internal byte byFingerNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 127)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_CARD_CFG_COND
    {
        internal uint dwSize;
        internal uint dwCardNum;
        internal ByteToBoolEnum byCheckCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_EXTERNAL_DEVCFG
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_EXTERNAL_DEVCOND
    {
        internal uint dwSize;
        internal ExtDevTypes byExternalDevTpye;
        internal byte byRelativeIndex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 126)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_FACE_PARAM_COND
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        internal ByteToValidEnum[] byEnableCardReader;
        internal uint dwFaceNum;
        internal byte byFaceID;
        internal FaceDataTypeEnum byFaceDataType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 126)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_FACE_PARAM_CTRL
    {
        internal uint dwSize;
        internal BIODeleteModes byMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        internal NET_DVR_BIO_PROCESS_MODE struProcessMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_FACE_PARAM_STATUS
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        internal byte[] byCardReaderRecvStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byErrorMsg;
        internal uint dwCardReaderNo;
        internal ByteToBoolEnum byTotalStatus;
        internal byte byFaceID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 130)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_FINGER_PRINT_CFG
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        internal uint dwFingerPrintLen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        internal ByteToValidEnum[] byEnableCardReader;
        internal FingerPrintIDEnum byFingerPrintID;
        internal FingerTypeEnum byFingerType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        internal byte[] byRes1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 768)]
        internal byte[] byFingerData;
        internal uint dwEmployeeNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_FINGER_PRINT_INFO_COND
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        internal ByteToValidEnum[] byEnableCardReader;
        internal uint dwFingerPrintNum;
        internal FingerPrintIDEnum byFingerPrintID;
        internal DeviceCallbackModesEnum byCallbackMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal byte[] byRes2;
        internal uint dwEmployeeNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
        internal byte[] byRes1;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_FINGER_PRINT_INFO_CTRL_V50_BY_CARD
    {
        internal uint dwSize;
        internal BIODeleteModes byMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        internal NET_DVR_BIO_PROCESS_MODE struProcessMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_FINGER_PRINT_INFO_CTRL_V50_BY_READER
    {
        internal uint dwSize;
        internal BIODeleteModes byMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        internal NET_DVR_BIO_PROCESS_MODE struProcessMode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_FINGER_PRINT_STATUS
    {
        internal uint dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        internal byte[] byCardReaderRecvStatus;
        internal byte byFingerPrintID;
        internal byte byFingerType;
        internal ByteToBoolEnum byTotalStatus;
        internal byte byRecvStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byErrorMsg;
        internal uint dwCardReaderNo;
        internal uint dwErrorEmployeeNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_LOCK_ALARM_INFO
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_PLAN_TEMPLATE_COND
    {
        internal uint dwSize;
        internal uint dwPlanTemplateNumber;
        internal ushort wLocalControllerID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 106)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_SEND_CARD_INFO
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 224)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_UNLOCK_RECORD_INFO
    {
        internal byte byUnlockType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byControlSrc;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 220)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_WEEK_PLAN_COND
    {
        internal uint dwSize;
        internal uint dwWeekPlanNumber;
        internal ushort wLocalControllerID;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 106)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_ZONE_ALARM_INFO
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byZoneName;
        internal uint dwZonendex;
        internal byte byZoneType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 219)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_BIO_PROCESS_MODE
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byCardNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        internal byte[] byEmployeeNo;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        internal ByteToValidEnum[] byEnableCardReader;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        internal ByteToValidEnum[] byFingerPrintID;
        internal uint dwCardReaderNo;
        internal ByteToBoolEnum byClearAllCard;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 63)]
        internal byte[] byRes;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NET_DVR_GROUP_COMBINATION_INFO_V50
    {
        internal ByteToBoolEnum byEnable;
        internal byte byMemberNum;
        internal byte bySequenceNo;
        internal byte byRes;
        internal uint dwGroupNo;
    }

    /// <summary>Configuration commands passed as the command argument of Get/SetDVRConfig.</summary>
    internal static class NETDVRConfigCommand
    {
        internal const uint NET_DVR_GET_DEVICECFG_V50 = SDKConsts.NET_DVR_GET_DEVICECFG_V50;
        internal const uint NET_DVR_GET_ACS_WORK_STATUS_V50 = SDKConsts.NET_DVR_GET_ACS_WORK_STATUS_V50;
    }

    /// <summary>The highest ISAPI status code that means success.</summary>
    internal static class Status200
    {
        internal const global::DalvaTo.ISAPIObjects.StatusCodes OK = global::DalvaTo.ISAPIObjects.StatusCodes.OK;
    }
}
