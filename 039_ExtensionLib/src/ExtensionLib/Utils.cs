/*
 * Static helpers for WinForms controls. Each setter marshals its assignment onto the owning form's
 * UI thread through Form.Invoke, so callers such as core message handlers can update controls from
 * any thread. GetNumberFinger maps a localized finger name back to its Finger number.
 */
using ExtensionLib.RalsalioLite_ext_lib.Properties;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace ExtensionLib
{
    static class Utils
    {
        static ColorPalette _grayPalette;

        static Utils()
        {
            _grayPalette = new Bitmap(320, 480, PixelFormat.Format8bppIndexed).Palette;
            // Range(0, byte.MaxValue) yields 0 through 254, and each entry c becomes an opaque
            // gray with red, green and blue all equal to c.
            Enumerable.Range(0, byte.MaxValue).ToList().ForEach(c => _grayPalette.Entries[c] = Color.FromArgb(0xFF, c, c, c));
        }

        #region GUI (invokes)

        internal static void InvokeSetFingerPicture(PictureBox pictureBox, Image picture)
        {
            // FindForm must return the hosting form. Invoke blocks until the assignment has run on
            // that form's thread.
            pictureBox.FindForm().Invoke(new System.Action<PictureBox, Image>((x, y) => x.Image = y), pictureBox, picture);
        }

        internal static void InvokeSetLabelText(Label label, string text)
        {
            label.FindForm().Invoke(new System.Action<Label, string>((x, y) => x.Text = y), label, text);
        }

        internal static void InvokeSetControlVisibility(Control ctrl, bool isVisible)
        {
            ctrl.FindForm().Invoke(new System.Action<Control, bool>((x, y) => x.Visible = y), ctrl, isVisible);
        }

        internal static void InvokeSetControlEnabled(Control ctrl, bool isEnabled)
        {
            ctrl.FindForm().Invoke(new System.Action<Control, bool>((x, y) => x.Enabled = y), ctrl, isEnabled);
        }

        /// <summary>
        /// Invokes once per item. The delegate takes a ComboBox, so ctrl must actually be one.
        /// </summary>
        internal static void InvokeAddComboBoxItem(Control ctrl, params string[] items)
        {
            foreach (var item in items)
            {
                ctrl.FindForm().Invoke(new System.Action<ComboBox, string>((x, y) => x.Items.Add(y)), ctrl, item);
            }
        }

        internal static void InvokeSelectComboBoxIndex(Control ctrl, int index)
        {
            ctrl.FindForm().Invoke(new System.Action<ComboBox, int>((x, y) => x.SelectedIndex = y), ctrl, index);
        }
        #endregion

        /// <summary>
        /// Runs on the combo box's thread and compares the selected text with the localized finger
        /// names. It returns 1 to 10 in Finger order, and 0 when nothing is selected or the text
        /// matches no name. For example, selecting the RightThumb text returns 6.
        /// </summary>
        public static int GetNumberFinger(ComboBox cm)
        {
            return  (int)cm.Invoke(new System.Func<int>(()=> 
            {
                var nameFinger = cm.SelectedItem?.ToString();
                if (nameFinger == Resources.LeftLittle)
                    return 1;
                if (nameFinger == Resources.LeftRing)
                    return 2;
                if (nameFinger == Resources.LeftMiddle)
                    return 3;
                if (nameFinger == Resources.LeftIndex)
                    return 4;
                if (nameFinger == Resources.LeftThumb)
                    return 5;
                if (nameFinger == Resources.RightThumb)
                    return 6;
                if (nameFinger == Resources.RightIndex)
                    return 7;
                if (nameFinger == Resources.RightMiddle)
                    return 8;
                if (nameFinger == Resources.RightRing)
                    return 9;
                if (nameFinger == Resources.RightLittle)
                    return 10;
                return 0;
            }));
        }
    }
}
