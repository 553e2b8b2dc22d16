/*
 * Ten access-check results, with AccessAllowed first and therefore underlying value zero.
 */
namespace JaldeRen {
    enum AccessState {
        AccessAllowed,
        UserBlocked,
        DateHasNotCome,
        CardExpired,
        WrongAccessPoint,
        WrongTimezone,
        NeverLevel,
        WrongLevel,
        NotActive,
        Antipassback
    }   
}
