/*
 * Keeps WebSocket connections keyed by an app token and pushes JSON-serialized requests to one of
 * them. Subscribe stores the socket, sends an initial "Duty" message through SendData, then holds
 * the call open until its token is cancelled, after which the entry is dropped. SendData reads the
 * same shared dictionary to choose a socket.
 */
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;

namespace unifiedcr.module.drivers;

public record struct WebRequest<T>(Guid RequestId, string ModelType, T Model);

public sealed class Messenger(ILogger<IMessenger> logger) : IMessenger
{
    private readonly ConcurrentDictionary<string, WebSocket> _socketContainer = new ConcurrentDictionary<string, WebSocket>();
    private readonly ILogger _logger = logger;
    
    public async ValueTask SendData<T>(T data, CancellationToken token)
    {
        // Picks whichever entry the dictionary enumerates first, not a particular token's socket;
        // with no subscribers the default pair has a null Value and the send is skipped.
        var ws = _socketContainer.FirstOrDefault();
        if (ws.Value is null) return;
        // ModelType is never set here, so it serializes as null.
        var request = new WebRequest<T>
        {
            Model = data,
            RequestId = Guid.NewGuid()
        };
        var encodedData = JsonSerializer.Serialize(request);
        await ws.Value.SendAsync(Encoding.UTF8.GetBytes(encodedData), WebSocketMessageType.Text, true, token);
    }

    public async ValueTask Subscribe(string appToken, WebSocket ws, CancellationToken token)
    {
        _logger.LogDebug("Client subscribed {appToken}", appToken);
        _socketContainer[appToken] = ws;
        try
        {
            await SendData("Duty", token);
            // Only cancellation of the token ends this wait, raising the exception the catch
            // handles.
            await Task.Delay(Timeout.Infinite, token);
        }
        catch
        {
            // Bare catch removes the entry, if it still holds this socket, on any failure, including an error from the first send.
            _socketContainer.TryRemove(new KeyValuePair<string, WebSocket>(appToken, ws));
        }
    }
}
