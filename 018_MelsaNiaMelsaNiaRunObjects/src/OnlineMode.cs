/*
 * Online modes as an integer-backed enum, with no members between 4 and 10.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal enum OnlineMode
    {
        /// <summary>
        /// default(OnlineMode) and unassigned fields read as NotUsed, because its value is 0.
        /// </summary>
        NotUsed = 0,
        Server = 1,
        Operator = 2,
        ServerThenScript = 3,
        OperatorThenScript = 4,
        /// <summary>
        /// Values 5 to 9 have no name, so casting such an integer gives an OnlineMode that matches
        /// no member.
        /// </summary>
        OfflineScript = 10
    }
}
