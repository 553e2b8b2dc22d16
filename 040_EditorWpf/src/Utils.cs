namespace EditorWpf
{
    internal static class Utils
    {
        /// <summary>WPF sizes are in 1/96 inch, the property window shows points (1/72 inch).</summary>
        internal static double WPFFontSizeToStdFontSize(double wpfSize)
        {
            return wpfSize * 72.0 / 96.0;
        }

        internal static double StdFontSizeToWPFFontSize(double stdSize)
        {
            return stdSize * 96.0 / 72.0;
        }
    }
}
