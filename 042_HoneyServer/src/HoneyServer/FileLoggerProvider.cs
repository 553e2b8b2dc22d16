/*
 * Supplies loggers to the Microsoft.Extensions.Logging pipeline, passing each one the file name,
 * minimum level, size and part count fixed at construction.
 */
using dralaria.lib.core.module.services;

using Microsoft.Extensions.Logging;

namespace HoneyServer;

public sealed class FileLoggerProvider : ILoggerProvider
{
    private readonly string _fileName;
    private readonly LogLevel _logLevel;
    private readonly long _size;
    private readonly int _maxParts;

    public FileLoggerProvider(string fileName, LogLevel logLevel, long size, int maxParts)
    {
        _fileName = fileName;
        _logLevel = logLevel;
        _size = size;
        _maxParts = maxParts;
    }

    /// <summary>
    /// The category name is ignored, so every category gets a new FileLogger with identical
    /// settings.
    /// </summary>
    public ILogger CreateLogger(string categoryName) { return new FileLogger(_fileName, _logLevel, _size, _maxParts); }

    public void Dispose() { }
}
