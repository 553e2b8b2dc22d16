// Stand-in for the maker's dralaria.lib.core FileLoggerProvider that takes the host configuration,
// which can't be had: it makes the core library's FileLogger (its copy stands in 042_HoneyServer) from
// the "FileLogger" section (Name, Size, MaxParts) and NGP_LOG_LEVEL; files go to ACFA_LOG_PATH.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace dralaria.lib.core.module.services
{
    public sealed class FileLoggerProvider(IConfiguration configuration) : ILoggerProvider
    {
        private readonly string _name = configuration["FileLogger:Name"] ?? "unifiedcr";
        private readonly long _size = long.TryParse(configuration["FileLogger:Size"], out var size) ? size : 10_000_000;
        private readonly int _maxParts = int.TryParse(configuration["FileLogger:MaxParts"], out var parts) ? parts : 5;
        private FileLogger? _logger;

        private static LogLevel level() => Environment.GetEnvironmentVariable("NGP_LOG_LEVEL") switch
        {
            "TRACE" or "ALL" => LogLevel.Trace,
            "DEBUG" => LogLevel.Debug,
            "INFO" => LogLevel.Information,
            "WARN" => LogLevel.Warning,
            "ERROR" => LogLevel.Error,
            _ => LogLevel.None,
        };

        /// <summary>One logger for every category, so one writer owns the rotating files.</summary>
        public ILogger CreateLogger(string categoryName) =>
            LazyInitializer.EnsureInitialized(ref _logger, () => new FileLogger(_name, level(), _size, _maxParts));

        public void Dispose() { }
    }
}
