/*
 * Exposes PC/SC smart card readers as a driver behind IReader. GetReaders loads the driver's
 * configuration for the requested culture and fills its first property with the names of the
 * connected readers. It turns a stopped smart card service into a dedicated exception. UseFunction
 * takes the reader name from the request's "name" property, builds a fresh IPcscApi for that
 * reader, dispatches on the action id to a UID, data-block or MyKad read, and disposes the API
 * afterwards. Each read copies the action's output parameter templates and fills in their values.
 */
using AutoMapper;
using dralaria.lib.pcsc.marshall;
using dralaria.lib.pcsc.reader;
using dralaria.primitives.dto.meta;
using unifiedcr.module.configuration;
using unifiedcr.module.drivers.exceptions;
using unifiedcr.module.drivers.extensions;
using unifiedcr.module.drivers.pcsc.models;
using unifiedcr.module.model;
using Microsoft.Extensions.Logging;
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace unifiedcr.module.drivers.pcsc;

/// <summary>
/// Holds only the injected, read-only services between calls; each UseFunction call creates and
/// disposes its own API instance.
/// </summary>
public class PcscReader : IReader
{
    /// <summary>
    /// Builds the configuration for a driver name and culture; getConfiguration always passes
    /// DRIVER_NAME.
    /// </summary>
    private readonly Func<string, CultureInfo, Configuration> _factory;
    private readonly ILogger _logger;
    private readonly IMapper _mapper;
    /// <summary>
    /// Creates the reader API for a reader name; UseFunction invokes it once per call and disposes
    /// what it returns.
    /// </summary>
    private readonly Func<string, IMapper, ILogger, IPcscApi> _apiFactory;

    /// <summary>
    /// Driver key handed to the configuration factory and reported through Driver and ToString.
    /// </summary>
    public const string DRIVER_NAME = "pcsc";
    public string Driver => DRIVER_NAME;

    public PcscReader(IMapper mapper, ILogger<PcscReader> logger, Func<string, CultureInfo, Configuration> factory,
        Func<string, IMapper, ILogger, IPcscApi> apiFactory)
    {
        _mapper = mapper;
        _logger = logger;
        _factory = factory;
        _apiFactory = apiFactory;
    }
    public override string ToString() => Driver ?? "";
    private Configuration getConfiguration(CultureInfo culture) => _factory(Driver, culture);

    public async ValueTask<ReaderResponse[]> GetReaders(CultureInfo culture, CancellationToken token)
    {
        var config = getConfiguration(culture);
        // Loaded outside the try, so failures here are not turned into
        // SmartCardServiceNotRunningException and propagate as thrown.
        var devconfig = await config.GetConfiguration(token);

        try
        {
            var properties = devconfig.Properties;
            var readers = Pcsc.GetReadersName().Select(x => new EnumerationItem(x, x)).ToArray();
            // The first property becomes the reader choice, listing the connected reader names and
            // defaulting to the first one; with no readers connected the choice is empty.
            properties[0].EnumConstraint = new EnumerationConstraint(readers, readers.Length > 0 ? readers[0].Value : null);

            // A single configuration entry describes this driver.
            return [devconfig];
        }
        catch (CExceptionHandler ex)
        {
            // The stopped service is detected only by matching the message text, in Russian and
            // two English wordings; any other PC/SC error is logged and rethrown unchanged.
            if (ex.Message.Contains("Диспетчер ресурсов смарт-карт не выполняется") ||
                ex.Message.Contains("Smart Card resource manager is not running") ||
                ex.Message.Contains("The Smart Card resource manager is not running"))
            {
                _logger.LogError(ex, "Smart Card service is not running");
                throw new SmartCardServiceNotRunningException(ex);
            }
            _logger.LogError(ex, "PCSC error occurred while getting readers");
            throw;
        }
    }

    private async ValueTask<Result<Param[]>> getUid(IPcscApi pcscApi, ReaderRequest function, CancellationToken token)
    {
        // Selects how the UID is rendered, from 0 to 7; any other value throws
        // ArgumentOutOfRangeException once the UID has been read.
        var format = function.Action.Input.GetIntById("format");
        // Output order matters here: the first template receives the card value, and the second
        // receives either a format marker or the facility value.
        var cardParam = function.Action.Output[0];
        var cardLenParam = function.Action.Output[1];

        var uid = await pcscApi.GetUid(token);
        // The UID bytes are reversed before decoding, so a UID read as 04 A1 B2 is decoded as B2
        // A1 04.
        var identifier = new Identifier(uid.Reverse().ToArray());

        // Formats 0 to 3 use the plain decodings and formats 4 to 7 the Hid ones, both in the
        // order number, hex, W24, W32. Number formats put "m" in the second parameter and hex
        // formats put "mh", while the W24 and W32 forms put the facility value there.
        var result = new Result<Param[]>(id: "",
            format switch
            {
                0 => new Param[2]
                    {
                        cardParam with { Value = identifier.GetNumber().Card },
                        cardLenParam with { Value = "m" }
                    },
                1 => new Param[2]
                    {
                        cardParam with { Value = identifier.GetHexNumber().Card },
                        cardLenParam with { Value = "mh" }
                    },
                2 => new Param[2]
                    {
                        cardParam with { Value = identifier.GetW24().Card },
                        cardLenParam with { Value = identifier.GetW24().Facility }
                    },
                3 => new Param[2]
                    {
                        cardParam with { Value = identifier.GetW32().Card },
                        cardLenParam with { Value = identifier.GetW32().Facility }
                    },
                4 => new Param[2]
                    {
                        cardParam with { Value = identifier.GetHidNumber().Card },
                        cardLenParam with { Value = "m" }
                    },
                5 => new Param[2]
                    {
                        cardParam with { Value = identifier.GetHidHex().Card },
                        cardLenParam with { Value = "mh" }
                    },
                6 => new Param[2]
                    {
                        cardParam with { Value = identifier.GetHidW24().Card },
                        cardLenParam with { Value = identifier.GetHidW24().Facility }
                    },
                7 => new Param[2]
                    {
                        cardParam with { Value = identifier.GetHidW32().Card },
                        cardLenParam with { Value = identifier.GetHidW32().Facility }
                    },
                _ => throw new ArgumentOutOfRangeException(nameof(format))
            }
        );
        return result;
    }
    private async ValueTask<Result<Param[]>> readData(IPcscApi pcscApi, ReaderRequest function, CancellationToken token)
    {
        var input = function.Action.Input;
        var key = input.FirstOrDefault(x => x.Id == "key");
        var block = input.FirstOrDefault(x => x.Id == "block");
        var format = input.FirstOrDefault(x => x.Id == "format");
        var key_type = input.FirstOrDefault(x => x.Id == "key_type");

        var name = function.Properties.GetStringById("name");
        // The key is passed in its string form, with an empty string if ToString yields null, and
        // the block value is cast to a byte.
        var response = await pcscApi.ReadData(key.Value.ToString() ?? "", (byte)block.Value, token);
        var identifier = new Identifier(response);
     
        // The returned parameters are the action's output templates as declared.
        return new Result<Param[]>(id: "", function.Action.Output);
    }

