/*
 * Holds the fixed numbers that the interop code shares: array and string lengths used as SizeConst
 * in marshalled structures, command codes named after SDK commands, discovery and schedule limits,
 * and the date range that NET_DVR_TIME_EX clamps to. The class is abstract and has only constants
 * and static fields, so it is used only through its name and never instantiated. Any length used
 * as a SizeConst must equal the native definition, because marshalling lays out the fields from
 * these values.
 */
using System;

namespace DalvaTo
{
    abstract class SDKConsts
    {
        /// <summary>
        /// A wrong length or count here moves every later field in each structure that uses it, and
        /// changes the size that GetSizedStruct writes into dwSize.
        /// </summary>
        internal const Int32 MAX_RIGHT = 32;
        internal const Int32 NAME_LEN = 32;
        internal const Int32 PASSWD_LEN = 16;
        internal const Int32 MACADDR_LEN = 6;
        internal const Int32 MAX_ALARMHOST_VIDEO_CHAN = 64;
        internal const Int32 ACS_CARD_NO_LEN = 32;
        internal const Int32 NET_SDK_EMPLOYEE_NO_LEN = 32;
        internal const Int32 MAX_DEVNAME_LEN = 32;
        internal const Int32 NET_SDK_UUID_LEN = 36;
        internal const Int32 DEV_ID_LEN = 32;
        internal const Int32 MAX_DOOR_CODE_LEN = 8;
        internal const Int32 MAX_LOCK_CODE_LEN = 8;
        internal const Int32 ERROR_MSG_LEN = 32;
        internal const Int32 LOG_INFO_LEN = 11840;
        internal const Int32 MAX_NAMELEN = 16;
        internal const Int32 SERIALNO_LEN = 48;
        internal const Int32 SERIALNO_LEN_SHORT = 16;
        internal const Int32 GROUP_NAME_LEN = 32;
        /// <summary>
        /// Used as the size of the alarm input and output arrays in NET_DVR_ACS_WORK_STATUS_V50.
        /// </summary>
        internal const Int32 MAX_ALARMHOST_ALARMIN_NUM = 512;
        internal const Int32 MAX_ALARMHOST_ALARMOUT_NUM = 512;
        internal const Int32 MAX_SNEAK_PATH_NODE = 8;
        internal const Int32 MAX_READER_ROUTE_NUM = 16;
        internal const Int32 MAX_MULTI_DOOR_INTERLOCK_GROUP = 8;
        internal const Int32 MAX_INTER_LOCK_DOOR_NUM = 8;
        internal const Int32 DOOR_NAME_LEN = 32;
        internal const Int32 NET_DEV_NAME_LEN = 64;
        internal const Int32 STRESS_PASSWORD_LEN = 8;
        internal const Int32 SUPER_PASSWORD_LEN = 8;
        internal const Int32 UNLOCK_PASSWORD_LEN = 8;
        internal const Int32 LOCAL_CONTROLLER_NAME_LEN = 32;
        internal const Int32 NET_DEV_TYPE_NAME_LEN = 64;
        internal const Int32 MAX_FILE_PATH_LEN = 256;
        internal const Int32 MAX_DEV_NUMBER_LEN = 32;
        internal const Int32 MAX_NOTICE_NUMBER_LEN = 32;
        internal const Int32 MAX_LICENSE_LEN = 16;
        /// <summary>
        /// Used as the size of the case sensor array in the work status structure.
        /// </summary>
        internal const Int32 MAX_CASE_SENSOR_NUM = 8;
        internal const Int32 MAX_DOOR_NUM_REAL = 4; //setup abilities for reader-controllers
        internal const Int32 MAX_DOOR_NUM_32 = 32; //default abilities for reader-controllers
        /// <summary>
        /// The door arrays in the work status structure use this 256-slot size, not the smaller
        /// door counts above it.
        /// </summary>
        internal const Int32 MAX_DOOR_NUM_256 = 256; //setup abilities for consoles
        internal const Int32 MAX_GROUP_NUM_128 = 128;
        internal const Int32 CARD_PASSWORD_LEN = 8;
        internal const Int32 MAX_CARD_RIGHT_PLAN_NUM = 4;
        /// <summary>
        /// Also used as the size of the three reader arrays in the work status structure.
        /// </summary>
        internal const Int32 MAX_CARD_READER_NUM_512 = 512; //всегда считается равным 512!
        internal const Int32 MAX_CARD_READER_NUM_REAL = 8;
        internal const Int32 MAX_FINGER_PRINT_LEN = 768;
        internal const Int32 MAX_FINGER_PRINT_NUM = 10;
        internal const Int32 NET_DVR_DEV_ADDRESS_MAX_LEN = 129;
        internal const Int32 NET_DVR_LOGIN_USERNAME_MAX_LEN = 64;
        internal const Int32 NET_DVR_LOGIN_PASSWD_MAX_LEN = 64;
        internal const Int32 CARD_READER_DESCRIPTION = 32;
        internal const Int32 GROUP_COMBINATION_NUM = 8;
        internal const Int32 NET_SDK_MULTI_CARD_GROUP_NUM_20 = 20;

