#pragma warning disable 1591

namespace IPModuleLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// _ICooMonitorEvents_AppVerQueryResultEventHandler delegate
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_AppVerQueryResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess, [MarshalAs(UnmanagedType.BStr)] string strAppVer);

    /// <summary>
    /// _ICooMonitorEvents_ArmReportEventHandler delegate
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_ArmReportEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lArmed, int lUser);

    /// <summary>
    /// _ICooMonitorEvents_BLVerQueryResultEventHandler delegate
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_BLVerQueryResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess, [MarshalAs(UnmanagedType.BStr)] string strBLVer);

    /// <summary>
    /// _ICooMonitorEvents_DeviceConnectedEventHandler delegate
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_DeviceConnectedEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac);

    /// <summary>
    /// _ICooMonitorEvents_DeviceDisConnectedEventHandler delegate
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_DeviceDisConnectedEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac);

    /// <summary>
    /// _ICooMonitorEvents_DuressReportEventHandler delegate
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_DuressReportEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lArmed, int lUser);

    /// <summary>
    /// _ICooMonitorEvents_EnableKeypadResultEventHandler delegate
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_EnableKeypadResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lResult);

    /// <summary>
    /// _ICooMonitorEvents_FaultRestoreEventHandler delegate
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_FaultRestoreEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lZone);

    /// <summary>
    /// _ICooMonitorEvents_FullControlPanelCIDReportEventHandler delegate
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_FullControlPanelCIDReportEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string Acct, int IsNewEvent, [MarshalAs(UnmanagedType.BStr)] string CID, [MarshalAs(UnmanagedType.BStr)] string SubSystemID, int IsZone, [MarshalAs(UnmanagedType.BStr)] string strCode);

    /// <summary>
    /// VistaZoneType enumeration
    /// </summary>
    public enum VistaZoneType
    {
        /// <summary>
        /// Zero is also default(VistaZoneType), so an uninitialized field or a zero sent by the COM
        /// side reads as an unused zone.
        /// </summary>
        VZS_UNUSEDZONE = 0,
        VZS_ENTRYOREXIT1_BURGLARY = 1,
        VZS_ENTRYOREXIT2_BURGLARY = 2,
        VZS_PERIMETER_BURGLARY = 3,
        VZS_INTERIORFOLLOWER_BURGLARY = 4,
        VZS_TROUBLEDAY_OR_ALRAMNIGHT = 5,
        VZS_24HR_SILENTALARM = 6,
        VZS_24HR_AUDIBLEALARM = 7,
        VZS_24HR_AUXILIARY = 8,
        VZS_FIRE_WITHOUT_VERIFICATION = 9,
        VZS_INTERIORDELAY_BURGLARY = 10,
        /// <summary>
        /// The numbering jumps from 10 to 14 here, and again around 19, 23 and 27. A raw value in a
        /// gap, such as 12, still converts to VistaZoneType, but Enum.IsDefined returns false for
        /// it and ToString yields "12".
        /// </summary>
        VZS_PANELLINK_SUPERVISION = 14,
        VZS_24HR_TROUBLE = 19,
        VZS_ARM_STAY = 20,
        VZS_ARM_AWAY = 21,
        VZS_DISARM = 22,
        VZS_NOALARM_RESPONSE = 23,
        VZS_ACCESS_POINT = 27,
        VZS_MLB_SUPERVISION = 28,
        VZS_MOMENTARY_EXIT = 29,
    }

    /// <summary>
    /// ZoneType enumeration
    /// </summary>
    public enum ZoneType
    {
        /// <summary>
        /// ZoneType runs without gaps from 0 to 7, and 0 (AlarmZone) is its default value;
        /// PanelStatus receives one of these as zt.
        /// </summary>
        AlarmZone = 0,
        FaultedZone = 1,
        TroubleZone = 2,
        BypassedZone = 3,
        SoftZone = 4,
        SystemTrouble = 5,
        Auxiliary = 6,
        RelayStatus = 7,
    }

    /// <summary>
    /// Dispatch interface _ICooMonitorEvents 
    /// </summary>
    [ComImport()]
    [Guid("25363DE5-9EA4-4014-B5BF-858EAAE442F7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ICooMonitorEvents
    {
        /// <summary>
        /// The COM caller identifies each event by this number, not by name or declaration order,
        /// so changing a DispId sends that event to a different method or to none.
        /// </summary>
        [DispId(1)]
        void DeviceConnected([MarshalAs(UnmanagedType.BStr)] string strMac);

        [DispId(2)]
        void DeviceDisConnected([MarshalAs(UnmanagedType.BStr)] string strMac);

        [DispId(3)]
        void ModifyPasswdResult([MarshalAs(UnmanagedType.BStr)] string strMac, int bSuccess);

        [DispId(4)]
        void NewDisplayMsg([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strMsg);

        /// <summary>
        /// zt is converted from the integer the caller sends, so a value outside 0 to 7 still
        /// arrives, as an unnamed ZoneType.
        /// </summary>
        [DispId(5)]
        void PanelStatus([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, ZoneType zt, int ZoneBit);

        [DispId(6)]
        void ProgramData([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strCmdNum, [MarshalAs(UnmanagedType.BStr)] string strData);

        /// <summary>
        /// Nine methods have delegates that copy their parameter lists exactly: this one and
        /// ArmReport, BLVerQueryResult, DeviceConnected, DeviceDisConnected, DuressReport,
        /// EnableKeypadResult, FaultRestore and FullControlPanelCIDReport. A change to one of these
        /// signatures needs the same change to its delegate.
        /// </summary>
        [DispId(7)]
        void AppVerQueryResult([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess, [MarshalAs(UnmanagedType.BStr)] string strAppVer);

        [DispId(8)]
        void BLVerQueryResult([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess, [MarshalAs(UnmanagedType.BStr)] string strBLVer);

        [DispId(9)]
        void ModInfoQueryResult([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess, int lModID, int lKeypad);

        [DispId(10)]
        void ResetResult([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess);

        [DispId(11)]
        void UpgradeProgress([MarshalAs(UnmanagedType.BStr)] string strMac, int lPercent);

        /// <summary>
        /// result and the other IPModuleLib enum parameters, such as key, p, onlineState and
        /// errCode, marshal from their integer values the same way as zt.
        /// </summary>
        [DispId(12)]
        void UpgradeResult([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.IPMUpgradeResult result);

        [DispId(13)]
        void ModifyIPResult([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess);

        [DispId(14)]
        void ModifyModInfoResult([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess);

        [DispId(15)]
        void VistaPanelStatus([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strInfo, int ShowCursor, int CursorPos, int lPlayback, int lState, int Zone);

        [DispId(16)]
        void VistaKeyResponse([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.KeyCode key);

        /// <summary>
        /// TypeLibFunc 0x40 is TypeLibFuncFlags.FHidden, which marks this member hidden in the type
        /// library; it still keeps DispId 17 like any other method.
        /// </summary>
        [DispId(17)]
        [TypeLibFunc((short)0x40)]
        void VistaDummy([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.VistaPanelState p);

        /// <summary>
        /// PanelStatusEx passes the alarm, fault, trouble and bypassed values as four separate ints
        /// in one call. PanelStatus instead passes a single ZoneBit tagged by a ZoneType.
        /// </summary>
        [DispId(18)]
        void PanelStatusEx([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int AlarmBit, int FaultBit, int TroubleBit, int ByPassedBit);

        [DispId(19)]
        void PanelConnected([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback);

        [DispId(20)]
        void PanelDisConnected([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback);

        /// <summary>
        /// ArmReport, DuressReport and RPSReport share the parameter list strMac, strTime,
        /// lPlayback, lArmed, lUser, but only the first two have delegates.
        /// </summary>
        [DispId(21)]
        void ArmReport([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lArmed, int lUser);

        [DispId(22)]
        void DuressReport([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lArmed, int lUser);

        [DispId(23)]
        void ProgramReport([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lErrCode);

        [DispId(24)]
        void ModifyPTResult([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess);

        /// <summary>
        /// NewAlarm and NewTrouble have identical parameters, so only the DispId, 25 or 26, decides
        /// which of the two is called.
        /// </summary>
        [DispId(25)]
        void NewAlarm([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lZone, int lState);

        [DispId(26)]
        void NewTrouble([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lZone, int lState);

        [DispId(27)]
        void RPSReport([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lArmed, int lUser);

        [DispId(28)]
        void SoftZoneAlarm([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, IPModuleLib.SoftZoneType Zone, int lState);

        [DispId(29)]
        void FaultRestore([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lZone);

        [DispId(30)]
        void LRRQueryResult([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess, int LRR);

        [DispId(31)]
        void EnableKeypadResult([MarshalAs(UnmanagedType.BStr)] string strMac, int lResult);

        [DispId(32)]
        void VistaKeypadInfo([MarshalAs(UnmanagedType.BStr)] string strMac, int lPlayback, int lState, [MarshalAs(UnmanagedType.BStr)] string strInfo, int ShowCursor, int CursorPos);

        /// <summary>
        /// VistaCIDReport carries the same Acct, IsNewEvent, CID, SubSystemID, IsZone and strCode
        /// fields as FullControlPanelCIDReport, plus lPlayback in second position. Dispatch
        /// arguments bind by position, so this order must match what the caller sends.
        /// </summary>
        [DispId(33)]
        void VistaCIDReport([MarshalAs(UnmanagedType.BStr)] string strMac, int lPlayback, [MarshalAs(UnmanagedType.BStr)] string Acct, int IsNewEvent, [MarshalAs(UnmanagedType.BStr)] string CID, [MarshalAs(UnmanagedType.BStr)] string SubSystemID, int IsZone, [MarshalAs(UnmanagedType.BStr)] string strCode);

        [DispId(34)]
        void VistaProgramReport([MarshalAs(UnmanagedType.BStr)] string strMac, int lPlayback, int lState);

        [DispId(35)]
        void VistaPanelStatusEx([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.SystemState onlineState, IPModuleLib.PowerState PowerState, IPModuleLib.BatteryState BatteryState, IPModuleLib.CommState CommState);

        /// <summary>
        /// From here to VistaZoneNumResult, each Vista result takes a VistaCalErrorCode right after
        /// strMac. The two bypass results are the exception and report a string instead.
        /// </summary>
        [DispId(36)]
        void VistaPartitionStatus([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.VistaCalErrorCode errCode, int lPartitionNo, int lState);

        [DispId(37)]
        void VistaPartitionDesc([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.VistaCalErrorCode errCode, int lPartitionNo, [MarshalAs(UnmanagedType.BStr)] string strDesc);

        [DispId(38)]
        void VistaArmPartitionResult([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.VistaCalErrorCode errCode, int lPartitionNo);

        [DispId(39)]
        void VistaDisarmPartitionResult([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.VistaCalErrorCode errCode, int lPartitionNo);

        [DispId(40)]
        void VistaBypassZoneResult([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strResult);

        [DispId(41)]
        void VistaUnbypassZoneResult([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strResult);

        [DispId(42)]
        void VistaZoneListByStateResult([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.VistaCalErrorCode errCode, int lPartitionNo, int lState, [MarshalAs(UnmanagedType.BStr)] string strResult);

        /// <summary>
        /// lZoneType uses VistaZoneType from this file. For example, a raw 20 arrives as
        /// VZS_ARM_STAY and a raw 9 as VZS_FIRE_WITHOUT_VERIFICATION.
        /// </summary>
        [DispId(43)]
        void VistaZoneInfoResult([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.VistaCalErrorCode errCode, int lPartitionNo, int lZoneIndex, int lZoneNo, IPModuleLib.VistaZoneType lZoneType, IPModuleLib.VistaDeviceType lZoneDeviceType, [MarshalAs(UnmanagedType.BStr)] string strDesc);

        [DispId(44)]
        void VistaUserLevelResult([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.VistaCalErrorCode errCode, [MarshalAs(UnmanagedType.BStr)] string strUserCode, int lLevel);

        [DispId(45)]
        void VistaPartitionNumResult([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.VistaCalErrorCode errCode, int lPartitionNum);

        [DispId(46)]
        void VistaZoneNumResult([MarshalAs(UnmanagedType.BStr)] string strMac, IPModuleLib.VistaCalErrorCode errCode, int lPartitionNo, int lZoneNum);

        /// <summary>
        /// The five status arguments are plain ints passed by value; nothing in this interface
        /// gives names to their bits.
        /// </summary>
        [DispId(47)]
        void FullControlPanelStatus([MarshalAs(UnmanagedType.BStr)] string strMac, int lPanelStatusBits, int lAlarmBits, int lFaultBits, int lTroubleBits, int lBypassBits);

        /// <summary>
        /// This is the last method with a matching delegate; the Victrix events that follow have
        /// none.
        /// </summary>
        [DispId(48)]
        void FullControlPanelCIDReport([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string Acct, int IsNewEvent, [MarshalAs(UnmanagedType.BStr)] string CID, [MarshalAs(UnmanagedType.BStr)] string SubSystemID, int IsZone, [MarshalAs(UnmanagedType.BStr)] string strCode);

        [DispId(49)]
        void FullControlPhoneLineBreak([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lType);

        [DispId(50)]
        void FullControlPanelTamperEvent([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lType);

        /// <summary>
        /// The method takes twelve positional arguments: two strings, three b-prefixed ints and
        /// seven bit ints. Adding, removing or reordering one shifts every later value into the
        /// wrong parameter.
        /// </summary>
        [DispId(51)]
        void VictrixPanelStatusEvent([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int bPerimeterArm, int bTamper, int bProgram, int lArmBit, int lAlarmBit, int lFaultBit, int lTroubleBit, int lBypassBit, int lTamperBit, int lNormalBit);

        [DispId(52)]
        void VictrixRtcEvent([MarshalAs(UnmanagedType.BStr)] string strMac, int bIsSuccess);

        /// <summary>
        /// The CID fields come in a different order here than in the other CID reports (account,
        /// CID, then the new-event flag), and strTimeStamp is added. A handler written for
        /// FullControlPanelCIDReport therefore cannot be reused here unchanged.
        /// </summary>
        [DispId(53)]
        void VictrixCidEvent([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strAccount, [MarshalAs(UnmanagedType.BStr)] string strCid, int bIsNewEvent, [MarshalAs(UnmanagedType.BStr)] string strSubSystem, [MarshalAs(UnmanagedType.BStr)] string strCode, [MarshalAs(UnmanagedType.BStr)] string strTimeStamp);

        [DispId(54)]
        void VictrixRelayResult([MarshalAs(UnmanagedType.BStr)] string strMac, int lErrCode, [MarshalAs(UnmanagedType.BStr)] string strStatus);

        /// <summary>
        /// The panel time arrives as separate ints, lWeek included, rather than as one date value.
        /// new DateTime(lYear, lMonth, lDay, lHour, lMinute, lSec) throws
        /// ArgumentOutOfRangeException if any of them is out of range.
        /// </summary>
        [DispId(55)]
        void VistaGetPanelTimeResult([MarshalAs(UnmanagedType.BStr)] string strMac, int lErrCode, int lYear, int lMonth, int lDay, int lHour, int lMinute, int lSec, int lWeek);
    }
}
#pragma warning restore 1591
