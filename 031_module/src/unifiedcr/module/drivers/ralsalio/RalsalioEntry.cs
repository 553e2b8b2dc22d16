using dralaria.primitives.dto.meta;
using Microsoft.Extensions.Localization;
using unifiedcr.module.drivers.ralsalio.api.interfaces;
using unifiedcr.module.drivers.ralsalio.models;
using unifiedcr.module.drivers.ralsalio.readers;

namespace unifiedcr.module.drivers.ralsalio;

internal static class RalsalioEntry
{
    internal static IServiceCollection AddRalsalio(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddSingleton<RalsalioFactory>();
        services.AddTransient(typeof(IReader), typeof(RalsalioMsoReader));
        return services;
    }
}

/// <summary>
/// Makes the discovery and the device API over the fingerprint device's SDK. The SDK isn't
/// installed here, so both report that, as on a machine without it.
/// </summary>
public class RalsalioFactory
{
    private const string NO_SDK = "The fingerprint device SDK is not installed";

    public virtual ApiResult<IRalsalioDiscovery> CreateMsoDiscovery() => new(null!, false, NO_SDK);

    public virtual ApiResult<IRalsalioApi> CreateRalsalioMsoApi(Param[] properties, IStringLocalizer localizer) => new(null!, false, NO_SDK);
}
