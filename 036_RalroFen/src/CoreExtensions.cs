/*
 * Extension helpers that convert between the Intellect-side objects (Level, User and User.Card)
 * and the ACE-side objects (profiles, authorizations, persons, devices) through flat string-keyed
 * parameter dictionaries. Level readers and writers agree on the keys "bis_id", "bis_type",
 * "bis_profile_is_visitor" and "name", and "bis_type" may only be "profile" or "authorization".
 * Card codes travel as 16-digit hex "bis codes": the facility sits in the high 32 bits and the
 * card number in the low 32 bits. The GetUserParams overloads and SetUserParams map the same
 * person fields in both directions, and both sort card codes and levels so their outputs can be
 * compared.
 */
using RalroFen.ACE;
using RalroFen.Infrastructure;
using RalroFen.run;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RalroFen
{
	static class CoreExtensions
	{
		internal static string GetBisId(this Level level)
		{
			if (level == null)
				throw new ArgumentNullException(nameof(level));

			return level.ExtendedParams["bis_id"];
		}

		internal static bool HasLevelType(this Level level)
		{
			if (level == null)
				throw new ArgumentNullException(nameof(level));
			var levelType = level.ExtendedParams["bis_type"];
			// Only these two values count as a level type; any other stored value, including
			// empty, makes the level untyped.
			return levelType == "authorization" || levelType == "profile";
		}

		internal static string GetLevelType(this Level level)
		{
			if (level == null)
				throw new ArgumentNullException(nameof(level));
			// An untyped level yields an empty string rather than whatever value is stored under
			// "bis_type".
			if (!level.HasLevelType())
				return string.Empty;
			return level.ExtendedParams["bis_type"];
		}

		internal static string GetProfileIsVisitor(this Level level)
		{
			if (level == null)
				throw new ArgumentNullException(nameof(level));
			return level.ExtendedParams["bis_profile_is_visitor"];
		}

		internal static string GetLevelType(this AceAuthorization auth) => "authorization";

		internal static string GetLevelType(this IDictionary<string, object> levelParms)
		{
			if (levelParms == null)
				throw new ArgumentNullException(nameof(levelParms));
			// When the key is missing, obj stays null and fails the string check below, so a
			// missing key reports "is not a string" rather than "is not set".
			levelParms.TryGetValue("bis_type", out object obj);
			var lvlType = obj as string;
			if (!(obj is string))
				throw new ArgumentException(string.Format("Param {0} is not a string", "bis_type"), nameof(levelParms));
			if (string.IsNullOrWhiteSpace(lvlType))
				throw new ArgumentException(string.Format("Param {0} is not set", "bis_type"), nameof(levelParms));
			if (lvlType != "profile" && lvlType != "authorization")
				throw new ArgumentException(string.Format("Param {0} is invalid", "bis_type"), nameof(levelParms));
			return lvlType;
		}

		internal static string GetLevelType(this AceAuthProfile profile) => "profile";

		internal static string GetName(this Level level)
		{
			if (level == null)
				throw new ArgumentNullException(nameof(level));

			return level.ExtendedParams["name"];
		}

		internal static bool HasBisId(this Level level)
		{
			if (level == null)
				throw new ArgumentNullException(nameof(level));


			// A blank or whitespace id counts as absent, the same as a missing one.
			return !string.IsNullOrWhiteSpace(level.GetBisId());
		}

		internal static string GetBisId(this Dictionary<string, object> parmsDictionary)
		{
			if (parmsDictionary == null)
				throw new ArgumentNullException(nameof(parmsDictionary));
			// A present value that is not a string is rejected separately from a missing key, so
			// the two exception messages tell the cases apart.
			if (parmsDictionary.TryGetValue("bis_id", out object bisId))
			{
				if (bisId is string)
					return bisId as string;
				throw new ArgumentException(string.Format("Incorrect {0} parameter", "bis_id"), nameof(parmsDictionary));
			}
			throw new ArgumentException(string.Format("No {0} parameter", "bis_id"), nameof(parmsDictionary));
		}

		internal static Guid GetGuid(this User user)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));
			try
			{
				// Any failure in the lookup or the parse is rewrapped below as an
				// ArgumentException that names the user id and keeps the original exception as its
				// inner exception.
				return Guid.Parse(user.ExtendedParams["guid"]);
			}
			catch (Exception exc)
			{
				throw new ArgumentException(string.Format("User {0} has incorrect guid", user.Id), nameof(user), exc);
			}
		}

		internal static string GetInfoString(this User user)
		{
			var name = $"[{user.Id}] {user.Name}";
			// Initials are appended only when both surname and patronymic are non-blank; for
			// example Id 12, Name "N", surname "A..." and patronymic "B..." give "[12] N A.B.".
			if (!string.IsNullOrWhiteSpace(user.ExtendedParams["surname"]) && !string.IsNullOrWhiteSpace(user.ExtendedParams["patronymic"]))
				name += string.Format(" {0}.{1}.", user.ExtendedParams["surname"][0], user.ExtendedParams["patronymic"][0]);
			return name;
		}

		internal static string GetBisCode(this User.Card card)
		{
			// A Code that is not a decimal unsigned number produces null, and GetUserParams
			// filters those cards out.
			if (!ulong.TryParse(card.Code, out ulong code))
				return null;
			// When Facility parses, it fills the high 32 bits and only the low 32 bits of Code are
			// kept: Code "1234" (0x4D2) with Facility "5" becomes "00000005000004D2". If Facility
			// does not parse, Code is used unmasked.
			if (ulong.TryParse(card.Facility, out ulong facility))
				code = (facility << 32) | (code & 0xffffffffUL);
			return code.ToString("X16");
		}

		internal static Guid GetGuid(this Dictionary<string, object> paramsDictionary)
		{
			if (paramsDictionary.TryGetValue("guid", out object guid))
			{
				if (guid is Guid _guid)
					return _guid;
				// A string value goes through Guid.Parse, so malformed text throws a
				// FormatException instead of the ArgumentException thrown below.
				if (guid is string)
					return Guid.Parse(guid as string);
				throw new ArgumentException("Incorrect guid parameter", nameof(paramsDictionary));
			}
			throw new ArgumentException("No guid parameter", nameof(paramsDictionary));
		}

		internal static Dictionary<string, object> GetTreeParams(this AceDevice device)
		{
			return new Dictionary<string, object>()
			{
				{ "bis_id", device.Id },
				{ "bis_type", device.Type },
				{ "name", device.DisplayText }
			};
		}

		internal static Dictionary<string, object> GetTreeParams(this AcePersonClass persClass)
		{
			return new Dictionary<string, object>()
			{
				{ "bis_id", persClass.PersClassId },
				{ "bis_type", persClass.PersClassType },
				{ "bis_name", persClass.DisplayTextCustomer },
				{ "name", persClass.IsCustomerClass ? string.Format("{0} {1}", persClass.DisplayText, persClass.PersClassId) : persClass.DisplayText }
			};
		}

		internal static Dictionary<string, object> GetTreeParams(this AceDeviceGroup group)
		{
			return new Dictionary<string, object>()
			{
				{ "bis_id", group.DevGroupId },
				{ "bis_type", group.Type },
				{ "name", group.DisplayText }
			};
		}

		internal static Dictionary<string, object> GetTreeParams(this AceAuthorization auth, MAC mac)
		{
			return new Dictionary<string, object>()
			{
				{ "bis_id", auth.AuthId },
				{ "bis_name", auth.ShortName },
				{ "bis_description", auth.Name },
				{ "mac_id", mac.CoreId },
				{ "name", auth.ShortName }
			};
		}

		internal static Dictionary<string, object> GetUserParams(this IAcePerson person, IEnumerable<string> levels)
		{
			// Codes are sorted so that the space-joined card and facility lists keep the same
			// order and line up index by index with the User-side output.
			var accessCodes = person.Cards.Values.Select(c => c.CodeData).ToList();
			accessCodes.Sort();
			return new Dictionary<string, object>()
			{
				{ "guid", person.Guid },
				{ "name", person.LastName ?? string.Empty },
				{ "surname", person.FirstName ?? string.Empty },
				{ "patronymic", person.AdditionalLastName ?? string.Empty },
				{ "level_id", string.Join(",", levels.OrderBy(l => l)) },
				{ "card", getCardNumberFromBisCode(accessCodes) },
				{ "facility_code", getFacilityFromBisCode(accessCodes) },
				{ "auto_number", person.NumberPlate ?? string.Empty },
				{ "phone", person.PhonePrivate ?? string.Empty },
				{ "teleph_work", person.PhoneOffice ?? string.Empty },
				{ "post", person.Activity ?? string.Empty },
				{ "visit_purpose", person.ReasonStay ?? string.Empty },
				{ "passport", person.IdNumber ?? string.Empty },
				{ "email", person.Email ?? string.Empty },
				{ "tabnum", person.PersNo ?? string.Empty }
			};
		}

		internal static Dictionary<string, object> GetUserParams(this User user, bool forImport)
		{
			var bisCodes = user.Cards.Select(c => c.GetBisCode()).Where(c => c != null).ToList();
			bisCodes.Sort();
			// "*" means always, "-" means never; otherwise a leading comma marks that some levels
			// are inherited, followed by only the non-inherited ids. For example, one inherited
			// level plus own levels 3 and 7 gives ",3,7".
			var levels = user.IsAlwaysLevel ? "*" : user.IsNeverLevel ? "-" : (user.Levels.Any(l => l.Inherited) ? "," : string.Empty) + string.Join(",", user.Levels.Where(l => !l.Inherited).Select(l => l.Id));
			return new Dictionary<string, object>()
			{
				{ "guid", user.GetGuid() },
				{ "name", forImport ? user.Name : user.ExtendedParams["surname"] },
				{ "surname", forImport ? user.ExtendedParams["surname"] : user.Name },
				{ "patronymic", user.ExtendedParams["patronymic"] },
				{ "level_id", levels },
				{ "card", getCardNumberFromBisCode(bisCodes) },
				{ "facility_code", getFacilityFromBisCode(bisCodes) },
				{ "auto_number", user.ExtendedParams["auto_number"] },
				{ "phone", user.ExtendedParams["phone"] },
				{ "teleph_work", user.ExtendedParams["teleph_work"] },
				{ "post", user.ExtendedParams["post"] },
				{ "visit_purpose", user.ExtendedParams["visit_purpose"] },
				{ "passport", user.ExtendedParams["passport"] },
				{ "email", user.ExtendedParams["email"] },
				{ "tabnum", user.ExtendedParams["tabnum"] }
			};
		}

		internal static void SetUserParams(this IAcePerson person, User user, string personClassId, string deparmentName)
		{
			if (person == null)
				throw new ArgumentNullException(nameof(person));
			if (user == null)
				throw new ArgumentNullException(nameof(user));
			// A class id is required, while the department name may be null.
			if (string.IsNullOrWhiteSpace(personClassId))
				throw new ArgumentException("Parameter is required", nameof(personClassId));
			person.FirstName = user.ExtendedParams["surname"];
			person.LastName = user.Name;
			person.AdditionalLastName = user.ExtendedParams["patronymic"];
			person.Guid = user.GetGuid();
			person.PersClassId = personClassId;
			person.Department = deparmentName;
			person.NumberPlate = user.ExtendedParams["auto_number"];
			person.PhonePrivate = user.ExtendedParams["phone"];
			person.PhoneOffice = user.ExtendedParams["teleph_work"];
			person.Activity = user.ExtendedParams["post"];
			person.ReasonStay = user.ExtendedParams["visit_purpose"];
			// The id type is set only when a passport number is present; otherwise it is cleared
			// to null.
			person.IdType = !string.IsNullOrWhiteSpace(user.ExtendedParams["passport"]) ? run.Properties.Resources.PersParamIdTypePassport : null;
			person.IdNumber = user.ExtendedParams["passport"];
			person.Email = user.ExtendedParams["email"];
			person.PersNo = user.ExtendedParams["tabnum"];
		}

		internal static BISParms GetBISParms(this User user, Guid rootGuid)
		{
			// "bis_parms" holds a serialized map from root Guid to BISParms; null comes back when
			// nothing is stored or there is no entry for this root.
			var allParms = user.ExtendedParams["bis_parms"].Deserialize();
			if ((allParms == null) || !allParms.TryGetValue(rootGuid, out BISParms classParm))
				return null;

			return classParm;
		}

		internal static void SetClassParam(this Dictionary<string, object> parms, Guid rootGuid, BISParms classParam, User user)
		{
			if (classParam == null)
				throw new ArgumentNullException(nameof(classParam));
			// The user's existing map is loaded first so entries for other roots survive, and only
			// rootGuid's entry is replaced. Without a user, the map starts empty.
			var allParms = user != null ? (user.ExtendedParams["bis_parms"].Deserialize() ?? new Dictionary<Guid, BISParms>()) : new Dictionary<Guid, BISParms>();
			allParms[rootGuid] = classParam;
			parms["bis_parms"] = allParms.Serialize();
		}

		/// <summary>
		/// The inverse of GetBisCode: "00000005000004D2" gives card "1234" here and facility "5"
		/// below. A string that is not hex throws.
		/// </summary>
		internal static string GetCardNumberFromBisCode(this string bisCode) => (ulong.Parse(bisCode, NumberStyles.HexNumber) & 0xffffffffUL).ToString();

		internal static string GetFacilityFromBisCode(this string bisCode) => ((ulong.Parse(bisCode, NumberStyles.HexNumber) >> 32) & 0xffffffffUL).ToString();

		/// <summary>
		/// Joins the decoded values with spaces in input order, so an empty list yields an empty
		/// string.
		/// </summary>
		static string getCardNumberFromBisCode(IEnumerable<string> bisCodes) => string.Join(" ", bisCodes.Select(c => GetCardNumberFromBisCode(c)));

		static string getFacilityFromBisCode(IEnumerable<string> bisCodes) => string.Join(" ", bisCodes.Select(c => GetFacilityFromBisCode(c)));

		internal static Dictionary<string, object> GetLevelParams(this AceAuthProfile profile, IEnumerable<string> accessPoinsIds)
		{
			var parms = new Dictionary<string, object>()
			{
				{ "bis_id", profile.ProfileId },
				{ "bis_type", profile.GetLevelType() },
				{ "bis_profile_is_visitor", profile.Visitor ? "1" : "0" },
				{ "name", profile.ShortName },
			};

			int i = 0;
			// Readers are numbered from 0 in sorted id order. Every ".count" key receives the
			// number written, which is 0 when no ids are supplied.
			foreach (var apId in accessPoinsIds.OrderBy(apId => apId))
			{
				parms[string.Format("READER.reader_id.{0}", i)] = apId;
				parms[string.Format("READER.reader_type.{0}", i)] = "RALROFEN_AUTHORIZATION";
				parms[string.Format("READER.time_zone.{0}", i)] = "*";
				parms[string.Format("READER.arm.{0}", i)] = string.Empty;
				parms[string.Format("READER.disarm.{0}", i)] = string.Empty;
				parms[string.Format("READER.not_download_cards.{0}", i)] = 1;
				++i;
			}
			parms["READER.reader_id.count"] = i;
			parms["READER.reader_type.count"] = i;
			parms["READER.arm.count"] = i;
			parms["READER.disarm.count"] = i;
			parms["READER.not_download_cards.count"] = i;
			parms["READER.time_zone.count"] = i;
			parms["READER.parent_id.count"] = i;

			return parms;
		}

		internal static Dictionary<string, object> GetLevelParams(this AceAuthorization auth, string authApId)
		{
			var parms = new Dictionary<string, object>
			{
				{ "bis_id", auth.AuthId },
				{ "bis_type", auth.GetLevelType() },
				{ "bis_profile_is_visitor", "-1" },
				{ "name", auth.ShortName }
			};

			parms[string.Format("READER.reader_id.{0}", 0)] = authApId;
			parms[string.Format("READER.reader_type.{0}", 0)] = "RALROFEN_AUTHORIZATION";
			parms[string.Format("READER.time_zone.{0}", 0)] = "*";
			parms[string.Format("READER.arm.{0}", 0)] = string.Empty;
			parms[string.Format("READER.disarm.{0}", 0)] = string.Empty;
			parms[string.Format("READER.not_download_cards.{0}", 0)] = 1;

			parms["READER.reader_id.count"] = 1;
			parms["READER.reader_type.count"] = 1;
			parms["READER.arm.count"] = 1;
			parms["READER.disarm.count"] = 1;
			parms["READER.not_download_cards.count"] = 1;
			parms["READER.time_zone.count"] = 1;
			parms["READER.parent_id.count"] = 1;

			return parms;
		}

		internal static Dictionary<string, object> GetLevelParams(this Level level)
		{
			var parms = new Dictionary<string, object>
			{
				{ "bis_id", level.GetBisId() },
				{ "bis_type", level.GetLevelType() },
				{ "bis_profile_is_visitor", level.GetProfileIsVisitor() },
				{ "name", level.GetName() }
			};

			int i = 0;
			// Only access points of the RALROFEN_AUTHORIZATION type are emitted; all other types
			// are skipped and are not counted.
			foreach (var ap in level.AccessPoints.Where(ap => ap.Type == "RALROFEN_AUTHORIZATION").OrderBy(ap => ap.Id))
			{
				parms[string.Format("READER.reader_id.{0}", i)] = ap.Id;
				parms[string.Format("READER.reader_type.{0}", i)] = "RALROFEN_AUTHORIZATION";
				parms[string.Format("READER.time_zone.{0}", i)] = getTimezoneSymbol(ap.TimeZone);
				parms[string.Format("READER.arm.{0}", i)] = string.Empty;
				parms[string.Format("READER.disarm.{0}", i)] = string.Empty;
				parms[string.Format("READER.not_download_cards.{0}", i)] = 1;
				++i;
			}
			parms["READER.reader_id.count"] = i;
			parms["READER.reader_type.count"] = i;
			parms["READER.arm.count"] = i;
			parms["READER.disarm.count"] = i;
			parms["READER.not_download_cards.count"] = i;
			parms["READER.time_zone.count"] = i;
			parms["READER.parent_id.count"] = i;
			return parms;
		}

		/// <summary>
		/// Maps -1 to "*" and -2 to "-"; every other number is written in decimal, so 3 gives "3".
		/// </summary>
		static string getTimezoneSymbol(int tzNumber)
		{
			switch (tzNumber)
			{
				case -1: return "*";
				case -2: return "-";
				default: return tzNumber.ToString();
			}
		}
	}
}
