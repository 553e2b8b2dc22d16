/*
 * Shared declarations for the Paradox panel driver: string constants naming events, reactions and
 * object types, byte-sized enums for options, hardware models and door commands, fixed
 * configuration offsets and sizes, and the IParadoxAPI contract. IParadoxAPI groups what a panel
 * connection offers: reading configuration, state and buffered events, arming and disarming areas
 * or the whole panel, controlling doors and zones, and writing time zones, levels, users or a full
 * SPR. Each of those operations takes a CancellationToken, and unsolicited output comes back
 * through its Notice and EventReceived events using the delegates declared at the end.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Xml;
using DRAREREX.Misc;
using SprParser = JaldeRen.SprParser;
using SharpHandlers;

namespace QuadeDor
{
	internal static class ParadoxRegistry
	{
		internal const string KEY = "Paradox";
	}

    //===============================================================================================
    //===============================================================================================
    //===============================================================================================
    //===============================================================================================
    internal enum OptionType : byte { Master = 1, Regular = 2, FullMaster = Master | Regular }
    /// <summary>
    /// Values 8, 16 and 24 use bits 3 and 4, with Force equal to Regular | Stay, though the enum
    /// isn't marked with Flags.
    /// </summary>
    internal enum ArmingWithCard : byte { Disabled = 0, Regular = 8, Stay = 16, Force = 24 }
    /// <summary>
    /// KeypadCode is 1 &lt;&lt; (FullMaster + 4). FullMaster is Master | Regular = 3, so the shift
    /// is 7 and the value is 128, the top bit of the byte.
    /// </summary>
    internal enum CodeKeypad : byte { CodeKeypad = 0, KeypadCode = 1 << ((int)OptionType.FullMaster + 4) }

    /// <summary>
    /// Implementations are disposable. Only ReadConfig, ReadState and MakeBusDump return data; the
    /// other calls report through the events.
    /// </summary>
    internal interface IParadoxAPI : IDisposable
    {
        // access helpers

        Version PanelVersion { get; }
        EVOHWType PanelType { get; }
        int EventBufferLength { get; }
        bool IsConnected { get; }

        // General

        event NoticeEventHandler Notice;
        event APIEventHandler EventReceived;
        void Initialize(System.Threading.CancellationToken token);
        ParadoxConfig ReadConfig(System.Threading.CancellationToken token);
        EvoState ReadState(System.Threading.CancellationToken token);
        void ReadBufferedEvents(System.Threading.CancellationToken token);
        void WriteTime(DateTime dateTime, System.Threading.CancellationToken token);
        BitArray MakeBusDump(System.Threading.CancellationToken token);

        // Arm/Disarm zones

        void AreaRegularArm(int number, System.Threading.CancellationToken token);
        void AreaStayArm(int number, System.Threading.CancellationToken token);
        void AreaInstantArm(int number, System.Threading.CancellationToken token);
        void AreaForceArm(int number, System.Threading.CancellationToken token);
        void AreaDisarm(int number, System.Threading.CancellationToken token);

        void FullRegularArm(System.Threading.CancellationToken token);
        void FullStayArm(System.Threading.CancellationToken token);
        void FullInstantArm(System.Threading.CancellationToken token);
        void FullForceArm(System.Threading.CancellationToken token);
        void FullDisarm(System.Threading.CancellationToken token);

        // Door, zone control

        void ControlDoor(int number, DoorCmd cmd, int timerSeconds, System.Threading.CancellationToken token);

        /// <summary>
        /// One method serves both directions, with onOff choosing between setting and clearing the
        /// bypass.
        /// </summary>
        void ZoneBypass(int number, bool onOff, System.Threading.CancellationToken token);
        void ZoneClearAlarmMem(int number, System.Threading.CancellationToken token);

        // Intellect repeat

        void UpdateTimezone(int number, PdxTimeZone timezone, System.Threading.CancellationToken token);
        void UpdateAccessLevel(int number, PdxLevel level, System.Threading.CancellationToken token);
        void UpdateUser(int number, PdxUser user, System.Threading.CancellationToken token);
        void WriteFullSpr(PdxSprData fullSpr, System.Threading.CancellationToken token);
    }

    /// <summary>
    /// Handler type for IParadoxAPI.EventReceived.
    /// </summary>
    internal delegate void APIEventHandler(object sender, APIEventArgs args);

    //========================================================================
    // Extends types
    internal enum ExDataTypes { Unused = 0, Enum, User, KeySwitch, Phone, Module, UtilityKey }
    /// <summary>
    /// Each value equals its member name, so the constants can be matched directly against action
    /// text.
    /// </summary>
    internal static class ParadoxEvents
    {
        internal const string CHECK_INIT = "CHECK_INIT";
        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
        internal const string LINK_OK = "LINK_OK";
        internal const string LINK_LOST = "LINK_LOST";
    }
    /// <summary>
    /// Each value equals its member name. The LOCK and UNLOCK_* names line up one to one with the
    /// DoorCmd members.
    /// </summary>
    internal static class ParadoxReactions
    {
        internal const string CHECK_PASSED = "CHECK_PASSED";
        internal const string READ_CFG = "READ_CFG";
        internal const string SEND_SPR = "SEND_SPR";
        internal const string SEND_TIME = "SEND_TIME";
        internal const string MAKE_BUS_DUMP = "MAKE_BUS_DUMP";
        internal const string LOCK = "LOCK";
        internal const string UNLOCK_STEADY = "UNLOCK_STEADY";
        internal const string UNLOCK_PRESET_TIME = "UNLOCK_PRESET_TIME";
        internal const string UNLOCK_CUSTOM_TIME = "UNLOCK_CUSTOM_TIME";
        internal const string SET_BYPASS = "SET_BYPASS";
        internal const string CLEAR_BYPASS = "CLEAR_BYPASS";
        internal const string CLEAR_ALARM_MEM = "CLEAR_ALARM_MEM";
        internal const string REGULAR_ARM = "REGULAR_ARM";
        internal const string FORCE_ARM = "FORCE_ARM";
        internal const string STAY_ARM = "STAY_ARM";
        internal const string INSTANT_ARM = "INSTANT_ARM";
        internal const string DISARM = "DISARM";
    }
    /// <summary>
    /// All object type names carry the PARADOX prefix except the two short table codes at the end.
    /// </summary>
    internal static class ParadoxObjects
    {
        internal const string ROOT = "PARADOX";
        internal const string ACST = "PARADOX_ACST";
        internal const string INPUT = "PARADOX_INPUT";
        internal const string PGM = "PARADOX_PGM";
        internal const string AREA = "PARADOX_AREA";
        internal const string ZONE = "PARADOX_ZONE";
        internal const string DEV = "PARADOX_DEV";
        internal const string DEV_PGM = "PARADOX_DEV_PGM";
        internal const string DEV_DOOR = "PARADOX_DEV_DOOR";
        //================================
        internal const string EX_TBL_TZ = "TZ";
        internal const string EX_TBL_AL = "AL";
    }

    internal enum ChangeType { Modify, Create, Remove }
    internal enum Interpretation { Event, ZoneState, AreaState, SystemTrouble, DoorState }

    //===============================================================================================
    internal static class CfgConsts
	{
		/// <summary>
		/// 64 / 16 = 4, so a read of the maximum size spans four label slots.
		/// </summary>
		internal const byte MAX_FLASH_READ_SIZE = 64;
		internal const byte LABEL_SIZE = 16;

		internal const ushort DOOR_LABELS_OFFSET = 13404;
		internal const ushort DOOR_INFO_OFFSET = 13244;
		internal const ushort AREA_LABELS_OFFSET = 14955;
		internal const ushort AREA_LABELS_SHIFT = 107;
		/// <summary>
		/// Zone data is split at zone 97 into two address ranges, each with its own labels, info
		/// and types offsets. MAX_NUMBER_OF_ZONES is 192, so the second range covers zones 97 to
		/// 192.
		/// </summary>
		internal const ushort ZONES_FROM_1_LABELS_OFFSET = 1072;
		internal const ushort ZONES_FROM_97_LABELS_OFFSET = 25335;
		internal const ushort ZONE_FROM_1_INFO_OFFSET = 16;
		internal const ushort ZONE_FROM_97_INFO_OFFSET = 24279;
		internal const ushort ZONES_FROM_1_TYPES_OFFSET = 496;
		internal const ushort ZONES_FROM_97_TYPES_OFFSET = 24759;
		internal const ushort DEVICE_LABELS_OFFSET = 20039;

        internal const int MAX_NUMBER_OF_ZONES = 192;
    }

	//===============================================================================================
	// Represents Paradox hardware type
	internal enum EVOHWType : byte
	{
		/// <summary>
		/// Explicit byte values let a raw model byte be cast directly; any byte other than 0 and 3
		/// to 5 has no named member.
		/// </summary>
		UNKNOWN = 0,
		EVO48 = 0x03,
		EVO96 = 0x04,
		EVO192 = 0x05
	}

	//===============================================================================================
	// Represents a target type of event.
	internal enum EventDestinations
	{
		Undefine,
		Zone,
		Door,
		Module
	}

	/// <summary>
	/// Same order as the door reaction names in ParadoxReactions.
	/// </summary>
	internal enum DoorCmd { Lock, UnlockSteady, UnlockPresetTime, UnlockCustomTime }

	/// <summary>
	/// Values of the "interface" parameter: the vendor SDK, or the module's own serial protocol.
	/// </summary>
	internal enum APIInterfaceTypes { HighLevel = 0, LowLevel = 1 }

	/// <summary>
	/// NoticeEventHandler is the type of IParadoxAPI.Notice.
	/// </summary>
	internal delegate void ParadoxEventHandler(object sender, ParadoxEventArgs e);
	internal delegate void NoticeEventHandler(object sender, NoticeEventArgs e);
}
