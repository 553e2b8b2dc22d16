/*
 * Records that shape JSON telegrams about Honeywell panels: counts of controllers, partitions and
 * zones, a combined protocol message, and per-panel states keyed by a MAC string. Serialization
 * follows each JsonPropertyName and not the member name, so HoneywelCount.Controllers reads the
 * "Partitions" key and HoneywelControllerCount.Partitions reads "ZoneCount".
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace HoneyServer
{
    //Telegram model
    public record HoneywelCount([property: JsonPropertyName("Partitions")] List<HoneywelControllerCount> Controllers);
    public record HoneywelControllerCount(
                    [property: JsonPropertyName("ZoneCount")] List<HoneywelPartitionsCount> Partitions,
                    [property: JsonPropertyName("Mac")] string Mac);
    public record HoneywelPartitionsCount([property: JsonPropertyName("ZoneCount")] int ZoneCount);
    public record HoneywellProtocol(
        [property: JsonPropertyName("PanelConnect")] MacProtocol PanelConnect,
        [property: JsonPropertyName("ControllerEvent")] ControllerProtocol ControllerEvent,
        [property: JsonPropertyName("States")] HoneywellStates States
    );
    public record HoneywellStates(
        [property: JsonPropertyName("Panels")]
        List<HoneywellMACStates> Panels
    );

    /// <summary>
    /// One panel's entry in States, made of its overall state, its MAC as text and its
    /// per-partition states.
    /// </summary>
    public record HoneywellMACStates(
        [property: JsonPropertyName("State")]
        HoneywellPanelState State,
        [property: JsonPropertyName("StrMac")]
        string StrMac,

        [property: JsonPropertyName("Partitions")]
        List<HoneywellPartitionsStates> Partitions
    );
}
