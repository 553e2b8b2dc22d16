/*
 * Light-theme counterpart of the dark extended theme: it styles ExtendedListBox with the scheme's
 * SecondaryColor and a single border, and owner-draws log rows. Unlike the dark version, the text
 * stays black and the row kind is shown by the fill color. Error lines are pink, events pale
 * yellow, print lines pale green, and selected rows light blue.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WinformColoring.Themes.Light;

namespace ScriptEditor.Theme
{
    /// <summary>
    /// 添加了对ListBox的自定义属性
    /// </summary>
    public class LightThemeExtended : LightTheme, IThemeExtended
    {
        public LightThemeExtended(System.Resources.ResourceManager resourceManager) : base(resourceManager)
        {

        }

        public void ColoringExtendedListBox(ExtendedListBox extendedListBox)
        {
            // DrawItem fills unmatched rows with white, not with this color, so they may stand out
            // from the list's empty area.
            extendedListBox.BackColor = this._colorScheme.SecondaryColor;
            extendedListBox.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Determines the background color and the shadow color of the event when displaying based on the text content of the item
        /// </summary>
        ///<seealso cref="ScriptEditor_CommunicationForm.dataEventAnalysis"/>
        public void DrawItem(object sender, DrawItemEventArgs e)
        {
            // Any exception, such as a -1 index on an empty list, is swallowed, and the row keeps
            // only its default background.
            try
            {
                e.DrawBackground();
                // Unmatched entries keep a white fill with black text.
                Brush bgBrush = Brushes.Black;
                Brush shadow = Brushes.White;
                ListBox lb = (ListBox)sender;
                // These are the same patterns as the dark theme: a timestamp, an optional
                // bracketed number and space, then Error line, Event or Print line.
                string regexError = @"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}.\d{3} (\[\d*\] |)Error line \d*:.*";
                string regexEvent = @"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}.\d{3} (\[\d*\] |)Event.*";
                string regexPrint = @"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}.\d{3} (\[\d*\] |)Print line \d*:.*";
                if (Regex.IsMatch(lb.Items[e.Index].ToString(), regexError))
                {
                    bgBrush = Brushes.Black;
                    shadow = new SolidBrush(Color.FromArgb(243, 184, 182));
                }
                else if (Regex.IsMatch(lb.Items[e.Index].ToString(), regexEvent))
                {
                    bgBrush = Brushes.Black;
                    shadow = new SolidBrush(Color.FromArgb(255, 255, 237));
                }
                else if (Regex.IsMatch(lb.Items[e.Index].ToString(), regexPrint))
                {
                    bgBrush = Brushes.Black;
                    shadow = new SolidBrush(Color.FromArgb(199, 255, 199));
                }
                // This is checked last, so the light blue selection fill replaces any pattern
                // color.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    bgBrush = Brushes.Black;
                    shadow = new SolidBrush(Color.FromArgb(195, 243, 250));
                }
                // The fill covers the whole item bounds and paints over the DrawBackground result
                // before the black text is drawn on top.
                e.Graphics.FillRectangle(shadow, e.Bounds);
                e.Graphics.DrawString(lb.Items[e.Index].ToString(), e.Font, bgBrush, e.Bounds, StringFormat.GenericDefault);
                e.DrawFocusRectangle();
            }
            catch
            {
            }
        }

        public override void ColoringButton(Button button)
        {
            base.ColoringButton(button);
            //Other settings
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 1;
            button.FlatAppearance.BorderColor = this._colorScheme.MainFontColor;
            // Null or empty text drops the border to zero.
            if (string.IsNullOrEmpty(button.Text))
            {
                button.FlatAppearance.BorderSize = 0;
            }
        }

        public override void ColoringCheckBox(CheckBox checkBox)
        {
            base.ColoringCheckBox(checkBox);
        }
    }
}
