/*
 * Persists a per-device integer under a RalsalioLite subkey of HKEY_LOCAL_MACHINE. The value is
 * named from the device id plus "offset" and set to -1 when absent. If the key cannot be opened,
 * the error is traced and the object keeps working without it: LastEventNum reads -1 and writes
 * are ignored.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using DRAREREX.Misc;

namespace QuadeDor
{
	class RalsalioLiteRegistry
	{
		RegistryKey _ralsalioLiteKey;
		private const string NAME = "RalsalioLite";
		private const string ID = "offset";
        private string _idDevice;
        internal Int32 LastEventNum
        {
            get
            {
                if (_ralsalioLiteKey != null)
                    return (Int32)_ralsalioLiteKey.GetValue(_idDevice);
                return -1;
            }
            set
            {
                if (_ralsalioLiteKey != null)
                    _ralsalioLiteKey.SetValue(_idDevice, value);
            }
        }
        internal RalsalioLiteRegistry(string idDevice)
        {
            try
            {
                _ralsalioLiteKey = Registry.LocalMachine.CreateSubKey(DRAREREXRegInfo.DRAREREXRegKey + "\\" + NAME);
                _idDevice = idDevice + ID;

                if (_ralsalioLiteKey.GetValue(_idDevice) == null)
                {
                    _ralsalioLiteKey.SetValue(_idDevice, -1);
                }
            }
            catch (Exception)
            {
                Trace.TraceError("[ralsalio] access to the registry denied");
            }
        }
       
	}
}
