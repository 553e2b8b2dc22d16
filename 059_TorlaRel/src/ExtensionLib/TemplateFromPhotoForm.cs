using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AM.Extension.Infrastructure;
using ExtensionLib.Properties;
using Torlarel.FaceMathSDK;

namespace ArmyDefender
{
    /// <summary>
    /// Face templates for the BSVEINS terminal made from a photo (the person's photo in the account
    /// manager, or another picture file) with the face SDK; kept Base64, space-joined, as the driver
    /// reads "torlarel_face".
    /// </summary>
    internal class TemplateFromPhotoForm : Form
    {
        readonly IExtensionData _extensionData;
        readonly List<string> _templates;
        Image _photo;
        readonly PictureBox photoBox = new PictureBox { Location = new Point(8, 8), Size = new Size(160, 200), SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle, Name = "photoBox" };
        readonly Label infoLabel = new Label { Location = new Point(176, 112), Size = new Size(240, 60), Name = "infoLabel" };
        readonly Button photoFromAmButton = new Button { Location = new Point(176, 8), Size = new Size(240, 26), Name = "photoFromAmButton" };
        readonly Button anotherPhotoButton = new Button { Location = new Point(176, 40), Size = new Size(240, 26), Name = "anotherPhotoButton" };
        readonly Button createTemplateButton = new Button { Location = new Point(176, 72), Size = new Size(240, 26), Name = "createTemplateButton", Enabled = false };
        readonly Button okButton = new Button { Location = new Point(228, 216), Size = new Size(90, 26), Name = "okButton", Text = "OK", DialogResult = DialogResult.OK };
        readonly Button cancelButton = new Button { Location = new Point(326, 216), Size = new Size(90, 26), Name = "cancelButton", DialogResult = DialogResult.Cancel };

        internal TemplateFromPhotoForm(IExtensionData extensionData, string faces)
        {
            _extensionData = extensionData;
            _templates = (faces ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            Text = "Torlarel Biometrics";
            Icon = Resources.face_icon;
            ClientSize = new Size(424, 250);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            photoFromAmButton.Text = Resources.GUI_PHOTO_FROM_AM;
            anotherPhotoButton.Text = Resources.GUI_ANOTHER_PHOTO;
            createTemplateButton.Text = Resources.GUI_CREATE_TEMPLATE;
            cancelButton.Text = Resources.GUI_CANCEL;
            photoFromAmButton.Click += (s, e) => setPhoto(personPhoto());
            anotherPhotoButton.Click += (s, e) =>
            {
                using (var dialog = new OpenFileDialog { Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp|*.*|*.*" })
                    if (dialog.ShowDialog(this) == DialogResult.OK) setPhoto(Image.FromFile(dialog.FileName));
            };
            createTemplateButton.Click += (s, e) => createTemplate();
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { photoBox, infoLabel, photoFromAmButton, anotherPhotoButton, createTemplateButton, okButton, cancelButton });
            showCount();
        }

        internal string GetPersonBiometricsData() { return string.Join(" ", _templates); }

        internal int GetPersonBiometricsCount() { return _templates.Count; }

        Image personPhoto()
        {
            var value = _extensionData.GetPersonParam("photo");
            if (value is Image) return (Image)value;
            if (value is byte[] && ((byte[])value).Length > 0) return Image.FromStream(new MemoryStream((byte[])value));
            return null;
        }

        void setPhoto(Image photo)
        {
            _photo = photo;
            photoBox.Image = photo;
            createTemplateButton.Enabled = photo != null;
            if (photo == null) infoLabel.Text = Resources.NO_PHOTO;
        }

        void showCount() { infoLabel.Text = string.Format("Total templates: {0}", _templates.Count); }

        void createTemplate()
        {
            using (var engine = new Engine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)))
            {
                if (!engine.IsInited) { infoLabel.Text = string.Format(Resources.FACE_SDK_INIT_FAILED, engine.LastError); return; }
                using (var image = new RGBImage(new Bitmap(_photo)))
                {
                    var faces = new List<Detection>();
                    engine.DetectFace(image, ref faces);
                    if (faces.Count == 0) { infoLabel.Text = string.Format(Resources.ERR_NO_FACES, engine.LastError); return; }
                    if (faces.Count > 1) { infoLabel.Text = string.Format(Resources.ERR_MANY_FACES, faces.Count); return; }
                    byte[] template;
                    if (!engine.ExtractTemplate(image, faces[0], out template)) { infoLabel.Text = string.Format(Resources.ERR__FACE_DETECT_FMT, engine.LastError); return; }
                    _templates.Add(Convert.ToBase64String(template));
                }
            }
            showCount();
        }
    }
}
