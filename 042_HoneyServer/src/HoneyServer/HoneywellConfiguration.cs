/*
 * Holds the panel list at the root of the configuration JSON, read from and written to the
 * "Panels" key.
 */
using System.Text.Json.Serialization;

namespace HoneyServer;

public record HoneywellConfiguration
{
    public HoneywellConfiguration(List<HoneywellMAC> Panels) => this.Panels = Panels;

    [JsonPropertyName("Panels")]
    public List<HoneywellMAC> Panels { get; init; }

    public void Deconstruct(out List<HoneywellMAC> Panels) => Panels = this.Panels;
}
