using HoneyServer.Transport;

namespace HoneyServer.Managers;

/// <summary>
/// The half of Manager that Program's factory calls: it builds the transport, subscribes the
/// Handle* methods to its replies, starts the module on the panel port and the command loop.
/// </summary>
public partial class Manager
{
    private readonly Task _commandsTask;

    public Manager(ILogger<Manager> logger, ILogger<HoneyTransport> transportLogger, IHostApplicationLifetime lifetime, int vistaPort) : this(logger)
    {
        _transport = new HoneyTransport(this, transportLogger);
        _transport.VistaPartitionNumResult += HandleVistaPartitionNumResult;
        _transport.VistaZoneNumResult += HandleVistaZoneNumResult;
        _transport.VistaZoneInfoResult += HandleVistaZoneInfoResult;
        _transport.VistaPartitionStatus += HandleVistaPartitionStatus;
        _transport.VistaPanelStatusEx += HandleVistaPanelStatusEx;
        _transport.VistaZoneListByStateResult += HandleVistaZoneListByStateResult;
        // SetPort restarts the transport, so the module starts listening on vistaPort here and a
        // later /port with the same port leaves it running.
        SetPort(vistaPort);
        // The command loop and its polling end when the host stops.
        lifetime.ApplicationStopping.Register(_ctsForCommands.Cancel);
        _commandsTask = Task.Run(ProcessCommandsAsync);
    }

    public void Dispose()
    {
        _ctsForCommands.Cancel();
        _commandChannel.Writer.TryComplete();
        _transport.Dispose();
    }
}
