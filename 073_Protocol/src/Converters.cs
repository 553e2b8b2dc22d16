/*
 * Maps a temperature code to text. A few fixed codes give status messages, and other values are
 * read as tenths of a degree Celsius within −550..1150. Anything else fails with a null result.
 */
namespace Protocol
{
    internal static partial class Converters
    {
        internal static bool TryConvertToDallasTemperature(int digits, out string result)
        {
            // The case labels are matched before the range test, so a status code that also lies
            // inside the range is reported as its message, not as a temperature.
            switch (digits)
            {
                case 0x352: // Not ready
                case 0x1388:
                    result = "Sensor not ready";
                    return true;
                case 0x7D0: // Error reading
                    result = "Value read error";
                    return true;
                case 0xBB8: // Not connected
                    result = "Not connected";
                    return true;
                case 0xFA4: // Fail to read ID
                    result = "ID failed";
                    return true;
                default:
                    // The bounds are inclusive: 235 gives "23.5°C", −550 gives "-55.0°C", and 1151
                    // fails.
                    if (digits >= -550 && digits <= 1150)
                    {
                        result = string.Format("{0:F1}°C", digits / 10.0);
                        return true;
                    }
                    break;
            }

            result = null;
            return false;
        }
    }
}
