/*
 * Stores and reads configuration records through an EF Core context, turning each record's JSON
 * text columns into payload objects and back. Reads deserialize the stored Action and Properties
 * JSON and add an auto-read Param, built from the record's flag and named through a localizer for
 * the requested language. Writes serialize the payload's Action and Properties to JSON strings
 * before saving. SetConfiguration replaces or inserts a whole record, UpdateConfiguration changes
 * only the fields a request supplies, and EnableAutoRead/DisableAutoRead set a single flag. Every
 * public method rethrows cancellation as is and wraps other unexpected failures in a
 * ConfigurationException.
 */
using dralaria.primitives.dto.meta;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using unifiedcr.primitives;
using unifiedcr.module.configuration.repository.model;
using unifiedcr.module.configuration.models;
using unifiedcr.module.configuration.exceptions;

namespace unifiedcr.module.configuration.repository
{
    /// <summary>
    /// One instance holds one context, so entities tracked by one call and the pending changes on
    /// them are shared with later calls on the same instance.
    /// </summary>
    public class Repository : IRepository
    {
        private readonly Microsoft.Extensions.Logging.ILogger _logger;
        /// <summary>
        /// Entities returned by FindAsync stay tracked here, so edits made to them are written by
        /// the next SaveChangesAsync on this same context.
        /// </summary>
        private readonly ConfigurationContext _context;

        public Repository(
            Microsoft.Extensions.Logging.ILogger<Repository> logger, 
            ConfigurationContext context)
        {
            _logger = logger;
            _context = context;
        }

        /// <summary>
        /// Builds a new localizer on each call for the "unifiedcr" resources in culture lang, with
        /// "en" as the second culture; GetCultureInfo throws for a null or unknown culture name,
        /// and the callers' catch-all turns that into a ConfigurationException.
        /// </summary>
        private IStringLocalizer getLocalizer(string lang)
        {
           return new ResourceStringLocalizer(
              "unifiedcr", 
              System.Globalization.CultureInfo.GetCultureInfo(lang), 
              System.Globalization.CultureInfo.GetCultureInfo("en"));
        }

