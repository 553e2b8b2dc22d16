/*
 * Exposes a bar code field to a property grid as a flat set of editable properties: border color
 * and thickness are read and written straight on the Border passed in, while every other property
 * forwards to the BarCodeField. Nothing is cached, so each grid edit changes the field or border
 * at once, and each read shows their current state.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace EditorWpf
{
	public class BarCodeFieldConfig
	{
		/// <summary>
		/// Keeps both references, so every later edit goes to these exact objects.
		/// </summary>
		public BarCodeFieldConfig(BarCodeField field, Border border)
		{
			_source = field;
			_border = border;
		}

		[LocalizedCategory("CATEGORY_DB_FIELD")]
		[LocalizedDisplayName("DISPLAY_NAME_PREDEF")]
		[ItemsSource(typeof(DBPredefinedFields))]
		public string DBField
		{
			// Finds the entry whose Item1 equals the stored InitialField and shows its Item2. An
			// unknown stored value shows the first entry's name, so PredefinedDBFields must not be
			// empty.
			get
			{
				var item = DBPredefinedFields.PredefinedDBFields.FirstOrDefault(f => f.Item1 == _source.InitialField);
				return item == null ? DBPredefinedFields.PredefinedDBFields[0].Item2 : item.Item2;
			}
			// Maps the chosen name back by matching Item2 and stores that entry's Item1. A name
			// not in the list stores the first entry's Item1, the same default the getter shows.
			set
			{
				var item = DBPredefinedFields.PredefinedDBFields.FirstOrDefault(f => f.Item2 == value);
				if (item == null)
				{
					_source.InitialField = DBPredefinedFields.PredefinedDBFields[0].Item1;
				}
				else
				{
					_source.InitialField = item.Item1;
				}
			}
		}

		[LocalizedCategory("CATEGORY_DB_FIELD")]
		[LocalizedDisplayName("DISPLAY_NAME_DB_CUSTOM")]
		public string DBCustom
		{
			get { return _source.CustomField; }
			set { _source.CustomField = value; }
		}

		[LocalizedCategory("CATEGORY_BORDER")]
		[LocalizedDisplayName("DISPLAY_NAME_COLOR")]
		public Color BorderColor
		{
			// Reading assumes the border brush is a SolidColorBrush; the setter always installs a
			// new one.
			get { return (_border.BorderBrush as SolidColorBrush).Color; }
			set { _border.BorderBrush = new SolidColorBrush(value); }
		}

		[LocalizedCategory("CATEGORY_BORDER")]
		[LocalizedDisplayName("DISPLAY_NAME_THICKNESS")]
		public Thickness BorderWidth
		{
			get { return _border.BorderThickness; }
			set { _border.BorderThickness = value; }
		}

		[LocalizedCategory("CATEGORY_BAR_CODE")]
		[LocalizedDisplayName("DISPLAY_NAME_BC_PURE")]
		public bool PureBarCodeFormat
		{
			get { return _source.PureBarcode; }
			set { _source.PureBarcode = value; }
		}

		[LocalizedCategory("CATEGORY_BAR_CODE")]
		[LocalizedDisplayName("DISPLAY_NAME_BC_MARGIN")]
		public int BarCodeMargin
		{
			get { return _source.BarCodeMargin; }
			set { _source.BarCodeMargin = value; }
		}

		[LocalizedCategory("CATEGORY_BAR_CODE")]
		[LocalizedDisplayName("DISPLAY_NAME_BC_FORMAT")]
		public CroppedBarcodeFormat BarCodeFormat
		{
			get { return _source.BarCodeFormat; }
			set { _source.BarCodeFormat = value; }
		}

		[LocalizedCategory("CATEGORY_BAR_CODE")]
		[LocalizedDisplayName("DISPLAY_NAME_BC_EXAMPLE")]
		public string BarCodeSourceExample
		{
			get { return _source.BarCodeSourceExample; }
			set { _source.BarCodeSourceExample = value; }
		}

		private Border _border;
		private BarCodeField _source;
	}
}
