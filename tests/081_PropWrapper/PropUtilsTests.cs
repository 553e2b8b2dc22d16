using System.Windows.Forms;
using PropWrapper;
using Xunit;

namespace Tests.PropWrapperTests
{
    public class PropUtilsTests
    {
        [Fact]
        public void RowHidesAndShows()
        {
            var panel = new TableLayoutPanel { ColumnCount = 2, RowCount = 2 };
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
            var label = new Label();
            var box = new TextBox();
            var other = new TextBox();
            panel.Controls.Add(label, 0, 1);
            panel.Controls.Add(box, 1, 1);
            panel.Controls.Add(other, 1, 0);
            var form = new Form();
            form.Controls.Add(panel);
            form.Show();
            panel.SetRowVisibilityByControl(box, false);
            Assert.False(label.Visible || box.Visible);
            Assert.True(other.Visible);
            Assert.Equal(0, panel.RowStyles[1].Height);
            Assert.Equal(24, panel.RowStyles[0].Height);
            panel.SetRowVisibilityByControl(label, true);
            Assert.True(label.Visible && box.Visible);
            Assert.Equal(24, panel.RowStyles[1].Height);
            form.Close();
        }

        [Fact]
        public void DatesComboTooltipFollowsSelection()
        {
            var tip = new ToolTip();
            var combo = new ComboBox();
            combo.Items.AddRange(new object[] { "skip", "exclude", "include" });
            combo.SelectedIndex = 2;
            PropUtils.SetupTooltipsForDatesCombo(tip, combo);
            Assert.Equal("Check the dates with the time of day", tip.GetToolTip(combo));
            combo.SelectedIndex = 0;
            PropUtils.SetupTooltipsForDatesCombo(tip, combo);
            Assert.Equal("Do not check the dates", tip.GetToolTip(combo));
        }
    }
}
