/*
 * Link states; a default LinkState is UNKNOWN, since it is 0.
 */
namespace WinPak.WinPakRun.Objects {
    internal enum LinkState {
        UNKNOWN = 0,
        LINK_SET,
        LINK_LOST
    }
}
