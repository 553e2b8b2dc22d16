/*
 * Keeps one 64-bit value under a subkey of HKEY_LOCAL_MACHINE and caches it in memory. Open
 * creates or opens the subkey and loads the value, using the default when it is absent. The getter
 * returns only the cache. The setter writes a QWord and flushes, but only while a key is open.
 * Open, Close, Delete and the setter are synchronized on the instance. Failures from Open and the
 * setter are passed to OnError instead of being thrown.
 */
using System;
using System.Runtime.CompilerServices;

namespace QuadeDor.Run.Utils
{
    class RegistryWorker
    {        
        private string _path;
        private string _name;
        private long _defaultValue;

        private long _value;

        private Microsoft.Win32.RegistryKey _key;

        internal delegate void ErrorHandler(Exception ex);
        internal event ErrorHandler OnError;

        internal RegistryWorker(string path, string name, long defaultValue)
        {
            if (path == null) { throw new ArgumentNullException("path"); }
            if (name == null) { throw new ArgumentNullException("name"); }

            _path = path;
            _name = name;
            _defaultValue = defaultValue;
            _value = defaultValue;
        }
        
        [MethodImpl(MethodImplOptions.Synchronized)]
        public  void Open()
        {
            try
            {
                // Releases a previous handle so Open can be called again to reload.
                if (_key != null) { _key.Close(); }

                _key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(_path);
                // A stored value of another kind fails the cast to long and is reported through
                // OnError. In that case the key stays open and the cached value is unchanged.
                _value = (long)_key.GetValue(_name, _defaultValue);
            }
            catch (Exception ex)
            {
                onError(ex);
            }

        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public  void Close()
        {
            if (_key != null)
            {
                _key.Close(); _key = null;
            }
            
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public  void Delete()
        {
            try
            {
                // Every exception is swallowed, including the one raised when Open was never
                // called. The cached value is left as it was.
                _key.DeleteValue(_name);
            }
            catch { }
        }

        internal long Value
        {
            get
            {
                // Not synchronized; it reads the cache without touching the registry.
                return _value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {                
                try
                {
                    // With no open key, the assignment is ignored and the cache is not updated
                    // either.
                    if (_key != null)
                    {
                        // The cache is updated before the write. If SetValue then fails, the cache
                        // holds a value the registry does not.
                        _value = value;
                        _key.SetValue(_name, value, Microsoft.Win32.RegistryValueKind.QWord);
                        _key.Flush();
                    }                    
                }
                catch (Exception ex)
                {
                    onError(ex);
                }
            }
        }

        private void onError(Exception ex)
        {
            // With no subscriber, errors are dropped silently.
            if (OnError != null) { OnError(ex); }
        }
    }
}
