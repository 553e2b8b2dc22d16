/*
 * Supplies the dark palette through IColorScheme: ten settable RGB colors, from near-black greys
 * (DarkTheme uses MainColor as the form background) to white font colors and a yellow accent, plus
 * the text styles for the code editor.
 */
using WinformColoring.Interfaces;
using System.Drawing;
using FastColoredTextBoxNS;

namespace WinformColoring.Themes.Dark
{
    internal class DarkColorScheme : IColorScheme
    {
        public Color MainColor { get; set; } = Color.FromArgb(45, 45, 48);
        public Color SecondaryColor { get; set; } = Color.FromArgb(29, 29, 29);
        public Color ThirdColor { get; set; } = Color.FromArgb(59, 59, 62);
        public Color ForthColor { get; set; } = Color.FromArgb(41, 41, 44);
        public Color FifthColor { get; set; } = Color.FromArgb(238, 238, 238);
        public Color MainFontColor { get; set; } = Color.FromArgb(255, 255, 255);
        public Color SecondaryFontColor { get; set; } = Color.FromArgb(45, 45, 48);
        public Color ThirdFontColor { get; set; } = Color.FromArgb(79, 118, 136);
        public Color FirstAccent { get; set; } = Color.FromArgb(239, 242, 132);
        public Color SecondAccent { get; set; } = Color.FromArgb(79, 118, 136);
        /// <summary>
        /// Each scheme instance builds its own DarkTextStyles, so two schemes start with separate
        /// TextStyle objects.
        /// </summary>
        public ITextStyles TextStyles { get; set; } = new DarkTextStyles();
    }
}
