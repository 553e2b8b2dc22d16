using System;
using System.Drawing;
using System.Xml.Linq;

namespace QuadeDor
{
	/// <summary>
	/// Представляет набор параметров для положения и размера формы AccountManager, а также для индекса выбранной закладки.
	/// </summary>
	internal class MainFormParams
	{
		internal Size ClientSize { get; private set; }

		internal Point Location { get; private set; }

		internal int SelectedTabIndex { get; private set; }

		internal MainFormParams(Size clientSize, Point location, int selectedTabIndex)
		{
			ClientSize = clientSize;
			Location = location;
			SelectedTabIndex = selectedTabIndex;
		}

		#region Сохранение/восстановление набора параметров из/в строку Xml
		/// <summary>
		/// Пытается разобрать строку, полученную из реестра, в набор параметров.
		/// </summary>
		/// <param name="source">Разбираемая строка.</param>
		/// <param name="result">Результат при успешном разборе.</param>
		/// <returns>true, если разбор прошел успешно, иначе false.</returns>
		internal static bool TryParse(string source, out MainFormParams result)
		{
			// result stays null on every false return, so callers may rely on it being null
			// whenever parsing fails.
			result = null;

			if (string.IsNullOrWhiteSpace(source))
				return false;

			XElement root;

			try
			{
				// Malformed XML read from the registry yields false instead of an exception.
				root = XElement.Parse(source);
			}
			catch
			{
				return false;
			}

			var widthAttr = root.Attribute("width");
			var heightAttr = root.Attribute("height");
			var leftAttr = root.Attribute("left");
			var topAttr = root.Attribute("top");
			var tabIndexAttr = root.Attribute("selected_tab");
			int width, height, left, top, selectedTabIndex;

			// All five attributes must be present and parse as integers; one bad attribute rejects
			// the whole set rather than defaulting it.
			if (root.Name != "MainFormGUISettings" || tabIndexAttr == null || widthAttr == null || heightAttr == null || leftAttr == null || topAttr == null ||
				!int.TryParse(tabIndexAttr.Value, out selectedTabIndex) || !int.TryParse(widthAttr.Value, out width) || !int.TryParse(heightAttr.Value, out height) ||
				!int.TryParse(leftAttr.Value, out left) || !int.TryParse(topAttr.Value, out top))
			{
				return false;
			}

			// An out-of-range tab index does not reject the record; it falls back to the first
			// tab, so only indices 0 to 3 are kept as stored.
			if (selectedTabIndex > 3 || selectedTabIndex < 0)
			{
				//значит такое мы в жизни не сохраняли, а какой-то левый проходимец ковырял реестр
				selectedTabIndex = 0;
			}

			result = new MainFormParams(new Size(width, height), new Point(left, top), selectedTabIndex);
			
			return true;
		}

		public override string ToString()
		{
			// Element and attribute names must stay identical to those TryParse checks, or saved
			// settings will never load back.
			var root = new XElement("MainFormGUISettings");

			root.Add(new XAttribute("width", ClientSize.Width));
			root.Add(new XAttribute("height", ClientSize.Height));
			root.Add(new XAttribute("left", Location.X));
			root.Add(new XAttribute("top", Location.Y));
			root.Add(new XAttribute("selected_tab", SelectedTabIndex));

			return root.ToString();
		}
		#endregion
	}
}
