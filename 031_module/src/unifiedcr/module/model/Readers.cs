using dralaria.primitives.dto.meta;

namespace unifiedcr.module.model;

/// <summary>
/// One reader as a driver describes it (its iv/&lt;driver&gt;.axcr): the settings it needs and the actions it runs.
/// </summary>
public record ReaderResponse
{
    public string Name { get; set; }
    public string Driver { get; set; }
    public Param[] Properties { get; set; } = [];
    public Reaction[] Actions { get; set; } = [];
}

/// <summary>
/// The readers of every driver.
/// </summary>
public record Readers(ReaderResponse[] ReaderList);

/// <summary>
/// An action to run on a reader of the driver, with the reader's settings.
/// </summary>
public record ReaderRequest
{
    public string Driver { get; set; }
    public Reaction Action { get; set; }
    public Param[] Properties { get; set; } = [];
}

/// <summary>
/// What an action gave: its outputs, or the text of what went wrong (empty when nothing did).
/// </summary>
public class Result<T>(string id, T data)
{
    public string Err { get; } = id;
    public T ResultData { get; } = data;
}
