/*
 * Formats users for log text, as "name surname [id]", adding the surname only when the extended
 * parameters hold a non-empty one.
 */
namespace Satel2Run
{
    using JaldeRen;

    internal static class SprParserObjectsExtentions
    {
        internal static string ToNiceString(this User user)
        {
            return string.Format("{0} [{1}]", GetNameAndSurname(user), user.Id);
        }

        internal static string GetNameAndSurname(this User user)
        {
            // Missing or empty surname falls back to the name alone.
            if (user.ExtendedParams.ContainsKey("surname") && !string.IsNullOrEmpty(user.ExtendedParams["surname"]))
            {
                return string.Format("{0} {1}", user.Name, user.ExtendedParams["surname"]);
            }

            return user.Name;
        }
    }
}
