// The pairs of APU setting names and core parameter names that Channel.updateConfig matches by
// field name (missing from the part; the names are those FactoryDevice reads and writes as values).
namespace QuadeDor.run.Consts
{
    /// <summary>Setting names of the device SDK.</summary>
    internal static class Settings
    {
        public const string Gain = "Gain";
        public const string WindRejectFactor = "Wind Reject Factor";
        public const string Sensitivity = "Sensitivity";
        public const string XmlReportInterval = "XML report interval";
        public const string CombRejectFilter = "Comb Reject Filter";
        public const string LevelSignal = "Proc 1 Level of Signal";
        public const string LowestFrequancy = "Proc 1 Low Freq Limit";
        public const string HighestFrequancy = "Proc 1 High Freq Limit";
        public const string DurationSignal = "Proc 1 Duration of Signal";
        public const string LowLevelTolerance = "Proc 1 Low Level Tolerance";
        public const string EventCount = "Proc 1 Event Count";
        public const string EventWindow = "Proc 1 Event Window";
        public const string EventMaskTime = "Proc 1 Event Mask";
        public const string LevelSignalSecond = "Proc 2 Level of Signal";
        public const string LowestFrequancySecond = "Proc 2 Low Freq Limit";
        public const string HighestFrequancySecond = "Proc 2 High Freq Limit";
        public const string DurationSignalSecond = "Proc 2 Duration of Signal";
        public const string LowLevelToleranceSecond = "Proc 2 Low Level Tolerance";
        public const string EventCountSecond = "Proc 2 Event Count";
        public const string EventWindowSecond = "Proc 2 Event Window";
        public const string EventMaskTimeSecond = "Proc 2 Event Mask";
    }
}

namespace QuadeDor.Consts
{
    /// <summary>Parameters of the core's FIBERSENSYS_CHANNEL object.</summary>
    internal static class Params
    {
        public const string Gain = "gain";
        public const string WindRejectFactor = "wind_rejection_value";
        public const string Sensitivity = "sensitivity_factor";
        public const string XmlReportInterval = "xml_report_interval";
        public const string CombRejectFilter = "comb_reject_filter";
        public const string LevelSignal = "level_signal";
        public const string LowestFrequancy = "lowest_frequancy";
        public const string HighestFrequancy = "highest_frequancy";
        public const string DurationSignal = "duration_signal";
        public const string LowLevelTolerance = "low_level_tolerance";
        public const string EventCount = "event_count";
        public const string EventWindow = "event_window";
        public const string EventMaskTime = "event_mask_time";
        public const string LevelSignalSecond = "level_signal_second";
        public const string LowestFrequancySecond = "lowest_frequancy_second";
        public const string HighestFrequancySecond = "highest_frequancy_second";
        public const string DurationSignalSecond = "duration_signal_second";
        public const string LowLevelToleranceSecond = "low_level_tolerance_second";
        public const string EventCountSecond = "event_count_second";
        public const string EventWindowSecond = "event_window_second";
        public const string EventMaskTimeSecond = "event_mask_time_second";
    }
}
