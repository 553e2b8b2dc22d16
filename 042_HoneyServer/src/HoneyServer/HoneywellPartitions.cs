/*
 * Groups the zones of one partition; the JSON key "Partitions" holds HoneywellZone items, not
 * nested partitions.
 */
using System.Text.Json.Serialization;

namespace HoneyServer;

public record HoneywellPartitions
{
    public HoneywellPartitions(List<HoneywellZone> Partitions) => this.Partitions = Partitions;

    [JsonPropertyName("Partitions")]
    public List<HoneywellZone> Partitions { get; init; }

    public void Deconstruct(out List<HoneywellZone> Partitions) => Partitions = this.Partitions;
}
