/*
 * Builds the readable labels that Converter stores with each association for time zones, access
 * levels and users. The object overloads throw on null. The id overloads look the item up in
 * SprParser and fall back to an empty string, or to "Unknown user" for users.
 */
using JaldeRen;
using System.Text;
using System;

namespace QuadeDor.suprema_run.SprHelper
{
	static class InfoGenerator
	{
		public static string GetForTimeZone(Timezone timeZone)
		{
			if (timeZone == null)
				throw new ArgumentNullException("timeZone");

			return string.Format("Time Zone {0}", timeZone.Number);
		}

		public static string GetForTimeZone(int id)
		{
			Timezone result = null;
			if (SprParser.Get().IntellectTimeZones.TryGetValue(id, out result))
				return GetForTimeZone(result);

			return string.Empty;
		}


		public static string GetForAccessLevel(Level accessLevel)
		{
			if (accessLevel == null)
				throw new ArgumentNullException("level");

			return string.Format("Access Level {0}", accessLevel.Number);
		}

		public static string GetForAccesslevel(int id)
		{
			Level result = null;
			if (SprParser.Get().IntellectLevels.TryGetValue(id, out result))
				return GetForAccessLevel(result);

			return string.Empty;
		}


		/// <summary>
		/// Quotes the full name and then adds the id and all cards. For example, name N, surname S,
		/// id 42 and a card with facility 1 and code 100 give "N S"(ID: 42 Cards: (1)100).
		/// </summary>
		public static string GetForUser(User user)
		{
			if (user == null)
				throw new ArgumentNullException("user");
			
			StringBuilder result = new StringBuilder();

			result.AppendFormat("\"{0}", user.Name);

			string surname;
			// Surname and patronymic are added only when they are present and not empty, so no
			// extra spaces appear.
			if (user.ExtendedParams.TryGetValue("surname", out surname) && !string.IsNullOrEmpty(surname))
				result.AppendFormat(" {0}", surname);

			string patronymic;
			if (user.ExtendedParams.TryGetValue("patronymic", out patronymic) && !string.IsNullOrEmpty(patronymic))
				result.AppendFormat(" {0}", patronymic);

			result.AppendFormat("\"(ID: {0}", user.Id);

			if (user.Cards.Count > 0)
			{
				result.Append(" Cards:");
				foreach (var card in user.Cards)
					result.AppendFormat(" ({0}){1}", card.Facility, card.Code);
			}

			result.Append(")");

			return result.ToString();
		}

		public static string GetForUser(string id)
		{
			User result = null;
			if (SprParser.Get().IntellectUsers.TryGetValue(id, out result))
				return GetForUser(result);

			return string.Format("Unknown user {0}", id);
		}
	}
}
