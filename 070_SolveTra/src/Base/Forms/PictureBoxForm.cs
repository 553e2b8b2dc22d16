using System.Drawing;
using System.Windows.Forms;

namespace SolveTra.Base.Forms
{
    /// <summary>The enlarged picture PictureBoxExtended shows beside itself while hovered.</summary>
    public class PictureBoxForm : Form
    {
        private readonly PictureBox _pictureBox;

        public Image Image
        {
            get { return _pictureBox.Image; }
            set { _pictureBox.Image = value; }
        }

        public Color ImageBackColor
        {
            get { return _pictureBox.BackColor; }
            set { _pictureBox.BackColor = value; }
        }

        public PictureBoxForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            Size = new Size(320, 320);
            _pictureBox = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
            Controls.Add(_pictureBox);
        }
    }
}
