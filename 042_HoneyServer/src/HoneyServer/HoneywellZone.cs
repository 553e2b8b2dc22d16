/*
 * Describes one zone of a panel: the panel's StrMac, an error code, the partition number, the zone
 * index and number, zone and device types, and a text description. Because the panel key is
 * repeated on each zone, a zone can be matched to its panel without walking the HoneywellMAC tree.
 */
using System.Text.Json.Serialization;

using IPModuleLib;

namespace HoneyServer;

public record HoneywellZone
{
    /// <summary>
    /// This is the only public constructor, and its parameter names equal the property names, so
    /// System.Text.Json can bind through it when deserializing.
    /// </summary>
    public HoneywellZone(string StrMac, VistaCalErrorCode ErrCode, int PartitionNo, int ZoneIndex, int ZoneNo, VistaZoneType ZoneType, VistaDeviceType ZoneDeviceType, string Description)
    {
        this.StrMac = StrMac;
        this.ErrCode = ErrCode;
        this.PartitionNo = PartitionNo;
        this.ZoneIndex = ZoneIndex;
        this.ZoneNo = ZoneNo;
        this.ZoneType = ZoneType;
        this.ZoneDeviceType = ZoneDeviceType;
        this.Description = Description;
    }

    [JsonPropertyName("StrMac")]
    public string StrMac { get; init; }
    [JsonPropertyName("ErrCode")]
    public VistaCalErrorCode ErrCode { get; init; }
    [JsonPropertyName("PartitionNo")]
    public int PartitionNo { get; init; }
    [JsonPropertyName("ZoneIndex")]
    public int ZoneIndex { get; init; }
    [JsonPropertyName("ZoneNo")]
    public int ZoneNo { get; init; }
    [JsonPropertyName("ZoneType")]
    public VistaZoneType ZoneType { get; init; }
    [JsonPropertyName("ZoneDeviceType")]
    public VistaDeviceType ZoneDeviceType { get; init; }
    [JsonPropertyName("Description")]
    public string Description { get; init; }

    /// <summary>
    /// All eight values come out in constructor order, so tuple deconstruction and positional
    /// patterns follow that order.
    /// </summary>
    public void Deconstruct(out string StrMac, out VistaCalErrorCode ErrCode, out int PartitionNo, out int ZoneIndex, out int ZoneNo, out VistaZoneType ZoneType, out VistaDeviceType ZoneDeviceType, out string Description)
    {
        StrMac = this.StrMac;
        ErrCode = this.ErrCode;
        PartitionNo = this.PartitionNo;
        ZoneIndex = this.ZoneIndex;
        ZoneNo = this.ZoneNo;
        ZoneType = this.ZoneType;
        ZoneDeviceType = this.ZoneDeviceType;
        Description = this.Description;
    }
}
