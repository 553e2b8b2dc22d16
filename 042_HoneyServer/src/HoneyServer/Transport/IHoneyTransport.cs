/*
 * Describes the transport to the IP module. Restart takes a port and a token. Query methods return
 * ValueTask<int> per MAC, partition or zone. The Vista events expose partition, zone, panel-status
 * and arm or disarm result callbacks for subscribers to handle.
 */
using IPModuleLib;

namespace HoneyServer.Transport;

public interface IHoneyTransport : IDisposable
{
    ValueTask Restart(int port, CancellationToken token);

    event _ICooMonitorEvents_VistaPartitionNumResultEventHandler VistaPartitionNumResult;
    event _ICooMonitorEvents_VistaZoneNumResultEventHandler VistaZoneNumResult;
    event _ICooMonitorEvents_VistaZoneInfoResultEventHandler VistaZoneInfoResult;
    event _ICooMonitorEvents_VistaZoneListByStateResultEventHandler VistaZoneListByStateResult;
    event _ICooMonitorEvents_VistaPanelStatusExEventHandler VistaPanelStatusEx;
    event _ICooMonitorEvents_VistaArmPartitionResultEventHandler VistaArmPartitionResult;
    event _ICooMonitorEvents_VistaDisarmPartitionResultEventHandler VistaDisarmPartitionResult;
    event _ICooMonitorEvents_VistaPartitionStatusEventHandler VistaPartitionStatus;

    ValueTask<int> GetPartitions(string mac);
    ValueTask<int> GetZones(string mac, int partitions);
    ValueTask<int> GetZone(string mac, int partition, int zone);
    ValueTask<int> GetStatesZone(string mac, int partition, ZoneType zoneType);
    ValueTask<int> GetPanelState(string mac);
    ValueTask<int> GetPartitionState(string mac, int lPartitionNo);

    /// <summary>
    /// Arm, Disarm and Bypass take the same arguments as the IManagerServer methods but return an
    /// int rather than a result object.
    /// </summary>
    public ValueTask<int> Arm(string mac, int partition, ArmType armType, string code);
    public ValueTask<int> Disarm(string mac, int partition, string code);
    public ValueTask<int> Bypass(string mac, string zones, string code);
}
