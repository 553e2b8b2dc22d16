/*
 * A WinForms user control shows a template preview by hosting a WPF ScrollViewer that holds an
 * Image. Setup loads the template into an ObvetixEditor that is not placed in the viewer. Setup
 * then fills the editor with a person's data and calls updateClient. updateClient renders the
 * editor to a PNG bitmap and shows it in the image. On a full update it also resizes and moves the
 * control to fit the template inside the screen's working area. The cached template string and its
 * canvas size are shared between these steps, and RenderAsBitmap uses the same size.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media.Imaging;
using System.IO;
using System.Xml.Linq;
using QuadeDor.StorageObjects;
using EditorWpf;

namespace QuadeDor.GUI
{
    internal class PreviewControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The last template Setup accepted, or null when none is loaded; comparing against it lets
        /// Setup skip parsing and reloading an unchanged template.
        /// </summary>
        private string _templateString;
        private ObvetixEditor _hostedEditor;
        private System.Windows.Controls.Image _hostedImage;
        /// <summary>
        /// Taken from the editor after loading. It sets the editor size, the bitmap's pixel size
        /// and the control size, and is reset to an empty size whenever the template is cleared or
        /// rejected.
        /// </summary>
        private System.Windows.Size _templateRealSize;
        private System.ComponentModel.IContainer components;
        private ElementHost _templateHost;
        private ScrollViewer _scrollViewer;

        internal PreviewControl()
        {
            // The editor is not placed in the scroll viewer: updateClient sizes and arranges it by
            // hand and shows only a rendered copy.
            _hostedEditor = new ObvetixEditor();
            _hostedImage = new System.Windows.Controls.Image()
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
            };
            // InitializeComponent creates _scrollViewer, so its properties can only be set after
            // this call.
            InitializeComponent();
            _scrollViewer.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            _scrollViewer.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            _scrollViewer.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            _scrollViewer.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
            _scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            _scrollViewer.Content = _hostedImage;
        }

        /// <summary>
        /// Uses the size stored by the last successful Setup, which is empty before any template is
        /// loaded.
        /// </summary>
        internal System.Drawing.Image RenderAsBitmap(Person person, double angle)
        {
            return Utils.RenderEditorAsBitmap(_hostedEditor, _templateRealSize, person, angle);
        }

        /// <summary>
        /// Builds a clockwise rotation followed by a shift that keeps the result at the origin. For
        /// a 200x100 size at 90: (x,y) becomes (-y,x), then OffsetX 100 moves (0,100) to (0,0) and
        /// (200,100) to (0,200). Angles other than 90, 180 and 270, after truncation to int, give
        /// the identity.
        /// </summary>
        private static Matrix getRotateMatrix(System.Windows.Size size, double angle)
        {
            switch ((int)angle)
            {
                case 90:
                    {
                        var matrix = new Matrix() { OffsetX = size.Height };
                        matrix.RotatePrepend(90);
                        return matrix;
                    }
                case 180:
                    {
                        var matrix = new Matrix() { OffsetX = size.Width, OffsetY = size.Height };
                        matrix.RotatePrepend(180);
                        return matrix;
                    }
                case 270:
                    {
                        var matrix = new Matrix() { OffsetY = size.Width };
                        matrix.RotatePrepend(270);
                        return matrix;
                    }
                default:
                    {
                        return new Matrix();
                    }
            }
        }

        /// <summary>
        /// An empty template clears the editor and returns true. Malformed XML or a root other than
        /// TemplateEditor clears it and returns false. The bitmap is rebuilt only when person is
        /// non-null.
        /// </summary>
        internal bool Setup(string templateString, int angleRotate, Person person, bool refresh)
        {
            if (string.IsNullOrWhiteSpace(templateString))
            {
                _templateString = null;
                _templateRealSize = new System.Windows.Size();
                _hostedEditor.LoadTemplate((string)null, true, true);
                return true;
            }

            // A full update (resize and reposition) happens when the caller asks for it or when
            // the template changed.
            var doUpdate = refresh;

            if (_templateString != templateString)
            {
                _templateString = templateString;
                try
                {
                    // XElement.Parse throws on malformed XML, which the catch below turns into a
                    // cleared editor and false.
                    if (XElement.Parse(templateString).Name != "TemplateEditor")
                    {
                        _templateString = null;
                        _templateRealSize = new System.Windows.Size();
                        _hostedEditor.LoadTemplate((string)null, true, true);
                        return false;
                    }
                    _hostedEditor.LoadTemplate(templateString, true, false);
                    _templateString = templateString;
                    _templateRealSize = _hostedEditor.InitialCanvasSize;
                    doUpdate = true;
                }
                catch
                {
                    _templateString = null;
                    _templateRealSize = new System.Windows.Size();
                    _hostedEditor.LoadTemplate((string)null, true, true);
                    return false;
                }
            }
            if (person != null)
            {
                _hostedEditor.RefreshTemplateData(Utils.GetPersonMesageToPrint(person), Utils.EditorAdaptSettings, false);
                updateClient(angleRotate, doUpdate);
            }
            return true;
        }

        private void updateClient(int angle, bool full)
        {
            if (full) // update editor size only if need
            {
                _hostedEditor.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                _hostedEditor.Width = _templateRealSize.Width;
                _hostedEditor.Height = _templateRealSize.Height;
                // The editor has no layout parent, so it must be arranged explicitly before it can
                // render at the template size.
                _hostedEditor.Arrange(new System.Windows.Rect(_templateRealSize));
            }
            _hostedEditor.UpdateLayout();
            // Pixel dimensions are the template size truncated to int, at 96 DPI, so one
            // device-independent unit is one pixel.
            var target = new RenderTargetBitmap((int)_templateRealSize.Width, (int)_templateRealSize.Height, 96, 96, PixelFormats.Default);
            target.Render(_hostedEditor);
            var bitmap = new BitmapImage();
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(target));
            MemoryStream stream = new MemoryStream();
            encoder.Save(stream);
            stream.Seek(0, SeekOrigin.Begin);
            bitmap.BeginInit();
            // OnLoad makes the image read all pixels during EndInit, which is why the stream can
            // be closed right after.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = stream;
            bitmap.EndInit();
            stream.Flush();
            stream.Close();
            stream.Dispose();
            _hostedImage.Source = bitmap;

            if (full)
            {
                // The control's top-left corner in screen coordinates, used to pick the screen and
                // as the base for centering.
                var origin = Parent != null ? Parent.PointToScreen(Location) : Location;
                var screen = Screen.FromPoint(origin);
                // Odd quarter turns swap the axes: 90 gives 1 and 270 gives 3 (portrait), while 0
                // and 180 give even values.
                var isPortrait = (angle / 90) % 2 != 0;
                int screenHeigth = screen.WorkingArea.Height;
                int screenWidth = screen.WorkingArea.Width;
                double height, width;
                if (isPortrait)
                {
                    // The difference between the control size and the viewer's rendered size is
                    // the space around the viewer, such as scrollbars. It is added to the
                    // template's swapped dimensions.
                    height = Size.Height - _scrollViewer.RenderSize.Height + _templateRealSize.Width;
                    width = Size.Width - _scrollViewer.RenderSize.Width + _templateRealSize.Height;
                }
                else
                {
                    height = Size.Height - _scrollViewer.RenderSize.Height + _templateRealSize.Height;
                    width = Size.Width - _scrollViewer.RenderSize.Width + _templateRealSize.Width;
                }
                var clientWidth = width > screenWidth ? screenWidth : width;
                var clientHeight = height > screenHeigth ? screenHeigth : height;
                // Centers the new size on the old client area. A 270-wide client growing to 617
                // gives sx = origin.X - 173.
                var sx = origin.X + (ClientSize.Width - (int)clientWidth) / 2;
                var sy = origin.Y + (ClientSize.Height - (int)clientHeight) / 2;

                // Pushes the rectangle back inside the working area, favoring the right and bottom
                // edges when it overflows.
                if (sx + clientWidth > screen.WorkingArea.Right)
                    sx = screen.WorkingArea.Right - (int)clientWidth;
                else if (sx < screen.WorkingArea.Left)
                    sx = screen.WorkingArea.Left;

                if (sy + clientHeight > screen.WorkingArea.Bottom)
                    sy = screen.WorkingArea.Bottom - (int)clientHeight;
                else if (sy < screen.WorkingArea.Top)
                    sy = screen.WorkingArea.Top;

                // The screen point is converted back to the parent's client coordinates, because
                // Location is relative to the parent.
                Location = Parent != null ? Parent.PointToClient(new Point(sx, sy)) : new Point(sx, sy);
                ClientSize = new Size((int)clientWidth, (int)clientHeight);
            }
            // The rotation uses the image's rendered size from the layout pass, so a rotated
            // preview fills the space the swapped size was computed for.
            _hostedImage.LayoutTransform = new MatrixTransform(getRotateMatrix(_hostedImage.RenderSize, angle));
            _templateHost.Update();
        }

        protected override void DestroyHandle()
        {
            _hostedEditor = null;
            _hostedImage.Source = null;
            _hostedImage = null;
            _templateHost.Dispose();
            base.DestroyHandle();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _templateHost = new ElementHost();
            _scrollViewer = new ScrollViewer();
            SuspendLayout();
            // 
            // _templateHost
            // 
            _templateHost.Dock = DockStyle.Fill;
            _templateHost.Location = new Point(0, 0);
            _templateHost.Margin = new Padding(0);
            _templateHost.Name = "_templateHost";
            _templateHost.Size = new Size(270, 400);
            _templateHost.TabIndex = 2;
            _templateHost.Text = "obvetixHost";
            _templateHost.Child = _scrollViewer;
            // 
            // PreviewControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_templateHost);
            Name = "PreviewControl";
            Size = new Size(270, 400);
            ResumeLayout(false);
        }
    }
}
