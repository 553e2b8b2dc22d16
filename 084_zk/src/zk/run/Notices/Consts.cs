/*
 * Two integer constants: port 2299 and a size cap of 255.
 */
namespace zk.run.Notices
{
    internal static class Consts
    {
        internal const int PORT = 2299;
        internal const int MAX_DEVICE_SIZE = 255;
    }
}
