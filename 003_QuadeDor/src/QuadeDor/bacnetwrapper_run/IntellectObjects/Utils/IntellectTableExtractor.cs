/*
 * Reads a table packed into flat message parameters and turns each row into an item using a
 * caller-supplied converter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DRAREREX.Misc;

namespace QuadeDor.bacnetwrapper_run.IntellectObjects.Utils
{
	static class IntellectTableExtractor
	{
		public static ReadOnlyCollection<T> Extract<T>(Msg msg, string table, IList<string> paramList, Func<List<string>, T> converter)
		{
			if (msg == null)
			{
				throw new ArgumentNullException("msg");
			}
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}
			if (paramList == null)
			{
				throw new ArgumentNullException("paramList");
			}
			if (converter == null)
			{
				throw new ArgumentNullException("converter");
			}
			if (paramList.Count == 0)
			{
				throw new ArgumentOutOfRangeException("paramList", "Count == 0");
			}
			// The row count comes from the first column; without it the result is null, not empty.
			// Example: table t with columns a and b and t.a.count equal to 2 reads t.a.0 and
			// t.b.0, then t.a.1 and t.b.1.
			var countParam = string.Format("{0}.{1}.count", table, paramList[0]);
			if (!msg.ContainsParam(countParam))
			{
				return null;
			}
			var count = msg.GetParamAsInt32(countParam);
			var result = new List<T>(count);
			for (var i = 0; i < count; i++)
			{
				var param = new List<string>();
				foreach (var paramName in paramList)
				{
					var val = msg.GetParam(string.Format("{0}.{1}.{2}", table, paramName, i));
					param.Add(val);
				}
				var item = converter(param);
				// A null from the converter drops that row, so fewer than count items may come
				// back.
				if (item != null)
				{
					result.Add(item);
				}
			}
			return new ReadOnlyCollection<T>(result);
		}
	}
}
