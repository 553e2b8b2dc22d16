/*
 * Event argument carrying one device, set at construction and read-only afterwards.
 */
using System;

namespace QuadeDor.Base.Storage {
    internal class DeviceEventArgs : EventArgs {
        public BaseDevice Device { get; private set; }

        public DeviceEventArgs(BaseDevice device) : base() {
            Device = device;
        }
    }
}
