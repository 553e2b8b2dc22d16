/*
 * Holds the shared part of a polled Modbus connection: a set of registers to poll and a background
 * loop that a derived class supplies through poll. The constructor starts that loop at once with
 * its own cancellation token. Callers then add or remove registers while it runs, and Dispose
 * cancels the token and blocks until the loop ends. Derived loops report connection state through
 * the three raise methods, each passing the options' string form.
 */
using QuadeDor.modbuswrapper_run.Protocol;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor.Transport
{
    abstract class ChannelOptions
    {
        protected ChannelOptions() { }

        internal int Period;
        internal int Timeout;
    }

    abstract class ModbusChannel : IDisposable
    {
        internal readonly ChannelOptions Options;

        private readonly CancellationTokenSource _cts;
        private readonly Task _pollTask;
        /// <summary>
        /// Used as a concurrent set: only the keys matter and the stored value is always 0. The
        /// poll loops enumerate it while other threads change it, which ConcurrentDictionary
        /// permits.
        /// </summary>
        protected readonly ConcurrentDictionary<RegisterBase, int> _pollRegisters;

        private bool _disposedValue;
        protected abstract Task poll(CancellationToken token);

        internal delegate R ResponseConvertDelegate<R>(ModbusResponse baseResponse) where R : ModbusResponse;

        internal event Action<string, Exception> OnChannelFailed;
        internal event Action<string> OnChannelOpened;
        internal event Action<string> OnChannelClosed;

        internal ModbusChannel(ChannelOptions options)
        {
            Options = options;
            _cts = new CancellationTokenSource();
            _pollTask = poll(_cts.Token);
            _pollRegisters = new ConcurrentDictionary<RegisterBase, int>();
        }

        protected void raiseChannelFailed(Exception ex)
        {
            OnChannelFailed?.Invoke(Options.ToString(), ex);
        }

        protected void raiseChannelOpened()
        {
            OnChannelOpened?.Invoke(Options.ToString());
        }

        protected void raiseChannelClosed()
        {
            OnChannelClosed?.Invoke(Options.ToString());
        }

        internal bool IsFree
        {
            get
            {
                // Reports free once no register is left, for example after ChangeRegisterPoll(r,
                // false) has been called for every register that was added.
                return _pollRegisters.Count == 0;
            }
        }

        /// <summary>
        /// Adds the register when polling is enabled and it is absent, and removes it when polling
        /// is disabled and it is present; the other two cases change nothing, so repeating a call
        /// with the same flag is harmless.
        /// </summary>
        internal void ChangeRegisterPoll(RegisterBase register, bool pollEnabled)
        {
            var exists = _pollRegisters.TryGetValue(register, out int val);

            if (exists && !pollEnabled)
            {
                _pollRegisters.TryRemove(register, out val);
                return;
            }

            if (!exists && pollEnabled)
            {
                _pollRegisters.TryAdd(register, 0);
            }
        }

        #region IDisposable Support
        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _cts.Cancel();
                    // Blocks the disposing thread until the poll loop has seen the cancellation
                    // and returned.
                    _pollTask.Wait();
                }
                _disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
