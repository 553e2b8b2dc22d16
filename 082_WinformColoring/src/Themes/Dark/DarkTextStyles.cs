/*
 * Defines the dark theme's FastColoredTextBox styles: each TextStyle pairs a foreground brush with
 * a font style and leaves the background brush null. All but SameWordsStyle are get-only, so those
 * instances are fixed once the object is built; SameWordsStyle is a settable MarkerStyle.
 */
using FastColoredTextBoxNS;
using System.Drawing;
using WinformColoring.Interfaces;

namespace WinformColoring.Themes.Dark
{
    internal class DarkTextStyles : ITextStyles
    {
        /// <summary>
        /// Each property builds its own SolidBrush. Styles that show the same color, such as
        /// NewObjectStyle, JSPropertyStyle and PropertyStyle with (184, 215, 163), are still
        /// separate objects.
        /// </summary>
        public TextStyle StatementStyle { get; } = new TextStyle(new SolidBrush(Color.FromArgb(86, 156, 214)), null, FontStyle.Bold);
        public TextStyle OwnVariable { get; } = new TextStyle(new SolidBrush(Color.FromArgb(129, 220, 254)), null, FontStyle.Bold);
        public TextStyle ClassStyle { get; } = new TextStyle(new SolidBrush(Color.FromArgb(70, 171, 110)), null, FontStyle.Bold);
        public TextStyle NormalItalicStyle { get; } = new TextStyle(Brushes.White, null, FontStyle.Italic);
        public TextStyle CommentsStyle { get; } = new TextStyle(new SolidBrush(Color.FromArgb(73, 162, 74)), null, FontStyle.Italic);
        public TextStyle NewObjectStyle { get; } = new TextStyle(new SolidBrush(Color.FromArgb(184, 215, 163)), null, FontStyle.Bold);
        public TextStyle JSPropertyStyle { get; } = new TextStyle(new SolidBrush(Color.FromArgb(184, 215, 163)), null, FontStyle.Regular);
        public TextStyle PropertyStyle { get; } = new TextStyle(new SolidBrush(Color.FromArgb(184, 215, 163)), null, FontStyle.Regular);
        public TextStyle StringStyle { get; } = new TextStyle(new SolidBrush(Color.FromArgb(214, 157, 133)), null, FontStyle.Regular);
        public TextStyle GlobalEventStyle { get; } = new TextStyle(new SolidBrush(Color.FromArgb(70, 171, 110)), null, FontStyle.Bold | FontStyle.Italic);
        public TextStyle GlobalObjectStyle { get; } = new TextStyle(new SolidBrush(Color.FromArgb(187, 183, 255)), null, FontStyle.Bold);
        public TextStyle GlobalActionStyle { get; } = new TextStyle(new SolidBrush(Color.FromArgb(198, 160, 223)), null, FontStyle.Bold);
        public TextStyle JsMethods { get; } = new TextStyle(new SolidBrush(Color.FromArgb(220, 220, 170)), null, FontStyle.Bold | FontStyle.Italic);
        public TextStyle JsObjects { get; } = new TextStyle(new SolidBrush(Color.FromArgb(70, 171, 110)), null, FontStyle.Bold);
        /// <summary>
        /// An alpha of 50 out of 255 makes the white marker translucent, so marked words stay
        /// readable over the dark background.
        /// </summary>
        public MarkerStyle SameWordsStyle { get; set; } = new MarkerStyle(new SolidBrush(Color.FromArgb(50, 255, 255, 255)));
    }
}
