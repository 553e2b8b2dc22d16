/*
 * Pairs a device name with its MAC address; both are set once by the constructor, and the private
 * setters stop later changes from outside.
 */
namespace ExtensionLib
{
    internal class ForListDevice
    {
        #region Public constructors

        internal ForListDevice(string name, string mac)
        {
            Name = name;
            Mac = mac;
        }
        #endregion Public constructors

        #region Public properties

        internal string Name { get; private set; }
        internal string Mac { get; private set; }
        #endregion Public properties
    }
}
