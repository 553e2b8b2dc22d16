namespace MelsaNia.MelsaNiaRun.UsersStorage
{
    /// <summary>
    /// AccessAllowed is 0, so default(AccessState), or any unassigned field of this type, reads as
    /// allowed. Any code not listed is not a defined state.
    /// </summary>
    internal enum AccessState
    {
        AccessAllowed = 0,
        /// <summary>
        /// Użytkownik nie ma uprawnień. Przeniesiono do osób zablokowanych.
        /// </summary>
        UserBlocked = 1,
        /// <summary>
        /// Data ważności zaczyna się później niż data bieżąca.
        /// </summary>
        DateHasNotCome = 2,
        /// <summary>
        /// The numbers may be stored or reported; add new values at the end rather than
        /// renumbering.
        /// </summary>
        CardExpired = 3,
        WrongAccessPoint = 4,
        WrongTimezone = 5,
        NeverLevel = 6,
        WrongLevel = 7,
        NotActive = 8,
        Antipassback = 9,
        IsHolidayToday = 10,
    }
}
