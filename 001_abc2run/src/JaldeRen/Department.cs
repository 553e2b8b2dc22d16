/*
 * Builds immutable department records from either a separator-delimited string or a Msg of named
 * parameters, and both return false rather than throwing on unusable input. Each path reads the
 * fixed fields, defaults a non-numeric type to 0 and parses the level list through
 * User.ParseLevelsList. It then copies every extended field configured in SprParser's ExtDepParams
 * into a name-keyed dictionary.
 */
using System;
using System.Collections.Generic;

using DRAREREX.Misc;

namespace JaldeRen
{
    internal sealed class Department
    {
        internal readonly int Type;
        internal readonly string Id;
        internal readonly string Name;
        internal readonly string OwnerId;
        internal readonly IReadOnlyList<int> LevelList;
        internal readonly IReadOnlyDictionary<string, string> ExtendedParams;

        private Department(string id, string name, int type, string ownerId, List<int> levelsList,
            Dictionary<string, string> extendedParams)
        {
            Id = id;
            Name = name;
            Type = type;
            OwnerId = ownerId;
            LevelList = levelsList;
            ExtendedParams = extendedParams;
        }

        private static readonly int DEFAULT_PARAMS_COUNT = 5;

        /// <summary>
        /// After splitting on SEPARATOR2, index 0 is the id (which must be non-empty), 1 the name,
        /// 2 the type, 3 the owner id and 4 the level list, with extended fields from index 5 on.
        /// Fewer than five fields fails.
        /// </summary>
        internal static bool TryParse(string depString, out Department destination)
        {
            destination = null;

            var paramsArray = depString.Split(SeparatorConfig.SEPARATOR2);

            if (paramsArray.Length < DEFAULT_PARAMS_COUNT || string.IsNullOrEmpty(paramsArray[0]))
            {
                return false;
            }


            int type;
            if (!int.TryParse(paramsArray[2], out type))
            {
                type = 0;
            }

            var levels = User.ParseLevelsList(paramsArray[4]);
            if (levels.Count == 0)
            {
                // An empty level list is replaced by a single -2 entry, so a department parsed
                // from a string never has an empty LevelList.
                levels.Add(-2);
            }

            // Extended params
            var extendedParams = new Dictionary<string, string>();
            foreach (var extDepParams in SprParser.Get().ExtDepParams)
            {
                // Extended fields are not counted first; a string too short for one returns false.
                if (DEFAULT_PARAMS_COUNT + extDepParams.Key >= paramsArray.Length)
                {
                    return false;
                }
                // An extended setting whose Key is k is read from index 5 + k, so Key 0 takes the
                // sixth field; it is stored under the setting's Value as its name.
                extendedParams[extDepParams.Value] = paramsArray[DEFAULT_PARAMS_COUNT + extDepParams.Key];
            }

            destination = new Department(paramsArray[0], paramsArray[1], type, paramsArray[3], levels, extendedParams);

            return true;
        }

        /// <summary>
        /// Only the department and name parameters are required, and owner_id and level_id are used
        /// as returned. No -2 entry is added for an empty level list on this path.
        /// </summary>
        internal static bool TryParse(Msg message, out Department destination)
        {
            var depId = message.GetParam("department");
            var depName = message.GetParam("name");

            if (string.IsNullOrEmpty(depId) || string.IsNullOrEmpty(depName))
            {
                destination = null;
                return false;
            }

            int type;
            if (!int.TryParse(message.GetParam("type"), out type))
            {
                type = 0;
            }

            var extendedParams = new Dictionary<string, string>();
            foreach (var settings in SprParser.Get().ExtDepParams)
            {
                // Extended values are looked up by the setting's name, not by position.
                extendedParams[settings.Value] = message.GetParam(settings.Value);
            }

            destination = new Department(depId, depName, type, message.GetParam("owner_id"),
                User.ParseLevelsList(message.GetParam("level_id")), extendedParams);

            return true;
        }
    }
}
