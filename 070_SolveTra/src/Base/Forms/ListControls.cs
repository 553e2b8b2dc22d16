using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolveTra.Base.Forms
{
    /// <summary>
    /// A scrolling list whose items are controls, one under the other in the order of Controls;
    /// with SelectEnable a click on an item selects it (SelectedIndex, -1 when none).
    /// </summary>
    public class ListControls : FlowLayoutPanel
    {
        private int _selectedIndex = -1;

        public bool SelectEnable { get; set; }

        public int SelectedIndex
        {
            get { return _selectedIndex < Controls.Count ? _selectedIndex : -1; }
            set
            {
                _selectedIndex = SelectEnable && value >= 0 && value < Controls.Count ? value : -1;
                for (int i = 0; i < Controls.Count; i++)
                    Controls[i].BackColor = i == _selectedIndex ? SystemColors.Highlight : BackColor;
            }
        }

        public ListControls()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            subscribe(e.Control);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            SelectedIndex = Math.Min(_selectedIndex, Controls.Count - 1);
        }

        private void subscribe(Control control)
        {
            control.Click += (s, e) => SelectedIndex = Controls.IndexOf(itemOf((Control)s));
            foreach (Control child in control.Controls)
                subscribe(child);
        }

        private Control itemOf(Control control)
        {
            while (control != null && control.Parent != this)
                control = control.Parent;
            return control;
        }
    }
}
