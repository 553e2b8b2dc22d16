/*
 * Exposes HTTP routes that only accept WebSocket upgrades and relay calls to the injected
 * IManagerServer. Most routes are one-shot: they accept the socket, await one manager method,
 * serialize the result to JSON, send it as a single UTF-8 text frame and close normally. Events is
 * the exception. It keeps the socket open and polls ReadEvent every 150 ms, pushing only results
 * that carry states or a controller event, until the request is aborted or the socket leaves Open.
 * Plain HTTP callers get a 400 with no body. Exceptions are logged and not rethrown, and every
 * finally block closes the socket unless it is already Closed or Aborted.
 */
using HoneyServer.Managers;

using IPModuleLib;

using Microsoft.AspNetCore.Mvc;

using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;

namespace HoneyServer.Controllers;

/// <summary>
/// An empty class-level route makes each action's route relative to the root, so "Events" answers
/// at /Events and "arm" at /arm.
/// </summary>
[Route("")]
[ApiController]
public class ServerController : Controller
{
    /// <summary>
    /// The controller does no panel work itself. Every action forwards its inputs to this manager
    /// and sends back whatever it returns.
    /// </summary>
    private readonly IManagerServer _manager;
    private readonly ILogger<ServerController> _logger;

    public ServerController(IManagerServer manager, ILogger<ServerController> logger)
    {
        _logger = logger;
        _manager = manager;
    }

    /// <summary>
    /// GetEvent streams events for as long as the client stays connected. It is the only action
    /// whose socket carries more than one message.
    /// </summary>
    [Route("Events")]
    public async Task GetEvent([FromQuery] string hc)
    {

        // The local-time timestamp is formatted into the message text itself, in addition to any
        // timestamp the logger adds.
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: GetEvent called");

        if (HttpContext.WebSockets.IsWebSocketRequest)
        {
            using (WebSocket webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync())
            {
                // RequestAborted is passed to Task.Delay and SendAsync, so a client disconnect
                // surfaces as OperationCanceledException and ends the loop through the catch
                // below.
                CancellationToken cancellationToken = HttpContext.RequestAborted;
                try
                {
                    // Log connection established
                    _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: WebSocket connection established for GetEvent");

                    // This is awaited once per connection, before the first ReadEvent, so whatever
                    // it does to the manager's buffered state is finished before polling begins.
                    await _manager.ClearChannelBuffer();

                    // The query value is unescaped again here, so text still percent-encoded after
                    // query binding, such as %7B%7D, becomes {} before parsing.
                    string decodedJson = Uri.UnescapeDataString(hc);
                    // Malformed JSON throws JsonException. The general catch logs it and the
                    // finally block closes the socket before any event is sent.
                    HoneywelCount honeywelCount = JsonSerializer.Deserialize<HoneywelCount>(decodedJson);
                    // The socket is never read here, so incoming frames are not processed. The
                    // loop ends when the token is cancelled, the state leaves Open, or a send
                    // throws.
                    for (; !cancellationToken.IsCancellationRequested && webSocket.State == WebSocketState.Open;)
                    {
                        // The delay runs before every read, including the first, which caps
                        // polling at roughly six or seven reads per second for each connected
                        // client.
                        await Task.Delay(150, cancellationToken);

                        // The same honeywelCount object, parsed once per connection, is passed to
                        // every poll.
                        HoneywellProtocol ev = await _manager.ReadEvent(honeywelCount);
                        string strConf = JsonSerializer.Serialize(ev);
                        byte[] response = Encoding.UTF8.GetBytes(strConf);

                        // A poll where both States and ControllerEvent are null is dropped, so the
                        // client only receives frames with content. The next iteration still waits
                        // the full 150 ms.
                        if ((ev.States == null) && (ev.ControllerEvent == null))
                        {
                            continue;
                        }

                        // Each event goes out as one complete text message (endOfMessage is true),
                        // so the client gets one JSON document per frame.
                        await webSocket.SendAsync(new ArraySegment<byte>(response, 0, response.Length), WebSocketMessageType.Text, true, cancellationToken);

                        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Event sent");
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is the usual way the loop ends after a disconnect, so it is
                    // logged as information rather than as an error.
                    _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Operation canceled for GetEvent");
                }
                catch (Exception ex)
                {
                    // Any other failure ends the stream for this client only. It is logged but not
                    // rethrown, so the request completes without an error status.
                    _logger.LogError(ex, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Exception in GetEvent");
                }
                finally
                {
                    // Ensure WebSocket is closed only once
                    if (webSocket.State != WebSocketState.Closed && webSocket.State != WebSocketState.Aborted)
                    {
                        // Closing uses CancellationToken.None because RequestAborted may already
                        // be cancelled at this point, which would make the close throw instead of
                        // sending the close frame.
                        await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", CancellationToken.None);
                        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: WebSocket connection closed for GetEvent");
                    }
                }
            }
        }
        else
        {
            // No socket is created on this path. The response carries only the 400 status and an
            // empty body.
            HttpContext.Response.StatusCode = StatusCodes.Status400BadRequest;

            _logger.LogWarning("Bad request for GetEvent: Not a WebSocket request");
        }
    }

    /// <summary>
    /// GetConfiguration is one-shot: it reads the panel configuration from the manager, sends it as
    /// one JSON frame, then closes.
    /// </summary>
    [Route("configuration")]
    public async Task GetConfiguration()
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: GetConfiguration called");

        if (HttpContext.WebSockets.IsWebSocketRequest)
        {
            using (WebSocket webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync())
            {
                try
                {
                    HoneywellConfiguration conf = await _manager.ReadConfigurationPanels();
                    // ReadConfigurationPanels may return null. JsonSerializer then produces the
                    // text null, which is sent as an ordinary frame.
                    string strConf = JsonSerializer.Serialize(conf);
                    byte[] response = Encoding.UTF8.GetBytes(strConf);
                    // The send is not tied to the request's abort token, so a client that
                    // disconnects mid-send surfaces as a send exception in the catch below.
                    await webSocket.SendAsync(new ArraySegment<byte>(response, 0, response.Length), WebSocketMessageType.Text, true, CancellationToken.None);

                    _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Configuration sent");
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Exception in GetConfiguration");
                }
                finally
                {
                    // Ensure WebSocket is closed only once
                    if (webSocket.State != WebSocketState.Closed && webSocket.State != WebSocketState.Aborted)
                    {
                        await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", CancellationToken.None);
                        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: WebSocket connection closed for GetConfiguration");
                    }
                }
            }
        }
        else
        {
            HttpContext.Response.StatusCode = StatusCodes.Status400BadRequest;

            _logger.LogWarning("Bad request for GetConfiguration: Not a WebSocket request");
        }
    }

    /// <summary>
    /// Both mac and id are taken from the URL path rather than the query string, for example
    /// configuration/{mac}/parts/2 for partition 2.
    /// </summary>
    [Route("configuration/{mac}/parts/{id}")]
    public async Task GetZonesConfiguration(string mac, int id, CancellationToken token)
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: GetConfiguration called");

        if (HttpContext.WebSockets.IsWebSocketRequest)
        {
            using (WebSocket webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync())
            {
                try
                {
                    // The route id is passed as the partition number. The resulting list is
                    // serialized as a JSON array.
                    List<HoneywellZone> conf = await _manager.GetZonesAsync(mac, id);
                    string strConf = JsonSerializer.Serialize(conf);
                    byte[] response = Encoding.UTF8.GetBytes(strConf);
                    await webSocket.SendAsync(new ArraySegment<byte>(response, 0, response.Length), WebSocketMessageType.Text, true, CancellationToken.None);

                    _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Configuration sent");
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Exception in GetConfiguration");
                }
                finally
                {
                    // Ensure WebSocket is closed only once
                    if (webSocket.State != WebSocketState.Closed && webSocket.State != WebSocketState.Aborted)
                    {
                        await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", CancellationToken.None);
                        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: WebSocket connection closed for GetConfiguration");
                    }
                }
            }
        }
        else
        {
            HttpContext.Response.StatusCode = StatusCodes.Status400BadRequest;

            _logger.LogWarning("Bad request for GetConfiguration: Not a WebSocket request");
        }
    }

