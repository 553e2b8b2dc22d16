using System.Drawing;

namespace JaldeRen
{
    /// <summary>
    /// The colours shared by the property pages; the system colours until the program sets others.
    /// </summary>
    public class ColorScheme
    {
        static readonly ColorScheme scheme = new ColorScheme();

        public static ColorScheme Get() { return scheme; }

        public Color TabPageBackColor { get; set; } = SystemColors.Control;
        public Color TabPageForeColor { get; set; } = SystemColors.ControlText;
    }
}
