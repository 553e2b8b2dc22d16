namespace unifiedcr.module.drivers.ralsalio.models;

/// <summary>A fingerprint template read from a device.</summary>
public record struct Template(int Finger, byte[] Data);
