namespace IPModuleLib
{
    using System.Runtime.InteropServices;

    // The type library's coclass interfaces and event interfaces that the files above name and
    // no file declares, written from their implementers: IPMDeviceClass, NetFinderClass, the
    // NetFinder event provider (events) and the CooMonitor event provider (add_/remove_ pairs).

    [ComImport]
    [Guid("F7133E54-3ED2-43A8-9329-CBF336885F4D")]
    [CoClass(typeof(IPMDeviceClass))]
    public interface IPMDevice : IIPMDevice
    {
    }

    [ComImport]
    [Guid("836403F8-E1B5-46EA-A865-13F0C173D322")]
    [CoClass(typeof(NetFinderClass))]
    public interface NetFinder : INetFinder, _INetFinderEvents_Event
    {
    }

    [ComVisible(false)]
    [ComEventInterface(typeof(_INetFinderEvents), typeof(_INetFinderEvents_EventProvider))]
    public interface _INetFinderEvents_Event
    {
        event _INetFinderEvents_DeviceReportEventHandler DeviceReport;
        event _INetFinderEvents_ConfigResultEventHandler ConfigResult;
    }

    [ComVisible(false)]
    [ComEventInterface(typeof(_ICooMonitorEvents), typeof(_ICooMonitorEvents_EventProvider))]
    public interface _ICooMonitorEvents_Event
    {
        void add_VistaCIDReport(_ICooMonitorEvents_VistaCIDReportEventHandler handler);
        void remove_VistaCIDReport(_ICooMonitorEvents_VistaCIDReportEventHandler handler);
        void add_VistaProgramReport(_ICooMonitorEvents_VistaProgramReportEventHandler handler);
        void remove_VistaProgramReport(_ICooMonitorEvents_VistaProgramReportEventHandler handler);
        void add_VistaPanelStatusEx(_ICooMonitorEvents_VistaPanelStatusExEventHandler handler);
        void remove_VistaPanelStatusEx(_ICooMonitorEvents_VistaPanelStatusExEventHandler handler);
        void add_VistaPartitionStatus(_ICooMonitorEvents_VistaPartitionStatusEventHandler handler);
        void remove_VistaPartitionStatus(_ICooMonitorEvents_VistaPartitionStatusEventHandler handler);
        void add_VistaPartitionDesc(_ICooMonitorEvents_VistaPartitionDescEventHandler handler);
        void remove_VistaPartitionDesc(_ICooMonitorEvents_VistaPartitionDescEventHandler handler);
        void add_VistaArmPartitionResult(_ICooMonitorEvents_VistaArmPartitionResultEventHandler handler);
        void remove_VistaArmPartitionResult(_ICooMonitorEvents_VistaArmPartitionResultEventHandler handler);
        void add_VistaDisarmPartitionResult(_ICooMonitorEvents_VistaDisarmPartitionResultEventHandler handler);
        void remove_VistaDisarmPartitionResult(_ICooMonitorEvents_VistaDisarmPartitionResultEventHandler handler);
        void add_VistaBypassZoneResult(_ICooMonitorEvents_VistaBypassZoneResultEventHandler handler);
        void remove_VistaBypassZoneResult(_ICooMonitorEvents_VistaBypassZoneResultEventHandler handler);
        void add_VistaUnbypassZoneResult(_ICooMonitorEvents_VistaUnbypassZoneResultEventHandler handler);
        void remove_VistaUnbypassZoneResult(_ICooMonitorEvents_VistaUnbypassZoneResultEventHandler handler);
        void add_VistaZoneListByStateResult(_ICooMonitorEvents_VistaZoneListByStateResultEventHandler handler);
        void remove_VistaZoneListByStateResult(_ICooMonitorEvents_VistaZoneListByStateResultEventHandler handler);
        void add_VistaZoneInfoResult(_ICooMonitorEvents_VistaZoneInfoResultEventHandler handler);
        void remove_VistaZoneInfoResult(_ICooMonitorEvents_VistaZoneInfoResultEventHandler handler);
        void add_VistaUserLevelResult(_ICooMonitorEvents_VistaUserLevelResultEventHandler handler);
        void remove_VistaUserLevelResult(_ICooMonitorEvents_VistaUserLevelResultEventHandler handler);
        void add_VistaPartitionNumResult(_ICooMonitorEvents_VistaPartitionNumResultEventHandler handler);
        void remove_VistaPartitionNumResult(_ICooMonitorEvents_VistaPartitionNumResultEventHandler handler);
        void add_VistaZoneNumResult(_ICooMonitorEvents_VistaZoneNumResultEventHandler handler);
        void remove_VistaZoneNumResult(_ICooMonitorEvents_VistaZoneNumResultEventHandler handler);
        void add_FullControlPanelStatus(_ICooMonitorEvents_FullControlPanelStatusEventHandler handler);
        void remove_FullControlPanelStatus(_ICooMonitorEvents_FullControlPanelStatusEventHandler handler);
        void add_FullControlPanelCIDReport(_ICooMonitorEvents_FullControlPanelCIDReportEventHandler handler);
        void remove_FullControlPanelCIDReport(_ICooMonitorEvents_FullControlPanelCIDReportEventHandler handler);
        void add_FullControlPhoneLineBreak(_ICooMonitorEvents_FullControlPhoneLineBreakEventHandler handler);
        void remove_FullControlPhoneLineBreak(_ICooMonitorEvents_FullControlPhoneLineBreakEventHandler handler);
        void add_FullControlPanelTamperEvent(_ICooMonitorEvents_FullControlPanelTamperEventEventHandler handler);
        void remove_FullControlPanelTamperEvent(_ICooMonitorEvents_FullControlPanelTamperEventEventHandler handler);
        void add_VictrixPanelStatusEvent(_ICooMonitorEvents_VictrixPanelStatusEventEventHandler handler);
        void remove_VictrixPanelStatusEvent(_ICooMonitorEvents_VictrixPanelStatusEventEventHandler handler);
        void add_VictrixRtcEvent(_ICooMonitorEvents_VictrixRtcEventEventHandler handler);
        void remove_VictrixRtcEvent(_ICooMonitorEvents_VictrixRtcEventEventHandler handler);
        void add_VictrixCidEvent(_ICooMonitorEvents_VictrixCidEventEventHandler handler);
        void remove_VictrixCidEvent(_ICooMonitorEvents_VictrixCidEventEventHandler handler);
        void add_VictrixRelayResult(_ICooMonitorEvents_VictrixRelayResultEventHandler handler);
        void remove_VictrixRelayResult(_ICooMonitorEvents_VictrixRelayResultEventHandler handler);
        void add_VistaGetPanelTimeResult(_ICooMonitorEvents_VistaGetPanelTimeResultEventHandler handler);
        void remove_VistaGetPanelTimeResult(_ICooMonitorEvents_VistaGetPanelTimeResultEventHandler handler);
        void add_DeviceConnected(_ICooMonitorEvents_DeviceConnectedEventHandler handler);
        void remove_DeviceConnected(_ICooMonitorEvents_DeviceConnectedEventHandler handler);
        void add_DeviceDisConnected(_ICooMonitorEvents_DeviceDisConnectedEventHandler handler);
        void remove_DeviceDisConnected(_ICooMonitorEvents_DeviceDisConnectedEventHandler handler);
        void add_ModifyPasswdResult(_ICooMonitorEvents_ModifyPasswdResultEventHandler handler);
        void remove_ModifyPasswdResult(_ICooMonitorEvents_ModifyPasswdResultEventHandler handler);
        void add_NewDisplayMsg(_ICooMonitorEvents_NewDisplayMsgEventHandler handler);
        void remove_NewDisplayMsg(_ICooMonitorEvents_NewDisplayMsgEventHandler handler);
        void add_PanelStatus(_ICooMonitorEvents_PanelStatusEventHandler handler);
        void remove_PanelStatus(_ICooMonitorEvents_PanelStatusEventHandler handler);
        void add_ProgramData(_ICooMonitorEvents_ProgramDataEventHandler handler);
        void remove_ProgramData(_ICooMonitorEvents_ProgramDataEventHandler handler);
        void add_AppVerQueryResult(_ICooMonitorEvents_AppVerQueryResultEventHandler handler);
        void remove_AppVerQueryResult(_ICooMonitorEvents_AppVerQueryResultEventHandler handler);
        void add_BLVerQueryResult(_ICooMonitorEvents_BLVerQueryResultEventHandler handler);
        void remove_BLVerQueryResult(_ICooMonitorEvents_BLVerQueryResultEventHandler handler);
        void add_ModInfoQueryResult(_ICooMonitorEvents_ModInfoQueryResultEventHandler handler);
        void remove_ModInfoQueryResult(_ICooMonitorEvents_ModInfoQueryResultEventHandler handler);
        void add_ResetResult(_ICooMonitorEvents_ResetResultEventHandler handler);
        void remove_ResetResult(_ICooMonitorEvents_ResetResultEventHandler handler);
        void add_UpgradeProgress(_ICooMonitorEvents_UpgradeProgressEventHandler handler);
        void remove_UpgradeProgress(_ICooMonitorEvents_UpgradeProgressEventHandler handler);
        void add_UpgradeResult(_ICooMonitorEvents_UpgradeResultEventHandler handler);
        void remove_UpgradeResult(_ICooMonitorEvents_UpgradeResultEventHandler handler);
        void add_ModifyIPResult(_ICooMonitorEvents_ModifyIPResultEventHandler handler);
        void remove_ModifyIPResult(_ICooMonitorEvents_ModifyIPResultEventHandler handler);
        void add_ModifyModInfoResult(_ICooMonitorEvents_ModifyModInfoResultEventHandler handler);
        void remove_ModifyModInfoResult(_ICooMonitorEvents_ModifyModInfoResultEventHandler handler);
        void add_VistaPanelStatus(_ICooMonitorEvents_VistaPanelStatusEventHandler handler);
        void remove_VistaPanelStatus(_ICooMonitorEvents_VistaPanelStatusEventHandler handler);
        void add_VistaKeyResponse(_ICooMonitorEvents_VistaKeyResponseEventHandler handler);
        void remove_VistaKeyResponse(_ICooMonitorEvents_VistaKeyResponseEventHandler handler);
        void add_VistaDummy(_ICooMonitorEvents_VistaDummyEventHandler handler);
        void remove_VistaDummy(_ICooMonitorEvents_VistaDummyEventHandler handler);
        void add_PanelStatusEx(_ICooMonitorEvents_PanelStatusExEventHandler handler);
        void remove_PanelStatusEx(_ICooMonitorEvents_PanelStatusExEventHandler handler);
        void add_PanelConnected(_ICooMonitorEvents_PanelConnectedEventHandler handler);
        void remove_PanelConnected(_ICooMonitorEvents_PanelConnectedEventHandler handler);
        void add_PanelDisConnected(_ICooMonitorEvents_PanelDisConnectedEventHandler handler);
        void remove_PanelDisConnected(_ICooMonitorEvents_PanelDisConnectedEventHandler handler);
        void add_ArmReport(_ICooMonitorEvents_ArmReportEventHandler handler);
        void remove_ArmReport(_ICooMonitorEvents_ArmReportEventHandler handler);
        void add_DuressReport(_ICooMonitorEvents_DuressReportEventHandler handler);
        void remove_DuressReport(_ICooMonitorEvents_DuressReportEventHandler handler);
        void add_ProgramReport(_ICooMonitorEvents_ProgramReportEventHandler handler);
        void remove_ProgramReport(_ICooMonitorEvents_ProgramReportEventHandler handler);
        void add_ModifyPTResult(_ICooMonitorEvents_ModifyPTResultEventHandler handler);
        void remove_ModifyPTResult(_ICooMonitorEvents_ModifyPTResultEventHandler handler);
        void add_NewAlarm(_ICooMonitorEvents_NewAlarmEventHandler handler);
        void remove_NewAlarm(_ICooMonitorEvents_NewAlarmEventHandler handler);
        void add_NewTrouble(_ICooMonitorEvents_NewTroubleEventHandler handler);
        void remove_NewTrouble(_ICooMonitorEvents_NewTroubleEventHandler handler);
        void add_RPSReport(_ICooMonitorEvents_RPSReportEventHandler handler);
        void remove_RPSReport(_ICooMonitorEvents_RPSReportEventHandler handler);
        void add_SoftZoneAlarm(_ICooMonitorEvents_SoftZoneAlarmEventHandler handler);
        void remove_SoftZoneAlarm(_ICooMonitorEvents_SoftZoneAlarmEventHandler handler);
        void add_FaultRestore(_ICooMonitorEvents_FaultRestoreEventHandler handler);
        void remove_FaultRestore(_ICooMonitorEvents_FaultRestoreEventHandler handler);
        void add_LRRQueryResult(_ICooMonitorEvents_LRRQueryResultEventHandler handler);
        void remove_LRRQueryResult(_ICooMonitorEvents_LRRQueryResultEventHandler handler);
        void add_EnableKeypadResult(_ICooMonitorEvents_EnableKeypadResultEventHandler handler);
        void remove_EnableKeypadResult(_ICooMonitorEvents_EnableKeypadResultEventHandler handler);
        void add_VistaKeypadInfo(_ICooMonitorEvents_VistaKeypadInfoEventHandler handler);
        void remove_VistaKeypadInfo(_ICooMonitorEvents_VistaKeypadInfoEventHandler handler);
    }
}

namespace IPModuleLib
{
    using System.Runtime.InteropServices;

    // Finalize, which both providers' Dispose calls and neither holds: it undoes every Advise
    // still in the helper list and releases the connection point.
    internal sealed partial class _INetFinderEvents_EventProvider
    {
        public void Finalize()
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    return;
                }
                foreach (_INetFinderEvents_SinkHelper helper in m_aEventSinkHelpers)
                {
                    m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }

    internal sealed partial class _ICooMonitorEvents_EventProvider
    {
        public void Finalize()
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    return;
                }
                foreach (_ICooMonitorEvents_SinkHelper helper in m_aEventSinkHelpers)
                {
                    m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }
}
