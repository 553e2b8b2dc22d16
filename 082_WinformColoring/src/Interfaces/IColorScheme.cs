/*
 * Holds a theme's palette: five background shades, three font colours and two accent colours, all
 * settable. It also carries the ITextStyles set that ScriptColoring uses to colour script text.
 */
using System.Drawing;

namespace WinformColoring.Interfaces
{
    public interface IColorScheme
    {
        #region MainBackGround

        Color MainColor { get; set; }
        Color SecondaryColor { get; set; }
        Color ThirdColor { get; set; }
        Color ForthColor { get; set; }
        Color FifthColor { get; set; }

        #endregion

        #region Font

        Color MainFontColor { get; set; }
        Color SecondaryFontColor { get; set; }
        Color ThirdFontColor { get; set; }

        #endregion

        #region Accent

        Color FirstAccent { get; set; }
        Color SecondAccent { get; set; }
        #endregion

        #region MainFunction

        ITextStyles TextStyles { get; set; }

        #endregion
    }
}
