using dralaria.primitives.dto.meta;
using unifiedcr.module.drivers.ralsalio.models;

namespace unifiedcr.module.drivers.ralsalio.api.interfaces;

/// <summary>Finds the fingerprint devices attached.</summary>
public interface IRalsalioDiscovery
{
    ReaderItem[] GetDevices();
}

/// <summary>One fingerprint device: reads templates, cancels a read in progress.</summary>
public interface IRalsalioApi : IDisposable
{
    ValueTask<ApiResult<Template[]>> ReadTemplate(Param[] input, CancellationToken token);

    ValueTask<ApiResult> Cancel(CancellationToken token);
}
