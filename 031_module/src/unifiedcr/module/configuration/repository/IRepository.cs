using unifiedcr.module.configuration.models;
using unifiedcr.primitives;

namespace unifiedcr.module.configuration.repository;

/// <summary>
/// The stored reader configurations, one per client id.
/// </summary>
public interface IRepository
{
    ValueTask<ConfigurationPayload> GetConfiguration(string id, string lang, CancellationToken token);

    ValueTask<ConfigurationsPayload> GetConfigurations(string lang, CancellationToken token);

    ValueTask SetConfiguration(string id, ConfigurationPayload payload, CancellationToken token);

    ValueTask UpdateConfiguration(string id, ConfigurationPayload configurationRequest, CancellationToken token);

    ValueTask EnableAutoRead(string id, CancellationToken token);

    ValueTask DisableAutoRead(string id, CancellationToken token);
}
