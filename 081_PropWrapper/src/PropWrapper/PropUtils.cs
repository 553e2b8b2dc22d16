/*
 * Sets a combo box's tooltip from its selected index, and holds the lower and upper limits for an
 * APB timeout.
 */
using System.Windows.Forms;

namespace PropWrapper
{
    static class PropUtils
    {
        static internal void SetupTooltipsForDatesCombo(ToolTip toolTip, ComboBox combo)
        {
            // Only indexes 0, 1 and 2 set a tooltip, so any other index, such as -1 when nothing
            // is selected, leaves the previous tooltip in place.
            switch (combo.SelectedIndex)
            {
                case 0:
                    toolTip.SetToolTip(combo, vas_prop_wrapper.Properties.Resources.TIME_SKIP_TOOLTIP);
                    break;
                case 1:
                    toolTip.SetToolTip(combo, vas_prop_wrapper.Properties.Resources.TIME_EXCLUDE_TOOLTIP);
                    break;
                case 2:
                    toolTip.SetToolTip(combo, vas_prop_wrapper.Properties.Resources.TIME_INCLUDE_TOOLTIP);
                    break;
            }
        }

        static internal readonly int MIN_APB_TIMEOUT = 10;
        static internal readonly int MAX_APB_TIMEOUT = 86400;
    }
}
