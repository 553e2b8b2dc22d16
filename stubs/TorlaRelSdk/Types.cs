// Stands in for the terminal maker's device SDK (TorlaRel.DeviceSDK), which can't be had: its
// types, keys and log event codes, only those 007_QuadeDor uses. The codes are this stand-in's own.
using System;
using System.Collections.Generic;

namespace TorlaRel
{
    public enum Features
    {
        Init, SetTime, GetSysParams, SetSysParams, SetIdentMode, Relay, User, Schedule, ScanCard, IOConfig, SearchChildren
    }
}

namespace TorlaRel.DeviceSDK
{
    public enum DSDKTypes : uint
    {
        DSDK_Type_Invalid = 0,
        DSDK_Type_Torlarel_UniPass2 = 1,
        DSDK_Type_Torlarel_PVWTC = 2,
        DSDK_Type_Torlarel_PVWTC2 = 3,
        DSDK_Type_Torlarel_4 = 4,
        DSDK_Type_Torlarel_5M = 5,
        DSDK_Type_Torlarel_ProxE = 6,
        DSDK_Type_Torlarel_Quasar = 7,
        DSDK_Type_Torlarel_Quasar_7 = 8,
        DSDK_Type_Torlarel_UniPass_Pro = 9,
        DSDK_Type_Torlarel_UniPass_Pro_2 = 10,
        DSDK_Type_Torlarel_KeyPass = 11,
        DSDK_Type_Torlarel_PJ = 12,
        DSDK_Type_Torlarel_PJ_2 = 13,
        DSDK_Type_Torlarel_OSDP = 14,
        DSDK_Type_Torlarel_Mini = 15,
    }

    public enum BSSDKErrors
    {
        BS_SUCCESS = 0,
        BS_ERR_NOT_CONNECTED = 1,
        BS_ERR_CONNECT = 2,
        BS_ERR_TIMEOUT = 3,
        BS_ERR_NOT_SUPPORTED = 4,
        BS_ERR_NOT_FOUND = 5,
        BS_ERR_INVALID_PARAM = 6,
        BS_ERR_DEVICE = 7,
    }

    public enum DSDKRelayState : byte { DSDK_RelayState_Closed = 0, DSDK_RelayState_Opened = 1 }

    public enum DSDK_USER_ACCESS : ushort { USER_ACCESS_BIOMETRIC_FINGER = 1, USER_ACCESS_BIOMETRIC_HAND = 100 }

    public struct DSDK_SYS_PARAMETER { public uint id; public uint value; }

    public struct DSDK_IO_EVENT
    {
        public ushort event_code;
        public ushort out_code;
        public ushort period;
        public ushort count;
        public ushort start_value;
    }

    public struct DSDK_USER_DATA
    {
        public uint uid;
        public List<ulong> cards;
        public uint schedule;
        public ushort pin;
        public string first_name;
        public string second_name;
        public string middle_name;
        public bool locked;
        public byte[] photo;
    }

    public struct DSDK_USER_TEMPLATE
    {
        public ushort finger_id;
        public int quality;
        public uint format;
        public byte[] data;
    }

    public struct DSDK_SCAN_SETTINGS { public ushort finger_id; public int required_quality; }

    public struct DSDK_SCHEDULE_INTERVAL { public uint start_minute; public uint end_minute; }
    public struct DSDK_SCHEDULE_DAY { public List<DSDK_SCHEDULE_INTERVAL> intervals; }
    public struct DSDK_SCHEDULE_DATA { public uint id; public List<DSDK_SCHEDULE_DAY> days; }

    public struct DSDK_LOG_RECORD
    {
        public uint serial;
        public uint user;
        public ushort event_code;
        public DateTime date;
        public double temperature;
        public ulong card;
    }

    public struct DSDK_RELAY_STATE
    {
        public DSDKRelayState door;
        public DSDKRelayState[] relays;
        public DSDKRelayState[] in_state;
        public DSDKRelayState[] out_state;
    }

    public enum LOGEVENTS_PVBASE : ushort { LOGEVENT_KNOCK_KNOCK1_CARD = 0x0101, LOGEVENT_REJECT_CALL_CARD1 = 0x0102, LOGEVENT_PIN_CODE_APPROVE = 0x0103, LOGEVENT_PIN_CODE_REJECT = 0x0104 }
    public enum LOGEVENTS_UVSP : ushort { LOGEVENT_CARD_VALID = 0x0201 }
    public enum LOGEVENTS_AQUILON : ushort { LOGEVENT_AQUILON_CARD1_OPEN = 0x0301, LOGEVENT_AQUILON_CARD2_OPEN = 0x0302 }
    public enum LOGEVENTS_PVF32 : ushort { LOGEVENT_OPEN_BY_VEIN = 0x0401, LOGEVENT_OPEN_BY_FACE = 0x0402, LOGEVENT_NOONETOUCHME = 0x0403 }
    public enum LOGEVENT_BS3 : ushort { LOGEVENT_BS3_OPEN_BY_FINGERPRINT = 0x0501 }
    public enum LOGEVENTS_COMTR : ushort { LOGEVENT_CONTROLLER_TEMPERATURE = 0x0601, LOGEVENT_PASS_TIME_MOVE = 0x0602 }
    public enum LOGEVENTS_100PASS : ushort { LOGEVENT_GROUP_ACCESS_EXIT = 0x0701, LOGEVENT_REPEAT_PASS_EXIT_EVENT = 0x0702, LOGEVENT_ANTIDUBLE_MODE_EXIT_EVENT = 0x0703 }
    public enum LOGEVENT_OPEN : ushort { LOGEVENT_REBOOT = 0x0801 }
    public enum LOGEVENT_CONSOLE : ushort { LOGEVENT_CONSOLE_UNAUTHORIZED_INTRUSION = 0x0901 }
}
