/*
 * Lists the possible outcomes of an access check; AccessAllowed is value zero and therefore the
 * default.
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
