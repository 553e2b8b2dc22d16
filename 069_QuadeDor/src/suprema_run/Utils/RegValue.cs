/*
 * Keeps one named value under HKEY_LOCAL_MACHINE cached in memory and mirrored to the registry.
 * Open creates or opens the subkey and loads the value, falling back to the given default. While
 * Enable is true, the Value setter writes through and flushes. Close releases the key. Failures in
 * Open and the setter are raised through the Error event instead of thrown, and Delete discards
 * its own failures. One lock serializes key access, but the getter reads the cache without it.
 */
using System;
using Microsoft.Win32;

namespace QuadeDor.suprema_run.Utils
{
    class ErrorEventArgs : EventArgs
    {
        internal Exception Exception { get; private set; }

        public ErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }

    class RegValue<T>
    {
        internal event EventHandler<ErrorEventArgs> Error;

        string _name;
        T _value;
        RegistryKey _key;
        object _lock;
        volatile bool _enable;

        public RegValue()
        {
            _value = default(T);
            _key = null;
            _lock = new object();
            _enable = true;
        }

        public void Open(string path, string name, T defaultValue)
        {
            try
            {
                lock (_lock)
                {
                    _name = name;

                    if (_key != null)
                        _key.Close();

                    _key = Registry.LocalMachine.CreateSubKey(path);
                    // If the stored registry type does not match T, the cast throws; Error is
                    // raised and the earlier cached value stays, even though _key already points
                    // at the new subkey.
                    _value = (T)_key.GetValue(_name, defaultValue);
                }
            }
            catch (Exception ex)
            {
                onError(ex);
            }
        }

        public void Close()
        {
            lock (_lock)
            {
                if (_key != null)
                {
                    _key.Close();
                    _key = null;
                }
            }
        }

        public void Delete()
        {
            lock (_lock)
            {
                try
                {
                    // A null key (Open never succeeded) or a missing value makes this throw, and
                    // both are ignored.
                    _key.DeleteValue(_name);
                }
                catch
                {
                }
            }
        }

        internal T Value
        {
            get
            {
                return _value;
            }
            set
            {
                try
                {
                    lock (_lock)
                    {
                        // While disabled, assignments are dropped silently: neither the cache nor
                        // the registry changes.
                        if (Enable)
                        {
                            // The cache is updated before the write, so if SetValue fails the
                            // in-memory value no longer matches the registry.
                            _value = value;
                            _key.SetValue(_name, value);
                            _key.Flush();
                        }
                    }
                }
                catch (Exception ex)
                {
                    onError(ex);
                }
            }
        }

        internal bool Enable
        {
            get
            {
                return _enable;
            }

            set
            {
                _enable = value;
            }
        }

        private void onError(Exception ex)
        {
            // Copying the delegate first keeps a handler that unsubscribes between the check and
            // the call from causing a null invocation.
            var handler = Error;

            if (handler != null)
                handler(this, new ErrorEventArgs(ex));
        }
    }
}
