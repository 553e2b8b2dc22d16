/*
 * Bridges a CooMonitor from IPModuleLib, which listens for panels on a port, to the rest of the
 * server. Restart builds a fresh monitor, attaches every private _module_* handler and starts it.
 * Each handler logs the event with a local timestamp and then takes one of three routes. Device
 * connect, disconnect and CID reports go straight to IManagerTransport. Panel, partition and zone
 * results are re-raised through this class's public events, and the handlers in the final region
 * are only logged. The query and command methods call the current monitor synchronously and hand
 * back its int in an already completed ValueTask.
 */
using System.Threading.Channels;
using HoneyServer.Managers;
using IPModuleLib;
using Microsoft.Extensions.Logging;

namespace HoneyServer.Transport;

/// <summary>
/// Holds one monitor at a time in _module; the logger and manager are set only in the constructor.
/// </summary>
public class HoneyTransport : IHoneyTransport, IDisposable
{
    /// <summary>
    /// Only stores its dependencies; no monitor exists and no port is open until Restart is called.
    /// </summary>
    public HoneyTransport(IManagerTransport manager, ILogger<HoneyTransport> transportLogger)
    {
        _transportLogger = transportLogger;
        _manager = manager;
    }

    /// <summary>
    /// Re-raised to subscribers of VistaPanelStatusEx; with no subscriber the ?. skips the invoke,
    /// so the event is only logged. Every relaying handler below follows this pattern.
    /// </summary>
    private void _module_VistaPanelStatusEx(string strMac, SystemState onlineState, PowerState PowerState, BatteryState BatteryState, CommState CommState)
    {
        // The bracketed timestamp is local time taken when the handler runs, on top of whatever
        // time the logger itself records.
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaPanelStatusEx: {strMac}, {onlineState}, {PowerState}, {BatteryState}, {CommState}");
        VistaPanelStatusEx?.Invoke(strMac, onlineState, PowerState, BatteryState, CommState);
    }

