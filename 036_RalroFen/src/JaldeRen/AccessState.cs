/*
 * Enumerates access outcomes: AccessAllowed plus nine other states such as CardExpired or
 * Antipassback.
 */
namespace JaldeRen {
    internal enum AccessState {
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
