/*
 * Shows or hides the TableLayoutPanel row holding a given control by toggling its first two
 * columns' controls and setting the row height.
 */
using System.Windows.Forms;

namespace PropWrapper {
    internal static class TableLayoutExtenstion {
        internal static void SetRowVisibilityByControl(this TableLayoutPanel panel, Control control, bool isVisible) {
            int row = panel.GetRow(control);
            if (row >= 0) {
                // Only columns 0 and 1 are changed, so any controls further right keep their
                // visibility.
                for (int column = 0; column <= 1; column++) {
                    Control targetControl = panel.GetControlFromPosition(column, row);
                    if (targetControl != null) {
                        targetControl.Visible = isVisible;
                    }
                }
                panel.RowStyles[row].Height = isVisible ? 24 : 0;
            }
        }
    }
}
