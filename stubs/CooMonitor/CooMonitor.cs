// Stand-in for the COM monitor component IPModuleLib.CooMonitor (the alarm-panel IP-module
// server that part 042 drives through part 028's interop declarations). There is no COM here:
// this class keeps the connected panels, their partitions, zones and states in memory and
// answers each Vista* request by raising the matching event from another thread, as the
// component does. Only the members 042 calls are here.
//
// Startup(port) listens on 127.0.0.1:port for panels. A panel is one TCP connection speaking
// text lines:
//   panel MAC PARTITIONS ZONES [CODE]   the panel connects: PARTITIONS partitions of ZONES zones each
//                                       (zones numbered 1.. across the panel), user code CODE (1234)
//   zone N STATE                        zone N becomes normal, alarm, fault, trouble or bypass
//   cid CID PARTITION ZONE              the panel reports a Contact ID event (VistaCIDReport)
// Closing the connection disconnects the panel, unless it has connected again since. Every
// request the monitor sends to the panel is written back on its connection as a line
// "> REQUEST ... RESULT".
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace IPModuleLib;

public class CooMonitor
{
    private class Zone
    {
        public int No;
        public int Partition;
        public VistaZoneType Type;
        public VistaDeviceType DeviceType;
        public string Desc;
        public ZoneType? State;
    }

    private class Panel
    {
        public string Mac;
        public string Code;
        public int Partitions;
        public List<Zone> Zones = new();
        public Dictionary<int, int> PartitionState = new();
        public StreamWriter Writer;
    }

    private readonly Dictionary<string, Panel> _panels = new();
    private TcpListener _listener;

    public event _ICooMonitorEvents_DeviceConnectedEventHandler DeviceConnected;
    public event _ICooMonitorEvents_DeviceDisConnectedEventHandler DeviceDisConnected;
    public event _ICooMonitorEvents_VistaCIDReportEventHandler VistaCIDReport;
    public event _ICooMonitorEvents_VistaPanelStatusExEventHandler VistaPanelStatusEx;
    public event _ICooMonitorEvents_VistaPartitionStatusEventHandler VistaPartitionStatus;
    public event _ICooMonitorEvents_VistaPartitionNumResultEventHandler VistaPartitionNumResult;
    public event _ICooMonitorEvents_VistaZoneNumResultEventHandler VistaZoneNumResult;
    public event _ICooMonitorEvents_VistaZoneInfoResultEventHandler VistaZoneInfoResult;
    public event _ICooMonitorEvents_VistaZoneListByStateResultEventHandler VistaZoneListByStateResult;
    public event _ICooMonitorEvents_VistaArmPartitionResultEventHandler VistaArmPartitionResult;
    public event _ICooMonitorEvents_VistaDisarmPartitionResultEventHandler VistaDisarmPartitionResult;
    // Reports the panels of this stand-in never send (042 only logs them).
    public event _ICooMonitorEvents_VistaUserLevelResultEventHandler VistaUserLevelResult;
    public event _ICooMonitorEvents_VistaPartitionDescEventHandler VistaPartitionDesc;
    public event _ICooMonitorEvents_VistaProgramReportEventHandler VistaProgramReport;
    public event _ICooMonitorEvents_LRRQueryResultEventHandler LRRQueryResult;
    public event _ICooMonitorEvents_FaultRestoreEventHandler FaultRestore;
    public event _ICooMonitorEvents_SoftZoneAlarmEventHandler SoftZoneAlarm;
    public event _ICooMonitorEvents_NewTroubleEventHandler NewTrouble;
    public event _ICooMonitorEvents_NewAlarmEventHandler NewAlarm;
    public event _ICooMonitorEvents_DuressReportEventHandler DuressReport;
    public event _ICooMonitorEvents_ArmReportEventHandler ArmReport;
    public event _ICooMonitorEvents_PanelDisConnectedEventHandler PanelDisConnected;
    public event _ICooMonitorEvents_PanelConnectedEventHandler PanelConnected;
    public event _ICooMonitorEvents_VistaPanelStatusEventHandler VistaPanelStatus;
    public event _ICooMonitorEvents_PanelStatusExEventHandler PanelStatusEx;
    public event _ICooMonitorEvents_PanelStatusEventHandler PanelStatus;

    public int Startup(int lPort)
    {
        _listener = new TcpListener(IPAddress.Loopback, lPort);
        _listener.Start();
        _ = AcceptAsync(_listener);
        return 0;
    }

    public void Shutdown()
    {
        _listener?.Stop();
        lock (_panels)
        {
            foreach (var p in _panels.Values)
            {
                p.Writer.BaseStream.Close();
            }
        }
    }

