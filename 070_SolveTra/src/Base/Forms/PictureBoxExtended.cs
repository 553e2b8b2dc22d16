/*
 * A PictureBox that, when the pointer enters and an image is set, shows the same image in a
 * separate PictureBoxForm window at the screen position of its own bottom-right corner, and hides
 * that window when the pointer leaves. One popup form is created in the constructor and reused on
 * every hover, and SizeExtendedWindow reads and writes that form's Size.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace SolveTra.Base.Forms
{
    using System.Drawing;

    public class PictureBoxExtended : PictureBox
    {
        private PictureBoxForm _pictureBoxForm;
        internal bool ShowExtendedWindow { get; set; }

        internal Size SizeExtendedWindow
        {
            get { return this._pictureBoxForm.Size;}
            set {  this._pictureBoxForm.Size = value;}        
        }

        public PictureBoxExtended()
        {
            this.InitializeComponent();
            this._pictureBoxForm = new PictureBoxForm();
            this.ShowExtendedWindow = true;
            this.BackColor = Color.Black;
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            if (this.ShowExtendedWindow && this.Image != null)
            {
                this._pictureBoxForm.Image = this.Image;
                this._pictureBoxForm.ImageBackColor = this.BackColor;
                // Converting the control's own (Width, Height) corner to screen coordinates places
                // the popup's top-left just past the control's bottom-right corner.
                var inform_right_bottom = this.PointToScreen(new Point(this.Width, this.Height));
                this._pictureBoxForm.SetDesktopLocation(inform_right_bottom.X, inform_right_bottom.Y);
                this._pictureBoxForm.Show();
            }
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            // Hide runs even when ShowExtendedWindow is false or no image is set.
            this._pictureBoxForm.Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            this.components = new Container();
        }
        
        private IContainer components;
    }
}
