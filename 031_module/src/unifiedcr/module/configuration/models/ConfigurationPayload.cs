using dralaria.primitives.dto.meta;

namespace unifiedcr.module.configuration.models
{
    /// <summary>
    /// The reader request kept for a client (its id) and replayed when it reads automatically.
    /// </summary>
    public class ConfigurationPayload
    {
        public string? Driver { get; set; }
        public string? ActionId { get; set; }
        public Reaction? Action { get; set; }
        public Param[]? Properties { get; set; }
        public Param? AutoRead { get; set; }
    }
}

namespace unifiedcr.primitives
{
    using unifiedcr.module.configuration.models;

    /// <summary>
    /// Every stored configuration.
    /// </summary>
    public record ConfigurationsPayload(ConfigurationPayload[] Configurations);
}
