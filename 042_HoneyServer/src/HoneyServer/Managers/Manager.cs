/*
 * Links a device transport to the server side. Connect and disconnect callbacks keep the set of
 * panel MACs, CID callbacks queue events, and result handlers pass transport replies through
 * one-slot channels to request methods that await them for up to 60 seconds. Configuration reads,
 * arm, disarm and bypass are queued as delegates on a command channel, and each caller awaits a
 * TaskCompletionSource that the delegate completes. The command loop runs these delegates one at a
 * time, cancelling the background state poll first, and restarts the poll when idle once ReadEvent
 * has supplied a controller list.
 */
using HoneyServer.Managers;
using HoneyServer.Transport;
using IPModuleLib;
using Microsoft.AspNetCore.SignalR;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading.Channels;

namespace HoneyServer.Managers;
public partial class Manager(ILogger<Manager> logger) : IManagerTransport, IDisposable, IManagerServer
{
    /// <summary>
    /// Starts at 0, so the first SetPort call with any non-zero port restarts the transport.
    /// </summary>
    int _portHoneyWell = 0;
    private IHoneyTransport _transport;
    /// <summary>
    /// MACs of currently connected panels; every read and write takes a lock on the set itself,
    /// because device callbacks and request threads touch it concurrently.
    /// </summary>
    private HashSet<string> _macs = [];
    /// <summary>
    /// CID events wait here in arrival order until ReadEvent takes them, one per call.
    /// </summary>
    private ConcurrentQueue<ControllerProtocol> _request = [];
    private readonly ILogger<Manager> _logger = logger;
    private readonly CancellationToken _cancellationToken;

    private bool _isReadingStates = false;

    /// <summary>
    /// Stays null until the first ReadEvent call, and while it is null the command loop never
    /// starts a state poll.
    /// </summary>
    private HoneywelCount _hConfiguration;

    // Каналы для асинхронной передачи данных:
    private readonly Channel<HoneywellStates> _statesChannel = Channel.CreateBounded<HoneywellStates>(1);

    /// <summary>
    /// Token source and task of the running state poll, replaced each time the command loop starts
    /// a new poll.
    /// </summary>
    private CancellationTokenSource _readStatesCts;
    private Task _readStatesTask;

