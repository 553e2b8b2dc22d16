using IPModuleLib;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace HoneyServer;

/// <summary>partition information</summary>
public record HoneywellPartitionsStates(
    [property: JsonPropertyName("StatePartitions")] StatePartition? StatePartitions,
    [property: JsonPropertyName("Id")] int Id,
    [property: JsonPropertyName("Partitions")] List<HoneywellZoneState> Partitions);

/// <summary>partition information</summary>
public record StatePartition(
    [property: JsonPropertyName("StrMac")] string? strMac,
    [property: JsonPropertyName("ErrCode")] VistaCalErrorCode ErrCode,
    [property: JsonPropertyName("PartitionNo")] int PartitionNo,
    [property: JsonPropertyName("lState")] int lState);