    /// <summary>
    /// strResult is passed on untouched; this class does not parse the zone list.
    /// </summary>
    private void _module_VistaZoneListByStateResult(string strMac, VistaCalErrorCode errCode, int lPartitionNo, int lState, string strResult)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaZoneListByStateResult: {strMac}, {errCode}, {lPartitionNo}, {lState}, {strResult}");
        VistaZoneListByStateResult?.Invoke(strMac, errCode, lPartitionNo, lState, strResult);
    }

    /// <summary>
    /// Relays all eight module arguments in the same order, so subscribers see the module's own
    /// errCode and zone values.
    /// </summary>
    private void _module_VistaZoneInfoResult(string strMac, VistaCalErrorCode errCode, int lPartitionNo, int lZoneIndex, int lZoneNo, VistaZoneType lZoneType, VistaDeviceType lZoneDeviceType, string strDesc)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaZoneInfoResult: {strMac}, {errCode}, {lPartitionNo}, {lZoneIndex}, {lZoneNo}, {lZoneType}, {lZoneDeviceType}, {strDesc}");
        VistaZoneInfoResult?.Invoke(strMac, errCode, lPartitionNo, lZoneIndex, lZoneNo, lZoneType, lZoneDeviceType, strDesc);
    }

    private void _module_VistaZoneNumResult(string strMac, VistaCalErrorCode errCode, int lPartitionNo, int lZoneNum)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaZoneNumResult: {strMac}, {errCode}, {lPartitionNo}, {lZoneNum}");
        VistaZoneNumResult?.Invoke(strMac, errCode, lPartitionNo, lZoneNum);
    }

    private void _module_VistaPartitionNumResult(string strMac, VistaCalErrorCode errCode, int lPartitionNum)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaPartitionNumResult: {strMac}, {errCode}, {lPartitionNum}");
        VistaPartitionNumResult?.Invoke(strMac, errCode, lPartitionNum);
    }

    private void _module_VistaArmPartitionResult(string strMac, VistaCalErrorCode errCode, int lPartitionNo)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaArmPartitionResult: {strMac}, {errCode}, {lPartitionNo}");
        VistaArmPartitionResult?.Invoke(strMac, errCode, lPartitionNo);
    }

    private void _module_VistaDisarmPartitionResult(string strMac, VistaCalErrorCode errCode, int lPartitionNo)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaDisarmPartitionResult: {strMac}, {errCode}, {lPartitionNo}");
        VistaDisarmPartitionResult?.Invoke(strMac, errCode, lPartitionNo);
    }
    
    /// <summary>
    /// Not re-raised as an event: the manager's ModuleDeviceDisConnected runs inside this handler,
    /// before the monitor's raise returns.
    /// </summary>
    private void _module_DeviceDisConnected(string strMac)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: DeviceDisConnected: {strMac}");
        _manager.ModuleDeviceDisConnected(strMac);
    }
    
    /// <summary>
    /// Connections follow the same direct route to the manager as disconnects.
    /// </summary>
    private void _module_DeviceConnected(string strMac)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: DeviceConnected: {strMac}");
        _manager.ModuleDeviceConnected(strMac);
    }
    
    /// <summary>
    /// All eight CID arguments reach the manager unchanged and in the same order, after being
    /// written to the log.
    /// </summary>
    private void _module_VistaCIDReport(string strMac, int lPlayback, string Acct, int IsNewEvent, string CID, string SubSystemID, int IsZone, string strCode)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaCIDReport: {strMac}, {lPlayback}, {Acct}, {IsNewEvent}, {CID}, {SubSystemID}, {IsZone}, {strCode}");
        _manager.ModuleDeviceCID(strMac, lPlayback, Acct, IsNewEvent, CID, SubSystemID, IsZone, strCode);
    }

    private void _module_VistaPartitionStatus(string strMac, VistaCalErrorCode errCode, int lPartitionNo, int lState)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaPartitionStatus: {strMac}, {errCode}, {lPartitionNo}, {lState}");
        VistaPartitionStatus?.Invoke(strMac, errCode, lPartitionNo, lState);
    }
    /// <summary>
    /// Each of these is invoked only from its matching _module_* handler, so it fires once per
    /// module event, after the log line.
    /// </summary>
    public event _ICooMonitorEvents_VistaPartitionNumResultEventHandler? VistaPartitionNumResult;
    public event _ICooMonitorEvents_VistaZoneNumResultEventHandler? VistaZoneNumResult;
    public event _ICooMonitorEvents_VistaZoneInfoResultEventHandler? VistaZoneInfoResult;
    public event _ICooMonitorEvents_VistaZoneListByStateResultEventHandler? VistaZoneListByStateResult;
    public event _ICooMonitorEvents_VistaPanelStatusExEventHandler? VistaPanelStatusEx;
    public event _ICooMonitorEvents_VistaArmPartitionResultEventHandler? VistaArmPartitionResult;
    public event _ICooMonitorEvents_VistaDisarmPartitionResultEventHandler? VistaDisarmPartitionResult;
    public event _ICooMonitorEvents_VistaPartitionStatusEventHandler? VistaPartitionStatus;

    /// <summary>
    /// Shuts down the module running now, if any, and starts a new one listening for panels on the
    /// port, with every _module_* handler of this class attached.
    /// </summary>
    public ValueTask Restart(int port, CancellationToken token)
    {
        // Cancellation is checked only here, before anything changes; once the old monitor is shut
        // down, the rest runs to the end regardless of the token.
        token.ThrowIfCancellationRequested();
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport: Restart on port {port}");
        // On the first call _module is null and nothing is shut down; on later calls the old
        // monitor is stopped before the new one starts on the port.
        _module?.Shutdown();
        _module = new CooMonitor();
        // All handlers are attached before Startup, so events the new monitor raises once it is
        // listening reach them.
        _module.DeviceConnected += _module_DeviceConnected;
        _module.DeviceDisConnected += _module_DeviceDisConnected;
        _module.VistaCIDReport += _module_VistaCIDReport;
        _module.VistaPanelStatusEx += _module_VistaPanelStatusEx;
        _module.VistaPartitionStatus += _module_VistaPartitionStatus;
        _module.VistaPartitionNumResult += _module_VistaPartitionNumResult;
        _module.VistaZoneNumResult += _module_VistaZoneNumResult;
        _module.VistaZoneInfoResult += _module_VistaZoneInfoResult;
        _module.VistaZoneListByStateResult += _module_VistaZoneListByStateResult;
        _module.VistaArmPartitionResult += _module_VistaArmPartitionResult;
        _module.VistaDisarmPartitionResult += _module_VistaDisarmPartitionResult;
        _module.VistaUserLevelResult += _module_VistaUserLevelResult;
        _module.VistaPartitionDesc += _module_VistaPartitionDesc;
        _module.VistaProgramReport += _module_VistaProgramReport;
        _module.LRRQueryResult += _module_LRRQueryResult;
        _module.FaultRestore += _module_FaultRestore;
        _module.SoftZoneAlarm += _module_SoftZoneAlarm;
        _module.NewTrouble += _module_NewTrouble;
        _module.NewAlarm += _module_NewAlarm;
        _module.DuressReport += _module_DuressReport;
        _module.ArmReport += _module_ArmReport;
        _module.PanelDisConnected += _module_PanelDisConnected;
        _module.PanelConnected += _module_PanelConnected;
        _module.VistaPanelStatus += _module_VistaPanelStatus;
        _module.PanelStatusEx += _module_PanelStatusEx;
        _module.PanelStatus += _module_PanelStatus;
        // Startup runs synchronously, so any exception it throws leaves Restart directly rather
        // than through the returned ValueTask, and _module already refers to the new monitor.
        _module.Startup(port);
        // All work is done by this point, so awaiting the result never yields.
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Stops the monitor made by the latest Restart; each earlier monitor was already shut down
    /// when Restart replaced it.
    /// </summary>
    public void Dispose()
    {
        _module.Shutdown();
    }

    /// <summary>
    /// Calls the current _module synchronously and wraps its int. Partition counts the module
    /// reports arrive separately through VistaPartitionNumResult, which this class relays.
    /// </summary>
    public ValueTask<int> GetPartitions(string mac) => ValueTask.FromResult(_module.VistaGetPartitionNum(mac));

    /// <summary>
    /// Zone counts the module reports arrive through the relayed VistaZoneNumResult event.
    /// </summary>
    public ValueTask<int> GetZones(string mac, int partition) => ValueTask.FromResult(_module.VistaGetZoneNumber(mac, partition));

    /// <summary>
    /// The zone argument goes to VistaGetZoneInfo as its third parameter. Zone details the module
    /// reports arrive through the relayed VistaZoneInfoResult.
    /// </summary>
    public ValueTask<int> GetZone(string mac, int partition, int zone) => ValueTask.FromResult(_module.VistaGetZoneInfo(mac, partition, zone));

    /// <summary>
    /// zoneType is passed straight through; lists the module reports arrive as a string through the
    /// relayed VistaZoneListByStateResult.
    /// </summary>
    public ValueTask<int> GetStatesZone(string mac, int partition, ZoneType zoneType) => ValueTask.FromResult(_module.VistaGetZoneListByState(mac, partition, zoneType));

    /// <summary>
    /// The int from VistaQueryPanelStatus is returned as is; this class does not interpret it.
    /// </summary>
    public ValueTask<int> GetPanelState(string mac) => ValueTask.FromResult(_module.VistaQueryPanelStatus(mac));

    public ValueTask<int> GetPartitionState(string mac, int lPartitionNo) => ValueTask.FromResult(_module.VistaQueryPartitionStatus(mac, lPartitionNo));

    /// <summary>
    /// The code is forwarded unchanged; outcomes the module reports arrive through the relayed
    /// VistaArmPartitionResult.
    /// </summary>
    public ValueTask<int> Arm(string mac, int partition, ArmType armType, string code) => ValueTask.FromResult(_module.VistaArmPartition(mac, partition, armType, code));

    /// <summary>
    /// Like Arm, the code is forwarded unchanged; outcomes arrive through
    /// VistaDisarmPartitionResult.
    /// </summary>
    public ValueTask<int> Disarm(string mac, int partition, string code) => ValueTask.FromResult(_module.VistaDisarmPartition(mac, partition, code));

    /// <summary>
    /// zones is passed as a single string straight to VistaByPassZone with no parsing here, and
    /// unlike Arm and Disarm, this class relays no result event for it.
    /// </summary>
    public ValueTask<int> Bypass(string mac, string zones, string code) => ValueTask.FromResult(_module.VistaByPassZone(mac, zones, code));

    /// <summary>
    /// Replaced on every Restart; the query methods and Dispose act on whichever instance was
    /// assigned last.
    /// </summary>
    private IPModuleLib.CooMonitor _module;

    /// <summary>
    /// Receives connect, disconnect and CID reports directly rather than through events.
    /// </summary>
    private IManagerTransport _manager;
    
    #region Unuse function

    /// <summary>
    /// Handlers in this region are attached in Restart but only write a log line; nothing reaches
    /// the manager or any subscriber.
    /// </summary>
    private void _module_VistaUserLevelResult(string strMac, VistaCalErrorCode errCode, string strUserCode, int lLevel)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaUserLevelResult: {strMac}, {errCode}, {strUserCode}, {lLevel}");
    }

    private void _module_VistaPartitionDesc(string strMac, VistaCalErrorCode errCode, int lPartitionNo, string strDesc)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaPartitionDesc: {strMac}, {errCode}, {lPartitionNo}, {strDesc}");
    }

    private void _module_VistaProgramReport(string strMac, int lPlayback, int lState)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaProgramReport: {strMac}, {lPlayback}, {lState}");
    }

    private void _module_LRRQueryResult(string strMac, int lSuccess, int LRR)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: LRRQueryResult: {strMac}, {lSuccess}, {LRR}");
    }

    private void _module_FaultRestore(string strMac, string strTime, int lPlayback, int lZone)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: FaultRestore: {strMac}, {strTime}, {lPlayback}, {lZone}");
    }

    private void _module_SoftZoneAlarm(string strMac, string strTime, int lPlayback, SoftZoneType Zone, int lState)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: SoftZoneAlarm: {strMac}, {strTime}, {lPlayback}, {Zone}, {lState}");
    }

    private void _module_NewTrouble(string strMac, string strTime, int lPlayback, int lZone, int lState)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: NewTrouble: {strMac}, {strTime}, {lPlayback}, {lZone}, {lState}");
    }

    private void _module_NewAlarm(string strMac, string strTime, int lPlayback, int lZone, int lState)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: NewAlarm: {strMac}, {strTime}, {lPlayback}, {lZone}, {lState}");
    }

    private void _module_DuressReport(string strMac, string strTime, int lPlayback, int lArmed, int lUser)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: DuressReport: {strMac}, {strTime}, {lPlayback}, {lArmed}, {lUser}");
    }

    private void _module_ArmReport(string strMac, string strTime, int lPlayback, int lArmed, int lUser)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: ArmReport: {strMac}, {strTime}, {lPlayback}, {lArmed}, {lUser}");
    }

    /// <summary>
    /// Only logged; through this class the manager learns of lost connections solely from
    /// DeviceDisConnected.
    /// </summary>
    private void _module_PanelDisConnected(string strMac, string strTime, int lPlayback)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: PanelDisConnected: {strMac}, {strTime}, {lPlayback}");
    }

    private void _module_PanelConnected(string strMac, string strTime, int lPlayback)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: PanelConnected: {strMac}, {strTime}, {lPlayback}");
    }

    private void _module_VistaPanelStatus(string strMac, string strInfo, int ShowCursor, int CursorPos, int lPlayback, int lState, int Zone)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: VistaPanelStatus: {strMac}, {strInfo}, {ShowCursor}, {CursorPos}, {lPlayback}, {lState}, {Zone}");
    }

    /// <summary>
    /// The four bit arguments are logged as plain decimal ints, because interpolation formats an
    /// int without any bit layout.
    /// </summary>
    private void _module_PanelStatusEx(string strMac, string strTime, int lPlayback, int AlarmBit, int FaultBit, int TroubleBit, int ByPassedBit)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: PanelStatusEx: {strMac}, {strTime}, {lPlayback}, {AlarmBit}, {FaultBit}, {TroubleBit}, {ByPassedBit}");
    }

    private void _module_PanelStatus(string strMac, string strTime, int lPlayback, ZoneType zt, int ZoneBit)
    {
        _transportLogger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Transport event: PanelStatus: {strMac}, {strTime}, {lPlayback}, {zt}, {ZoneBit}");
    }

    /// <summary>
    /// Declared inside the region but used by every handler and by Restart; readonly and set once
    /// in the constructor.
    /// </summary>
    private readonly ILogger<HoneyTransport> _transportLogger;

    #endregion
}
