/*
 * Gives a WinForms form a dark look on top of Theme: each coloring override first runs the base
 * version and then does dark-specific work. The form gets a dark title bar and the MainColor
 * background. Group boxes are repainted by a Paint handler that draws a grey frame with a gap for
 * the caption, and check boxes show one of three images that a CheckStateChanged handler keeps in
 * step with the state. Every handler attached is recorded in a dictionary keyed by control, so
 * UnsubscribeEvents, also called from the finalizer, can detach it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Resources;
using System.Windows.Forms;
using WinformColoring.Themes.Dark;
using WinformColoring.Properties;

namespace WinformColoring.Themes.Dark
{
    /// <summary>
    /// Represents dark theme for Form. 
    /// How to use:
    /// 1) declare variable of this class
    /// 2) call ColoringForm(form) for this.
    /// Ps: you can set ColorScheme if needed with SetColorScheme() method.
    /// </summary>
    public class DarkTheme : Theme
    {
        ResourceManager _resourceManager;
        /// <summary>
        /// Maps each group box to the delegate attached to its Paint event, so UnsubscribeEvents
        /// can remove it.
        /// </summary>
        private Dictionary<GroupBox, PaintEventHandler> GropupBoxHandlerDictionary = new Dictionary<GroupBox, PaintEventHandler>();
        private Dictionary<CheckBox, EventHandler> CheckBoxHandlerDictionary = new Dictionary<CheckBox, EventHandler>();

        /// <summary>
        /// Initialize DarkTheme object.
        /// </summary>
        public DarkTheme(ResourceManager resourceManager) : base(new DarkColorScheme(), "Dark", resourceManager)
        {
            _resourceManager = resourceManager;
        }
        ~DarkTheme()
        {
            UnsubscribeEvents();
        }
        internal override void UnsubscribeEvents()
        {
            foreach (var pair in GropupBoxHandlerDictionary)
            {
                pair.Key.Paint -= pair.Value;
            }
            foreach (var pair in CheckBoxHandlerDictionary)
            {
                pair.Key.CheckStateChanged -= pair.Value;
            }
            GropupBoxHandlerDictionary.Clear();
        }
        public override void ColoringForm(Form form)
        {
            base.ColoringForm(form);
            try
            {
                // Reading form.Handle creates the window handle if needed before the title bar
                // call receives it.
                TitleBar.UseImmersiveDarkMode(form.Handle, true);
                form.BackColor = _colorScheme.MainColor;
                SetFocusOnProcess.BringMainWindowToFront("explorer");
                // BeginInvoke queues Activate on the form's thread, so it runs after this method
                // returns rather than inside it.
                form.BeginInvoke(new MethodInvoker(() => form.Activate()));
            }
            catch
            {
                // If any step above throws, only the activation is retried, and a failure there is
                // swallowed too, so nothing after the base call escapes ColoringForm.
                try
                {
                    form.BeginInvoke(new MethodInvoker(() => form.Activate()));
                }
                catch
                {

                }

            }
        }

        public override void ColoringGroupBox(GroupBox groupBox)
        {
            base.ColoringGroupBox(groupBox);
            var eventHandler = new PaintEventHandler(GroupBox_Paint);
            groupBox.Paint += eventHandler;
            // Each group box is expected only once: Add throws ArgumentException for a key that is
            // already in the dictionary.
            GropupBoxHandlerDictionary.Add(groupBox, eventHandler);
        }
        /// <summary>
        /// Replaces the default group box drawing. The whole client area is cleared to MainColor,
        /// then five grey lines form the frame, leaving a gap in the top edge for the caption,
        /// which is drawn at x = 8, y = 0.
        /// </summary>
        private void GroupBox_Paint(object sender, PaintEventArgs e)
        {
            int box_top = 6;
            int edge_left = 0;
            int edge_width_offset = -1;
            int edge_height_offset = -2;
            GroupBox box = sender as GroupBox;
            SizeF text_size = TextRenderer.MeasureText(box.Text, box.Font);
            int text_left = 6;
            // The gap runs from text_left to text_right: a caption 50 pixels wide gives text_right
            // = 6 + 50 + 7 = 63.
            int text_right = text_left + (int)text_size.Width + 7;
            Graphics gfx = e.Graphics;
            Pen p = new Pen(Color.Gray, 1);
            gfx.Clear(_colorScheme.MainColor);
            gfx.DrawLine(p, edge_left, box_top, text_left, box_top);
            // Edges are placed from the control size. A 200 by 100 box puts the right edge
            // at x = 199 and the bottom edge at y = 98.
            gfx.DrawLine(p, edge_left, box_top, edge_left, box.ClientRectangle.Height + edge_height_offset);
            gfx.DrawLine(p, text_right, box_top, box.ClientRectangle.Width + edge_width_offset, box_top);
            gfx.DrawLine(p, box.ClientRectangle.Width + edge_width_offset, box_top, box.ClientRectangle.Width + edge_width_offset, box.ClientRectangle.Height + edge_height_offset);
            gfx.DrawLine(p, box.ClientRectangle.Width + edge_width_offset, box.ClientRectangle.Height + edge_height_offset, edge_left, box.ClientRectangle.Height + edge_height_offset);

            gfx.DrawString(box.Text, box.Font, new SolidBrush(Color.Gray), new Point(text_left + 2, 0));
            // Setting ForeColor here keeps the control's own text color grey, matching what this
            // handler draws.
            box.ForeColor = Color.Gray;
        }

        public override void ColoringCheckBox(CheckBox checkBox)
        {
            base.ColoringCheckBox(checkBox);

            var eventHandler = new EventHandler(checkBox_CheckedStateChanged);
            // The handler is attached only on the first call for a check box; later calls just
            // refresh the image and layout.
            if (!CheckBoxHandlerDictionary.ContainsKey(checkBox))
            {
                CheckBoxHandlerDictionary.Add(checkBox, eventHandler);
                checkBox.CheckStateChanged += eventHandler;
            }


            switch (checkBox.CheckState)
            {
                case CheckState.Unchecked:
                    checkBox.Image = PrivateResource.Dark_CheckBox_Unchecked;
                    break;
                case CheckState.Checked:
                    checkBox.Image = PrivateResource.Dark_CheckBox_Checked;
                    break;
                case CheckState.Indeterminate:
                    checkBox.Image = PrivateResource.Dark_CheckBox_Inderterminate;
                    break;
                default:
                    break;
            }
            // With Button appearance the usual check glyph is not drawn, so the state image placed
            // before the text stands in for it.
            checkBox.Appearance = Appearance.Button;
            checkBox.TextImageRelation = TextImageRelation.ImageBeforeText;
        }
        /// <summary>
        /// Runs on each CheckStateChanged of a recorded check box and picks the image for the new
        /// state, using the same mapping ColoringCheckBox applies at setup.
        /// </summary>
        private void checkBox_CheckedStateChanged(object sender, EventArgs e)
        {

            var checkbox = sender as CheckBox;
            switch (checkbox.CheckState)
            {
                case CheckState.Unchecked:
                    checkbox.Image = PrivateResource.Dark_CheckBox_Unchecked;
                    break;
                case CheckState.Checked:
                    checkbox.Image = PrivateResource.Dark_CheckBox_Checked;
                    break;
                case CheckState.Indeterminate:
                    checkbox.Image = PrivateResource.Dark_CheckBox_Inderterminate;
                    break;
                default:
                    break;
            }
        }

    }
}
