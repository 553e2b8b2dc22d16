using QuadeDor.Base.Storage;

namespace QuadeDor.Base
{
    /// <summary>
    /// The part of 020's App (linked into this program) that keeps the program's devices.
    /// </summary>
    internal partial class App
    {
        private readonly StorageDevices _storage = new StorageDevices();

        public StorageDevices Storage { get { return _storage; } }
    }
}
