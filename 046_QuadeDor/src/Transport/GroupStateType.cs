/*
 * Five group condition kinds, with NORMAL first and therefore value zero.
 */
namespace QuadeDor.Transport {
    internal enum GroupStateType {
        NORMAL,
        ALARM,
        RESET_REQUIRED,
        READY_TO_SET,
        TIME_LOCKED
    }
}
