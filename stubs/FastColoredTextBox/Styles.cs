// Stands in for the styles of the FastColoredTextBox editor control (FastColoredTextBoxNS), which no
// registry here serves: only the members 082_WinformColoring and 032_ScriptEditor call.
using System.Drawing;

namespace FastColoredTextBoxNS
{
    /// <summary>How a run of text is shown; a box keeps at most 32 styles.</summary>
    public abstract class Style
    {
    }

    /// <summary>Text colour, background and font style.</summary>
    public class TextStyle : Style
    {
        public Brush ForeBrush { get; set; }
        public Brush BackgroundBrush { get; set; }
        public FontStyle FontStyle { get; set; }

        public TextStyle(Brush foreBrush, Brush backgroundBrush, FontStyle fontStyle)
        {
            ForeBrush = foreBrush;
            BackgroundBrush = backgroundBrush;
            FontStyle = fontStyle;
        }
    }

    /// <summary>A background fill laid over the text (marks), the text itself keeps its style.</summary>
    public class MarkerStyle : Style
    {
        public Brush BackgroundBrush { get; set; }

        public MarkerStyle(Brush backgroundBrush)
        {
            BackgroundBrush = backgroundBrush;
        }
    }

    public enum Language { Custom }
}
