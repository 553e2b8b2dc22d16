namespace elrotor.run.Utils
{
    /// <summary>
    /// One transaction (event) of the access-control server, as Events.GetEventAction reads it:
    /// its code (e.g. "P0"), its description text and whether the server marks it as an alarm.
    /// </summary>
    internal class TransactionData
    {
        internal string TransactionCode { get; set; }
        internal string TransactionDescription { get; set; }
        internal bool IsAlarmTrans { get; set; }
    }
}
