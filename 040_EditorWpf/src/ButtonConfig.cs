/*
 * Adapts a SimpleButton for a property grid. Text, font, alignment and border color are read and
 * written directly on its SourceControl, while action, fill type, gradient angle and the two fill
 * colors go to the SimpleButton itself. Action and fill type are edited as display strings and
 * translated to an id or a brush Type through ReactSource and BrushSource, so the getter and
 * setter of each use the same lookup.
 */
using System.Windows;
using System.Windows.Media;

namespace EditorWpf
{
	public class ButtonConfig
	{
		public ButtonConfig(SimpleButton button)
		{
			_source = button;
		}

		[LocalizedCategory("CATEGORY_COMMON")]
		[LocalizedDisplayName("DISAPLY_NAME_TEXT")]
		public string Content
		{
			// Returns null when the content is not a string.
			get { return _source.SourceControl.Content as string; }
			set { _source.SourceControl.Content = value; }
		}

		[LocalizedCategory("CATEGORY_COMMON")]
		[LocalizedDisplayName("DISPLAY_NAME_ACTION")]
		[Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemsSource(typeof(ReactSource))]
		public string React
		{
			// ReactSource.Source must be assigned first. An unknown name sets ReactID to null,
			// because GetIdByName returns the default key when nothing matches.
			get { return ReactSource.Source.GetNameById(_source.ReactID); }
			set { _source.ReactID = ReactSource.Source.GetIdByName(value); }
		}

		[LocalizedCategory("CATEGORY_FILL")]
		[LocalizedDisplayName("DISPLAY_NAME_GRADIENT_ANGLE")]
		public double GradientAngle
		{
			get { return _source.GradientAngle; }
			set { _source.GradientAngle = value; }
		}

		[LocalizedCategory("CATEGORY_FILL")]
		[LocalizedDisplayName("DISPLAY_NAME_FILL_TYPE")]
		[Xceed.Wpf.Toolkit.PropertyGrid.Attributes.ItemsSource(typeof(BrushSource))]
		public string BrushType
		{
			// Round-trips through BrushSource: choosing the radial label stores
			// typeof(RadialGradientBrush), and reading it back gives the radial label again.
			get { return BrushSource.GetDecriptionByBrushType(_source.BrushType); }
			set { _source.BrushType = BrushSource.GetBrushTypeByDescription(value); }
		}

		[LocalizedCategory("CATEGORY_FILL")]
		[LocalizedDisplayName("DISPLAY_NAME_COLOR1")]
		public Color Color1
		{
			get { return _source.Color1; }
			set { _source.Color1 = value; }
		}

		[LocalizedCategory("CATEGORY_FILL")]
		[LocalizedDisplayName("DISPLAY_NAME_COLOR2")]
		public Color Color2
		{
			get { return _source.Color2; }
			set { _source.Color2 = value; }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_COLOR")]
		public Color Foreground
		{
			// Reading assumes a SolidColorBrush foreground; the setter always replaces it with a
			// new one.
			get { return (_source.SourceControl.Foreground as SolidColorBrush).Color; }
			set { _source.SourceControl.Foreground = new SolidColorBrush(value); }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_NAME")]
		public FontFamily FontFamily
		{
			get { return _source.SourceControl.FontFamily; }
			set { _source.SourceControl.FontFamily = value; }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_SIZE")]
		public double FontSize
		{
			// The grid shows the value produced by Utils.WPFFontSizeToStdFontSize, and the setter
			// writes it back through the paired converter, so the raw WPF size is never shown.
			get { return Utils.WPFFontSizeToStdFontSize(_source.SourceControl.FontSize); }
			set { _source.SourceControl.FontSize = Utils.StdFontSizeToWPFFontSize(value); }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_INTERVAL")]
		public FontStretch FontStretch
		{
			get { return _source.SourceControl.FontStretch; }
			set { _source.SourceControl.FontStretch = value; }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_STYLE")]
		public FontStyle FontStyle
		{
			get { return _source.SourceControl.FontStyle; }
			set { _source.SourceControl.FontStyle = value; }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_WEIGHT")]
		public FontWeight FontWeight
		{
			get { return _source.SourceControl.FontWeight; }
			set { _source.SourceControl.FontWeight = value; }
		}

		[LocalizedCategory("CATEGORY_ALIGMENT")]
		[LocalizedDisplayName("DISPLAY_NAME_HOR_ALIGMENT")]
		public HorizontalAlignment HorizontalAligment
		{
			// Aligns the content inside the button, not the button within its parent, unlike the
			// label config, which moves the TextBlock itself.
			get { return _source.SourceControl.HorizontalContentAlignment; }
			set { _source.SourceControl.HorizontalContentAlignment = value; }
		}

		[LocalizedCategory("CATEGORY_ALIGMENT")]
		[LocalizedDisplayName("DISPLAY_NAME_VER_ALIGMENT")]
		public VerticalAlignment VerticalAlignment
		{
			get { return _source.SourceControl.VerticalContentAlignment; }
			set { _source.SourceControl.VerticalContentAlignment = value; }
		}

		[LocalizedCategory("CATEGORY_BORDER")]
		[LocalizedDisplayName("DISPLAY_NAME_COLOR")]
		public Color BorderColor
		{
			// Relies on the same SolidColorBrush assumption as Foreground.
			get { return (_source.SourceControl.BorderBrush as SolidColorBrush).Color; }
			set { _source.SourceControl.BorderBrush = new SolidColorBrush(value); }
		}

		private SimpleButton _source;
	}
}
