/*
 * Creates a device object from a type name string.
 */
using QuadeDor.Base.Storage;

namespace QuadeDor.Base {
    internal interface IDevicesFactory {
        BaseDevice Create(string type);
    }
}
