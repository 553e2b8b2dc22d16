/*
 * Serves as the base for label-like grid configs. Text, font, decoration, alignment and rotation
 * settings go to the TextBlock, while fill and border settings go to the surrounding Border.
 * Derived classes reach the TextBlock through the protected field to add their own properties.
 * Color properties are read back as SolidColorBrush instances, which their setters always create.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EditorWpf
{
	public abstract class CommonLabelConfig
	{
		public CommonLabelConfig(TextBlock textBlock, Border border)
		{
			_textBlock = textBlock;
			_border = border;
		}

		[LocalizedCategory("CATEGORY_COMMON")]
		[LocalizedDisplayName("DISPLAY_NAME_FILL_COLOR")]
		public Color Background
		{
			// Reading requires the border background to already be a SolidColorBrush.
			get { return (_border.Background as SolidColorBrush).Color; }
			set { _border.Background = new SolidColorBrush(value); }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_COLOR")]
		public Color Foreground
		{
			get { return (_textBlock.Foreground as SolidColorBrush).Color; }
			set { _textBlock.Foreground = new SolidColorBrush(value); }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_NAME")]
		public FontFamily FontFamily
		{
			get { return _textBlock.FontFamily; }
			set { _textBlock.FontFamily = value; }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_SIZE")]
		public double FontSize
		{
			// The grid shows the value produced by Utils.WPFFontSizeToStdFontSize, and the setter
			// writes it back through the paired converter.
			get { return Utils.WPFFontSizeToStdFontSize(_textBlock.FontSize); }
			set { _textBlock.FontSize = Utils.StdFontSizeToWPFFontSize(value); }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_INTERVAL")]
		public FontStretch FontStretch
		{
			get { return _textBlock.FontStretch; }
			set { _textBlock.FontStretch = value; }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_LINE_HEIGHT")]
		public double LineHeight
		{
			get { return _textBlock.LineHeight; }
			// Values below 5 or above 200 become NaN, which WPF treats as automatic line height.
			// For example, setting 3 or 250 resets to automatic and the getter then returns NaN,
			// while 18 is kept.
			set { _textBlock.LineHeight = value < 5 || value > 200 ? double.NaN : value; }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_STYLE")]
		public FontStyle FontStyle
		{
			get { return _textBlock.FontStyle; }
			set { _textBlock.FontStyle = value; }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_TEXT_ALIGMENT")]
		public TextAlignment TextAligment
		{
			get { return _textBlock.TextAlignment; }
			set { _textBlock.TextAlignment = value; }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_WEIGHT")]
		public FontWeight FontWeight
		{
			get { return _textBlock.FontWeight; }
			set { _textBlock.FontWeight = value; }
		}

		[LocalizedCategory("CATEGORY_ALIGMENT")]
		[LocalizedDisplayName("DISPLAY_NAME_HOR_ALIGMENT")]
		public HorizontalAlignment HorizontalAligment
		{
			// Moves the TextBlock itself within its container; the text inside it is aligned by
			// TextAligment.
			get { return _textBlock.HorizontalAlignment; }
			set { _textBlock.HorizontalAlignment = value; }
		}

		[LocalizedCategory("CATEGORY_ALIGMENT")]
		[LocalizedDisplayName("DISPLAY_NAME_VER_ALIGMENT")]
		public VerticalAlignment VerticalAlignment
		{
			get { return _textBlock.VerticalAlignment; }
			set { _textBlock.VerticalAlignment = value; }
		}

		[LocalizedCategory("CATEGORY_ALIGMENT")]
		[LocalizedDisplayName("DISPLAY_NAME_ROTATION_ANGLE")]
		public double RotationAngle
		{
			get
			{
				// Any other transform, or none, reads as 0.
				if (_textBlock.LayoutTransform is RotateTransform)
				{
					return (_textBlock.LayoutTransform as RotateTransform).Angle;
				}
				return 0;
			}
			set
			{
				// Always replaces the layout transform with a rotation. A value of 0 gives an
				// identity RotateTransform rather than clearing it, so a previous transform of
				// another kind is lost either way.
				_textBlock.LayoutTransform = value == 0 ? new RotateTransform() : new RotateTransform(value);
			}
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_TEXT_WRAP")]
		public TextWrapping TextWrapping
		{
			get { return _textBlock.TextWrapping; }
			set { _textBlock.TextWrapping = value; }
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_TEXT_UNDERLINE")]
		public bool TextUnderline
		{
			get
			{
				// Returns true when any decoration in the collection sits at the underline
				// location.
				return _textBlock.TextDecorations.FirstOrDefault(td => td.Location == TextDecorationLocation.Underline) != null;
			}
			set
			{
				if (value)
				{
					// Adds only when no underline is present, so setting true twice still leaves
					// one.
					if (_textBlock.TextDecorations.FirstOrDefault(td => td.Location == TextDecorationLocation.Underline) == null)
					{
						_textBlock.TextDecorations.Add(TextDecorations.Underline);
					}
				}
				else
				{
					// Removes the first underline found; since this setter never adds a second,
					// that clears it.
					var item = _textBlock.TextDecorations.FirstOrDefault(td => td.Location == TextDecorationLocation.Underline);
					if (item != null)
					{
						_textBlock.TextDecorations.Remove(item);
					}
				}
			}
		}

		[LocalizedCategory("CATEGORY_FONT")]
		[LocalizedDisplayName("DISPLAY_NAME_TEXT_STRIKETHROUGH")]
		public bool TextStrikeout
		{
			get 
			{
				// Follows the same find, add-once and remove-first rules as TextUnderline, using
				// the strikethrough location.
				return _textBlock.TextDecorations.FirstOrDefault(td => td.Location == TextDecorationLocation.Strikethrough) != null;
			}
			set
			{
				if (value)
				{
					if (_textBlock.TextDecorations.FirstOrDefault(td => td.Location == TextDecorationLocation.Strikethrough) == null)
					{
						_textBlock.TextDecorations.Add(TextDecorations.Strikethrough);
					}
				}
				else
				{
					var item = _textBlock.TextDecorations.FirstOrDefault(td => td.Location == TextDecorationLocation.Strikethrough);
					if (item != null)
					{
						_textBlock.TextDecorations.Remove(item);
					}
				}
			}
		}

		[LocalizedCategory("CATEGORY_BORDER")]
		[LocalizedDisplayName("DISPLAY_NAME_COLOR")]
		public Color BorderColor
		{
			// Reading requires a SolidColorBrush border brush; setting always installs one.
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

		/// <summary>
		/// Protected so derived configs can bind further properties to the same TextBlock.
		/// </summary>
		protected TextBlock _textBlock;
		private Border _border;
	}
}
