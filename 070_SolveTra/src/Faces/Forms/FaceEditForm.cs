using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AM.Extension.Infrastructure;
using SolveTra.Base.Forms;
using SolveTra.Faces.Intellect;
using SolveTra.Person;
using SolveTra.Properties;

namespace SolveTra.Faces.Forms
{
    /// <summary>
    /// Edits a person's face list: add (FaceCaptureForm on the controller), remove, and optionally
    /// take the selected face (else the first) as the person's photo.
    /// </summary>
    internal class FaceEditForm : Form
    {
        private readonly IExtensionData _extensionData;
        private readonly ListControls _facesList = new ListControls { Name = "_facesList", Dock = DockStyle.Fill, AutoScroll = true, BorderStyle = BorderStyle.FixedSingle, SelectEnable = true };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 64, FlowDirection = FlowDirection.LeftToRight };
        private readonly Button _addButton = new Button { Name = "_addButton" };
        private readonly Button _removeButton = new Button { Name = "_removeButton" };
        private readonly CheckBox _setPhotoCheckBox = new CheckBox { Name = "_setPhotoCheckBox", AutoSize = true };
        private readonly Button _okButton = new Button { Name = "_okButton", DialogResult = DialogResult.OK };
        private readonly Button _cancelButton = new Button { Name = "_cancelButton", DialogResult = DialogResult.Cancel };

        public FaceEditForm(IExtensionData extensionData)
        {
            _extensionData = extensionData;
            Text = Resources.FaceEditForm_Caption;
            _addButton.Text = Resources.All_Add;
            _removeButton.Text = Resources.All_Remove;
            _setPhotoCheckBox.Text = Resources.FaceEditForm_SetAsPersonsPhoto;
            _okButton.Text = Resources.All_Ok;
            _cancelButton.Text = Resources.All_Cancel;
            ClientSize = new Size(400, 480);
            _buttons.Controls.AddRange(new Control[] { _addButton, _removeButton, _setPhotoCheckBox, _okButton, _cancelButton });
            Controls.Add(_facesList);
            Controls.Add(_buttons);
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            _addButton.Click += addButtonClick;
            _removeButton.Click += (s, e) => { if (_facesList.SelectedIndex >= 0) _facesList.Controls.RemoveAt(_facesList.SelectedIndex); };
        }

        public bool SetPhoto { get { return _setPhotoCheckBox.Checked; } }

        public Image ServicePhoto
        {
            get
            {
                var items = _facesList.Controls.Cast<FaceItemView>().ToList();
                var item = _facesList.SelectedIndex >= 0 ? items[_facesList.SelectedIndex] : items.FirstOrDefault();
                return item == null ? null : item.Image;
            }
        }

        public void SetData(List<FaceIntellectData> faces)
        {
            _facesList.Controls.Clear();
            foreach (var face in faces)
                _facesList.Controls.Add(new FaceItemView(face, _facesList.Controls.Count + 1));
        }

        public List<FaceIntellectData> GetData()
        {
            return _facesList.Controls.Cast<FaceItemView>().Select(v => v.Value).ToList();
        }

        private void addButtonClick(object sender, EventArgs e)
        {
            using (var form = new FaceCaptureForm(_extensionData))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                    _facesList.Controls.Add(new FaceItemView(form.GetData(), _facesList.Controls.Count + 1));
            }
        }

        /// <summary>One face of the list: its image and number (FaceExN for an extended template).</summary>
        private class FaceItemView : UserControl
        {
            internal readonly FaceIntellectData Value;
            internal readonly Image Image;

            internal FaceItemView(FaceIntellectData value, int number)
            {
                Value = value;
                Image = string.IsNullOrEmpty(value.ImageData) ? null : value.ImageData.StringToBitmap();
                Size = new Size(360, 68);
                Controls.Add(new PictureBox { Image = Image, Size = new Size(64, 64), SizeMode = PictureBoxSizeMode.Zoom, Location = new Point(2, 2) });
                Controls.Add(new Label { AutoSize = true, Location = new Point(72, 24),
                    Text = string.Format(value.IsTemplateEx ? Resources.FaceEditForm_FaceExN : Resources.FaceEditForm_FaceN, number) });
            }
        }
    }
}
