/*
 * Stores one integer per non-empty id under a fixed HKLM key. The constructor opens that key for
 * writing, or creates it, and seeds a missing value; LastEventNum then reads and writes it.
 */
using System;
using Microsoft.Win32;

namespace QuadeDor
{
    internal class GateRegistry
    {
        String _id;
        RegistryKey _subkey;

        internal int LastEventNum
        {
            get
            {
                return (int)_subkey.GetValue(this._id);
            }
            set
            {
                _subkey.SetValue(_id, value);
            }
        }

        internal GateRegistry(String id)
        {
            if(String.IsNullOrEmpty(id))
                throw new ArgumentException("Bad id inside registry worker");
            _id = id;

            _subkey = Registry.LocalMachine.OpenSubKey("Software\\Drarerex\\Intellect\\Gate\\", true);
            if(_subkey == null)
                _subkey = Registry.LocalMachine.CreateSubKey("Software\\Drarerex\\Intellect\\Gate\\");
            // An absent value starts at Int32.MaxValue, and an existing one is kept.
            if(_subkey.GetValue(id) == null)
                _subkey.SetValue(id, Int32.MaxValue);
        }
    }
}
