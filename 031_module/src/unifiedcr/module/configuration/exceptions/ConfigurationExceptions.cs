namespace unifiedcr.module.configuration.exceptions;

/// <summary>
/// Base of the configuration errors; on its own it means the store failed.
/// </summary>
public class ConfigurationException : Exception
{
    public ConfigurationException(string message) : base(message) { }

    public ConfigurationException(string message, Exception innerException) : base(message, innerException) { }
}

/// <summary>
/// No configuration is stored under the id.
/// </summary>
public class ConfigurationNotFoundException(string configurationId)
    : ConfigurationException($"Configuration '{configurationId}' not found")
{
    public string ConfigurationId { get; } = configurationId;
}

/// <summary>
/// A configuration lacks a value it needs.
/// </summary>
public class InvalidConfigurationException(string propertyName, string message) : ConfigurationException(message)
{
    public string PropertyName { get; } = propertyName;
}

/// <summary>
/// A configuration's JSON could not be written or read.
/// </summary>
public class ConfigurationSerializationException(string message, Exception innerException)
    : ConfigurationException($"{message}: {innerException.Message}", innerException);
