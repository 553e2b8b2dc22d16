/*
 * Applies the application's colour scheme to standard WinForms controls by reading colours from
 * the application settings in each constructor. Forms, tab pages and group boxes share the main
 * back and fore colours. Property grids, tree views and list views take their own settings
 * entries. A colour changed in settings applies only to controls created afterwards.
 */
using System.Drawing;

namespace System.Windows.Forms
{
    public class ColorizedForm : Form
    {
        /// <summary>
        /// The constructor is internal, so types outside this assembly cannot derive from this
        /// form.
        /// </summary>
        internal ColorizedForm()
        {
            BackColor = QuadeDor.account_manager_run.Properties.Settings.Default.MainBackColor;
            ForeColor = QuadeDor.account_manager_run.Properties.Settings.Default.MainForeColor;
        }
    }

    public class ColorizedPropertyGrid : PropertyGrid
    {
        public ColorizedPropertyGrid()
        {
            BackColor = QuadeDor.account_manager_run.Properties.Settings.Default.MainBackColor;
            // The grid view area and its lines use settings separate from the surrounding
            // control's main background.
            ViewBackColor = QuadeDor.account_manager_run.Properties.Settings.Default.GridBackColor;
            ViewForeColor = QuadeDor.account_manager_run.Properties.Settings.Default.GridForeColor;
            LineColor = QuadeDor.account_manager_run.Properties.Settings.Default.GridLineColor;
        }
    }

    public class ColorizedTabPage : TabPage
    {
        public ColorizedTabPage()
        {
            BackColor = QuadeDor.account_manager_run.Properties.Settings.Default.MainBackColor;
            ForeColor = QuadeDor.account_manager_run.Properties.Settings.Default.MainForeColor;
        }
    }

    public class ColorizedGroupBox : GroupBox
    {
        public ColorizedGroupBox()
        {
            BackColor = QuadeDor.account_manager_run.Properties.Settings.Default.MainBackColor;
            ForeColor = QuadeDor.account_manager_run.Properties.Settings.Default.MainForeColor;
        }
    }

    public class ColorizedTreeView : TreeView
    {
        public ColorizedTreeView()
        {
            BackColor = QuadeDor.account_manager_run.Properties.Settings.Default.TreeBackColor;
            ForeColor = QuadeDor.account_manager_run.Properties.Settings.Default.TreeForeColor;
        }
    }

    public class ColorizedListView : ListView
    {
        public ColorizedListView()
        {
            this.BackColor = QuadeDor.account_manager_run.Properties.Settings.Default.ListBackColor;
            this.ForeColor = QuadeDor.account_manager_run.Properties.Settings.Default.ListForeColor;
        }
    }

    public class ColorizedButton : Button
    {
        public ColorizedButton()
        {
            // Only the text colour is set, to the system control text colour; the background keeps
            // the Button default.
            this.ForeColor = SystemColors.ControlText;
        }
    }
}
