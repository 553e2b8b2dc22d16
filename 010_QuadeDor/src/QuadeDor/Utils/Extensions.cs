using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;
using MelnonexExtLib;
using Newtonsoft.Json;
using QuadeDor.Protocol;

namespace QuadeDor
{
    /// <summary>The part's helpers over the core's parameters and the personnel model.</summary>
    internal static class MelnonexExtensions
    {
        /// <summary>The controller's "protocol" parameter: 0 (or none) the SDK, 1 CGI.</summary>
        internal static MelnonexProto GetProtocol(this Msg prms)
        {
            return (MelnonexProto)prms.GetParamAsInt32(MelnonexParams.PROTOCOL);
        }

        /// <summary>
        /// The device time section of a core time zone: -2 (never) is 0, -1 (always) is 1, zone N is N + 1.
        /// </summary>
        internal static int TimezoneToTimesection(this int timezone)
        {
            return timezone + 2;
        }

        /// <summary>Name, surname and patronymic, blanks left out.</summary>
        internal static string GetFullName(this User user)
        {
            string surname, patronymic;
            user.ExtendedParams.TryGetValue("surname", out surname);
            user.ExtendedParams.TryGetValue("patronymic", out patronymic);
            return string.Join(" ", new[] { user.Name, surname, patronymic }.Where(p => !string.IsNullOrWhiteSpace(p)));
        }

        /// <summary>The fingerprints kept in the person's "melnonex_fingerprints" parameter (a JSON list of scans).</summary>
        internal static IEnumerable<FingerprintData> GetFingerprints(this User user)
        {
            string json;
            if (!user.ExtendedParams.TryGetValue(ExtParms.FINGERPRINTS, out json) || string.IsNullOrWhiteSpace(json))
                return Enumerable.Empty<FingerprintData>();
            return JsonConvert.DeserializeObject<List<FingerprintData>>(json) ?? new List<FingerprintData>();
        }
    }
}
