/*
 * Wraps the integer outcome of a partition arm or disarm request, serialized under the JSON key
 * "result".
 */
using System.Text.Json.Serialization;

namespace HoneyServer;

public record HoneywellArmDisarmPartitionResult
{
    public HoneywellArmDisarmPartitionResult(int result) => this.result = result;

    [JsonPropertyName("result")]
    public int result { get; init; }

    public void Deconstruct(out int result) => result = this.result;
}