    private async Task AcceptAsync(TcpListener listener)
    {
        try
        {
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client));
            }
        }
        catch (Exception)
        {
            // listener stopped
        }
    }

    private void Serve(TcpClient client)
    {
        var stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.ASCII);
        var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\n" };
        Panel panel = null;
        try
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (a.Length == 0) continue;
                if (a[0] == "panel" && a.Length >= 4 && panel == null)
                {
                    panel = new Panel { Mac = a[1], Partitions = int.Parse(a[2]), Code = a.Length > 4 ? a[4] : "1234", Writer = writer };
                    int perPartition = int.Parse(a[3]);
                    for (int p = 1; p <= panel.Partitions; p++)
                    {
                        panel.PartitionState[p] = (int)VistaPanelState.VistaReady;
                        for (int z = 1; z <= perPartition; z++)
                        {
                            int no = panel.Zones.Count + 1;
                            panel.Zones.Add(new Zone { No = no, Partition = p, Type = VistaZoneType.VZS_PERIMETER_BURGLARY, DeviceType = VistaDeviceType.VDT_UNUSEDDEVICE, Desc = $"ZONE {no}" });
                        }
                    }
                    // Connects and disconnects are raised under the lock, one at a time and in
                    // the order the panels' entries change.
                    lock (_panels)
                    {
                        _panels[panel.Mac] = panel;
                        DeviceConnected?.Invoke(panel.Mac);
                    }
                }
                else if (a[0] == "zone" && a.Length == 3 && panel != null)
                {
                    lock (_panels)
                    {
                        var zone = panel.Zones.FirstOrDefault(z => z.No == int.Parse(a[1]));
                        if (zone == null) { writer.WriteLine("? no zone " + a[1]); continue; }
                        zone.State = a[2] switch { "alarm" => ZoneType.AlarmZone, "fault" => ZoneType.FaultedZone, "trouble" => ZoneType.TroubleZone, "bypass" => ZoneType.BypassedZone, _ => null };
                    }
                }
                else if (a[0] == "cid" && a.Length == 4 && panel != null)
                {
                    VistaCIDReport?.Invoke(panel.Mac, 0, "1234", 1, a[1], a[2], 1, a[3]);
                }
                else
                {
                    writer.WriteLine("? " + line);
                }
            }
        }
        catch (Exception)
        {
            // connection closed
        }
        client.Close();
        // A panel that has connected again meanwhile keeps its newer connection: only the
        // MAC's current connection disconnects it.
        lock (_panels)
        {
            if (panel != null && _panels.GetValueOrDefault(panel.Mac) == panel)
            {
                _panels.Remove(panel.Mac);
                DeviceDisConnected?.Invoke(panel.Mac);
            }
        }
    }

    // A request reaches only a connected panel: VEC_OK when it was sent, VEC_GOTOFAILED when no
    // panel of that MAC is connected. The answer comes later as the event.
    private int Send(string strMac, string request, Func<Panel, string> answer)
    {
        Panel panel;
        lock (_panels)
        {
            if (!_panels.TryGetValue(strMac, out panel))
            {
                return (int)VistaCalErrorCode.VEC_GOTOFAILED;
            }
        }
        Task.Run(() =>
        {
            string result;
            lock (_panels) result = answer(panel);
            try { panel.Writer.WriteLine($"> {request} {result}"); } catch (Exception) { }
        });
        return (int)VistaCalErrorCode.VEC_OK;
    }

    private static VistaCalErrorCode CheckPartition(Panel p, int part) =>
        part >= 1 && part <= p.Partitions ? VistaCalErrorCode.VEC_OK : VistaCalErrorCode.VEC_PARTITIONNO_INVALID;

    public int VistaGetPartitionNum(string strMac) => Send(strMac, "partitions", p =>
    {
        VistaPartitionNumResult?.Invoke(p.Mac, VistaCalErrorCode.VEC_OK, p.Partitions);
        return p.Partitions.ToString();
    });

    public int VistaGetZoneNumber(string strMac, int lPartitionNo) => Send(strMac, $"zones {lPartitionNo}", p =>
    {
        var err = CheckPartition(p, lPartitionNo);
        int n = p.Zones.Count(z => z.Partition == lPartitionNo);
        VistaZoneNumResult?.Invoke(p.Mac, err, lPartitionNo, n);
        return $"{n} {err}";
    });

    // lZoneIndex counts the zones of the partition from 1.
    public int VistaGetZoneInfo(string strMac, int lPartitionNo, int lZoneIndex) => Send(strMac, $"zone {lPartitionNo} {lZoneIndex}", p =>
    {
        var zone = p.Zones.Where(z => z.Partition == lPartitionNo).ElementAtOrDefault(lZoneIndex - 1);
        var err = zone == null ? VistaCalErrorCode.VEC_ZONENO_INVALID : VistaCalErrorCode.VEC_OK;
        VistaZoneInfoResult?.Invoke(p.Mac, err, lPartitionNo, lZoneIndex, zone?.No ?? 0,
            zone?.Type ?? VistaZoneType.VZS_UNUSEDZONE, zone?.DeviceType ?? VistaDeviceType.VDT_UNUSEDDEVICE, zone?.Desc ?? "");
        return $"{zone?.No ?? 0} {err}";
    });

    // The zones of the partition in that state, as a list of three-digit numbers ("001, 004").
    public int VistaGetZoneListByState(string strMac, int lPartitionNo, ZoneType lState) => Send(strMac, $"list {lPartitionNo} {lState}", p =>
    {
        var list = string.Join(", ", p.Zones.Where(z => z.Partition == lPartitionNo && z.State == lState).Select(z => z.No.ToString("000")));
        VistaZoneListByStateResult?.Invoke(p.Mac, CheckPartition(p, lPartitionNo), lPartitionNo, (int)lState, list);
        return "[" + list + "]";
    });

    public int VistaQueryPanelStatus(string strMac) => Send(strMac, "status", p =>
    {
        VistaPanelStatusEx?.Invoke(p.Mac, SystemState.SS_ONLINE, PowerState.PS_ACON, BatteryState.BS_NORMAL, CommState.CS_NORMAL);
        return "online";
    });

    // lState: the partition's VistaPanelState bits.
    public int VistaQueryPartitionStatus(string strMac, int lPartitionNo) => Send(strMac, $"pstatus {lPartitionNo}", p =>
    {
        var err = CheckPartition(p, lPartitionNo);
        int state = p.PartitionState.GetValueOrDefault(lPartitionNo);
        VistaPartitionStatus?.Invoke(p.Mac, err, lPartitionNo, state);
        return $"{state} {err}";
    });

    public int VistaArmPartition(string strMac, int lPartitionNo, ArmType armType, string strUserCode) => Send(strMac, $"arm {lPartitionNo} {armType}", p =>
    {
        var err = CheckPartition(p, lPartitionNo);
        if (err == VistaCalErrorCode.VEC_OK && strUserCode != p.Code) err = VistaCalErrorCode.VEC_USERCODE_INVALID;
        if (err == VistaCalErrorCode.VEC_OK)
        {
            p.PartitionState[lPartitionNo] = (int)(armType switch
            {
                ArmType.AT_STAY => VistaPanelState.VistaArmStay,
                ArmType.AT_INSTANT => VistaPanelState.VistaArmStay | VistaPanelState.VistaArmInstant,
                ArmType.AT_MAXIMUM => VistaPanelState.VistaArmAway | VistaPanelState.VistaArmInstant,
                _ => VistaPanelState.VistaArmAway,
            });
        }
        VistaArmPartitionResult?.Invoke(p.Mac, err, lPartitionNo);
        return err.ToString();
    });

    public int VistaDisarmPartition(string strMac, int lPartitionNo, string strUserCode) => Send(strMac, $"disarm {lPartitionNo}", p =>
    {
        var err = CheckPartition(p, lPartitionNo);
        if (err == VistaCalErrorCode.VEC_OK && strUserCode != p.Code) err = VistaCalErrorCode.VEC_USERCODE_INVALID;
        if (err == VistaCalErrorCode.VEC_OK) p.PartitionState[lPartitionNo] = (int)VistaPanelState.VistaReady;
        VistaDisarmPartitionResult?.Invoke(p.Mac, err, lPartitionNo);
        return err.ToString();
    });

    // strZones: zone numbers separated by commas or spaces.
    public int VistaByPassZone(string strMac, string strZones, string strUserCode) => Send(strMac, $"bypass {strZones}", p =>
    {
        if (strUserCode != p.Code) return VistaCalErrorCode.VEC_USERCODE_INVALID.ToString();
        var done = new List<string>();
        foreach (var s in strZones.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            var zone = int.TryParse(s, out int no) ? p.Zones.FirstOrDefault(z => z.No == no) : null;
            if (zone == null) continue;
            zone.State = ZoneType.BypassedZone;
            done.Add(zone.No.ToString("000"));
        }
        return done.Count == 0 ? VistaCalErrorCode.VEC_BYPASS_NUM_INVALID.ToString() : string.Join(",", done);
    });
}
