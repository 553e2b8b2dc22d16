namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  /*! \brief Types of attempts which controller discard without asking server.
   */
  internal static class NegativeAccessRequestTypes
  {
    /// Brak typu.
    internal const uint Zero = 0;

    /// Podejrzane zachowanie.
    internal const uint SuspeciousBehavior = 1;

    /// Anulowana powtórzona prosba.
    internal const uint RepeatedRequestCancelled = 2;

    /// Odmowa dostępu. Brak przypisanego kodu PIN.
    internal const uint AccessDeniedNoPin = 3;

    /// Odmowa dostępu. Wybrany kod dostępu nie jest dozwolony. Podejrzane zachowanie.
    internal const uint AccessCodeNotAllowed = 20;

    /// Drugi czynnik nie zgadza się z informacja o podejrzanym zachowaniu w systemie.
    internal const uint SecondFactorDoNotMatch = 0xFFFFFFFF;
  }
}
