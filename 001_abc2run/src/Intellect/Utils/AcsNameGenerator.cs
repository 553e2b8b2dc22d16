/*
 * Builds display names for time zones, access levels, users and cards; a null argument throws
 * ArgumentNullException.
 */
using System;
using System.Linq;
using System.Text;
using JaldeRen;

namespace abc_2_run.Intellect.Utils
{
    static class AcsNameGenerator
    {
        public static String TimeZone(Timezone timeZone)
        {
            if (timeZone == null)
                throw new ArgumentNullException("newAccessLevel");

            // The name is built from the zone's Number, so Number 3 gives "Time Zone 3".
            return String.Format("Time Zone {0}", timeZone.Number);
        }

        public static String AccessLevel(Level accessLevel)
        {
            if (accessLevel == null)
                throw new ArgumentNullException("newAccessLevel");

            return String.Format("Access Level {0}", accessLevel.Number);
        }

        /// <summary>
        /// Produces the quoted full name, then the user ID and, when cardIndex points into
        /// user.Cards, the card. For example, name Ann, surname Lee, no patronymic, Id 7 and a card
        /// with facility 12 and code 345 give "Ann Lee" ID:"7" Card:(12)345.
        /// </summary>
        public static String Card(User user, Int32 cardIndex)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("\"{0}", user.Name);

            String surname;
            // Surname and patronymic are appended only when the key exists and its value is not
            // empty, so no double spaces appear.
            if (user.ExtendedParams.TryGetValue("surname", out surname) && !String.IsNullOrEmpty(surname))
                builder.AppendFormat(" {0}", surname);

            String patronymic;
            if (user.ExtendedParams.TryGetValue("patronymic", out patronymic) && !String.IsNullOrEmpty(patronymic))
                builder.AppendFormat(" {0}", patronymic);
            
            builder.AppendFormat("\" ID:\"{0}\"", user.Id);
            // An index of -1 or one past the end leaves out the card part instead of throwing.
            if (cardIndex >= 0 && cardIndex < user.Cards.Count)
                builder.AppendFormat(" Card:({0}){1}", user.Cards[cardIndex].Facility, user.Cards[cardIndex].Code);
            return builder.ToString();
        }

        /// <summary>
        /// Same text as Card, without the card part.
        /// </summary>
        public static String User(User user)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("\"{0}", user.Name);

            String surname;
            if (user.ExtendedParams.TryGetValue("surname", out surname) && !String.IsNullOrEmpty(surname))
                builder.AppendFormat(" {0}", surname);

            String patronymic;
            if (user.ExtendedParams.TryGetValue("patronymic", out patronymic) && !String.IsNullOrEmpty(patronymic))
                builder.AppendFormat(" {0}", patronymic);

            builder.AppendFormat("\" ID:\"{0}\"", user.Id);
            return builder.ToString();
        }
    }
}
