/*
 * Clamps incoming timestamps to the current UTC time. Past times after the lower bound pass
 * through, converted to UTC. Any other time is replaced by now, and a warning or an error is
 * logged depending on how far ahead it was or whether it fell below the bound.
 */
using Microsoft.Extensions.Logging;

namespace dralaria.idk.module.services.validation;

public record TimeCorrectionThresholds
{
    public TimeSpan WarningThreshold { get; init; } = TimeSpan.FromMinutes(3);
    public TimeSpan ErrorThreshold { get; init; } = TimeSpan.FromMinutes(45);
    public DateTime LowerThreshold { get; init; } = new DateTime(1900, 1, 1);
}

public class TimeCorrectionService : ITimeCorrectionService
{
    private readonly ILogger<ITimeCorrectionService> _logger;
    private readonly TimeCorrectionThresholds _thresholds = new();

    public TimeCorrectionService(
        ILogger<ITimeCorrectionService> logger)
    {
        _logger = logger;
    }

    public DateTime CorrectTime(
        DateTime time)
    {
        var currentTime = DateTime.UtcNow;
        // ToUniversalTime treats a DateTime whose Kind is Unspecified as local time.
        var universalTime = time.ToUniversalTime();

        if (universalTime < currentTime && universalTime > _thresholds.LowerThreshold)
        {
            return universalTime;
        }

        // The span is positive for future times and negative for past times below the lower bound.
        var timeSpan = universalTime - currentTime;

        // Example: a time 10 minutes ahead logs a warning, 2 hours ahead logs an error, and 1
        // minute ahead is replaced silently.
        if (timeSpan > _thresholds.WarningThreshold && timeSpan < _thresholds.ErrorThreshold)
        {
            _logger.LogWarning("Time value corrected. Was: {0} became: {1}", time.ToLocalTime(), currentTime.ToLocalTime());
        }
        else if (timeSpan > _thresholds.ErrorThreshold
                 || time < _thresholds.LowerThreshold)
        {
            // The lower-bound test uses the original time, not the UTC copy.
            _logger.LogError("Time value corrected. Was: {0} became: {1}", time.ToLocalTime(), currentTime.ToLocalTime());
        }

        return currentTime;
    }
}
