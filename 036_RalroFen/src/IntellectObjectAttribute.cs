/*
 * Tags a class, at most once and without inheritance, with a core type string.
 */
using System;

namespace RalroFen
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	class IntellectObjectAttribute : Attribute
	{
		internal string CoreType { get; private set; }

		internal IntellectObjectAttribute(string coreType)
		{
			CoreType = coreType;
		}
	}
}
