/*
 * Dark-theme styling for WinForms controls, extending the base dark theme with support for
 * ExtendedListBox and owner-drawn log rows. ColoringExtendedListBox gives the list the scheme's
 * SecondaryColor background. DrawItem paints every row on that same color and picks the text color
 * by matching the row text against error, event and print log patterns. Buttons get a flat
 * one-pixel border in the main font color.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FastColoredTextBoxNS;
using WinformColoring.Themes.Dark;

namespace ScriptEditor.Theme
{
    /// <summary>
    /// 添加了对ListBox的自定义属性
    /// </summary>
    public class DarkThemeExtended : DarkTheme, IThemeExtended
    {
        public DarkThemeExtended(System.Resources.ResourceManager resourceManager) : base(resourceManager)
        {

        }

        public void ColoringExtendedListBox(ExtendedListBox extendedListBox)
        {
            // This is the same SecondaryColor that DrawItem fills every row with, so painted rows
            // blend into the empty area of the list.
            extendedListBox.BackColor = this._colorScheme.SecondaryColor;
            extendedListBox.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Determines the background color and the shadow color of the event when displaying based on the text content of the item
        /// </summary>
        ///<seealso cref="ScriptEditor_CommunicationForm.dataEventAnalysis"/>
        public void DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                // When the list is empty, WinForms can raise DrawItem with Index -1. The Items
                // lookup below then throws, and the empty catch leaves only this default
                // background.
                e.DrawBackground();
                // Despite its name, bgBrush is the text brush passed to DrawString, while shadow
                // is the rectangle fill.
                Brush bgBrush = Brushes.White;
                Brush shadow = new SolidBrush(this._colorScheme.SecondaryColor);
                // An entry matching none of the patterns is drawn as white text on
                // SecondaryColor.
                ListBox lb = (ListBox)sender;
                // Each pattern expects a timestamp with a four-digit year, two-digit fields and
                // three fraction digits, then either a bracketed number plus a space or nothing,
                // then the keyword. The dot before the fraction is unescaped and matches any
                // character.
                string regexError = @"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}.\d{3} (\[\d*\] |)Error line \d*:.*";
                string regexEvent = @"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}.\d{3} (\[\d*\] |)Event.*";
                string regexPrint = @"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}.\d{3} (\[\d*\] |)Print line \d*:.*";
                // The first match wins, and the three keywords differ, so a row matches at most
                // one pattern.
                if (Regex.IsMatch(lb.Items[e.Index].ToString(), regexError))
                {
                    bgBrush = new SolidBrush(Color.FromArgb(255, 171, 171));
                    shadow = new SolidBrush(this._colorScheme.SecondaryColor);
                }
                else if (Regex.IsMatch(lb.Items[e.Index].ToString(), regexEvent))
                {
                    bgBrush = new SolidBrush(Color.FromArgb(255, 255, 229));
                    shadow = new SolidBrush(this._colorScheme.SecondaryColor);
                }
                else if (Regex.IsMatch(lb.Items[e.Index].ToString(), regexPrint))
                {
                    bgBrush = new SolidBrush(Color.FromArgb(144, 238, 144));
                    shadow = new SolidBrush(this._colorScheme.SecondaryColor);
                }
                // This is tested after the patterns, so a selected row always shows blue text
                // regardless of its kind.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    bgBrush = new SolidBrush(Color.FromArgb(0, 160, 227));
                    shadow = new SolidBrush(this._colorScheme.SecondaryColor);
                }
                e.Graphics.FillRectangle(shadow, e.Bounds);
                e.Graphics.DrawString(lb.Items[e.Index].ToString(), e.Font, bgBrush, e.Bounds, StringFormat.GenericDefault);
                e.DrawFocusRectangle();
            }
            catch
            {
            }
        }

        public override void ColoringFastColoredTextBox(FastColoredTextBox fastColoredTextBox)
        {
            base.ColoringFastColoredTextBox(fastColoredTextBox);
        }

        public override void ColoringButton(Button button)
        {
            base.ColoringButton(button);
            //Other settings
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 1;
            button.FlatAppearance.BorderColor = this._colorScheme.MainFontColor;
            // Buttons with null or empty text get no border, overriding the one-pixel setting
            // above.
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
