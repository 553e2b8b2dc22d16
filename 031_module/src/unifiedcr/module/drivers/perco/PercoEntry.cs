using System.IO.Ports;
using unifiedcr.module.drivers.exceptions;
using unifiedcr.module.drivers.perco.models;

namespace unifiedcr.module.drivers.perco;

internal static class PercoEntry
{
    internal static IServiceCollection AddPerco(this IServiceCollection services)
    {
        services.AddSingleton(new Func<string, ILogger, IPercoApi>((port, logger) => new PercoApi(port, logger)));
        services.AddTransient(typeof(IReader), typeof(Perco));
        return services;
    }
}

/// <summary>
/// The reader on its serial port. The reader's command set is not in this tree: the port is opened
/// and closed for real, the card reads report that they can't be made.
/// </summary>
internal sealed class PercoApi(string portName, ILogger logger) : IPercoApi
{
    private readonly SerialPort _port = new(portName);

    public void Connect()
    {
        try
        {
            _port.Open();
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or ArgumentException or InvalidOperationException)
        {
            logger.LogError(ex, "Serial port {Port} can't be opened", portName);
            throw new SerialPortConnectionException(portName, $"Serial port {portName} can't be opened: {ex.Message}", ex);
        }
    }

    public ValueTask<CardInfoResponse> GetCardInfo(CancellationToken token) =>
        throw new NotSupportedException("The reader's serial command set is not available");

    public ValueTask<UidResponse> GetUid(CancellationToken token) =>
        throw new NotSupportedException("The reader's serial command set is not available");

    public void Dispose() => _port.Dispose();
}
