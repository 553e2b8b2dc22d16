/*
 * Immutable pair of a device name and MAC address, fixed at construction.
 */
namespace ExtentionLib
{
    internal class ForListDevice
    {
        internal string Name { get; private set; }
        internal string Mac { get; private set; }

        internal ForListDevice(string name, string mac)
        {
            Name = name;
            Mac = mac;
        }
    }
}
