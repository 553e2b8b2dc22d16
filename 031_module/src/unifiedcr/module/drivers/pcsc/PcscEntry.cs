using AutoMapper;
using dralaria.lib.pcsc.apdu;
using dralaria.lib.pcsc.reader;
using System.Globalization;
using System.Text;
using unifiedcr.module.drivers.pcsc.models;

namespace unifiedcr.module.drivers.pcsc;

internal static class PcscEntry
{
    internal static IServiceCollection AddPcsc(this IServiceCollection services)
    {
        services.AddAutoMapper(cfg => { }, typeof(PcscEntry));
        services.AddSingleton(new Func<string, IMapper, ILogger, IPcscApi>((name, mapper, logger) => new PcscApi(name, logger)));
        services.AddTransient(typeof(IReader), typeof(PcscReader));
        return services;
    }
}

/// <summary>
/// IPcscApi over dralaria.lib.pcsc: one context on the named reader for the life of the object.
/// </summary>
internal sealed class PcscApi(string name, ILogger logger) : IPcscApi
{
    private readonly Pcsc _pcsc = Pcsc.EstablishConnect(name);

    public ValueTask<byte[]> GetUid(CancellationToken token) => ValueTask.FromResult(_pcsc.GetUid());

    public ValueTask<byte[]> ReadData(string key, byte block, CancellationToken token)
    {
        var data = _pcsc.GetData(key, block);
        return ValueTask.FromResult(data[..^2]);
    }

    /// <summary>
    /// The JPN application's files: 1 holds the person, 2 the photo, 3 the thumbprints, 4 the address.
    /// </summary>
    public ValueTask<MykadData> ReadMykadData(CancellationToken token)
    {
        logger.LogDebug("Reading the identity card on {Reader}", name);
        _pcsc.SelectApp(CardApp.JPN);
        var person = new PersonData(
            OrgName: text(1, 0x03, 150),
            Gender: text(1, 0x11E, 1) == "L",
            IdNum: text(1, 0x111, 13),
            Citizenship: text(1, 0x148, 18),
            Race: text(1, 0x15A, 25),
            Religion: text(1, 0x173, 11),
            DateIssued: date(1, 0x144),
            BirthDate: date(1, 0x127),
            BirthPlace: text(1, 0x12B, 25));
        var location = new LocationData(text(4, 0x03, 30));
        var visual = new VisualData(Convert.ToBase64String(read(2, 0x03, 4000)));
        var biometric = new BiometricData(Convert.ToBase64String(read(3, 0x03, 0x255)), Convert.ToBase64String(read(3, 0x258, 0x255)));
        return ValueTask.FromResult(new MykadData(person, location, visual, biometric));
    }

    /// <summary>Reads a field in pieces of at most 255 bytes, each answer without its status bytes.</summary>
    private byte[] read(int file, int offset, int length)
    {
        var result = new List<byte>(length);
        while (result.Count < length)
        {
            var part = (byte)Math.Min(255, length - result.Count);
            result.AddRange(_pcsc.ReadData(file, offset + result.Count, part)[..^2]);
        }
        return result.ToArray();
    }

    private string text(int file, int offset, int length) => Encoding.ASCII.GetString(read(file, offset, length)).TrimEnd(' ', '\0');

    /// <summary>A date as four BCD bytes, yyyymmdd.</summary>
    private DateTime date(int file, int offset)
    {
        var bcd = string.Concat(read(file, offset, 4).Select(b => b.ToString("X2")));
        return DateTime.ParseExact(bcd, "yyyyMMdd", CultureInfo.InvariantCulture);
    }

    public void Dispose() => _pcsc.Dispose();
}
