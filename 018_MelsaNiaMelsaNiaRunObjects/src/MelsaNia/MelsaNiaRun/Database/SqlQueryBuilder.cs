/*
 * Builds an SQL INSERT statement as plain text by joining the table name, the collection's keys as
 * the column list and their values as the value list.
 */
using System.Collections.Specialized;

namespace MelsaNia.MelsaNiaRun.Database
{
	/// <summary>
	/// Формирует текст SQL-запроса
	/// </summary>
	internal static class SqlQueryBuilder
	{
		internal static string INSERT(string INTO, NameValueCollection VALUES)
		{
			//INSERT INTO table_name (column1,column2,column3,...)
			//VALUES (value1,value2,value3,...);
			string resQuery = "INSERT INTO " + INTO + " (";
			for(int i=0; i < VALUES.Count; i++) {
				resQuery += VALUES.Keys[i] + (i + 1 == VALUES.Count ? "" : ",");
			}
			resQuery += ") VALUES (";
			for(int i=0; i < VALUES.Count; i++) {
				// Each value is looked up by the key at the same index, so values line up with the
				// column list. The conditional drops the comma after the last item, so keys a,b
				// give "(a,b)". An empty collection gives "INSERT INTO t () VALUES ()".
				resQuery += VALUES[VALUES.Keys[i]] + (i + 1 == VALUES.Count ? "" : ",");
			}
			resQuery += ")";
			return resQuery;
		}
	}
}
