/*
 * Declares the managed side of two COM event sources: delegate types named after
 * _ICooMonitorEvents events, the IDispatch-based _INetFinderEvents callback interface with two
 * delegates that mirror its methods, and a control-type enum. Strings cross the boundary as BSTR,
 * and enum-typed parameters cross as their underlying integers. A delegate's parameter order and
 * types must therefore stay in step with the COM side that invokes it. None of these types holds
 * state or contains logic, so handlers receive the values exactly as delivered.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace IPModuleLib
{
    /// <summary>
    /// ComVisible(false) keeps each delegate out of any type library exported for COM. Every
    /// _ICooMonitorEvents delegate in this file takes strMac, marshalled as a BSTR, as its first
    /// argument.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_FullControlPanelStatusEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lPanelStatusBits, int lAlarmBits, int lFaultBits, int lTroubleBits, int lBypassBits);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_FullControlPanelTamperEventEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lType);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_FullControlPhoneLineBreakEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lType);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_LRRQueryResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess, int LRR);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_ModInfoQueryResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess, int lModID, int lKeypad);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_ModifyIPResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_ModifyModInfoResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_ModifyPTResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess);

    /// <summary>
    /// The flag is named bSuccess but, like lSuccess in the neighbouring result delegates, it is a
    /// plain int. The signature does no bool conversion, so handlers get whatever integer the
    /// caller sent.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_ModifyPasswdResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int bSuccess);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_NewAlarmEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lZone, int lState);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_NewDisplayMsgEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strMsg);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_NewTroubleEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lZone, int lState);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_PanelConnectedEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_PanelDisConnectedEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback);

    /// <summary>
    /// ZoneType has no MarshalAs, so it crosses as its underlying integer. A value with no named
    /// member still reaches the handler unchanged.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_PanelStatusEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, ZoneType zt, int ZoneBit);

    /// <summary>
    /// Unlike PanelStatus above, which carries a single ZoneType and ZoneBit, this variant delivers
    /// alarm, fault, trouble and bypass bits as four separate ints.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_PanelStatusExEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int AlarmBit, int FaultBit, int TroubleBit, int ByPassedBit);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_ProgramDataEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strCmdNum, [MarshalAs(UnmanagedType.BStr)] string strData);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_ProgramReportEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lErrCode);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_RPSReportEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, int lArmed, int lUser);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_ResetResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lSuccess);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_SoftZoneAlarmEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int lPlayback, SoftZoneType Zone, int lState);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_UpgradeProgressEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lPercent);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_UpgradeResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, IPMUpgradeResult result);

    /// <summary>
    /// Six of the seven parameters are BSTR strings. The timestamp stays a string, so any parsing
    /// of it belongs to the handler.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VictrixCidEventEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strAccount, [MarshalAs(UnmanagedType.BStr)] string strCid, int bIsNewEvent, [MarshalAs(UnmanagedType.BStr)] string strSubSystem, [MarshalAs(UnmanagedType.BStr)] string strCode, [MarshalAs(UnmanagedType.BStr)] string strTimeStamp);

    /// <summary>
    /// This is the longest signature here: three int flags followed by seven int fields. All are
    /// the same type, so the compiler cannot catch two of them being swapped out of step with the
    /// caller's order.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VictrixPanelStatusEventEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strTime, int bPerimeterArm, int bTamper, int bProgram, int lArmBit, int lAlarmBit, int lFaultBit, int lTroubleBit, int lBypassBit, int lTamperBit, int lNormalBit);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VictrixRelayResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lErrCode, [MarshalAs(UnmanagedType.BStr)] string strStatus);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VictrixRtcEventEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int bIsSuccess);

    /// <summary>
    /// Every Vista delegate here that takes a VistaCalErrorCode puts it directly after strMac. It
    /// arrives as that enum's underlying integer.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaArmPartitionResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, VistaCalErrorCode errCode, int lPartitionNo);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaBypassZoneResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strResult);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaCIDReportEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lPlayback, [MarshalAs(UnmanagedType.BStr)] string Acct, int IsNewEvent, [MarshalAs(UnmanagedType.BStr)] string CID, [MarshalAs(UnmanagedType.BStr)] string SubSystemID, int IsZone, [MarshalAs(UnmanagedType.BStr)] string strCode);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaDisarmPartitionResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, VistaCalErrorCode errCode, int lPartitionNo);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaDummyEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, VistaPanelState p);

    /// <summary>
    /// The panel time comes split into seven separate ints rather than one date value. Unlike the
    /// other Vista result delegates, lErrCode here is a plain int, not a VistaCalErrorCode.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaGetPanelTimeResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lErrCode, int lYear, int lMonth, int lDay, int lHour, int lMinute, int lSec, int lWeek);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaKeyResponseEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, KeyCode key);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaKeypadInfoEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lPlayback, int lState, [MarshalAs(UnmanagedType.BStr)] string strInfo, int ShowCursor, int CursorPos);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaPanelStatusEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strInfo, int ShowCursor, int CursorPos, int lPlayback, int lState, int Zone);

    /// <summary>
    /// Four enum-typed states follow strMac, each crossing as its underlying integer. The parameter
    /// names PowerState, BatteryState and CommState reuse their own type names.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaPanelStatusExEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, SystemState onlineState, PowerState PowerState, BatteryState BatteryState, CommState CommState);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaPartitionDescEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, VistaCalErrorCode errCode, int lPartitionNo, [MarshalAs(UnmanagedType.BStr)] string strDesc);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaPartitionNumResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, VistaCalErrorCode errCode, int lPartitionNum);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaPartitionStatusEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, VistaCalErrorCode errCode, int lPartitionNo, int lState);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaProgramReportEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, int lPlayback, int lState);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaUnbypassZoneResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, [MarshalAs(UnmanagedType.BStr)] string strResult);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaUserLevelResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, VistaCalErrorCode errCode, [MarshalAs(UnmanagedType.BStr)] string strUserCode, int lLevel);

    /// <summary>
    /// lZoneType and lZoneDeviceType carry an l prefix but are typed as the VistaZoneType and
    /// VistaDeviceType enums, so they arrive as those enums' underlying integers.
    /// </summary>
    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaZoneInfoResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, VistaCalErrorCode errCode, int lPartitionNo, int lZoneIndex, int lZoneNo, VistaZoneType lZoneType, VistaDeviceType lZoneDeviceType, [MarshalAs(UnmanagedType.BStr)] string strDesc);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaZoneListByStateResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, VistaCalErrorCode errCode, int lPartitionNo, int lState, [MarshalAs(UnmanagedType.BStr)] string strResult);

    [ComVisible(false)]
    public delegate void _ICooMonitorEvents_VistaZoneNumResultEventHandler([MarshalAs(UnmanagedType.BStr)] string strMac, VistaCalErrorCode errCode, int lPartitionNo, int lZoneNum);

    /// <summary>
    /// With ComImport and InterfaceIsIDispatch, calls are made through IDispatch::Invoke and each
    /// method is selected by its DispId, not by vtable slot. The Guid is the identity COM uses for
    /// the interface, so it must stay as it is.
    /// </summary>
    [ComImport]
    [Guid("8186BB24-FC1C-451E-BFBB-C8E3D0DE5363")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _INetFinderEvents
    {
        /// <summary>
        /// InternalCall leaves the method body to the runtime. Because dispatch goes by number,
        /// DispId 1 is what routes a call to DeviceReport, and renumbering it would send calls
        /// elsewhere.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void DeviceReport([In, MarshalAs(UnmanagedType.Interface)] IPMDevice device);

        /// <summary>
        /// This method is reached through DispId 2. The result parameter is declared [In] only, so
        /// nothing written to it inside the method is marshalled back to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void ConfigResult([In] IPMConfigResult result);
    }

    /// <summary>
    /// This delegate takes the same single IPMConfigResult parameter as the ConfigResult interface
    /// method, so a handler can be handed the value that method receives.
    /// </summary>
    [ComVisible(false)]
    public delegate void _INetFinderEvents_ConfigResultEventHandler(IPMConfigResult result);

    /// <summary>
    /// This delegate mirrors DeviceReport. The device is marshalled with UnmanagedType.Interface,
    /// that is, as a COM interface pointer, matching the interface method's declaration.
    /// </summary>
    [ComVisible(false)]
    public delegate void _INetFinderEvents_DeviceReportEventHandler([MarshalAs(UnmanagedType.Interface)] IPMDevice device);

    /// <summary>
    /// Numbering starts at 1 and there is no zero member. So default(tag_VX_Ctrl_Type), or any
    /// zeroed field of this type, holds 0, which matches none of the names, and a switch over such
    /// a value falls to its default branch.
    /// </summary>
    public enum tag_VX_Ctrl_Type
    {
        /// <summary>
        /// The values are explicit and consecutive, 1 through 5. Casting a member to int yields
        /// exactly these numbers, so renumbering or inserting a member changes what any code
        /// passing them sends.
        /// </summary>
        VX_SINGLE_ARM = 1,
        VX_SINGLE_DISARM = 2,
        VX_PERIMETER_ARM = 3,
        VX_RTC_SET = 4,
        VX_ENTER_PROGRAM = 5,
    }
}
