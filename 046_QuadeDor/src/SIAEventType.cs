/*
 * Five event categories, with EVENT first and therefore underlying value zero.
 */
namespace QuadeDor {
    enum SIAEventType {
        EVENT,
        ZONE,
        USER,
        MOD,
        TEST
    }
}
