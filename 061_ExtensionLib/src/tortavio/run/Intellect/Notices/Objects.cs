/*
 * Holds two fixed names: a root object and a device object.
 */
namespace tortavio.run.Intellect.Notices
{
    internal static class Objects
    {
        internal const string ROOT = "TORTAVIO";
        internal const string DEVICE = "TORTAVIO_DEVICE";
    }
}
