/*
 * Keeps a per-device event counter in a local-machine registry value named "offset" plus the
 * device id, creating it with 1 on first use.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Security.Permissions;

namespace QuadeDor
{
    internal class SymmetryRegistry
    {
        private RegistryKey _key;
        private const string NAME = "Symmetry";
        private const string ID = "offset";
        private string _idDevice;

        internal int LastEventNum
        {
            get
            {
                // Reads -1 when the key could not be opened; writes are then ignored.
                return this._key != null ? (int)this._key.GetValue(this._idDevice) : -1;
            }
            set
            {
                this._key?.SetValue(this._idDevice, value);
            }
        }

        internal SymmetryRegistry(string idDevice)
        {
            try
            {
                this._key = Registry.LocalMachine.CreateSubKey("Software\\DRAREREX\\INTELLECT\\Symmetry");
                this._idDevice = "offset" + idDevice;
                // An existing value is kept, so the counter survives restarts.
                if (this._key.GetValue(this._idDevice) != null)
                    return;
                this._key.SetValue(this._idDevice, 1);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Symmetry dbg: access to the registry denied");
            }
        }
    }
}
