/*
 * Gives a WinForms form a light look on top of Theme. ColoringForm turns the dark title bar off
 * and sets the MainColor background, and ColoringCheckBox swaps the check glyph for one of three
 * images that a CheckStateChanged handler keeps in step with the state. Group boxes get no extra
 * handling here. Each check box handler is recorded in a dictionary, so UnsubscribeEvents can
 * detach them all and empty it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using WinformColoring.Themes.Light;
using WinformColoring.Properties;
using System.Drawing.Drawing2D;

namespace WinformColoring.Themes.Light
{
    /// <summary>
    /// Represents light theme for Form. By default, using light theme.
    /// How to use:
    /// 1) declare variable of this class
    /// 2) call ColoringForm(form) for this.
    /// Ps: you can set ColorScheme if needed with SetColorScheme() method.
    /// </summary>
    public class LightTheme : Theme
    {
        ResourceManager _resourceManager;
        private Dictionary<CheckBox, EventHandler> CheckBoxHandlerDictionary = new Dictionary<CheckBox, EventHandler>();

        /// <summary>
        /// Initialize LightTheme object.
        /// </summary>
        public LightTheme(ResourceManager resourceManager) : base(new LightColorScheme(), "Light", resourceManager)
        {
            _resourceManager = resourceManager;
        }

        public override void ColoringForm(Form form)
        {
            base.ColoringForm(form);
            try
            {
                // Passing false requests the light title bar, the counterpart of the true passed
                // in DarkTheme.
                TitleBar.UseImmersiveDarkMode(form.Handle, false);
                form.BackColor = _colorScheme.MainColor;
                SetFocusOnProcess.BringMainWindowToFront("explorer");
                form.BeginInvoke(new MethodInvoker(() => form.Activate()));
            }
            catch
            {
                // When a step above throws, only the activation is retried. Unlike in DarkTheme,
                // this call is not wrapped, so an exception from it reaches the caller.
                form.BeginInvoke(new MethodInvoker(() => form.Activate()));

            }
        }

        public override void ColoringCheckBox(CheckBox checkBox)
        {
            base.ColoringCheckBox(checkBox);

            var eventHandler = new EventHandler(checkBox_CheckedStateChanged);
            // Repeated calls for the same check box attach no second handler but still refresh the
            // image.
            if (!CheckBoxHandlerDictionary.ContainsKey(checkBox))
            {
                CheckBoxHandlerDictionary.Add(checkBox, eventHandler);
                checkBox.CheckStateChanged += eventHandler;
            }


            switch (checkBox.CheckState)
            {
                case CheckState.Unchecked:
                    checkBox.Image = PrivateResource.Light_CheckBox_Unchecked;
                    break;
                case CheckState.Checked:
                    checkBox.Image = PrivateResource.Light_CheckBox_Checked;
                    break;
                case CheckState.Indeterminate:
                    checkBox.Image = PrivateResource.Light_CheckBox_Inderterminate;
                    break;
                default:
                    break;
            }
            // Button appearance hides the standard glyph, leaving the state image before the text
            // as the only check indicator.
            checkBox.Appearance = Appearance.Button;
            checkBox.TextImageRelation = TextImageRelation.ImageBeforeText;
        }
        /// <summary>
        /// Keeps the image in step on each later state change, using the same mapping as
        /// ColoringCheckBox.
        /// </summary>
        private void checkBox_CheckedStateChanged(object sender, EventArgs e)
        {

            var checkbox = sender as CheckBox;
            switch (checkbox.CheckState)
            {
                case CheckState.Unchecked:
                    checkbox.Image = PrivateResource.Light_CheckBox_Unchecked;
                    break;
                case CheckState.Checked:
                    checkbox.Image = PrivateResource.Light_CheckBox_Checked;
                    break;
                case CheckState.Indeterminate:
                    checkbox.Image = PrivateResource.Light_CheckBox_Inderterminate;
                    break;
                default:
                    break;
            }
        }
        internal override void UnsubscribeEvents()
        {
            foreach (var pair in CheckBoxHandlerDictionary)
            {
                pair.Key.CheckStateChanged -= pair.Value;
            }
            // Clearing the dictionary lets a later ColoringCheckBox call attach the handler again
            // for the same check box.
            CheckBoxHandlerDictionary.Clear();
        }
    }
}
