namespace QuadeDor
{
    partial class DeviceState
    {
        /// <summary>Action sent to the core when writing users or schedules to the terminal fails.</summary>
        internal const string WAD_ERROR = "WAD_ERROR";
    }
}
