namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
  /*! \brief Types of controllers connected to TCP/IP device.
   */
  internal static class RsDevType
  {
    /// <summary>
    /// Device types on an extension port.
    /// </summary>
    internal const int READER = 0;

    internal const int IOX16 = 1;

    internal const int OSDP = 2;

    internal const int FACE = 3;

    /// <summary>
    /// NOT_USED has the same value as READER, 0, so a stored 0 reads as both.
    /// </summary>
    internal const int NOT_USED = 0;
  }
}
