/*
 * Defines the light theme's FastColoredTextBox styles with named system brushes, using the same
 * property names as the dark set. Each TextStyle leaves the background brush null and is get-only,
 * while SameWordsStyle is a settable MarkerStyle.
 */
using FastColoredTextBoxNS;
using System.Drawing;
using WinformColoring.Interfaces;

namespace WinformColoring.Themes.Light
{
    internal class LightTextStyles : ITextStyles
    {
        public TextStyle StatementStyle { get; } = new TextStyle(Brushes.Blue, null, FontStyle.Bold);
        /// <summary>
        /// OwnVariable and ClassStyle also pass null as the foreground brush, so the only setting
        /// they carry is bold.
        /// </summary>
        public TextStyle OwnVariable { get; } = new TextStyle(null, null, FontStyle.Bold);
        public TextStyle ClassStyle { get; } = new TextStyle(null, null, FontStyle.Bold);
        public TextStyle NormalItalicStyle { get; } = new TextStyle(Brushes.DarkSlateGray, null, FontStyle.Italic);
        public TextStyle CommentsStyle { get; } = new TextStyle(Brushes.Green, null, FontStyle.Italic);
        public TextStyle NewObjectStyle { get; } = new TextStyle(Brushes.DarkMagenta, null, FontStyle.Bold);
        public TextStyle JSPropertyStyle { get; } = new TextStyle(Brushes.DarkMagenta, null, FontStyle.Regular);
        public TextStyle PropertyStyle { get; } = new TextStyle(Brushes.DarkMagenta, null, FontStyle.Regular);
        public TextStyle StringStyle { get; } = new TextStyle(Brushes.IndianRed, null, FontStyle.Regular);
        public TextStyle GlobalEventStyle { get; } = new TextStyle(Brushes.Navy, null, FontStyle.Bold);
        public TextStyle GlobalObjectStyle { get; } = new TextStyle(Brushes.SteelBlue, null, FontStyle.Bold);
        public TextStyle GlobalActionStyle { get; } = new TextStyle(Brushes.CadetBlue, null, FontStyle.Bold);
        public TextStyle JsMethods { get; } = new TextStyle(Brushes.Indigo, null, FontStyle.Bold | FontStyle.Italic);
        public TextStyle JsObjects { get; } = new TextStyle(Brushes.LightSeaGreen, null, FontStyle.Bold);
        /// <summary>
        /// Color.FromArgb(40, Color.Gray) keeps gray's RGB values with an alpha of 40, giving a
        /// faint overlay for repeated words.
        /// </summary>
        public MarkerStyle SameWordsStyle { get; set; } = new MarkerStyle(new SolidBrush(Color.FromArgb(40, Color.Gray)));
    }
}
