// Stand-in for the maker's dralaria.primitives library (meta description of reader properties and
// actions, the core exception), which can't be had: only the members the unifiedcr service (031) calls.
using System.Text.Json;

namespace dralaria.primitives
{
    public enum CoreError
    {
        JsonProcessing,
        InvalidData,
    }
}

namespace dralaria.primitives.server.exceptions
{
    public class CoreException(string message, CoreError error) : Exception(message)
    {
        public CoreError Error { get; } = error;
    }
}

namespace dralaria.primitives.dto.meta
{
    /// <summary>A named value of a reader property or of an action's input/output; Type names its kind ("int", "bool", "string", "enum").</summary>
    public record struct Param
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public object? Value { get; set; }
        public EnumerationConstraint? EnumConstraint { get; set; }
    }

    /// <summary>An action of a reader: what the user sets (Input) and what the reader fills (Output).</summary>
    public record Reaction
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Param[] Input { get; set; } = [];
        public Param[] Output { get; set; } = [];
    }

    public record struct EnumerationItem(string Name, object Value);

    public record struct EnumerationConstraint(EnumerationItem[] Items, object Default);
}

namespace dralaria.primitives.extension
{
    using dralaria.primitives.dto.meta;

    public static class ParamExtension
    {
        /// <summary>The value as the type its Type names: a value read from JSON becomes int, bool or string.</summary>
        public static object? ToValue(this Param param)
        {
            if (param.Value is not JsonElement json)
                return param.Value;
            return json.ValueKind switch
            {
                JsonValueKind.Number => json.GetInt32(),
                JsonValueKind.True or JsonValueKind.False => json.GetBoolean(),
                JsonValueKind.String when param.Type is "int" or "enum" && int.TryParse(json.GetString(), out var i) => i,
                JsonValueKind.String when param.Type == "bool" && bool.TryParse(json.GetString(), out var b) => b,
                JsonValueKind.String => json.GetString(),
                JsonValueKind.Null or JsonValueKind.Undefined => null,
                _ => json.GetRawText(),
            };
        }
    }
}
