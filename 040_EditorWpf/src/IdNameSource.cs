/*
 * Provides a two-way lookup between ids and display names over a dictionary keyed by id, used for
 * the camera and action drop-downs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace EditorWpf
{
	internal sealed class IdNameSource
	{
		internal IdNameSource(Dictionary<string, string> fields, string defName)
		{
			_sync = fields;
			_defName = defName;
		}

		/// <summary>
		/// Searches the values in order: a missing name yields null, and with duplicate names the
		/// first match wins.
		/// </summary>
		internal string GetIdByName(string name)
		{ return _sync.FirstOrDefault(p => p.Value == name).Key; }

		/// <summary>
		/// Returns the default name given to the constructor for an id not in the dictionary.
		/// </summary>
		internal string GetNameById(string id)
		{
			string name;
			if (_sync.TryGetValue(id, out name))
			{
				return name;
			}
			return _defName;
		}

		internal ItemCollection GetValues()
		{
			ItemCollection values = new ItemCollection();
			foreach (string item in _sync.Values)
			{
				values.Add(item);
			}
			return values;
		}

		private readonly IReadOnlyDictionary<string, string> _sync = null;
		private readonly string _defName = null;
	}
}
