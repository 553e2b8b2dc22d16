using System.Drawing;
using WinformColoring.Interfaces;

namespace WinformColoring.Themes.Light
{
    /// <summary>
    /// The light counterpart of DarkColorScheme: light backgrounds, dark text, the light text styles.
    /// </summary>
    internal class LightColorScheme : IColorScheme
    {
        public Color MainColor { get; set; } = Color.FromArgb(240, 240, 240);
        public Color SecondaryColor { get; set; } = Color.FromArgb(255, 255, 255);
        public Color ThirdColor { get; set; } = Color.FromArgb(225, 225, 225);
        public Color ForthColor { get; set; } = Color.FromArgb(246, 246, 246);
        public Color FifthColor { get; set; } = Color.FromArgb(45, 45, 48);
        public Color MainFontColor { get; set; } = Color.FromArgb(0, 0, 0);
        public Color SecondaryFontColor { get; set; } = Color.FromArgb(240, 240, 240);
        public Color ThirdFontColor { get; set; } = Color.FromArgb(79, 118, 136);
        public Color FirstAccent { get; set; } = Color.FromArgb(0, 122, 204);
        public Color SecondAccent { get; set; } = Color.FromArgb(79, 118, 136);
        public ITextStyles TextStyles { get; set; } = new LightTextStyles();
    }
}
