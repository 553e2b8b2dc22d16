/*
 * Ten access states; AccessAllowed is listed first, so it is zero and the default value.
 */
namespace JaldeRen
{
    internal enum AccessState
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