        /// <summary>
        /// Command codes begin here. GET and SET codes for the same configuration mostly come in
        /// consecutive pairs, such as 2112 and 2113.
        /// </summary>
        internal const UInt32 NET_DVR_GET_ACS_EVENT = 2514;
        internal const UInt32 NET_DVR_GET_GROUP_CFG = 2112;
        internal const UInt32 NET_DVR_SET_GROUP_CFG = 2113;
        internal const UInt32 NET_DVR_GET_MULTI_CARD_CFG = 2114;
        internal const UInt32 NET_DVR_SET_MULTI_CARD_CFG = 2115;
        /// <summary>
        /// ClearAcsDataAction passes this code to NET_DVR_RemoteControl together with a
        /// NET_DVR_ACS_PARAM_TYPE.
        /// </summary>
        internal const UInt32 NET_DVR_CLEAR_ACS_PARAM = 2118;
        internal const UInt32 NET_DVR_GET_SNEAK_CFG = 2119;
        internal const UInt32 NET_DVR_SET_SNEAK_CFG = 2120;
        internal const UInt32 NET_DVR_GET_MULTI_DOOR_INTERLOCK_CFG = 2121;
        internal const UInt32 NET_DVR_SET_MULTI_DOOR_INTERLOCK_CFG = 2122;
        internal const UInt32 NET_DVR_GET_VERIFY_WEEK_PLAN = 2124;
        internal const UInt32 NET_DVR_SET_VERIFY_WEEK_PLAN = 2125;
        internal const UInt32 NET_DVR_GET_CARD_READER_ANTI_SNEAK_CFG = 2146;
        internal const UInt32 NET_DVR_SET_CARD_READER_ANTI_SNEAK_CFG = 2147;
        internal const UInt32 NET_DVR_GET_FINGERPRINT_CFG = 2150;
        internal const UInt32 NET_DVR_SET_FINGERPRINT_CFG = 2151;
        internal const UInt32 NET_DVR_DEL_FINGERPRINT_CFG = 2152;
        internal const UInt32 NET_DVR_GET_ANTI_SNEAK_HOST_CFG = 2155;
        internal const UInt32 NET_DVR_SET_ANTI_SNEAK_HOST_CFG = 2156;
        internal const UInt32 NET_DVR_GET_READER_ANTI_SNEAK_HOST_CFG = 2157;
        internal const UInt32 NET_DVR_SET_READER_ANTI_SNEAK_HOST_CFG = 2158;
        internal const UInt32 NET_DVR_GET_CARD_PASSWD_CFG = 2161;
        internal const UInt32 NET_DVR_SET_CARD_PASSWD_CFG = 2162;
        internal const UInt32 NET_DVR_GET_CARD_CFG_V50 = 2178;
        internal const UInt32 NET_DVR_SET_CARD_CFG_V50 = 2179;
        internal const UInt32 NET_DVR_GET_ACS_WORK_STATUS_V50 = 2180;
        internal const UInt32 NET_DVR_GET_CARD_RIGHT_WEEK_PLAN_V50 = 2304;
        internal const UInt32 NET_DVR_SET_CARD_RIGHT_WEEK_PLAN_V50 = 2305;
        internal const UInt32 NET_DVR_GET_CARD_RIGHT_PLAN_TEMPLATE_V50 = 2322;
        internal const UInt32 NET_DVR_SET_CARD_RIGHT_PLAN_TEMPLATE_V50 = 2323;
        internal const UInt32 NET_DVR_JSON_CONFIG = 2550;
        
        /// <summary>
        /// More codes in the same SDK numbering; each value must match the SDK exactly, because
        /// only the number reaches the native call.
        /// </summary>
        internal const UInt32 NET_DVR_GET_ITS_EXDEVCFG = 5085; // Базовое состояние периферийных устройств  
        internal const UInt32 NET_DVR_GET_TIMECFG = 118;
        internal const UInt32 NET_DVR_SET_TIMECFG = 119;
        internal const UInt32 NET_DVR_GET_DEVICECFG_V50 = 3801;
        internal const UInt32 NET_DVR_SET_DEVICECFG_V50 = 3802;
        internal const UInt32 ALARMHOST_ABILITY = 1280;

