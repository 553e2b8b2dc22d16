using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using AM.Extension.Event;
using AM.Extension.Infrastructure;
using ExtensionLib.Properties;
using QuadeDor;

namespace ExtensionLib
{
    /// <summary>
    /// Face enrolment on the door terminal through the core: Capture asks the driver
    /// (START_CAPTURE_FACE); its SESSION_FACE_DATA (face_t1/q1, face_t2/q2, face_pic, capture
    /// device) becomes the "hik_face" value, Base64 of the XML, as the fingers are packed.
    /// </summary>
    internal class FaceCaptureForm : Form
    {
        readonly ICoreConnector _core;
        string _faceData;
        Image _photo;
        readonly Label infoLabel = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter, Name = "infoLabel" };
        readonly Label dataLabel = new Label { Location = new Point(8, 48), Size = new Size(300, 60), Name = "dataLabel" };
        readonly PictureBox facePicture = new PictureBox { Location = new Point(316, 48), Size = new Size(120, 150), SizeMode = PictureBoxSizeMode.Zoom, Name = "facePicture" };
        readonly CheckBox usePhotoCheck = new CheckBox { Location = new Point(8, 176), Size = new Size(300, 24), Name = "usePhotoCheck" };
        readonly Button captureButton = new Button { Location = new Point(8, 210), Size = new Size(110, 26), Enabled = false, Name = "captureButton" };
        readonly Button okButton = new Button { Location = new Point(240, 210), Size = new Size(90, 26), Enabled = false, DialogResult = DialogResult.OK, Name = "okButton", Text = "OK" };
        readonly Button cancelButton = new Button { Location = new Point(340, 210), Size = new Size(90, 26), DialogResult = DialogResult.Cancel, Name = "cancelButton" };

        internal FaceCaptureForm(IExtensionData extensionData, string faceData)
        {
            _core = extensionData.CoreConnector;
            _faceData = faceData;
            Text = Resources.FaceCaptureFormTitle;
            ClientSize = new Size(444, 244);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            infoLabel.Text = Resources.SessionInitialization;
            dataLabel.Text = string.IsNullOrEmpty(faceData) ? Resources.PEXTFaceDataNotPresent : Resources.PEXTFaceDataPresent;
            facePicture.Image = Resources.no_face;
            usePhotoCheck.Text = Resources.PEXTFaceUseAsPhoto;
            usePhotoCheck.Checked = true;
            captureButton.Text = Resources.Capture;
            cancelButton.Text = Resources.ButtonCancel;
            captureButton.Click += (s, e) => { captureButton.Enabled = false; _core.DoReact("START_CAPTURE_FACE"); };
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { infoLabel, dataLabel, facePicture, usePhotoCheck, captureButton, okButton, cancelButton });
            _core.OnCoreMessage += onCoreMessage;
        }

        /// <summary>The face value to store (the one given when nothing was captured) and the photo, when asked for.</summary>
        internal string GetFaceData(out Image photo)
        {
            photo = usePhotoCheck.Checked ? _photo : null;
            return _faceData;
        }

        void onCoreMessage(object sender, CoreMessageArgs e)
        {
            var msg = e.Event;
            if (IsDisposed || !IsHandleCreated) return;
            BeginInvoke(new Action(() =>
            {
                switch (msg.Action)
                {
                    case "SESSION_ACCEPTED":
                        infoLabel.Text = Resources.ReadyToBiometricData;
                        captureButton.Enabled = true;
                        break;
                    case "SESSION_REJECTED":
                        infoLabel.Text = Resources.ErrorDeviceSessionIsInvalid + " " + msg.GetParam("reject_reason");
                        break;
                    case "SESSION_MESSAGE":
                        infoLabel.Text = msg.GetParam("info");
                        break;
                    case "SESSION_BIO_FAILED":
                        infoLabel.Text = msg.GetParam("info");
                        captureButton.Enabled = true;
                        break;
                    case "SESSION_FACE_DATA":
                        onFaceData(msg);
                        captureButton.Enabled = true;
                        break;
                }
            }));
        }

        void onFaceData(DRAREREX.Misc.Msg msg)
        {
            var root = new XElement("VeldedorFaceBiometric");
            var text = new StringBuilder();
            foreach (var n in new[] { "1", "2" })
                if (msg.ContainsParam("face_t" + n))
                {
                    root.Add(new XElement("template", msg.GetParam("face_t" + n), new XAttribute("quality", msg.GetParam("face_q" + n) ?? "0")));
                    text.AppendLine((n == "1" ? Resources.PEXTFaceFirstTemplate : Resources.PEXTFaceSecondTemplate) + " " +
                        Resources.PEXTFaceTemplateQuality + " " + msg.GetParam("face_q" + n));
                }
            if (!root.HasElements)
            {
                infoLabel.Text = Resources.PEXTFaceDataNotPresent;
                return;
            }
            CaptureDeviceInfo device;
            DateTime captured;
            if (CaptureDeviceInfo.TryParseFromMessage(msg, out device, out captured))
                device.InjectToXml(root);
            root.Add(new XAttribute("captureDateTime", captured));
            if (msg.ContainsParam("face_pic"))
            {
                var picture = msg.GetParam("face_pic");
                root.Add(new XElement("picture", picture));
                try { _photo = Image.FromStream(new MemoryStream(Convert.FromBase64String(picture))); }
                catch (ArgumentException) { _photo = null; }
                facePicture.Image = _photo ?? Resources.no_face;
            }
            _faceData = Convert.ToBase64String(Encoding.Default.GetBytes(root.ToString()));
            dataLabel.Text = Resources.PEXTFaceDataPresent + Environment.NewLine + text;
            okButton.Enabled = true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _core.OnCoreMessage -= onCoreMessage;
            base.OnFormClosed(e);
        }
    }
}