    /// <summary>
    /// Each reply channel holds one item, so a request method must read the reply before the next
    /// one of its kind can be stored.
    /// </summary>
    private readonly Channel<int> _partitionChannel = Channel.CreateBounded<int>(1);
    private readonly Channel<int> _zoneCountChannel = Channel.CreateBounded<int>(1);
    private readonly Channel<HoneywellZone> _zoneChannel = Channel.CreateBounded<HoneywellZone>(1);
    private readonly Channel<StatePartition> _partitionStatusChannel = Channel.CreateBounded<StatePartition>(1);
    private readonly Channel<HoneywellPanelState> _panelStateChannel = Channel.CreateBounded<HoneywellPanelState>(1);
    private readonly Channel<string> _stateChannel = Channel.CreateBounded<string>(1);
    /// <summary>
    /// Up to ten queued commands; once ten are waiting, a further WriteAsync waits until the loop
    /// takes one.
    /// </summary>
    private readonly Channel<Func<Task>> _commandChannel = Channel.CreateBounded<Func<Task>>(10);
    /// <summary>
    /// Cancelling this ends the command loop, and through the linked token source it also cancels a
    /// running poll.
    /// </summary>
    private readonly CancellationTokenSource _ctsForCommands = new();
    /// <summary>
    /// Обработчик отключения устройства
    /// </summary>
    /// <param name="strMac"></param>
    public void ModuleDeviceDisConnected(string strMac)
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Device disconnected: {strMac}");
        // Removing a MAC that is not in the set does nothing.
        lock (_macs) _ = _macs.Remove(strMac);
    }
    /// <summary>
    /// Обработчик подключения устройства
    /// </summary>
    /// <param name="strMac"></param>
    public void ModuleDeviceConnected(string strMac)
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Device connected: {strMac}");
        // A repeated connect for the same MAC leaves a single entry, because the set ignores
        // duplicates.
        lock (_macs) _ = _macs.Add(strMac);
    }
    /// <summary>
    /// Обработчик события CID
    /// </summary>
    /// <param name="strMac"></param>
    /// <param name="lPlayback"></param>
    /// <param name="Acct"></param>
    /// <param name="IsNewEvent"></param>
    /// <param name="CID"></param>
    /// <param name="SubSystemID"></param>
    /// <param name="IsZone"></param>
    /// <param name="strCode"></param>
    public void ModuleDeviceCID(string strMac, int lPlayback, string Acct, int IsNewEvent, string CID, string SubSystemID, int IsZone, string strCode)
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] ModuleDeviceCID: mac: {strMac}, lPlayback: {lPlayback}, Acct: {Acct}, IsNewEvent: {IsNewEvent}, CID: {CID}, SubSystemID: {SubSystemID}, IsZone: {IsZone}, strCode: {strCode}");
        // Each event waits here until a ReadEvent call dequeues it, so a burst of five events
        // needs five ReadEvent calls to deliver them all.
        _request.Enqueue(new ControllerProtocol(strMac, lPlayback, Acct, IsNewEvent, CID, SubSystemID, IsZone, strCode));
    }
    /// <summary>
    /// Обработка команд
    /// </summary>
    /// <returns></returns>
    private async Task ProcessCommandsAsync()
    {
        // Each pass either runs one queued command or, when none is queued, makes sure a poll is
        // running and then waits 300 ms.
        while (!_ctsForCommands.IsCancellationRequested)
        {
            try
            {
                if (_commandChannel.Reader.TryRead(out var command))
                {
                    // Перед любой командой останавливаем фоновое чтение, если оно выполняется
                    if (_readStatesCts != null && _readStatesTask != null && !_readStatesTask.IsCompleted)
                    {
                        // The poll and a command share the same reply channels, so the poll has to
                        // stop before the command sends its own requests.
                        _readStatesCts.Cancel();
                        try
                        {
                            await _readStatesTask;
                        }
                        // A poll that ends with an error, too, lets the command run.
                        catch (Exception)
                        {
                        }
                    }

                    // Commands run one at a time: the next one is read only after this await
                    // returns.
                    await command();
                    // Фоновое чтение возобновится только после выполнения команды
                }
                else
                {
                    // Если нет команды и фоновое чтение не активно – запускаем его
                    // (once a client has given the panels to poll through /Events).
                    if (_hConfiguration != null && (_readStatesTask == null || _readStatesTask.IsCompleted))
                    {
                        // Linked to the command token, so shutting down the loop also cancels this
                        // poll.
                        _readStatesCts = CancellationTokenSource.CreateLinkedTokenSource(_ctsForCommands.Token);
                        _readStatesTask = Task.Run(async () =>
                        {
                            // ReadStates yields one result per connected panel, so each panel
                            // becomes its own item on the states channel.
                            await foreach (var states in ReadStates(_hConfiguration, _readStatesCts.Token))
                            {
                                var panels = new List<HoneywellMACStates>() { states };

                                // The states channel holds one item, so this write waits until
                                // ReadEvent takes the previous result (or a command cancels the
                                // poll); a poll cycle never overwrites unread states.
                                await _statesChannel.Writer.WriteAsync(new HoneywellStates(panels), _readStatesCts.Token);
                            }
                        }, _readStatesCts.Token);
                    }
                    // Cancelling the command token makes this delay throw
                    // OperationCanceledException, which ends the loop below.
                    await Task.Delay(300, _ctsForCommands.Token); // Пауза для снижения нагрузки
                }
            }
            catch (ChannelClosedException)
            {
                break;  // Выходим из цикла, если Channel закрыт
            }
            catch (OperationCanceledException)
            {
                break; // Завершаем цикл при отмене
            }
            catch (Exception ex)
            {
                // Other exceptions are logged and the loop keeps going.
                _logger.LogError(ex, "ProcessCommandsAsync error");
            }
            // Runs after every pass, including the pass that ran a command.
            await Task.Delay(50);
        }
    }
    /// <summary>
    /// Очистка буфера каналов из-за того, что 
    /// при останов// фонового спроса информации о устройстве // успел поставить в канал результат 
    /// потом он хранится там как не нужный результат, а надо чистый       
    /// </summary>
    /// <returns></returns>
    public async Task ClearChannelBuffer()
    {
        // Reads until the channel is empty. A poll that is blocked in WriteAsync can still add its
        // item as soon as the slot is freed.
        while (_statesChannel.Reader.TryRead(out var m))
        {
        }
    }
    public async Task<HoneywellConfiguration> ReadConfigurationPanels()
    {
        // Completed inside the queued delegate, so the caller gets the result, or the exception,
        // only after the command loop has run it.
        var tcs = new TaskCompletionSource<HoneywellConfiguration>();
        Func<Task> cmd = async () =>
        {
            try
            {
                _logger.LogInformation("Reading configuration panels...");
                List<HoneywellMAC> panels = [];
                // Partitions are read for each panel connected when the read starts; connect and
                // disconnect events change the set meanwhile, so the loop runs over a copy.
                string[] macs;
                lock (_macs) macs = [.. _macs];
                foreach (var mac in macs)
                {
                    var partitions = await GetPartitionsAsync(mac);
                    panels.Add(new HoneywellMAC(mac, partitions));
                }
                _logger.LogInformation($"Configuration panels read successfully.");
                // Each panel gets one entry per partition number reported by the transport; zones
                // are not read here.
                tcs.SetResult(new HoneywellConfiguration(panels));
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }
        };
        // No token is passed, so when ten commands are already queued this call waits for a free
        // slot.
        await _commandChannel.Writer.WriteAsync(cmd);
        return await tcs.Task;
    }
    private async Task<List<HoneywellPartitions>> GetPartitionsAsync(string mac)
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Getting partitions for MAC: {mac}");
        List<HoneywellPartitions> partitions = [];
        int resp = await _transport.GetPartitions(mac);
        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        // If no count arrives within 60 seconds, ReadAsync throws OperationCanceledException; in
        // ReadConfigurationPanels that exception reaches the caller through the
        // TaskCompletionSource.
        int partitn = await _partitionChannel.Reader.ReadAsync(cts.Token);
        // Partitions are numbered from 1. A count of 3 adds three empty entries, standing for
        // partitions 1, 2 and 3, and a count of 0 adds none.
        for (int partN = 1; partN <= partitn; partN++)
        {
            partitions.Add(new HoneywellPartitions([]));
        }
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Partitions for MAC: {mac} obtained successfully.");
        return partitions;
    }
    /// <summary>
    /// Unlike the queued commands, this sends its requests directly and does not pause the
    /// background poll.
    /// </summary>
    public async Task<List<HoneywellZone>> GetZonesAsync(string mac, int partitionNumber)
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Getting zones for MAC: {mac}, Partition: {partitionNumber}");
        List<HoneywellZone> zones = [];
        int resp = await _transport.GetZones(mac, partitionNumber);
        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        int zoneCount = await _zoneCountChannel.Reader.ReadAsync(cts.Token);
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Zones count for MAC: {mac}, Partition: {partitionNumber} Count: {zoneCount}");
        // Zones are fetched one after another, each waiting for its own reply, so a count of 4
        // means four request and reply round trips.
        for (int zoneN = 1; zoneN <= zoneCount; zoneN++)
        {
            var zone = await GetZoneAsync(mac, partitionNumber, zoneN);
            zones.Add(zone);
        }
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Zones for MAC: {mac}, Partition: {partitionNumber} obtained successfully.");
        return zones;
    }
    private async Task<HoneywellZone> GetZoneAsync(string mac, int partitionNumber, int zoneNumber)
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Getting zone info for MAC: {mac}, Partition: {partitionNumber}, Zone: {zoneNumber}");
        int resp = await _transport.GetZone(mac, partitionNumber, zoneNumber);
        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        HoneywellZone honeywellZone = await _zoneChannel.Reader.ReadAsync(cts.Token);
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Zone info for MAC: {mac}, Partition: {partitionNumber}, Zone: {zoneNumber} obtained successfully.");
        return honeywellZone;
    }

    /// <summary>
    /// Чтение запроса
    /// </summary>
    /// <param name="hc"></param>
    /// <returns></returns>
    public async Task<HoneywellProtocol> ReadEvent(HoneywelCount hc)
    {
        _logger.LogInformation("Reading event...");
        // The command loop reads this on its next idle pass to decide which panels to poll.
        _hConfiguration = hc;

        MacProtocol m;
        // Copied under the lock, so the result lists the MACs connected at this moment.
        lock (_macs) m = new([.. _macs]);

        // Takes at most one event; when the queue is empty, events is null.
        _request.TryDequeue(out ControllerProtocol? events);

        // Taking the stored result frees the slot, which lets a poll that is waiting to write its
        // next result go on; when nothing is stored, panels is null.
        _statesChannel.Reader.TryRead(out var panels);

        _logger.LogInformation($"Event read successfully.");

        return new HoneywellProtocol(m, events, panels);
    }
    public async IAsyncEnumerable<HoneywellMACStates> ReadStates(HoneywelCount hc, [EnumeratorCancellation] CancellationToken token = default)
    {
        _logger.LogInformation("Reading states...");
        // список панелей
        var panelsToConsider = hc.Controllers
        .Where(c => { lock (_macs) return _macs.Contains(c.Mac); });
        // Перебираем все панели
        foreach (var controller in panelsToConsider)
        {
            token.ThrowIfCancellationRequested();
            List<HoneywellPartitionsStates> partitionsList = [];
            // Запрашиваем Состояние панели
            var panelState = await GetPanelStateAsync(controller.Mac, token);

            var macStates = new HoneywellMACStates(panelState, controller.Mac, partitionsList);
            // Перебираем все разделы на панели
            for (int partN = 1; partN <= controller.Partitions.Count; partN++)
            {
                token.ThrowIfCancellationRequested();
                List<HoneywellZoneState> zonesList = [];
                // Перебираем все типы зон
                foreach (var zoneType in Enum.GetValues(typeof(ZoneType)).Cast<ZoneType>().Take(4))
                {
                    token.ThrowIfCancellationRequested();
                    // Запрашиваем Состояние зоны
                    var stateZone = await GetZoneStateAsync(controller.Mac, partN, zoneType, token);
                    zonesList.Add(new HoneywellZoneState(controller.Mac, partN, stateZone, zoneType));
                }
                // Запрашиваем Состояние раздела
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(token);
                // A partition reply that does not arrive within 60 seconds, or a cancelled poll,
                // makes the ReadAsync below throw.
                cts.CancelAfter(TimeSpan.FromSeconds(60));
                // A late reply to a poll that a command cancelled is dropped before the request.
                while (_partitionStatusChannel.Reader.TryRead(out _)) { }
                var requestResult = await _transport.GetPartitionState(controller.Mac, partN);
                var partitionState = await _partitionStatusChannel.Reader.ReadAsync(cts.Token);
                partitionsList.Add(new HoneywellPartitionsStates(partitionState, partN, zonesList));
            }
            // One result is yielded per panel, after all of its partitions have been read.
            yield return macStates;
        }

        _logger.LogInformation($"States read successfully.");
    }
    private async Task<HoneywellPanelState> GetPanelStateAsync(string mac, CancellationToken token)
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Getting panel state for MAC: {mac}");
        await _transport.GetPanelState(mac);
        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        // The wait is bounded by its own 60-second timer only.
        HoneywellPanelState lastPanelState = await _panelStateChannel.Reader.ReadAsync(cts.Token);
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Panel state for MAC: {mac} obtained successfully.");
        return lastPanelState;
    }
    private async Task<int> GetPartitionCountAsync(string mac)
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Getting partition count for MAC: {mac}");
        await _transport.GetPartitions(mac);
        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        int partitionCount = await _partitionChannel.Reader.ReadAsync(cts.Token);
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Partition count for MAC: {mac} obtained successfully.");
        return partitionCount;
    }
    private async Task<string> GetZoneStateAsync(string mac, int partN, ZoneType zType, CancellationToken token)
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Getting zone state for MAC: {mac}, Partition: {partN}, ZoneType: {zType}");
        await _transport.GetStatesZone(mac, partN, zType);
        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        string stateZone = await _stateChannel.Reader.ReadAsync(cts.Token);
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Zone state for MAC: {mac}, Partition: {partN}, ZoneType: {zType} obtained successfully.");
        // Spaces are removed from the reply, so "1, 2, 5" becomes "1,2,5".
        return stateZone.Replace(" ", "");
    }
    public async Task<HoneywellArmDisarmPartitionResult> Arm(string mac, int partition, ArmType armType, string code)
    {
        var tcs = new TaskCompletionSource<HoneywellArmDisarmPartitionResult>();
        Func<Task> command = async () =>
        {
            try
            {
                _logger.LogInformation($"Arm: MAC={mac}, partition={partition}, armType={armType}");
                // The queued wrapper holds back the background poll, so the arm request has no
                // partition or zone queries running alongside it.
                var res = await _transport.Arm(mac, partition, armType, code);
                tcs.SetResult(new HoneywellArmDisarmPartitionResult(res));
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }
        };

        // The command loop runs this delegate; until it does, the caller waits on tcs.Task below.
        await _commandChannel.Writer.WriteAsync(command);
        return await tcs.Task;
    }
    public async Task<HoneywellArmDisarmPartitionResult> Disarm(string mac, int partition, string code)
    {
        var tcs = new TaskCompletionSource<HoneywellArmDisarmPartitionResult>();
        Func<Task> command = async () =>
        {
            try
            {
                _logger.LogInformation($"Disarm: MAC={mac}, partition={partition}");
                // Disarm goes through the same queue, so it also cancels the poll first and waits
                // for any command queued before it.
                var res = await _transport.Disarm(mac, partition, code);
                tcs.SetResult(new HoneywellArmDisarmPartitionResult(res));
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }
        };

        await _commandChannel.Writer.WriteAsync(command);
        return await tcs.Task;
    }

    public async Task<HoneywellArmDisarmPartitionResult> Bypass(string mac, string zones, string code)
    {
        var tcs = new TaskCompletionSource<HoneywellArmDisarmPartitionResult>();
        Func<Task> command = async () =>
        {
            try
            {
                _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Manager: Bypass MAC={mac}, Zones={zones}");
                // The zone list string is passed to the transport exactly as the caller supplied
                // it.
                var res = await _transport.Bypass(mac, zones, code);
                tcs.SetResult(new HoneywellArmDisarmPartitionResult(res));
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }
        };

        await _commandChannel.Writer.WriteAsync(command);
        return await tcs.Task;
    }

    private void HandleVistaPartitionNumResult(string strMac, VistaCalErrorCode errCode, int lPartitionNum)
    {
        // TryWrite stores the count only while the slot is empty; a reply that arrives while an
        // unread one is still held is dropped. The MAC and error code are not passed on.
        _partitionChannel.Writer.TryWrite(lPartitionNum);
    }
    private void HandleVistaZoneNumResult(string strMac, VistaCalErrorCode errCode, int lPartitionNo, int lZoneNum)
    {
        // Only the zone count is forwarded; GetZonesAsync reads it.
        _zoneCountChannel.Writer.TryWrite(lZoneNum);
    }
    private void HandleVistaZoneInfoResult(string strMac, VistaCalErrorCode errCode, int lPartitionNo, int lZoneIndex, int lZoneNo, VistaZoneType lZoneType, VistaDeviceType lZoneDeviceType, string strDesc)
    {
        // Carries every field of the reply, including the error code, to GetZoneAsync.
        _zoneChannel.Writer.TryWrite(new HoneywellZone(strMac, errCode, lPartitionNo, lZoneIndex, lZoneNo,
            lZoneType, lZoneDeviceType, strDesc));
    }
    private void HandleVistaPartitionStatus(string strMac, VistaCalErrorCode errCode, int lPartitionNum, int lState)
    {
        // ReadStates empties this channel before each request, so an older reply left here is not
        // mistaken for the new one.
        _partitionStatusChannel.Writer.TryWrite(new StatePartition(strMac, errCode, lPartitionNum, lState));
    }
    private void HandleVistaPanelStatusEx(string strMac, SystemState onlineState, PowerState PowerState, BatteryState BatteryState, CommState CommState)
    {
        // Any panel's status reply fills the single slot, whichever MAC it is for.
        _panelStateChannel.Writer.TryWrite(new HoneywellPanelState(onlineState, PowerState, BatteryState, CommState));
    }
    private void HandleVistaZoneListByStateResult(string strMac, VistaCalErrorCode errCode, int lPartitionNo, int lState, string strResult)
    {
        // Forwards the raw zone list; GetZoneStateAsync then strips its spaces.
        _stateChannel.Writer.TryWrite(strResult);
    }

    public Task<bool> SetPort(int port)
    {
        // The transport restarts only when the port changes; repeating the current port does
        // nothing.
        if (port != _portHoneyWell)
        {
            _portHoneyWell = port;
            _transport.Restart(_portHoneyWell, CancellationToken.None);
        }
        // Returns true on every call, whether or not a restart was made.
        return Task.FromResult(true);
    }
}