    /// <summary>
    /// SetPort forwards the requested port to the manager and reports only success or failure back
    /// to the client.
    /// </summary>
    [Route("port")]
    public async Task SetPort([FromQuery] int port)
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: SetPort called with parameters: port={port}");

        if (HttpContext.WebSockets.IsWebSocketRequest)
        {
            using (WebSocket webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync())
            {
                try
                {
                    bool resp = await _manager.SetPort(port);
                    // Serializing a bool yields the bare text true or false, which is the whole
                    // message the client receives.
                    string strConf = JsonSerializer.Serialize(resp);
                    byte[] response = Encoding.UTF8.GetBytes(strConf);
                    await webSocket.SendAsync(new ArraySegment<byte>(response, 0, response.Length), WebSocketMessageType.Text, true, CancellationToken.None);

                    _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: port response sent");
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Exception in SetPort");
                }
                finally
                {
                    // Ensure WebSocket is closed only once
                    if (webSocket.State != WebSocketState.Closed && webSocket.State != WebSocketState.Aborted)
                    {
                        await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", CancellationToken.None);
                        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: WebSocket connection closed for SetPort");
                    }
                }
            }
        }
        else
        {
            HttpContext.Response.StatusCode = StatusCodes.Status400BadRequest;

            _logger.LogWarning("Bad request for SetPort: Not a WebSocket request");
        }
    }

    /// <summary>
    /// SetZonesArm reads mac, partition, armType and code from the query string. Model binding
    /// accepts either the ArmType name or its numeric value.
    /// </summary>
    [Route("arm")]
    public async Task SetZonesArm([FromQuery] string mac, [FromQuery] int partition, [FromQuery] ArmType armType, [FromQuery] string code)
    {
        // The code is replaced with *** in the log, while the other parameters are logged as
        // received.
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: SetZonesArm called with parameters: mac={mac}, partition={partition}, armType={armType}, code=***");

        if (HttpContext.WebSockets.IsWebSocketRequest)
        {
            using (WebSocket webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync())
            {
                try
                {
                    // Arm, Disarm and Bypass all return HoneywellArmDisarmPartitionResult, so
                    // clients can parse the three responses the same way.
                    HoneywellArmDisarmPartitionResult resp = await _manager.Arm(mac, partition, armType, code);
                    string strConf = JsonSerializer.Serialize(resp);
                    byte[] response = Encoding.UTF8.GetBytes(strConf);
                    await webSocket.SendAsync(new ArraySegment<byte>(response, 0, response.Length), WebSocketMessageType.Text, true, CancellationToken.None);

                    _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Arm response sent");
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Exception in SetZonesArm");
                }
                finally
                {
                    // Ensure WebSocket is closed only once
                    if (webSocket.State != WebSocketState.Closed && webSocket.State != WebSocketState.Aborted)
                    {
                        await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", CancellationToken.None);
                        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: WebSocket connection closed for SetZonesArm");
                    }
                }
            }
        }
        else
        {
            HttpContext.Response.StatusCode = StatusCodes.Status400BadRequest;

            _logger.LogWarning("Bad request for SetZonesArm: Not a WebSocket request");
        }
    }

    /// <summary>
    /// SetZonesDisarm has the same flow as SetZonesArm, without an arm type.
    /// </summary>
    [Route("disarm")]
    public async Task SetZonesDisarm([FromQuery] string mac, [FromQuery] int partition, [FromQuery] string code)
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: SetZonesDisarm called with parameters: mac={mac}, partition={partition}, code=***");

        if (HttpContext.WebSockets.IsWebSocketRequest)
        {
            using (WebSocket webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync())
            {
                try
                {
                    // Whatever result the manager returns is relayed unchanged, including any
                    // failure it reports, so a failed disarm still reaches the client as a normal
                    // frame.
                    HoneywellArmDisarmPartitionResult resp = await _manager.Disarm(mac, partition, code);
                    string strConf = JsonSerializer.Serialize(resp);
                    byte[] response = Encoding.UTF8.GetBytes(strConf);
                    await webSocket.SendAsync(new ArraySegment<byte>(response, 0, response.Length), WebSocketMessageType.Text, true, CancellationToken.None);

                    _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Disarm response sent");
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Exception in SetZonesDisarm");
                }
                finally
                {
                    // Ensure WebSocket is closed only once
                    if (webSocket.State != WebSocketState.Closed && webSocket.State != WebSocketState.Aborted)
                    {
                        await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", CancellationToken.None);
                        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: WebSocket connection closed for SetZonesDisarm");
                    }
                }
            }
        }
        else
        {
            HttpContext.Response.StatusCode = StatusCodes.Status400BadRequest;

            _logger.LogWarning("Bad request for SetZonesDisarm: Not a WebSocket request");
        }
    }

    /// <summary>
    /// SetBypass defaults zones and code to empty strings when the query omits them, so the manager
    /// never receives null for either from this route.
    /// </summary>
    [Route("bypass")]
    public async Task SetBypass([FromQuery] string mac, [FromQuery] string zones = "", [FromQuery] string code = "")
    {
        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: SetBypass called with parameters: mac={mac}, zones={zones}, code=***");

        if (HttpContext.WebSockets.IsWebSocketRequest)
        {
            using (WebSocket webSocket = await HttpContext.WebSockets.AcceptWebSocketAsync())
            {
                try
                {
                    // The zones text is passed through as one string; it is not parsed or split
                    // here.
                    HoneywellArmDisarmPartitionResult resp = await _manager.Bypass(mac, zones, code);
                    string strConf = JsonSerializer.Serialize(resp);
                    byte[] response = Encoding.UTF8.GetBytes(strConf);
                    await webSocket.SendAsync(new ArraySegment<byte>(response, 0, response.Length), WebSocketMessageType.Text, true, CancellationToken.None);

                    _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: SetBypass response sent");
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: Exception in SetBypass");
                }
                finally
                {
                    // Ensure WebSocket is closed only once
                    if (webSocket.State != WebSocketState.Closed && webSocket.State != WebSocketState.Aborted)
                    {
                        await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", CancellationToken.None);
                        _logger.LogInformation($"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] Server: WebSocket connection closed for SetBypass");
                    }
                }
            }
        }
        else
        {
            HttpContext.Response.StatusCode = StatusCodes.Status400BadRequest;

            _logger.LogWarning("Bad request for SetBypass: Not a WebSocket request");
        }
    }
}
