/*
 * Registers the virtual reader as a transient IReader, with VirtualOptions bound from the
 * Readers:Virtual configuration section.
 */
using unifiedcr.module.drivers.virtual_driver.models;

namespace unifiedcr.module.drivers.virtual_driver;

internal static class VirtualEntry
{
    internal static IServiceCollection AddVirtual(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddReaderOptions<VirtualOptions>("Virtual", configuration);
        services.AddTransient(typeof(IReader), typeof(Virtual));
        return services;
    }
}
