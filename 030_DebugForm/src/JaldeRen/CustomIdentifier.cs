// An identifier object of a custom type owned by a person (no part holds this class): written
// from its callers, SprParser and the drivers.
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;

namespace JaldeRen
{
    /// <summary>
    /// A custom identifier: its type, id and the values of its type's parameters; the parameters
    /// "parent_id" and "name" give the owning person and the name. The type's header reads
    /// TYPE CII_TYPE_DELIM name1 CII_PARAM_NAME_DELIM name2 ...; an instance of the full config
    /// reads id CII_PARAM_DELIM value1 CII_PARAM_DELIM value2 ...; SETUP_CII carries objtype,
    /// objid, the header as "prefix" and the values by name.
    /// </summary>
    internal sealed class CustomIdentifier
    {
        internal readonly string Type;
        internal readonly string Id;
        internal readonly IReadOnlyDictionary<string, string> ExtendedParams;

        private CustomIdentifier(string type, string id, Dictionary<string, string> extendedParams)
        {
            Type = type;
            Id = id;
            ExtendedParams = extendedParams;
        }

        internal string UserId { get { return param("parent_id"); } }
        internal string Name { get { return param("name"); } }

        /// <summary>Key of SprParser.CustomIdentifiers.</summary>
        internal string TypeIDKey { get { return string.Format(SprParser.CII_TYPE_ID_FMT, Type, Id); } }

        private string param(string name)
        {
            string value;
            return ExtendedParams.TryGetValue(name, out value) ? value : "";
        }

        internal static bool TryParseTypeAndParamNames(string header, out string type, out IReadOnlyList<string> paramNames)
        {
            var parts = (header ?? "").Split(SeparatorConfig.CII_TYPE_DELIM);
            type = parts[0];
            paramNames = parts.Length == 2 && parts[1].Length > 0 ? parts[1].Split(SeparatorConfig.CII_PARAM_NAME_DELIM) : new string[0];
            return type.Length > 0 && parts.Length <= 2;
        }

        /// <summary>An instance of the full config; null when the count of values does not match.</summary>
        internal static CustomIdentifier Parse(string type, IReadOnlyList<string> paramNames, string instance)
        {
            var values = instance.Split(SeparatorConfig.CII_PARAM_DELIM);
            if (values.Length != paramNames.Count + 1 || values[0].Length == 0)
                return null;

            return new CustomIdentifier(type, values[0], paramNames.Select((n, i) => new { n, v = values[i + 1] }).ToDictionary(p => p.n, p => p.v));
        }

        internal static CustomIdentifier Parse(Msg message, IReadOnlyList<string> paramNames)
        {
            return new CustomIdentifier(message.GetParam("objtype"), message.GetParam("objid"), paramNames.ToDictionary(n => n, n => message.GetParam(n)));
        }
    }
}
