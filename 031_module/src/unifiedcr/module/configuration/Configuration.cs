/*
 * Reads a driver's reader configuration from a JSON file under the application's "iv" folder into
 * a ReaderResponse. Every JSON string passes through JsonStringLocalizer, which replaces values
 * starting with "$" with entries from the driver's .resx file. ResourceStringLocalizer looks for
 * that file in a folder named after the culture's two-letter language code, falling back to the
 * default culture's folder. Nothing is cached: each read reopens the configuration file, and each
 * localized string reparses the .resx file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Serialization;
using dralaria.primitives;
using dralaria.primitives.dto.meta;
using dralaria.primitives.server.exceptions;
using unifiedcr.module.model;
using System.Globalization;
using Microsoft.Extensions.Localization;

namespace unifiedcr.module.configuration;

public class Configuration
{
    /// <summary>
    /// Built once per instance with case-insensitive property matching and the localizing
    /// converter, then reused for every read.
    /// </summary>
    private readonly JsonSerializerOptions _options;

    public string Driver { get; }

    protected IStringLocalizer Localizer { get; }


    public Configuration(string driver, CultureInfo cultureInfo)
    {
        Driver = driver;
        // The localizer is named after the driver, so resources come from "<driver>.resx", with
        // English as the fallback culture.
        Localizer = new ResourceStringLocalizer(driver, cultureInfo, CultureInfo.GetCultureInfo("en"));
        _options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true
        };
        _options.Converters.Add(new JsonStringLocalizer(Localizer));
    }

    /// <summary>
    /// Reads and parses the whole file on each call; the stream is disposed when the method
    /// returns.
    /// </summary>
    public async ValueTask<ReaderResponse> GetConfiguration(CancellationToken token)
    {
        using var stream = this.getFileStream();
        return await JsonSerializer.DeserializeAsync<ReaderResponse>(stream, _options, token);
    }


    public async ValueTask<Reaction> GetAction(string id, CancellationToken token)
    {
        var response = await GetConfiguration(token);
        // Returns the first action whose Id matches exactly; with no match, FirstOrDefault yields
        // null despite the non-null annotation.
        return response.Actions.FirstOrDefault(x=>x.Id == id)!;
    }

    private FileStream getFileStream()
    {
        // For driver "x" the path is <BaseDirectory>/iv/x.axcr; if that file is missing, the
        // FileStream constructor throws.
        var filename = Path.Combine(AppContext.BaseDirectory, "iv", Driver+".axcr");
        return new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
    }

}


public class JsonStringLocalizer : JsonConverter<string>
{
    private readonly IStringLocalizer _localizer;

    /// <summary>
    /// Opting in to nulls lets Read turn a JSON null string into "" instead of the serializer
    /// assigning null.
    /// </summary>
    public override bool HandleNull => true;

    public override bool CanConvert(Type typeToConvert)
    {
        return typeToConvert == typeof(string);
    }

    public JsonStringLocalizer(IStringLocalizer stringLocalizer)
    {
        this._localizer = stringLocalizer;
    }

    public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var value = reader.GetString();

        if (value is null)
            return "";

        // Only values longer than one character are treated as keys: "$title" looks up "title",
        // while a lone "$" is kept as it is. A missing key yields an empty string.
        if (value.Length > 1 && value[0]=='$')
        {
            return _localizer[value[1..]].Value;
        }
        return value;
    }

    public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
    {
        if (value == null)
        {
            writer.WriteStringValue("");
            return;
        }
        writer.WriteStringValue(value);
    }
}


public class ResourceStringLocalizer : IStringLocalizer
{
    public CultureInfo Culture { get; }
    public CultureInfo DefaultCulture { get; }
    public string Name { get; }
    public LocalizedString this[string name] => get(name);
    public LocalizedString this[string name, params object[] arguments] => get(name);

    public ResourceStringLocalizer(string name, CultureInfo culture, CultureInfo defaultCulture)
    {
        Culture = culture;
        DefaultCulture = defaultCulture;
        Name = name;
    }

    /// <summary>
    /// As an iterator, this opens the file only once enumeration starts, and keeps it open until
    /// enumeration ends or is disposed.
    /// </summary>
    public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures)
    {
        using var stream = getFile(Name + ".resx").OpenRead();
        using var reader = XmlReader.Create(stream);
        var document = XElement.Load(reader);

        if (document is null)
            yield break;

        var nameTable = reader.NameTable;
        var namespaceManager = new XmlNamespaceManager(nameTable!);
        namespaceManager.AddNamespace("at", "http://www.w3.org/XML/1998/namespace");
        // Each data element becomes a pair of its name attribute and its value child's text, and
        // either may be null.
        var items = document.XPathSelectElements($"//data", namespaceManager)
            .Select(x => (
                name: x.Attribute("name")?.Value,
                value: x.Element("value")?.Value
            ));

        if (items is null || !items.Any())
            yield break;

        foreach (var (name, value) in items)
        {
            // Entries missing a name or a value are skipped rather than ending the enumeration.
            if (name is null || value is null)
                continue;
            yield return new LocalizedString(name, value);
        }

    }


    /// <summary>
    /// Reparses the resource file on every lookup; an absent entry yields an empty LocalizedString
    /// flagged as not found.
    /// </summary>
    private LocalizedString get(string name)
    {
        using var stream = getFile(Name+".resx").OpenRead();
        using var reader = XmlReader.Create(stream);
        var document = XElement.Load(reader);
        if (document is null)
            return new LocalizedString(name,"",true);
        var nameTable = reader.NameTable;
        var namespaceManager = new XmlNamespaceManager(nameTable!);
        namespaceManager.AddNamespace("at", "http://www.w3.org/XML/1998/namespace");
        // When several data elements share a name, the first one that has a value child wins.
        var item = document.XPathSelectElements("//data", namespaceManager)
            .Where(x => x.Attribute("name")?.Value == name)
            .Select(x => x.Element("value"))
            .FirstOrDefault(x => x is not null);
        if(item is null)
            return new LocalizedString(name,"",true);
        return new LocalizedString(name, item.Value);
    }

    private FileInfo getFile(string name)
    {
        // Only the language part of the culture is used, so "de-DE" resolves to the "de" folder.
        var path = Path.Combine(AppContext.BaseDirectory, Culture.TwoLetterISOLanguageName, name??"");
        var defaultPath = Path.Combine(AppContext.BaseDirectory, DefaultCulture.TwoLetterISOLanguageName, name ?? "");
        if (File.Exists(path)) return new FileInfo(path);
        if (File.Exists(defaultPath)) return new FileInfo(defaultPath);
        // Thrown during deserialization when called from the converter, which ends that read.
        throw new CoreException("There is no resource for "+name, CoreError.InvalidData);
    }
}
