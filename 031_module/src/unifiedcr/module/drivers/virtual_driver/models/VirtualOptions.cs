/*
 * Holds the two TimeSpan strings that time the virtual driver's messages and delays.
 */
namespace unifiedcr.module.drivers.virtual_driver.models;

public record VirtualOptions {
  public string MessengerSendingInterval { get; init; } = "00:00:00.000";
  public string RequestDelay { get; init; } = "00:00:00.000";
}
