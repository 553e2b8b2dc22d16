/*
 * Lists Ralsalio MSO devices as configuration choices and runs template read or cancel actions
 * against the device the request picks. GetReaders loads the driver configuration, asks the
 * factory for a discovery object and caches each device's parameters by its value. It also makes
 * those values the options of the first configuration property. UseFunction accepts only serials
 * held in that cache, so GetReaders must succeed first. It builds the API lazily from the chosen
 * device's parameters and sends the action id to readTemplate or cancel. Both cached state fields
 * live for the reader's lifetime, and Dispose releases the API.
 */
using System.Globalization;
using System.Text;
using System.Text.Json;
using dralaria.primitives.dto.meta;
using Microsoft.Extensions.Localization;
using unifiedcr.module.configuration;
using unifiedcr.module.drivers.extensions;
using unifiedcr.module.drivers.ralsalio.api.interfaces;
using unifiedcr.module.drivers.ralsalio.models;
using unifiedcr.module.model;

namespace unifiedcr.module.drivers.ralsalio.readers;

/// <summary>
/// Reader for the Ralsalio MSO driver. The device list from the last GetReaders call decides which
/// serial numbers UseFunction accepts, and one API instance is reused for every request after the
/// first.
/// </summary>
internal class RalsalioMsoReader(
    ILogger<RalsalioMsoReader> logger,
    Func<string, CultureInfo, Configuration> factory,
    RalsalioFactory ralsalioFactory)
    : IReader
{
    private readonly Func<string, CultureInfo, Configuration> _factory = factory;
    private readonly RalsalioFactory _ralsalioFactory = ralsalioFactory;
    private readonly ILogger<RalsalioMsoReader> _logger = logger;
    private IRalsalioApi? _api = null;
    
    public string Driver => "ralsalio_mso";

    /// <summary>
    /// Replaced on each successful GetReaders and empty until then, so UseFunction rejects every
    /// serial before the first discovery.
    /// </summary>
    private Dictionary<string, Param[]> _readerProps = [];

    private Configuration getConfiguration(CultureInfo culture) =>
        _factory(Driver, culture);

    private IStringLocalizer getLocalizer(CultureInfo culture) => 
        new ResourceStringLocalizer(Driver, culture, CultureInfo.GetCultureInfo("ru"));

    public void Dispose()
    {
        // Before UseFunction creates an API, _api is null and nothing is disposed.
        _api?.Dispose();
    }

    public virtual async ValueTask<ReaderResponse[]> GetReaders(
        CultureInfo culture, CancellationToken token)
    {
        _logger.LogDebug("Getting Ralsalio MSO readers");

        ReaderResponse response = await getConfiguration(culture).GetConfiguration(token);

        ApiResult<IRalsalioDiscovery> result = _ralsalioFactory.CreateMsoDiscovery();
        // On discovery failure the previously cached _readerProps are kept, not cleared.
        if (!result.Success)
        {
            _logger.LogWarning("Failed to get Ralsalio MSO readers. Error: {0}", result.ErrorMessage);
            return [];
        }

        ReaderItem[] readers = result.Data.GetDevices();
        // ToDictionary throws if two devices report the same value.
        _readerProps = readers.ToDictionary(x => x.Value, x => x.Properties);
        // Relies on the configuration having at least one property, and treats the first as the
        // device selector whose options become the discovered values.
        response.Properties[0] = response.Properties[0] with
        {
            EnumConstraint = new EnumerationConstraint
            {
                Items = readers.Select(x => new EnumerationItem(x.Value, x.Value)).ToArray(),
                Default = readers.FirstOrDefault().Value
            }
        };

        return [response];
    }

    public virtual async ValueTask<Result<Param[]>> UseFunction(
        ReaderRequest request, CultureInfo culture, CancellationToken token)
    {
        _logger.LogDebug("Ralsalio request function: {0}", request.Action.Id);
        
        string serial = request.Properties.GetStringById("serial_number");
        // A serial not returned by the last successful GetReaders fails here without touching the
        // API.
        if (!_readerProps.TryGetValue(serial, out Param[]? props))
        {
            return new Result<Param[]>("Reader is not found", []);
        }

        IStringLocalizer localizer = getLocalizer(culture);
        // The API is built from the parameters of the first request that gets this far and reused
        // afterwards, even when later requests name another serial.
        if (_api == null)
        {
            ApiResult<IRalsalioApi> apiResult = _ralsalioFactory.CreateRalsalioMsoApi(props, localizer);
            if (!apiResult.Success)
            {
                _logger.LogWarning("Api is not created. Error: {0}", apiResult.ErrorMessage);
                return new Result<Param[]>(apiResult.ErrorMessage, []);
            }

            _api = apiResult.Data;
        }
        
        // Unrecognised action ids return an empty message and no parameters rather than an error.
        return request.Action.Id switch
        {
            "read_template" => await readTemplate(_api, request, localizer, token),
            "cancel_read" => await cancel(_api, token),
            _ => new Result<Param[]>("", [])
        };
    }

    private async ValueTask<Result<Param[]>> readTemplate(IRalsalioApi api, ReaderRequest request,
        IStringLocalizer localizer, CancellationToken token)
    {
        // Needs at least one output parameter; its shape is kept and only Value is replaced.
        Param el = request.Action.Output[0];
        ApiResult<Template[]> result = await api.ReadTemplate(request.Action.Input, token);
        if (!result.Success)
        {
            _logger.LogWarning("Failed to read template. Error: {0}", result.ErrorMessage);
            return new Result<Param[]>(result.ErrorMessage, []);
        }
        
        // Templates go from JSON to UTF-8 bytes to base64, so an empty array serializes to [] and
        // becomes W10=.
        var json = JsonSerializer.Serialize(result.Data);
        var jsonBytes = Encoding.UTF8.GetBytes(json);
        var base64 = Convert.ToBase64String(jsonBytes);
        el = el with
        {
            Value = base64
        };
        return new Result<Param[]>("", [el]);
    }

    private async ValueTask<Result<Param[]>> cancel(IRalsalioApi api, CancellationToken token)
    {
        ApiResult result = await api.Cancel(token);
        if (!result.Success)
        {
            // The API's failure message is passed through with no parameters.
            return new Result<Param[]>(result.Message, []);
        }

        return new Result<Param[]>("", []);
    }
}
