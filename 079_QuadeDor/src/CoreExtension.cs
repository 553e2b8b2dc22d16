using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DRAREREX.AppSetting;
using JaldeRen;

namespace QuadeDor
{
    /// <summary>
    /// Reads of the core's directory records: the service's token kept in "uprox_token" (0 when the
    /// record was never written to the service), names, card codes, times of day.
    /// </summary>
    internal static class CoreExtension
    {
        const string TOKEN = "uprox_token";

        static int getToken(System.Collections.Generic.IReadOnlyDictionary<string, string> parms)
        {
            string text;
            int token;
            return parms != null && parms.TryGetValue(TOKEN, out text) && int.TryParse(text, out token) ? token : 0;
        }

        internal static int GetToken(this Timezone timezone) => getToken(timezone.ExtendedParams);

        internal static int GetToken(this Level level) => getToken(level.ExtendedParams);

        internal static int GetToken(this Department department) => getToken(department.ExtendedParams);

        internal static int GetToken(this User user) => getToken(user.ExtendedParams);

        /// <summary>"1" or "true" (any case) is true; anything else, an empty value too, is false.</summary>
        internal static bool GetBoolParam(string value)
        {
            bool result;
            return value == "1" || (bool.TryParse(value, out result) && result);
        }

        /// <summary>Name, surname and patronymic, blanks left out.</summary>
        internal static string GetFullName(this User user)
        {
            string surname, patronymic;
            user.ExtendedParams.TryGetValue("surname", out surname);
            user.ExtendedParams.TryGetValue("patronymic", out patronymic);
            return string.Join(" ", new[] { user.Name, surname, patronymic }.Where(p => !string.IsNullOrWhiteSpace(p)));
        }

        /// <summary>The person's photo as the core keeps it: Bmp\Person\&lt;id&gt;.bmp in its install folder.</summary>
        internal static string GetPhotoPath(this User user)
            => Path.Combine(IntellectRoot.Root, "Bmp", "Person", user.Id + ".bmp");

        /// <summary>True when the user's levels are all the department's.</summary>
        internal static bool IsAccessLevelInherited(this User user)
            => user.Levels.Count > 0 && user.Levels.All(l => l.Inherited);

        /// <summary>
        /// The card as the service keeps it: 12 hex digits of the facility code above the 16-bit card
        /// code (a code past 16 bits stands alone); empty when the code is not a number.
        /// </summary>
        internal static string GetValvafenCode(this User.Card card)
        {
            ulong code, facility;
            if (!ulong.TryParse(card.Code, NumberStyles.None, CultureInfo.InvariantCulture, out code))
                return string.Empty;
            if (code <= 0xFFFF && ulong.TryParse(card.Facility, NumberStyles.None, CultureInfo.InvariantCulture, out facility))
                code |= facility << 16;
            return code.ToString("X12", CultureInfo.InvariantCulture);
        }

        /// <summary>"facility,code", or the code alone without a facility code.</summary>
        internal static string GetName(this User.Card card)
            => string.IsNullOrEmpty(card.Facility) || card.Facility == "-" ? card.Code : card.Facility + "," + card.Code;

        /// <summary>1 to 12 hex digits.</summary>
        internal static bool IsValidCardCode(this string code)
            => !string.IsNullOrEmpty(code) && code.Length <= 12 && code.All(Uri.IsHexDigit);

        internal static int GetTimeOfDayMinutes(this DateTime time) => (int)time.TimeOfDay.TotalMinutes;

        /// <summary>The day of a cycle of period days that began on startDate (0 .. period - 1).</summary>
        internal static int GetPeriodDay(this DateTime date, int period, DateTime startDate)
            => (((date.Date - startDate.Date).Days % period) + period) % period;
    }
}
