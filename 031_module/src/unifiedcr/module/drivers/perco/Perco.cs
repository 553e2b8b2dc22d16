/*
 * Reads a card identifier from a reader on a serial port and returns it as card and facility
 * parameters. GetReaders builds the reader description from the configuration factory and fills
 * its first property with the host's serial port names. UseFunction takes the chosen port from the
 * request, connects through the API made by the injected factory, dispatches on the action id, and
 * disposes the API afterwards. For "uid", the reader type selects one of two polling helpers, each
 * waiting up to fifteen seconds for a card. The resulting bytes can be reversed before they are
 * formatted.
 */
using dralaria.primitives.dto.meta;
using dralaria.primitives.@extension;
using Microsoft.Extensions.Localization;
using System.Globalization;
using System.IO.Ports;
using unifiedcr.module.configuration;
using unifiedcr.module.drivers.extensions;
using unifiedcr.module.drivers.perco.models;
using unifiedcr.module.model;

namespace unifiedcr.module.drivers.perco;

public class Perco : IReader
{
    private readonly ILogger _logger;
    private readonly Func<string, CultureInfo, Configuration> _factory;

    private readonly Func<string, ILogger, IPercoApi> _apiFactory;

    public string Driver => "perco";

    public Perco(ILogger<Perco> logger, Func<string, CultureInfo, Configuration> factory, Func<string, ILogger, IPercoApi> apiFactory)
    {
        _logger = logger;
        _factory = factory;
        _apiFactory = apiFactory;
    }

    private Configuration getConfiguration(CultureInfo culture)
    {
        return _factory(Driver, culture);
    }

    private IPercoApi getApi(Param[] props)
    {
        // Takes the first property with id "serial_port"; First throws if the request has none.
        var comPort = props.First(x => x.Id == "serial_port");
        var api = _apiFactory(comPort.Value.ToString() ?? throw new ArgumentException("Value is wrong"), _logger);

        return api;
    }

    private IStringLocalizer getLocalizer(CultureInfo culture)
    {
        // Uses "ru" as the fallback culture for strings missing in the requested one.
        return new ResourceStringLocalizer(Driver, culture, CultureInfo.GetCultureInfo("ru"));
    }

    public async ValueTask<ReaderResponse[]> GetReaders(CultureInfo culture, CancellationToken token)
    {
        var config = getConfiguration(culture);
        var defaultReader = await config.GetConfiguration(token);

        var ports = SerialPort.GetPortNames()
                              .Select(x => new EnumerationItem(x, x));

        // Assumes the port list is the first property of the configured reader; with no serial
        // ports present, First throws before the constraint is set.
        defaultReader.Properties[0].EnumConstraint = new EnumerationConstraint
                                                     {
                                                         Items = ports.ToArray(),
                                                         Default = ports.First()
                                                     };

        return [defaultReader];
    }

    public async ValueTask<Result<Param[]>> UseFunction(ReaderRequest request, CultureInfo culture, CancellationToken token)
    {
        _logger.LogDebug("Perco request function: {0}", request.Action.Id);

        // The API is created outside the try, so a failure here has nothing to dispose; once
        // created, it is disposed even if Connect or the action throws.
        var api = getApi(request.Properties);
        try
        {
            var localizer = getLocalizer(culture);
            api.Connect();

            switch (request.Action.Id)
            {
                case "uid":
                    return await getUid(api, request.Action, localizer, token);
            }

            // Any action id other than "uid" yields an empty result with no parameters.
            return new Result<Param[]>("", []);

        }
        finally
        {
            api?.Dispose();
        }
    }

