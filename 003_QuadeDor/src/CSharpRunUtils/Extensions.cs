/*
 * Small LINQ-style helpers: ForEach runs an action for each element, NotNull runs it only for a
 * non-null value, and ToHashSet copies a sequence into a set, dropping duplicates.
 */
using System;
using System.Collections.Generic;

namespace CSharpRunUtils
{
	static class Extensions
	{
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> func)
		{
			if (source == null || func == null)
			{
				throw new ArgumentNullException();
			}
			foreach (var elem in source)
			{
				func(elem);
			}
		}

		public static void NotNull<T>(this T source, Action<T> func)
		{
			if (func == null)
			{
				throw new ArgumentNullException();
			}
			if (source != null)
			{
				func(source);
			}
		}

		public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source)
		{
			return new HashSet<T>(source);
		}
	}
}
