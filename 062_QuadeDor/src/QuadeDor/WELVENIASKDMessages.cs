/*
 * Gathers the string keys, numeric codes and small contracts that the gate driver shares, so other
 * code names them instead of repeating literals. The string constants cover device type names,
 * configuration and directory parameter names, event and state names, and reaction names.
 * Byte-sized command codes, memory bank numbers, configuration addresses and channel numbers are
 * enums. Two interfaces describe a pollable unit and a collector of transport reactions. The four
 * SPR_ directory keys carry the same strings as the default parameter names of
 * SprParser.ParseSPRConfig, so passing either gives the same lookup.
 */
using System;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    #region Devices
    internal static class GateDevices
    {
        /// <summary>
        /// Two device type names: the controller-level type and the single-gate type.
        /// </summary>
        internal const string Root      = "WELVENIA_SKD";
        internal const string Single    = "WELVENIA_SINGLE";
    }
    #endregion Devices

    #region Params
    internal static class GateParams
    {
        /// <summary>
        /// The EX_PM_ keys share the "welvenia_" prefix and sit apart from the generic keys below.
        /// </summary>
        internal const string EX_PM_TYPE                    = "welvenia_acs_type";
        internal const string EX_PM_GUEST                   = "welvenia_guest_card";

        internal const string SPR_ACCOUNTS                  = "accounts";
        internal const string SPR_TIME_ZONES                = "time_zones";
        internal const string SPR_ACCESS_LEVELS             = "access_levels";
        internal const string SPR_HOLIDAYS                  = "holidays";
        
        /// <summary>
        /// Each value is the exact text of a parameter name, so changing one changes which
        /// parameter is read or written.
        /// </summary>
        internal const string INITIAL_STATE                 = "initial_state";
        internal const string ADDRESS                       = "address";
        internal const string USE_APB                       = "use_apb";
        internal const string USE_FREE_LOGIC                = "use_free_logic";
        internal const string TIME_RELAY_IN                 = "time_relay_in";
        internal const string TIME_ACCESS_IN                = "time_access_in";
        internal const string TIME_HELD_IN                  = "time_held_in";
        internal const string TIME_APPROVE_IN               = "time_approve_in";
        internal const string TIME_RELAY_OUT                = "time_relay_out";
        internal const string TIME_ACCESS_OUT               = "time_access_out";
        internal const string TIME_HELD_OUT                 = "time_held_out";
        internal const string TIME_APPROVE_OUT              = "time_approve_out";
        internal const string VERSION_STR                   = "version_str";
        internal const string NO_POLL                       = "no_poll";
        internal const string NOANSWER_COUNT                = "noanswer_count";
        internal const string GATE_DELAY                    = "gate_delay";
        internal const string GATE_TIMEOUT                  = "gate_timeout";
        internal const string RELAY_TIMEOUT                 = "relay_timeout";
        internal const string LIMIT_MIN                     = "limit_min";
        internal const string LIMIT_MAX                     = "limit_max";
        internal const string COUNTER                       = "counter";
        internal const string INTELLECT_TZ                  = "intellect_tz";
        internal const string TABLE_NUMBER                  = "table_number";
        internal const string TRANSPORT                     = "transport";
        internal const string PORT                          = "port";
        internal const string IP                            = "ip";
        internal const string IP_PORT                       = "ip_port";
        internal const string TIMEOUT                       = "timeout";

        /// <summary>
        /// The constant names differ from their strings: START_ADDRESS is the "search_begin" key
        /// and END_ADDRESS is "search_end".
        /// </summary>
        internal const string START_ADDRESS                 = "search_begin";
        internal const string END_ADDRESS                   = "search_end";
    }
    #endregion Params

    #region Events
    internal static class GateEvents
    {
        /// <summary>
        /// Event names are compared as exact strings, so a value must not be changed without
        /// changing every receiver of that event.
        /// </summary>
        internal const string SystemMessage         = "SYSTEM_MESSAGE";
        internal const string LinkLost              = "LINK_LOST";
        internal const string LinkOk                = "LINK_OK";
        internal const string Sensor1               = "SENSOR1";
        internal const string Sensor2               = "SENSOR2";
        internal const string Reboot                = "REBOOT";
        internal const string GateOpen              = "GATE_OPEN";
        internal const string GateClose             = "GATE_CLOSE";
        internal const string OpenButton            = "OPEN_BUTTON";
        internal const string UnknownCard           = "UNKNOWN_CARD";
        internal const string AccessDenied          = "ACCESS_DENIED";
        internal const string OpenPc                = "OPEN_PC";
        internal const string DoorCrack             = "DOOR_CRACK";
        internal const string DoorHeld              = "DOOR_HELD";
        internal const string ButtonHeld            = "BUTTON_HELD";
        internal const string AccessNoenter         = "ACCESS_NOENTER";
        internal const string DoorClosed            = "DOOR_CLOSED";
        internal const string ReaderHeldD0          = "READER_HELD_D0";
        internal const string ReaderHeldD1          = "READER_HELD_D10";
        internal const string AccessAllowed         = "ACCESS_ALLOWED";
    }
    #endregion Events

    #region States
    internal static class GateStates
    {
        /// <summary>
        /// LinkOk, LinkLost, Sensor1 and Sensor2 have the same strings as the like-named GateEvents
        /// entries, so the same text can name both an event and a state.
        /// </summary>
        internal const string LinkOk                = "LINK_OK";
        internal const string LinkLost              = "LINK_LOST";
        internal const string Gercon1               = "GERCON1";
        internal const string Gercon2               = "GERCON2";
        internal const string Sensor1               = "SENSOR1";
        internal const string Sensor2               = "SENSOR2";
    }
    #endregion States

    #region Commands
    /// <summary>
    /// The byte base type holds each code in one byte. Codes 4 to 14 run without gaps and SetMode
    /// stands apart at 102.
    /// </summary>
    internal enum GateCommand : byte
    {
        /// <summary>
        /// Every Description is padded to exactly seven characters, for example "Read" plus three
        /// spaces, so the labels line up when printed in a column. A new label should keep that
        /// width.
        /// </summary>
        [System.ComponentModel.Description("Read   ")]
        ReadMemory = 4,
        [System.ComponentModel.Description("Write  ")]
        WriteMemory = 5,
        [System.ComponentModel.Description("R.Reg  ")]
        ReadRegister = 6,
        [System.ComponentModel.Description("Open   ")]
        Open = 7,
        [System.ComponentModel.Description("Close  ")]
        Close = 8,
        [System.ComponentModel.Description("Version")]
        ReadVersion = 9,
        [System.ComponentModel.Description("R.Ports")]
        ReadPorts = 10,
        [System.ComponentModel.Description("S.Rbt  ")]
        SoftReboot = 11,
        [System.ComponentModel.Description("Upd.Fls")]
        UpdateFlash = 12,
        [System.ComponentModel.Description("H.Rbt  ")]
        HardReboot = 13,
        [System.ComponentModel.Description("Control")]
        Guard = 14,
        [System.ComponentModel.Description("SetMode")]
        SetMode = 102
    }

    #endregion Commands

    #region React
    internal static class GateReacts
    {
        /// <summary>
        /// Reaction names are plain strings, like the event names, and are matched by their exact
        /// text.
        /// </summary>
        internal const string SEND_CONFIG          = "SEND_CONFIG";
        internal const string SEND_SPR             = "SEND_SPR";
        internal const string SEND_TZ              = "SEND_TZ";
        internal const string SEND_TIME            = "SEND_TIME";
        internal const string SET_ADDRESS          = "SET_ADDRESS";
        internal const string OPEN_IN              = "OPEN_IN";
        internal const string OPEN_OUT             = "OPEN_OUT";
        internal const string CLOSE_IN             = "CLOSE_IN";
        internal const string CLOSE_OUT            = "CLOSE_OUT";
        internal const string ALARM_ON             = "ALARM_ON";
        internal const string ALARM_OFF            = "ALARM_OFF";
        internal const string READ_CONFIG          = "READ_CONFIG";
        internal const string CLEAR_ROM            = "CLEAR_ROM";
        internal const string UPDATE_FLASH         = "UPDATE_FLASH";
        internal const string REBOOT               = "REBOOT";

        internal const string SET_LIMIT_COUNTER    = "SET_LIMIT_COUNTER";
        internal const string AUTOCONFIG           = "AUTOCONFIG";
        internal const string SHOW_PERFORMANCE     = "SHOW_PERFORMANCE";
        
        /// <summary>
        /// The two SIMULATE_ reactions stand apart from the device commands above.
        /// </summary>
        internal const string SIMULATE_ENTER        = "SIMULATE_ENTER";
        internal const string SIMULATE_EXIT         = "SIMULATE_EXIT";
    }
    #endregion React

    #region Banks
    /// <summary>
    /// Banks 0 to 3 are numbered in order. Unknown uses 255, outside that range, so it cannot be
    /// taken for a real bank.
    /// </summary>
    internal enum Bank
    {
        First    = 0,
        Second   = 1,
        Events   = 2,
        Extended = 3,
        Unknown  = 255
    };
    #endregion Banks

    #region Offsets
    /// <summary>
    /// Configuration addresses, as Controller reads and writes them: free logic flag and relay
    /// timeout in EEPROM, APB flag and parking counter (2 bytes, big-endian) in RTC memory.
    /// </summary>
    internal enum Offsets : ushort
    {
        /// <summary>
        /// The underlying type is ushort, so each address fits in two bytes. The values are byte
        /// positions counted from zero.
        /// </summary>
        FreeLogicConfig    = 0x00,
        RelayTimeoutConfig = 0x02,
        FreeLogicStatus    = 0x0C,
        ApbConfig          = 0x16
    }
    #endregion Offsets

    #region Channel
    /// <summary>
    /// Only Controller is given a number. In and Out take 1 and 2 by counting on from it, so
    /// putting a new member before Out would change Out's number.
    /// </summary>
    internal enum Channel
    {
        Controller = 0,
        In,
        Out
    }
    #endregion Channels

    /// <summary>
    /// Puts together the four pushes of time, directory, configuration and time zones with one poll
    /// step that runs over a given Transport.
    /// </summary>
    internal interface IPollable
    {
        void SendTime();
        void SendSpr();
        void SendConfig();
        void SendTimeZones();
        void Poll(Transport transport);
    }


    /// <summary>
    /// Collects TransportReact objects handed to it through AddReact.
    /// </summary>
    internal interface ICommandReactor
    {
        void AddReact(TransportReact react);
    }
}
