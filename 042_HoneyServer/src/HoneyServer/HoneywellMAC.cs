/*
 * Describes one panel, keyed by the string StrMac, together with its partition entries, using JSON
 * keys that match the property names.
 */
using System.Text.Json.Serialization;

namespace HoneyServer;

public record HoneywellMAC
{
    public HoneywellMAC(string StrMac, List<HoneywellPartitions> Partitions)
    {
        this.StrMac = StrMac;
        this.Partitions = Partitions;
    }

    [JsonPropertyName("StrMac")]
    public string StrMac { get; init; }
    [JsonPropertyName("Partitions")]
    public List<HoneywellPartitions> Partitions { get; init; }

    /// <summary>
    /// Deconstruct returns the stored list reference, so changes made through it also appear in
    /// this record.
    /// </summary>
    public void Deconstruct(out string StrMac, out List<HoneywellPartitions> Partitions)
    {
        StrMac = this.StrMac;
        Partitions = this.Partitions;
    }
}
