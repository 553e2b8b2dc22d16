/*
 * Tries the sensor, controller and log parsers in that order on one reply and returns the first
 * success, or null.
 */
namespace QuadeDor.run.Protocol
{
    abstract class Packet
    {
        internal static Packet Parse(string data)
        {
            Packet parseResult;
            if (SensorStatePacket.TryParse(data, out parseResult) ||
                ControllerStatePacket.TryParse(data, out parseResult) ||
                LogMessagePacket.TryParse(data, out parseResult))
                return parseResult;
            return null;
        }
    }
}