        public async ValueTask<ConfigurationPayload> GetConfiguration(string id, string lang, CancellationToken token)
        {
            try
            {
                _logger.LogInformation("Attempting to retrieve configuration with ID: {ConfigurationId} for language: {Language}", id, lang);

                // The id is checked before any lookup; a null id is reported as the text "null",
                // while an id of "   " is reported as given.
                if (string.IsNullOrWhiteSpace(id))
                {
                    _logger.LogWarning("Configuration ID is empty or null");
                    throw new ConfigurationNotFoundException(id ?? "null");
                }

                // The localizer is created before the lookup, so an unknown lang fails even when
                // the record exists; it is used only for the AutoRead name below.
                var _ = getLocalizer(lang);

                // FindAsync searches by primary key and can return an instance the context already
                // tracks without a database query.
                ConfigurationModel? tmp = await _context.Configurations.FindAsync(new object[] { id }, token);
                
                if (tmp is null)
                {
                    _logger.LogWarning("Configuration with ID {ConfigurationId} not found in database", id);
                    throw new ConfigurationNotFoundException(id);
                }

                // Validate data integrity before deserialization
                if (tmp.ActionConfig == null)
                {
                    // Checked first, so a record with a null ActionConfig and a null Driver
                    // reports only the ActionConfig problem.
                    _logger.LogWarning("Configuration with ID {ConfigurationId} has null ActionConfig property", id);
                    throw new InvalidConfigurationException("ActionConfig", "Action configuration cannot be null");
                }

                Reaction? action;
                try
                {
                    // The JSON text "null" deserializes to null rather than throwing, hence the
                    // separate null check below.
                    action = JsonSerializer.Deserialize<Reaction>(tmp.ActionConfig);
                    if (action is null)
                    {
                        _logger.LogWarning("Failed to deserialize ActionConfig for configuration ID {ConfigurationId}", id);
                        // This is not a JsonException, so the inner catch ignores it and it
                        // reaches the outer handlers unchanged.
                        throw new ConfigurationSerializationException("ActionConfig deserialized to null", new InvalidOperationException("ActionConfig is null"));
                    }
                }
                catch (JsonException ex)
                {
                    _logger.LogError(ex, "JSON deserialization error for ActionConfig in configuration ID {ConfigurationId}", id);
                    throw new ConfigurationSerializationException("ActionConfig", ex);
                }

                // Properties and Driver are checked only after the Action has parsed, so a record
                // with malformed ActionConfig JSON and a null Driver reports the JSON error.
                if (tmp.Properties == null)
                {
                    _logger.LogWarning("Configuration with ID {ConfigurationId} has null Properties", id);
                    throw new InvalidConfigurationException("Properties", "Properties cannot be null");
                }

                if (tmp.Driver == null)
                {
                    _logger.LogWarning("Configuration with ID {ConfigurationId} has null Driver", id);
                    throw new InvalidConfigurationException("Driver", "Driver name cannot be null");
                }

                Param[] properties;
                try
                {
                    // Stored text "null" becomes an empty array here instead of an error;
                    // malformed JSON throws and is rethrown as a serialization exception.
                    properties = JsonSerializer.Deserialize<Param[]>(tmp.Properties) ?? [];
                }
                catch (JsonException ex)
                {
                    _logger.LogError(ex, "JSON deserialization error for Properties in configuration ID {ConfigurationId}", id);
                    throw new ConfigurationSerializationException("Properties", ex);
                }

                // AutoRead is returned as a Param whose Value is the stored flag and whose Name is
                // the localized text for "auto_read"; unlike GetConfigurations, an action with an
                // empty Id is not rejected here.
                ConfigurationPayload configuration = new()
                {
                    Action = action,
                    Driver = tmp.Driver,
                    Properties = properties,
                    ActionId = action?.Id,
                    AutoRead = new Param() { Id = "auto_read", Name = _["auto_read"], Value = tmp.AutoRead, Type="bool" },
                };
                    
                _logger.LogInformation("Successfully retrieved configuration with ID {ConfigurationId}", id);
                return configuration;
            }
            catch (ConfigurationException)
            {
                // Without this clause the catch-all below would wrap a ConfigurationException
                // inside another one.
                throw;
            }
            catch (OperationCanceledException ex)
            {
                _logger.LogWarning(ex, "GetConfiguration operation was cancelled for ID {ConfigurationId}", id);
                // Cancellation is rethrown unwrapped so callers can tell it apart from a failed
                // lookup.
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unexpected error occurred while retrieving configuration with ID {ConfigurationId}", id);
                // The original exception becomes the inner exception and its message is appended
                // to the new one.
                throw new ConfigurationException($"Failed to retrieve configuration: {ex.Message}", ex);
            }
        }
        /// <summary>
        /// Loads every row and returns the ones that pass the same checks GetConfiguration makes,
        /// plus a non-empty action Id; a bad row is logged and skipped instead of failing the whole
        /// call.
        /// </summary>
        public async ValueTask<ConfigurationsPayload> GetConfigurations(string lang, CancellationToken token)
        {
            try
            {
                _logger.LogInformation("Attempting to retrieve all configurations for language {Language}", lang);

                // Append builds a lazy chain of sequences; nothing is copied until ToArray runs
                // after the loop, and an empty table gives an empty array.
                IEnumerable<ConfigurationPayload> payloads = [];
                var _ = getLocalizer(lang);
                int loadedCount = 0;
                int skippedCount = 0;

                // Each row is handled inside its own try, so a parse error in one row does not
                // stop the rows after it.
                await foreach (var cfg in _context.Configurations.AsAsyncEnumerable())
                {
                    try
                    {
                        if (cfg is null)
                        {
                            _logger.LogWarning("Encountered null configuration in database");
                            skippedCount++;
                            continue;
                        }

                        // Validate data integrity before deserialization
                        if (cfg.ActionConfig == null)
                        {
                            _logger.LogWarning("Configuration ID {ConfigurationId} has null ActionConfig, skipping", cfg.Id);
                            skippedCount++;
                            continue;
                        }

                        if (cfg.Driver == null)
                        {
                            _logger.LogWarning("Configuration ID {ConfigurationId} has null Driver, skipping", cfg.Id);
                            skippedCount++;
                            continue;
                        }

                        if (cfg.Properties == null)
                        {
                            _logger.LogWarning("Configuration ID {ConfigurationId} has null Properties, skipping", cfg.Id);
                            skippedCount++;
                            continue;
                        }

                        // The JSON text "null" gives a null action, which is skipped just below;
                        // malformed JSON throws and lands in the JsonException catch.
                        Reaction? action = JsonSerializer.Deserialize<Reaction>(cfg.ActionConfig);
                        
                        if (action == null)
                        {
                            _logger.LogWarning("Failed to deserialize ActionConfig for configuration ID {ConfigurationId}, skipping", cfg.Id);
                            skippedCount++;
                            continue;
                        }
                        
                        // A stricter rule than GetConfiguration applies here: an action whose Id
                        // is null or empty makes the row be skipped.
                        if (string.IsNullOrEmpty(action?.Id))
                        {
                            _logger.LogWarning("ActionConfig has null or empty Id for configuration ID {ConfigurationId}, skipping", cfg.Id);
                            skippedCount++;
                            continue;
                        }
                        
                        // Unlike ActionConfig, Properties holding the text "null" is kept,
                        // becoming an empty array in the payload.
                        var properties = JsonSerializer.Deserialize<Param[]>(cfg.Properties);

                        payloads = payloads.Append(
                            new ()
                            {
                                Action = action,
                                Driver = cfg.Driver,
                                Properties = properties ?? [],
                                ActionId = action?.Id ?? string.Empty, 
                                AutoRead = new Param() { Id = "auto_read", Name = _["auto_read"], Value = cfg.AutoRead, Type = "bool" },
                            }
                        );

                        // Every pass through the loop raises exactly one of the two counters; with
                        // 5 rows where one has a null Driver and one has malformed Properties
                        // JSON, the log shows 3 loaded and 2 skipped.
                        loadedCount++;
                    }
                    catch (JsonException ex)
                    {
                        _logger.LogError(ex, "JSON deserialization error for configuration ID {ConfigurationId}, skipping", cfg?.Id);
                        skippedCount++;
                        continue;
                    }
                    catch (Exception ex)
                    {
                        // Any other error in a row is also counted as skipped; the message omits
                        // the id because cfg is not known to be usable here.
                        _logger.LogError(ex, "Error processing configuration, skipping");
                        skippedCount++;
                        continue;
                    }
                }

                _logger.LogInformation("Successfully retrieved {LoadedCount} configurations (skipped {SkippedCount})", loadedCount, skippedCount);
                // ToArray runs the whole Append chain once and passes the resulting array to the
                // payload's constructor.
                return new (payloads.ToArray());
            }
            catch (OperationCanceledException ex)
            {
                _logger.LogWarning(ex, "GetConfigurations operation was cancelled");
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unexpected error occurred while retrieving all configurations");
                // Reached for failures outside the per-row try, such as errors raised while the
                // database rows are being enumerated.
                throw new ConfigurationException($"Failed to retrieve configurations: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Writes a whole record: id, Driver, Action and Properties are all required, and an
        /// existing record with the same id is fully replaced.
        /// </summary>
        public async ValueTask SetConfiguration(string id, ConfigurationPayload payload, CancellationToken token)
        {
            try
            {
                _logger.LogInformation("Attempting to set configuration with ID: {ConfigurationId}", id);

                // Validate input
                if (string.IsNullOrWhiteSpace(id))
                {
                    _logger.LogWarning("Configuration ID is empty or null");
                    throw new ConfigurationNotFoundException(id ?? "null");
                }

                // Checks run in this order and the first failing one decides which exception the
                // caller sees.
                if (payload.Driver == null)
                {
                    _logger.LogWarning("Configuration payload for ID {ConfigurationId} has null Driver", id);
                    throw new InvalidConfigurationException("Driver", "Driver must be specified");
                }

                if (payload.Action == null)
                {
                    _logger.LogWarning("Configuration payload for ID {ConfigurationId} has null Action", id);
                    throw new InvalidConfigurationException("Action", "Action must be specified");
                }

                if (payload.Properties == null)
                {
                    _logger.LogWarning("Configuration payload for ID {ConfigurationId} has null Properties", id);
                    throw new InvalidConfigurationException("Properties", "Properties array must be specified");
                }

                string action;
                string properties;
                try
                {
                    // Action and Properties are stored as JSON text, the same form
                    // GetConfiguration and GetConfigurations deserialize.
                    action = JsonSerializer.Serialize(payload.Action);
                    properties = JsonSerializer.Serialize(payload.Properties);
                }
                catch (JsonException ex)
                {
                    _logger.LogError(ex, "Failed to serialize configuration payload for ID {ConfigurationId}", id);
                    throw new ConfigurationSerializationException("Payload serialization failed", ex);
                }

                // AutoRead is stored true only when Value is a JsonElement holding JSON true; a
                // null AutoRead or any value that is not a JsonElement stores false, and a
                // JsonElement that is not true/false makes GetBoolean throw
                // InvalidOperationException, which the catch-all wraps.
                ConfigurationModel model = new()
                {
                    Id = id,
                    ActionConfig = action,
                    Properties = properties,
                    ActionId = payload.ActionId,
                    AutoRead = payload.AutoRead?.Value is JsonElement autoRead && autoRead.GetBoolean(),
                    Driver = payload.Driver,
                };


                // This synchronous query decides between Update and Add; for an id already present
                // it leads to Update, otherwise to AddAsync.
                var ret = _context.Configurations.Any(x => x.Id == id);

                if (ret)
                {
                    _logger.LogInformation("Updating existing configuration with ID {ConfigurationId}", id);
                    // Update marks every property of the new model as modified, so all stored
                    // columns are overwritten with this payload's values.
                    _context.Configurations.Update(model);
                }
                else
                {
                    _logger.LogInformation("Creating new configuration with ID {ConfigurationId}", id);
                    await _context.Configurations.AddAsync(model, token);
                }

                // One save writes either the insert or the update; nothing is written before this
                // point.
                await _context.SaveChangesAsync(token);
                _logger.LogInformation("Successfully saved configuration with ID {ConfigurationId}", id);
            }
            catch (ConfigurationException)
            {
                throw;
            }
            catch (OperationCanceledException ex)
            {
                _logger.LogWarning(ex, "SetConfiguration operation was cancelled for ID {ConfigurationId}", id);
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unexpected error occurred while setting configuration with ID {ConfigurationId}", id);
                throw new ConfigurationException($"Failed to set configuration: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Loads the tracked record, sets only its AutoRead flag and saves, leaving the other
        /// columns as they were; an id with no record raises ConfigurationNotFoundException.
        /// </summary>
        public async ValueTask EnableAutoRead(string id, CancellationToken token)
        {
            try
            {
                _logger.LogInformation("Attempting to enable AutoRead for configuration ID {ConfigurationId}", id);

                var configuration = await _context.Configurations.FindAsync(new object[] { id }, token);
                if (configuration == null)
                {
                    _logger.LogWarning("Configuration with ID {ConfigurationId} not found for EnableAutoRead", id);
                    throw new ConfigurationNotFoundException(id);
                }

                configuration.AutoRead = true;
                await _context.SaveChangesAsync(token);
                _logger.LogInformation("Successfully enabled AutoRead for configuration ID {ConfigurationId}", id);
            }
            catch (ConfigurationException)
            {
                throw;
            }
            catch (OperationCanceledException ex)
            {
                _logger.LogWarning(ex, "EnableAutoRead operation was cancelled for ID {ConfigurationId}", id);
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unexpected error occurred while enabling AutoRead for ID {ConfigurationId}", id);
                throw new ConfigurationException($"Failed to enable AutoRead: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Mirror of EnableAutoRead that clears the flag instead of setting it.
        /// </summary>
        public async ValueTask DisableAutoRead(string id, CancellationToken token)
        {
            try
            {
                _logger.LogInformation("Attempting to disable AutoRead for configuration ID {ConfigurationId}", id);

                var configuration = await _context.Configurations.FindAsync(new object[] { id }, token);
                if (configuration == null)
                {
                    _logger.LogWarning("Configuration with ID {ConfigurationId} not found for DisableAutoRead", id);
                    throw new ConfigurationNotFoundException(id);
                }

                configuration.AutoRead = false;
                await _context.SaveChangesAsync(token);
                _logger.LogInformation("Successfully disabled AutoRead for configuration ID {ConfigurationId}", id);
            }
            catch (ConfigurationException)
            {
                throw;
            }
            catch (OperationCanceledException ex)
            {
                _logger.LogWarning(ex, "DisableAutoRead operation was cancelled for ID {ConfigurationId}", id);
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unexpected error occurred while disabling AutoRead for ID {ConfigurationId}", id);
                throw new ConfigurationException($"Failed to disable AutoRead: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Partial update: each request field that is null keeps the stored value, so a request
        /// with only Driver set changes just the Driver column.
        /// </summary>
        public async ValueTask UpdateConfiguration(string id, ConfigurationPayload configurationRequest, CancellationToken token)
        {
            try
            {
                _logger.LogInformation("Attempting to update configuration with ID {ConfigurationId}", id);

                var configuration = await _context.Configurations.FindAsync(new object[] { id }, token);
                if (configuration == null)
                {
                    _logger.LogWarning("Configuration with ID {ConfigurationId} not found for update", id);
                    throw new ConfigurationNotFoundException(id);
                }

                // Only null skips the field; an empty string is not null and overwrites the stored
                // ActionId with an empty value.
                if (configurationRequest.ActionId != null)
                {
                    _logger.LogDebug("Updating ActionId for configuration ID {ConfigurationId}", id);
                    configuration.ActionId = configurationRequest.ActionId;
                }

                if (configurationRequest.AutoRead != null)
                {
                    // A boolean changes the flag, as given in code or as JSON true/false (as
                    // SetConfiguration reads it). Any other value leaves the stored flag as it
                    // was, and no error is raised.
                    var autoReadValue = configurationRequest.AutoRead!.Value.Value;
                    // For example a JsonElement holding the string "true" has ValueKind String,
                    // matches neither pattern, and the stored flag stays unchanged.
                    if (autoReadValue is JsonElement { ValueKind: JsonValueKind.True or JsonValueKind.False } json)
                        autoReadValue = json.GetBoolean();
                    if (autoReadValue is bool autoRead)
                    {
                        _logger.LogDebug("Updating AutoRead for configuration ID {ConfigurationId}", id);
                        configuration.AutoRead = autoRead;
                    }
                }

                if (configurationRequest.Properties != null)
                {
                    try
                    {
                        _logger.LogDebug("Serializing Properties for configuration ID {ConfigurationId}", id);
                        // Replaces the stored Properties JSON as a whole; the new array is not
                        // merged with the old one.
                        configuration.Properties = JsonSerializer.Serialize(configurationRequest.Properties);
                    }
                    catch (JsonException ex)
                    {
                        _logger.LogError(ex, "Failed to serialize Properties for ID {ConfigurationId}", id);
                        throw new ConfigurationSerializationException("Properties serialization failed", ex);
                    }
                }

                if (configurationRequest.Action != null)
                {
                    try
                    {
                        _logger.LogDebug("Serializing Action for configuration ID {ConfigurationId}", id);
                        // Replaces the stored action JSON as a whole; ActionId is set separately
                        // above and is not derived from this Action.
                        configuration.ActionConfig = JsonSerializer.Serialize(configurationRequest.Action);
                    }
                    catch (JsonException ex)
                    {
                        _logger.LogError(ex, "Failed to serialize Action for ID {ConfigurationId}", id);
                        throw new ConfigurationSerializationException("Action serialization failed", ex);
                    }
                }

                if (configurationRequest.Driver != null)
                {
                    _logger.LogDebug("Updating Driver for configuration ID {ConfigurationId}", id);
                    configuration.Driver = configurationRequest.Driver;
                }
                

                // A single save writes every field changed above; if a serialization step threw
                // earlier, this line is not reached.
                await _context.SaveChangesAsync(token);
                _logger.LogInformation("Successfully updated configuration with ID {ConfigurationId}", id);
            }
            catch (ConfigurationException)
            {
                throw;
            }
            catch (OperationCanceledException ex)
            {
                _logger.LogWarning(ex, "UpdateConfiguration operation was cancelled for ID {ConfigurationId}", id);
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unexpected error occurred while updating configuration with ID {ConfigurationId}", id);
                throw new ConfigurationException($"Failed to update configuration: {ex.Message}", ex);
            }
        }
    }
}
