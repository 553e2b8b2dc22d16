/*
 * Combines the reader lists of all registered IReader drivers into one Readers result, and looks
 * up a single driver by name. A failing driver is logged, counted and skipped.
 * SmartCardServiceNotRunningException is the exception: it is rethrown unchanged, so the error
 * middleware can map it to a 503. Any other exception escaping the loop is wrapped in
 * ReaderFactoryException. GetVersion returns a fixed number.
 */
using System.Globalization;
using unifiedcr.module.drivers.exceptions;
using unifiedcr.module.model;

namespace unifiedcr.module.drivers;

public class ReaderFactory(ILogger<ReaderFactory> logger, IEnumerable<IReader> readers) : IReaderFactory
{
	private readonly ILogger _logger = logger;
	private readonly IEnumerable<IReader> _readers = readers;
	
	public async ValueTask<Readers> GetReaders(CultureInfo language, CancellationToken token = default)
	{
		try
		{
			_logger.LogInformation("Attempting to retrieve readers for language {Language}", language.Name);
			
			// Built lazily with one Concat per driver and materialized once by ToArray at the end.
			var resultsReaders = Array.Empty<ReaderResponse>().AsEnumerable();
			int successCount = 0;
			int failureCount = 0;
			
			foreach (var reader in _readers)
			{
				try
				{
					_logger.LogDebug("Retrieving readers from driver {DriverName}", reader.Driver);
					
					var readersResponse = await reader.GetReaders(language, token);
					// A null response adds nothing yet still counts as a success.
					resultsReaders = resultsReaders.Concat(readersResponse ?? []);
					
					successCount++;
					_logger.LogDebug("Successfully retrieved readers from driver {DriverName}, count: {Count}", 
						reader.Driver, readersResponse?.Length ?? 0);
				}
				catch (SmartCardServiceNotRunningException)
				{
					// Let this specific exception bubble up to be handled by middleware
					throw;
				}
				catch (OperationCanceledException ex)
				{
					_logger.LogWarning(ex, "GetReaders operation was cancelled for driver {DriverName}", reader.Driver);
					// The loop goes on with the same token, so later drivers still receive an
					// already cancelled token.
					failureCount++;
					// Continue with other readers even if one fails due to cancellation
				}
				catch (Exception ex)
				{
					_logger.LogError(ex, "Failed to get readers from driver {DriverName}", reader.Driver);
					failureCount++;
					// Continue with other readers even if one fails
				}
			}

			_logger.LogInformation("Retrieved readers: {SuccessCount} drivers succeeded, {FailureCount} drivers failed", 
				successCount, failureCount);
			
			// Example: drivers returning two readers, null and three readers give five entries, in
			// the order _readers yields the drivers.
			return new Readers(resultsReaders.ToArray());
		}
		catch (SmartCardServiceNotRunningException)
		{
			throw;
		}
		catch (OperationCanceledException ex)
		{
			_logger.LogWarning(ex, "GetReaders operation was cancelled");
			throw;
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Unexpected error occurred while retrieving readers");
			// Any other error that escapes is wrapped.
			throw new ReaderFactoryException("Failed to retrieve readers", ex);
		}
	}

	public IReader GetReader(string driver)
	{
		try
		{
			if (string.IsNullOrWhiteSpace(driver))
			{
				_logger.LogWarning("Requested driver name is empty or null");
				throw new DriverNotFoundException("(empty)");
			}
			
			_logger.LogInformation("Attempting to get reader for driver {DriverName}", driver);
			
			// The match is ordinal and case-sensitive; if two drivers share a name, the first one
			// enumerated wins.
			var result = _readers.FirstOrDefault(x => x.Driver == driver);
			if (result is not null)
			{
				_logger.LogInformation("Successfully found driver {DriverName}", driver);
				return result;
			}
			
			var availableDrivers = string.Join(", ", _readers.Select(r => r.Driver));
			_logger.LogWarning("Driver {DriverName} not found. Available drivers: {AvailableDrivers}", 
				driver, availableDrivers);
			// Thrown inside the try, so the catch below must rethrow it before the general handler
			// would wrap it.
			throw new DriverNotFoundException(driver, availableDrivers);
		}
		catch (DriverNotFoundException)
		{
			// Re-throw custom exceptions without additional logging (already logged above)
			throw;
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Unexpected error occurred while getting reader for driver {DriverName}", driver);
			throw new ReaderFactoryException($"Failed to get reader for driver '{driver}'", ex);
		}
	}

	public Version? GetVersion()
	{
		try
		{
			_logger.LogDebug("Retrieving version information");
			
			// Constant value; no driver is consulted and null is never returned.
			var version = new Version(1, 0, 0, 0);
			
			_logger.LogDebug("Version: {Version}", version);
			return version;
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Error occurred while retrieving version");
			throw new ReaderFactoryException("Failed to retrieve version", ex);
		}
	}
}
