/*
 * Stores one licence template: a list of supported device-type Guids and three keyed option tables
 * for integer, boolean and string values. Two small entry classes carry display text for list
 * rows. Insert methods add a new key or overwrite an existing one. Getters fall back to 0, false
 * or an empty string when a key is absent. CloneFrom replaces all four collections with copies of
 * another template's.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Rennovio.Cams.Core
{
	public class ServerLicenceTemplate
	{
		public int TemplateId { get; set; }

		/// <summary>
		/// These getters return the live collections, so changes made through them alter the
		/// template directly.
		/// </summary>
		public List<Guid> SupportedDevices
		{
			get
			{
				return supportedDevices;
			}
		}

		public Dictionary<string, int> IntegerOptions
		{
			get
			{
				return integerOptions;
			}
		}

		public Dictionary<string, bool> BoolOptions
		{
			get
			{
				return boolOptions;
			}
		}

		public Dictionary<string, string> StringOptions
		{
			get
			{
				return stringOptions;
			}
		}

		public ServerLicenceTemplate()
		{
		}
		/// <summary>
		/// The Contains check keeps the list free of duplicates, so Remove's single removal deletes
		/// the Guid entirely.
		/// </summary>
		public void InsertSupportedDevice(Guid deviceType)
		{
			if (!supportedDevices.Contains(deviceType))
			{
				supportedDevices.Add(deviceType);
			}
		}
		public void RemoveSupportedDevice(Guid deviceType)
		{
			supportedDevices.Remove(deviceType);
		}
		/// <summary>
		/// A null key makes ContainsKey throw ArgumentNullException. The empty catch absorbs it, so
		/// the table stays unchanged.
		/// </summary>
		public void InsertModifyIntegerOption(string key, int value)
		{
			try
			{
				if (!integerOptions.ContainsKey(key))
				{
					integerOptions.Add(key, value);
				}
				else
				{
					integerOptions[key] = value;
				}
			}
			catch (Exception)
			{
				
			}
		   
		}
		/// <summary>
		/// A missing key returns 0, which looks the same as a stored 0.
		/// </summary>
		public int GetIntegerOption(string key)
		{
			if (integerOptions.ContainsKey(key))
			{
				return integerOptions[key];
			}
			return 0;
		}
		public void InsertModifyBoolOption(string key, bool value)
		{
			try
			{
				if (!boolOptions.ContainsKey(key))
				{
					boolOptions.Add(key, value);
				}
				else
				{
					boolOptions[key] = value;
				}
			}
			catch (Exception)
			{
				
			}
		}
		public bool GetBoolOption(string key)
		{
			// && short-circuits, so the indexer runs only for a present key; an absent key yields
			// false.
			return boolOptions.ContainsKey(key) && boolOptions[key];
		}
		public void InsertModifyStringOption(string key, string value)
		{
			try
			{
				if (!stringOptions.ContainsKey(key))
				{
					stringOptions.Add(key, value);
				}
				else
				{
					stringOptions[key] = value;
				}
			}
			catch (Exception)
			{

			}
		}
		public string GetStringOption(string key)
		{
			if (stringOptions.ContainsKey(key))
			{
				return stringOptions[key];
			}
			// An absent key gives string.Empty, but a stored null is returned as null.
			return string.Empty;
		}
		/// <summary>
		/// The old collections are cleared before new copies are assigned. Any reference taken
		/// earlier from the getters is left empty and no longer tracks the template.
		/// </summary>
		public void CloneFrom(ServerLicenceTemplate fromTemplate)
		{
			supportedDevices.Clear();
			integerOptions.Clear();
			boolOptions.Clear();
			stringOptions.Clear();

			supportedDevices = new List<Guid>(fromTemplate.SupportedDevices);
			integerOptions = new Dictionary<string, int>(fromTemplate.IntegerOptions);
			boolOptions = new Dictionary<string, bool>(fromTemplate.BoolOptions);
			stringOptions = new Dictionary<string, string>(fromTemplate.StringOptions);
		}
		/// <summary>
		/// The fields are initialised here and CloneFrom only assigns new instances, so the getters
		/// never return null.
		/// </summary>
		List<Guid> supportedDevices = new List<Guid>();
		Dictionary<string, int> integerOptions = new Dictionary<string, int>();
		Dictionary<string, bool> boolOptions = new Dictionary<string, bool>();
		Dictionary<string, string> stringOptions = new Dictionary<string, string>();
	}
	/// <summary>
	/// A plain row holder; the parameterless constructor leaves DeviceId as Guid.Empty and the
	/// strings null.
	/// </summary>
	public class SupportedDeviceListViewEntry
	{
		public Guid DeviceId { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public bool Integration { get; set; }
		public SupportedDeviceListViewEntry()
		{
		}
		public SupportedDeviceListViewEntry(Guid deviceId, string name, string description, bool integration)
		{
			DeviceId = deviceId;
			Name = name;
			Description = description;
			Integration = integration;
		}
	}
	/// <summary>
	/// Pairs an option key with its display name and description for one list row.
	/// </summary>
	public class MiscellaneousListViewEntry
	{
		public string Option { get; set; }
		public string DisplayOption { get; set; }
		public string DisplayDescription { get; set; }

		public MiscellaneousListViewEntry()
		{
		}

		public MiscellaneousListViewEntry(string option, string displayOption, string displayDescription)
		{
			Option = option;
			DisplayOption = displayOption;
			DisplayDescription = displayDescription;
		}
	}
}
