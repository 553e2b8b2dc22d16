using QuadeDor.suprema_run.SDK.BioStar1.API;

namespace QuadeDor.suprema_run.SDK.Base.Data
{
    /// <summary>
    /// One event-log record of a terminal: what happened, when (terminal time in seconds), to
    /// whom and on which device (0: the terminal itself).
    /// </summary>
    internal class LogRecordData
    {
        internal BEEvent Event { get; set; }
        internal BESubEvent SubEvent { get; set; }
        internal int Time { get; set; }
        internal uint UserId { get; set; }
        internal uint DeviceId { get; set; }
    }
}
