/*
 * Card applications a caller can ask the reader to select.
 */
namespace dralaria.lib.pcsc.apdu
{
    public enum CardApp
    {
        JPN = 0,
        JPJ = 1,
        IMM = 2,
    }
}
