using System.Linq;
using dralaria.primitives.dto.meta;

namespace unifiedcr.module.drivers.extensions;

/// <summary>
/// Every lookup takes the first Param whose Id matches, so a duplicate Id is ignored, and a missing
/// or null value returns the default.
/// </summary>
public static class ParamExtensions
{
    /// <summary>
    /// Gets a string value from a Param array by ID.
    /// </summary>
    public static string GetStringById(this Param[] props, string id)
    {
        return GetStringById(props, id, "");
    }

    /// <summary>
    /// Gets a string value from a Param array by ID with a default value.
    /// </summary>
    public static string GetStringById(this Param[] props, string id, string defaultValue)
    {
        var param = props.FirstOrDefault(x => x.Id == id);
        // This reads param.Value without a null check on param, so it depends on FirstOrDefault
        // giving a usable default when no Id matches.
        if (param.Value == null)
            return defaultValue;

        return param.Value.ToString() ?? "";
    }

    /// <summary>
    /// Gets an integer value from a Param array by ID.
    /// </summary>
    public static int GetIntById(this Param[] props, string id)
    {
        // A missing or null value gives -1.
        return GetIntById(props, id, -1);
    }

    /// <summary>
    /// Gets an integer value from a Param array by ID with a default value.
    /// </summary>
    public static int GetIntById(this Param[] props, string id, int defaultValue)
    {
        var param = props.FirstOrDefault(x => x.Id == id);
        if (param.Value == null)
            return defaultValue;

        // Handle JsonElement from deserialization
        if (param.Value is System.Text.Json.JsonElement jsonElement)
        {
            // A JSON number goes through GetInt32, which throws if the number has a fraction or is
            // outside the int range; a JSON string such as "42" is parsed as text, and any other
            // kind gives the default.
            return jsonElement.ValueKind switch
            {
                System.Text.Json.JsonValueKind.Number => jsonElement.GetInt32(),
                _ when int.TryParse(param.Value.ToString(), out var result) => result,
                _ => defaultValue
            };
        }

        // Values that did not come from JSON must already be boxed ints, because any other type
        // throws InvalidCastException here.
        return (int)param.Value;
    }

    /// <summary>
    /// Gets a boolean value from a Param array by ID.
    /// </summary>
    public static bool GetBoolById(this Param[] props, string id)
    {
        return GetBoolById(props, id, false);
    }

    /// <summary>
    /// Gets a boolean value from a Param array by ID with a default value.
    /// </summary>
    public static bool GetBoolById(this Param[] props, string id, bool defaultValue)
    {
        var param = props.FirstOrDefault(x => x.Id == id);
        if (param.Value == null)
            return defaultValue;

        // Handle JsonElement from deserialization
        if (param.Value is System.Text.Json.JsonElement jsonElement)
        {
            // Only JSON true or false is accepted; any other kind, including the string "true",
            // throws InvalidOperationException.
            return jsonElement.GetBoolean();
        }

        // Values that did not come from JSON must already be boxed bools, or the cast throws.
        return (bool)param.Value;
    }
}