    private async ValueTask<Result<Param[]>> readMykadData(IPcscApi pcscApi, ReaderRequest function, CancellationToken token)
    {
        // A single card read supplies every field. The templates are then looked up by id, so
        // their order in the action's output does not matter.
        var mykad = await pcscApi.ReadMykadData(token);
        var output = function.Action.Output;
        var name = output.FirstOrDefault(x => x.Id == "name");
        var gender = output.FirstOrDefault(x => x.Id == "gender");
        var external_id = output.FirstOrDefault(x => x.Id == "external_id");
        var citizenship = output.FirstOrDefault(x => x.Id == "citizenship");
        var race = output.FirstOrDefault(x => x.Id == "race");
        var religion = output.FirstOrDefault(x => x.Id == "religion");
        var issued_date = output.FirstOrDefault(x => x.Id == "issued_date");
        var birth_date = output.FirstOrDefault(x => x.Id == "birth_date");
        var visit_birthplace = output.FirstOrDefault(x => x.Id == "visit_birthplace");
        var address = output.FirstOrDefault(x => x.Id == "address");
        var photo = output.FirstOrDefault(x => x.Id == "photo");
        var right_thumprint = output.FirstOrDefault(x => x.Id == "right_thumprint");
        var left_thumprint = output.FirstOrDefault(x => x.Id == "left_thumprint");
        // The result order is fixed by position, from name at 0 to the left thumbprint at 12,
        // whatever the declared output order.
        var result = new Param[13];
        {
            result[0] = name with { Value = mykad.PersonData.OrgName };
            // The boolean gender flag is reported as 1 for true and 0 for false.
            result[1] = gender with { Value = mykad.PersonData.Gender ? 1 : 0 };
            result[2] = external_id with { Value = mykad.PersonData.IdNum };
            result[3] = citizenship with { Value = mykad.PersonData.Citizenship };
            result[4] = race with { Value = mykad.PersonData.Race };
            result[5] = religion with { Value = mykad.PersonData.Religion };
            result[6] = issued_date with { Value = mykad.PersonData.DateIssued };
            result[7] = birth_date with { Value = mykad.PersonData.BirthDate };
            result[8] = visit_birthplace with { Value = mykad.PersonData.BirthPlace };
            // Only the first address line is returned.
            result[9] = address with { Value = mykad.LocationData.Address1 };
            result[10] = photo with { Value = mykad.VisualData.Photo };
            result[11] = right_thumprint with { Value = mykad.BiometricData.RightThumprint };
            result[12] = left_thumprint with { Value = mykad.BiometricData.LeftThumprint };
        }
        return new Result<Param[]>(id: "", result);
    }

    public async ValueTask<Result<Param[]>> UseFunction(ReaderRequest function, CultureInfo culture, CancellationToken token)
    {
        _logger.LogDebug("PCSC request function: {0}", function.Action.Id);
        var name = function.Properties.GetStringById("name");
        // A new API is created on every call for the reader named in the request's properties, and
        // the finally block disposes it.
        var pcscApi = _apiFactory(name, _mapper, _logger);

        try
        {
            _logger.LogDebug("Establishing connection with reader {readerName}", name);

            // An unknown action id throws ArgumentException inside the try, so the API is still
            // disposed.
            var result = function.Action.Id switch
            {
                "uid" => getUid(pcscApi, function, token),
                "read_data" => readData(pcscApi, function, token),
                "read_mykad" => readMykadData(pcscApi, function, token),
                _ => throw new ArgumentException(function.Action.Id)
            };

            // Awaited here, so the API is disposed only once the read has finished.
            return await result;
        }
        catch (CExceptionHandler ex)
        {
            // PC/SC errors are logged with their HResult and rethrown as is; other exceptions pass
            // through without this log.
            _logger.LogError(ex, "CException: {0}", ex.HResult);
            throw;
        }
        finally { pcscApi?.Dispose(); }
    }
}