        /// <summary>
        /// Limits used for device discovery results.
        /// </summary>
        internal const Int32 MAX_SADP_NUM = 256;
        internal const Int32 SOFTWARE_VERSION_LEN = 48;

        /// <summary>
        /// Schedule dimensions: seven days per week and the two time segment counts.
        /// </summary>
        internal const Int32 MAX_DAYS = 7;
        internal const Int32 MAX_TIMESEGMENT_V30 = 8;
        internal const Int32 MAX_TIMESEGMENT = 4;
        internal const Int32 TEMPLATE_NAME_LEN = 32;
        internal const Int32 MAX_HOLIDAY_GROUP_NUM = 16;
        /// <summary>
        /// Codes for sensors, alarm outputs, sirens, gateways, alarm inputs, doors, readers, faces
        /// and fingerprints, with the detector serial length among them.
        /// </summary>
        internal const UInt32 NET_DVR_SET_SENSOR_CFG = 1180;
        internal const UInt32 NET_DVR_GET_SENSOR_CFG = 1181;
        internal const UInt32 NET_DVR_SET_ALARMOUT_PARAM = 1184;
        internal const UInt32 NET_DVR_GET_ALARMOUT_PARAM = 1185;
        internal const UInt32 NET_DVR_SET_SIREN_PARAM = 1186;
        internal const UInt32 NET_DVR_GET_SIREN_PARAM = 1187;
        internal const UInt32 NET_DVR_GET_GATEWAY_CFG = 1196;
        internal const UInt32 NET_DVR_SET_GATEWAY_CFG = 1197;
        internal const UInt32 NET_DVR_SET_ALARMIN_PARAM_V50 = 1200;
        internal const UInt32 NET_DVR_GET_ALARMIN_PARAM_V50 = 1201;
        internal const UInt32 NET_DVR_GET_DOOR_CFG = 2108;
        internal const UInt32 NET_DVR_SET_DOOR_CFG = 2109;
        internal const UInt32 NET_DVR_GET_CARD_READER_CFG_V50 = 2505;
        internal const UInt32 NET_DVR_CAPTURE_FINGERPRINT_INFO = 2504;
        internal const UInt32 NET_DVR_SET_CARD_READER_CFG_V50 = 2506;
        internal const UInt32 NET_DVR_GET_FACE_PARAM_CFG = 2507;
        internal const UInt32 NET_DVR_SET_FACE_PARAM_CFG = 2508;
        internal const UInt32 NET_DVR_DEL_FACE_PARAM_CFG = 2509;
        internal const UInt32 NET_DVR_CAPTURE_FACE_INFO = 2510;
        internal const UInt32 NET_DVR_DEL_FINGERPRINT_CFG_V50 = 2517;
        internal const Int32 ALARMHOST_DETECTOR_SERIAL_LEN_V50 = 16;

        /// <summary>
        /// Codes in the 16000 block, kept in ascending order.
        /// </summary>
        internal const UInt32 NET_DVR_GET_VIDEO_INTERCOM_DEVICEID_CFG = 16001;
        internal const UInt32 NET_DVR_SET_VIDEO_INTERCOM_DEVICEID_CFG = 16002;
        internal const UInt32 NET_DVR_SET_PRIVILEGE_PASSWORD = 16003;
        internal const UInt32 NET_DVR_GET_OPERATION_TIME_CFG = 16004;
        internal const UInt32 NET_DVR_SET_OPERATION_TIME_CFG = 16005;
        internal const UInt32 NET_DVR_GET_VIDEO_INTERCOM_RELATEDEV_CFG = 16006;
        internal const UInt32 NET_DVR_SET_VIDEO_INTERCOM_RELATEDEV_CFG = 16007;
        internal const UInt32 NET_DVR_REMOTECONTROL_NOTICE_DATA = 16008;
        internal const UInt32 NET_DVR_REMOTECONTROL_GATEWAY = 16009;
        internal const UInt32 NET_DVR_REMOTECONTROL_OPERATION_AUTH = 16010;
        internal const UInt32 NET_DVR_GET_VIS_DEVINFO = 16026;


        /// <summary>
        /// A DateTime cannot be const, so this range is static readonly. NET_DVR_TIME_EX clamps
        /// every value into it and uses its ends for missing bounds.
        /// </summary>
        internal static readonly DateTime SDK_DATE_TIME_MIN = new DateTime(2010, 1, 1);
        internal static readonly DateTime SDK_DATE_TIME_MAX = new DateTime(2030, 1, 1);
    }
}
