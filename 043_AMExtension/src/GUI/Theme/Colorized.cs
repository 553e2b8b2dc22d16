using System.Drawing;
using System.Windows.Forms;

namespace AM.GUI.Theme
{
    // Themed controls of the host and its extension libraries, built once here (002_QuadeDor
    // src/System/Windows/Forms/ColorizedForm.cs is the same set reading the host's own settings).
    // Colours are read from Settings at construction time, so later changes reach new controls only.
    public class ColorizedForm : Form
    {
        public ColorizedForm()
        {
            BackColor = Settings.Default.MainBackColor;
            ForeColor = Settings.Default.MainForeColor;
        }
    }

    public class ColorizedPropertyGrid : PropertyGrid
    {
        public ColorizedPropertyGrid()
        {
            BackColor = Settings.Default.MainBackColor;
            ViewBackColor = Settings.Default.GridBackColor;
            ViewForeColor = Settings.Default.GridForeColor;
            LineColor = Settings.Default.GridLineColor;
        }
    }

    public class ColorizedTabPage : TabPage
    {
        public ColorizedTabPage()
        {
            BackColor = Settings.Default.MainBackColor;
            ForeColor = Settings.Default.MainForeColor;
        }
    }

    public class ColorizedGroupBox : GroupBox
    {
        public ColorizedGroupBox()
        {
            BackColor = Settings.Default.MainBackColor;
            ForeColor = Settings.Default.MainForeColor;
        }
    }

    public class ColorizedTreeView : TreeView
    {
        public ColorizedTreeView()
        {
            BackColor = Settings.Default.TreeBackColor;
            ForeColor = Settings.Default.TreeForeColor;
        }
    }

    public class ColorizedListView : ListView
    {
        public ColorizedListView()
        {
            BackColor = Settings.Default.ListBackColor;
            ForeColor = Settings.Default.ListForeColor;
        }
    }

    public class ColorizedButton : Button
    {
        public ColorizedButton()
        {
            ForeColor = SystemColors.ControlText;
        }
    }
}
