using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace HoneyServer;

/// <summary>view history information</summary>
public record ControllerProtocol(
    [property: JsonPropertyName("Mac")] string Mac,
    [property: JsonPropertyName("Playback")] long Playback,
    [property: JsonPropertyName("Account")] string? Account,
    [property: JsonPropertyName("IsNewEvent")] int IsNewEvent,
    [property: JsonPropertyName("CID")] string CID,
    [property: JsonPropertyName("SubSystemID")] string? SubSystemID,
    [property: JsonPropertyName("IsZone")] int IsZone,
    [property: JsonPropertyName("Code")] string? Code);

/// <summary>controller MAC address list</summary>
public record MacProtocol([property: JsonPropertyName("Mac")] List<string> Mac);
