/*
 * Attributes that take a resource key and pass the localized string from Properties.Resources to
 * the standard Description, DisplayName and Category attributes, so property grid labels come from
 * the resources.
 */
using System;
using System.ComponentModel;

namespace EditorWpf
{
	[AttributeUsage(AttributeTargets.All)]
	internal class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		/// <summary>
		/// Looks up the string when the attribute is constructed; a key missing from the resources
		/// passes null to the base.
		/// </summary>
		public LocalizedDescriptionAttribute(string key)
			: base(Properties.Resources.ResourceManager.GetString(key))
		{

		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
	internal class LocalizedDisplayNameAttribute : DisplayNameAttribute
	{
		public LocalizedDisplayNameAttribute(string key)
			: base(Properties.Resources.ResourceManager.GetString(key))
		{

		}
	}

	[AttributeUsage(AttributeTargets.All)]
	internal class LocalizedCategoryAttribute : CategoryAttribute
	{
		public LocalizedCategoryAttribute(string key)
			: base(Properties.Resources.ResourceManager.GetString(key))
		{

		}
	}
}
