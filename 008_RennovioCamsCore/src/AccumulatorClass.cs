/*
 * Stores a class name and a comms name, and builds the display text once in the constructor so
 * ToString only returns it.
 */
using System;

namespace Rennovio.Cams.Core
{
	/// <summary>
	/// Used by the EventAccumulator dialog to store a custom name
	/// that might differ from the standard alarm names
	/// </summary>
	public class AccumulatorClass
	{
		private string displayName;
		public string ClassName { get; private set; }
		public string CommsName { get; private set; }

		public AccumulatorClass(string name, string commsName)
		{
			ClassName = name;
			// A null or empty comms name, or one equal to the name, collapses to the class name;
			// otherwise name A with comms name B displays as "A  (B)".
			if (!string.IsNullOrEmpty(commsName) && name.CompareTo(commsName) != 0)
			{
				CommsName = commsName;
				displayName = string.Format("{0}  ({1})", ClassName, CommsName);
			}
			else
			{
				CommsName = ClassName;
				displayName = ClassName;
			}
		}

		public override string ToString()
		{
			return displayName;
		}
	}
}
