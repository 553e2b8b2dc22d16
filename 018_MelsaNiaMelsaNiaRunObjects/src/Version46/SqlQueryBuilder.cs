using System.Collections.Specialized;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
	static class SqlQueryBuilder
	{
		internal static string INSERT(string INTO, NameValueCollection VALUES)
		{
		    string query = "INSERT INTO " + INTO + " (";
			for (int i = 0; i < VALUES.Count; i++)
			{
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
