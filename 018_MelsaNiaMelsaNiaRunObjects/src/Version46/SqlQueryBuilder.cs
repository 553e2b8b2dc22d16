/*
 * Holds the table and column names for queries on the controller database and builds INSERT
 * statements from a NameValueCollection. INSERT writes the keys as the column list and their
 * values as the value list, each joined by commas, with the text taken exactly as given. String
 * values must therefore already carry their SQL quotes and formatting. Most column names come from
 * the table classes' constants, so renaming one there renames it here.
 */
using System.Collections.Specialized;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
	static class SqlQueryBuilder
	{
		// Table and column names of the controller's dbNAS tables, the same names the other
		// queries of this folder write as literals (see the Axx*Table classes).
		internal const string TABLE_PERSON = "axxPerson";
		internal const string TABLE_PERSON_ACCESS_LEVEL = "axxPerson2AccessLevel";
		internal const string TABLE_ACCESS_LEVEL = "axxAccessLevel";
		internal const string TABLE_ACCESS_LEVEL_ITEM = "axxAccessLevelItem";
		internal const string TABLE_TIMEZONE = "axxTimezone";
		internal const string TABLE_HOLIDAY = "axxHoliday";
		internal const string TABLE_CARDS = "kdCards";

		internal const string COLUMN_PERSON_ID = AxxPersonTable.Id;
		internal const string COLUMN_PERSON_BEGIN_DATE = AxxPersonTable.Begin;
		internal const string COLUMN_PERSON_END_DATE = AxxPersonTable.End;
		internal const string COLUMN_PERSON_PIN_CODE = AxxPersonTable.PinCode;
		internal const string COLUMN_PERSON_PASS_MODE = AxxPersonTable.PassMode;
		internal const string COLUMN_PERSON_ACCESS_CODE = AxxPersonTable.AccessCode;
		/// <summary>
		/// The person hash code uses the shared TAG column, the same constant as
		/// COLUMN_ACCESS_LEVEL_TAG.
		/// </summary>
		internal const string COLUMN_PERSON_HASH_CODE = EntityTable.TAG;
		internal const string COLUMN_PERSON_ACCESS_LEVEL_PERSON_ID = AxxPerson2AccessLevelTable.PersonId;
		internal const string COLUMN_PERSON_ACCESS_LEVEL_LEVEL_ID = AxxPerson2AccessLevelTable.AccessLevelId;
		internal const string COLUMN_PERSON_ACCESS_LEVEL_BEGIN_DATE = AxxPerson2AccessLevelTable.Begin;
		internal const string COLUMN_PERSON_ACCESS_LEVEL_END_DATE = AxxPerson2AccessLevelTable.End;
		internal const string COLUMN_ACCESS_LEVEL_ID = EntityTable.ID;
		internal const string COLUMN_ACCESS_LEVEL_TAG = EntityTable.TAG;
		internal const string COLUMN_ACCESS_LEVEL_ITEM_LEVEL_ID = AxxAccessLevelItemTable.AccessLevelId;
		internal const string COLUMN_ACCESS_LEVEL_ITEM_READER_ADDRESS = AxxAccessLevelItemTable.ReaderAddress;
		internal const string COLUMN_ACCESS_LEVEL_ITEM_TIMEZONE_ID = AxxAccessLevelItemTable.TimezoneId;
		internal const string COLUMN_ACCESS_LEVEL_ITEM_USE_PIN_CARD = AxxAccessLevelItemTable.UsePinCard;
		internal const string COLUMN_ACCESS_LEVEL_ITEM_PERMISSION_TO_ARM_ZONE = AxxAccessLevelItemTable.PermmisionToArmZone;
		internal const string COLUMN_ACCESS_LEVEL_ITEM_PERMISSION_TO_DISARM_ZONE = AxxAccessLevelItemTable.PermmisionToDisarmZone;
		internal const string COLUMN_ACCESS_LEVEL_ITEM_PERMISSION_KE = AxxAccessLevelItemTable.PermissionKe;
		internal const string COLUMN_CARDS_PREFIX = KdCardsTable.CardPrx;
		internal const string COLUMN_CARDS_NUMBER = KdCardsTable.CardNum;
		internal const string COLUMN_CARDS_PERSON_ID = KdCardsTable.PersonId;
		internal const string COLUMN_HOLIDAY_DATE = AxxHolidayTable.Day;

		/// <summary>
		/// Example: INTO "t" with a=1 and b='x' gives "INSERT INTO t (a,b) VALUES (1,'x')"; an
		/// empty collection gives "INSERT INTO t () VALUES ()".
		/// </summary>
		internal static string INSERT(string INTO, NameValueCollection VALUES)
		{
		    string query = "INSERT INTO " + INTO + " (";
			for (int i = 0; i < VALUES.Count; i++)
			{
				// A comma follows every entry but the last; a key added twice returns its values
				// joined by a comma, putting more values than columns into the statement.
				query += VALUES.Keys[i] + (i + 1 == VALUES.Count ? "" : ",");
			}
			query += ") VALUES (";
			for (int i = 0; i < VALUES.Count; i++)
			{
				query += VALUES[VALUES.Keys[i]] + (i + 1 == VALUES.Count ? "" : ",");
			}
			query += ")";
			return query;
		}
	}
}
