namespace unifiedcr.module.configuration.repository.model;

/// <summary>
/// A row of the Configurations table (data/migration/unifiedcr.sql): the action and properties as JSON.
/// </summary>
public class ConfigurationModel
{
    public string Id { get; set; }
    public string? Driver { get; set; }
    public string? ActionId { get; set; }
    public string? ActionConfig { get; set; }
    public string? Properties { get; set; }
    public bool AutoRead { get; set; }
}
