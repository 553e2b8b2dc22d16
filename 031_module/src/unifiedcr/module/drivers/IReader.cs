using System.Globalization;
using System.Net.WebSockets;
using dralaria.primitives.dto.meta;
using unifiedcr.module.model;

namespace unifiedcr.module.drivers;

/// <summary>
/// A reader driver: lists the readers it can reach and runs an action on one of them.
/// </summary>
public interface IReader
{
    string Driver { get; }

    ValueTask<ReaderResponse[]> GetReaders(CultureInfo culture, CancellationToken token);

    ValueTask<Result<Param[]>> UseFunction(ReaderRequest request, CultureInfo culture, CancellationToken token);
}

/// <summary>
/// All registered drivers behind the service's reader routes.
/// </summary>
public interface IReaderFactory
{
    ValueTask<Readers> GetReaders(CultureInfo language, CancellationToken token = default);

    IReader GetReader(string driver);

    Version? GetVersion();
}

/// <summary>
/// Pushes messages to the client sessions connected on the WebSocket.
/// </summary>
public interface IMessenger
{
    ValueTask SendData<T>(T data, CancellationToken token);

    ValueTask Subscribe(string appToken, WebSocket ws, CancellationToken token);
}