    private static async ValueTask<Result<Param[]>> getUid(IPercoApi api, Reaction action, IStringLocalizer localizer, CancellationToken token)
    {
        // Inputs are positional: index 1 holds the reader model and index 2 the reverse flag.
        // Outputs 0 and 1 are the card and facility parameters that get filled and returned.
        var reverseUid = action.Input[2];
        var card = action.Output[0];
        var facility = action.Output[1];

        var reader = (PercoReader)action.Input[1].ToValue();
        Memory<byte> uid;
        switch (reader)
        {
            case PercoReader.IR18:
                #region IR-18U

                var cardInfo = await getCardInfo(api, token);
                if (cardInfo.Result != 0)
                {
                    // Nonzero device codes map to localized messages keyed by two-digit uppercase
                    // hex, so code 10 looks up "error_0A".
                    var exMessage = localizer["error_" + cardInfo.Result.ToString("X2")];
                    throw new Exception(exMessage.ResourceNotFound ? "Unknown error" : (string)exMessage);
                }

                uid = cardInfo.Uid;

                #endregion

                break;
            case PercoReader.IR15:
                #region IR-15

                var uuid = await getUid(api, token);
                if (uuid.Result != 0)
                {
                    var exMessage = localizer["error_" + uuid.Result.ToString("X2")];
                    throw new Exception(exMessage.ResourceNotFound ? "Unknown error" : (string)exMessage);
                }

                uid = uuid.Uid;

                #endregion
                break;
            default:
                throw new Exception("Unknown Perco reader");
        }

        if (reverseUid.ToValue().Equals(1))
        {
            // Reverses the bytes in place, so the identifier is built from the reversed order.
            uid.Span.Reverse();
        }

        var identifier = new Identifier(uid.ToArray());
        // The format input selects the output layout; values outside 0 to 5 throw in
        // constructUidParams.
        var format = action.Input.GetIntById("format");
        var par = constructUidParams(identifier, format, card, facility);
        return new Result<Param[]>("", par.ToArray());
    }

    private static async ValueTask<CardInfoResponse> getCardInfo(IPercoApi api, CancellationToken token)
    {
        // The linked source fires on caller cancellation or after fifteen seconds, whichever comes
        // first.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(token);
        cts.CancelAfter(TimeSpan.FromSeconds(15));
        var linkedToken = cts.Token;

        var waitForCard = Task.Run(async () =>
        {
            CardInfoResponse result = default;
            // The loop checks the linked token, so polling stops after the fifteen-second timeout,
            // on caller cancellation or when a card shows up.
            while (!linkedToken.IsCancellationRequested && !result.IsCardExisted)
            {
                result = await api.GetCardInfo(linkedToken);
                await Task.Delay(TimeSpan.FromMilliseconds(250), linkedToken);
            }

            return result;
        });

        // Task.Delay(-1) never ends on its own, so it completes only when the linked token is
        // cancelled. If it wins the race, the finished task is a plain Task, the pattern fails,
        // and a TimeoutException is thrown, also on caller cancellation.
        if (await Task.WhenAny(waitForCard, Task.Delay(-1, cts.Token)) is Task<CardInfoResponse> _waitForCard)
        {
            return await _waitForCard;
        }
        else
            throw new TimeoutException("The card was not attached");
    }

    private static async ValueTask<UidResponse> getUid(IPercoApi api, CancellationToken token)
    {
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(token);
        cts.CancelAfter(TimeSpan.FromSeconds(15));
        var linkedToken = cts.Token;

        var waitForCard = Task.Run(async () =>
        {
            UidResponse result = default;
            // Seeding the result with 19 makes the loop call GetUid at least once; polling
            // continues every 250 ms while the device keeps returning 19.
            result.Result = 19;
            while (!linkedToken.IsCancellationRequested && result.Result == 19)
            {
                result = await api.GetUid(linkedToken);
                await Task.Delay(TimeSpan.FromMilliseconds(250), linkedToken);
            }

            return result;
        });

        if (await Task.WhenAny(waitForCard, Task.Delay(-1, cts.Token)) is Task<UidResponse> _waitForCard)
        {
            return await _waitForCard;
        }
        else
            throw new TimeoutException("The card was not attached");
    }

    /// <summary>
    /// Writes into the given card and facility parameters and returns those same objects. Formats
    /// 0, 1, 4 and 5 store a fixed facility marker ("m", or "mh" for format 1) next to the card
    /// value. Formats 2 and 3 take both values from the same GetW24 or GetW32 result.
    /// </summary>
    private static IEnumerable<Param> constructUidParams(Identifier id, int format, Param card, Param facility)
    {
        switch (format)
        {
            case 0:
                card.Value = id.GetNumber().Card;
                facility.Value = "m";
                return [card, facility];
            case 1:
                card.Value = id.GetHexNumber().Card;
                facility.Value = "mh";
                return [card, facility];
            case 2:
                card.Value = id.GetW24().Card;
                facility.Value = id.GetW24().Facility;
                return [card, facility];
            case 3:
                card.Value = id.GetW32().Card;
                facility.Value = id.GetW32().Facility;
                return [card, facility];
            case 4:
                card.Value = id.GetW24d().Card;
                facility.Value = "m";
                return [card, facility];
            case 5:
                card.Value = id.GetW32d().Card;
                facility.Value = "m";
                return [card, facility];
            default:
                throw new ArgumentOutOfRangeException(nameof(format));
        }
    }
}
