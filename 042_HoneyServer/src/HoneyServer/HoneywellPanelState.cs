using System.Text.Json.Serialization;
using IPModuleLib;

namespace HoneyServer;

/// <summary>honeywell information</summary>
public record HoneywellPanelState(
    [property: JsonPropertyName("SystemState")] SystemState SystemSt,
    [property: JsonPropertyName("PowerState")] PowerState PowerSt,
    [property: JsonPropertyName("BatteryState")] BatteryState BatterySt,
    [property: JsonPropertyName("CommState")] CommState CommSt);
