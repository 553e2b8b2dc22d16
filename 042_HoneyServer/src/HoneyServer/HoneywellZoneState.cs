using IPModuleLib;
using System.Text.Json.Serialization;

namespace HoneyServer;
 /// <summary>zone information</summary>
public record HoneywellZoneState(
    [property: JsonPropertyName("StrMac")] string? StrMac,
    [property: JsonPropertyName("PartitionNo")] int PartitionNo,
    [property: JsonPropertyName("strResult")] string? strResult,
    [property: JsonPropertyName("lState")] ZoneType lState);
