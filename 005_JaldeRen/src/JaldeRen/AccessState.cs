/*
 * Enumerates outcomes of an access check; AccessAllowed comes first, so it is the enum's default
 * value, zero.
 */
namespace JaldeRen
{
    enum AccessState
    {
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
