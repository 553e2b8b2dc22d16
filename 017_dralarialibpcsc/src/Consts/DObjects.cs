/*
 * String identifiers for the PC/SC driver and reader objects.
 */
namespace dralaria.lib.pcsc.Consts
{
    internal static class DObjects
    {
        internal const string PCSC_DRIVER = "AXPCSC_DRIVER";
        internal const string READER = "AXPCSC_READER";
    }
}
