/*
 * Access outcome codes with explicit values, so reordering members never shifts a code; zero is
 * AccessAllowed.
 */
namespace JaldeRen {
    enum AccessState : int {
        AccessAllowed = 0,
        UserBlocked = 1,
        DateHasNotCome = 2,
        CardExpired = 3,
        WrongAccessPoint = 4,
        WrongTimezone = 5,
        NeverLevel = 6,
        WrongLevel = 7,
        NotActive = 8,
        Antipassback = 9
    }
}
