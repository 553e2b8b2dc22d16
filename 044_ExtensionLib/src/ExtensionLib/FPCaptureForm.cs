using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AM.Extension.Infrastructure;
using ExtensionLib.Properties;
using Newtonsoft.Json;
using zk.run;

namespace ExtensionLib
{
    /// <summary>
    /// Enrolment window of FingersExtentionMain: ten finger slots filled from "zk_fingerprints" (this
    /// session's result, else the person's stored value: JSON FPData[10]), three capture steps, the
    /// scanner line; the result is the same JSON for the zk driver.
    /// </summary>
    internal sealed class FPCaptureForm : AM.GUI.Theme.ColorizedForm, IFingerManager
    {
        private const string FINGERS = "zk_fingerprints";
        private readonly FPControl[] _fingers = Enumerable.Range(0, 10).Select(i => new FPControl()).ToArray();
        private readonly PictureBox[] _steps = Enumerable.Range(0, 3).Select(i => new PictureBox { Size = new Size(96, 128), SizeMode = PictureBoxSizeMode.Zoom, Image = Resources.cr_unknown }).ToArray();
        private readonly Label _reader = new Label { AutoSize = true };
        private readonly Label _info = new Label { AutoSize = true };
        private readonly Button _save = new AM.GUI.Theme.ColorizedButton { Text = Resources.UISave, DialogResult = DialogResult.OK, Enabled = false };
        private readonly ZkFingerManager _manager;
        private int _active = -1;

        internal FPCaptureForm(IExtensionData extData, Dictionary<string, object> extParams)
        {
            _manager = new ZkFingerManager(this);
            object stored;
            var json = (extParams.TryGetValue(FINGERS, out stored) ? stored : extData.GetPersonParam(FINGERS)) as string;
            FPData[] data = null;
            try
            {
                if (!string.IsNullOrEmpty(json))
                    data = JsonConvert.DeserializeObject<FPData[]>(json);
            }
            catch (JsonException e)
            {
                _info.Text = string.Format(Resources.FingersDataErrorFmt, e.Message);
            }

            Text = Resources.UICaption;
            Icon = Resources.main_icon;
            AutoSize = true;
            // below the caption of its group box, which sizes to it (a docked panel and the box grew each other at each layout)
            var fingers = new FlowLayoutPanel { AutoSize = true, Location = new Point(3, Font.Height + 3) };
            for (int i = 0; i < 10; i++)
            {
                var slot = _fingers[i];
                var fid = (uint)i;
                slot.SetFinger(data != null && i < data.Length ? data[i] : null);
                slot.OnActivated += (s, e) => { _active = (int)fid; _fingers.Where(f => f != slot).ToList().ForEach(f => f.Deactivate()); };
                slot.OnEnrollRequest += async (s, e) => { _active = (int)fid; _manager.Remove(fid); await _manager.EnrollAsync(fid); };
                slot.OnRemoved += (s, e) => { _manager.Remove(fid); _save.Enabled = true; };
                fingers.Controls.Add(slot);
            }
            var capture = new FlowLayoutPanel { AutoSize = true, Location = fingers.Location };
            var captions = new[] { Resources.UIStep1, Resources.UIStep2, Resources.UIStep3 };
            for (int i = 0; i < 3; i++)
                capture.Controls.Add(new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Controls = { new Label { Text = captions[i], AutoSize = true }, _steps[i] } });
            var cancel = new AM.GUI.Theme.ColorizedButton { Text = Resources.UICancel, DialogResult = DialogResult.Cancel };
            var layout = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown };
            layout.Controls.AddRange(new Control[] {
                new FlowLayoutPanel { AutoSize = true, Controls = { new Label { Text = Resources.UIFPReader, AutoSize = true }, _reader } },
                new AM.GUI.Theme.ColorizedGroupBox { Text = Resources.UIGroupFingers, AutoSize = true, Controls = { fingers } },
                new AM.GUI.Theme.ColorizedGroupBox { Text = Resources.UIGroupCapture, AutoSize = true, Controls = { capture } },
                _info, new FlowLayoutPanel { AutoSize = true, Controls = { _save, cancel } } });
            Controls.Add(layout);
            AcceptButton = _save;
            CancelButton = cancel;
            Load += (s, e) => openScanner();
        }

        internal string GetResult() => JsonConvert.SerializeObject(_fingers.Select(f => f.Finger).ToArray());

        internal string GetScannerSerial() => _manager.Serial;

        private void openScanner()
        {
            var existed = new Dictionary<uint, byte[]>();
            for (uint i = 0; i < 10; i++)
                if (_fingers[i].Finger != null)
                    existed[i] = _fingers[i].Finger.FingerData;
            if (!_manager.Open(existed))
                _fingers.ToList().ForEach(f => f.Enabled = false);
        }

        public void ProcessInfoMessage(string echo) => _info.Text = echo;

        public void ProcessDeviceParameters(ScannerData prms) => _reader.Text = prms.ToString();

        public void ProcessBeginFinger(int bufferIndex)
        {
            if (bufferIndex == 0)
                _steps.ToList().ForEach(p => p.Image = Resources.cr_unknown);
            _steps[bufferIndex].Image = Resources.cr_waiting;
        }

        public void ProcessFingerImage(int bufferIndex, Bitmap bitmap) => _steps[bufferIndex].Image = bitmap;

        public void ProcessFingerFailed(int bufferIndex, string echo)
        {
            _steps[bufferIndex].Image = Resources.cr_failed;
            _info.Text = echo;
        }

        public void ProcessTemplateCompleted(FPData fpData)
        {
            _fingers[_active].SetFinger(fpData);
            _info.Text = Resources.FingerAddSuccess;
            _save.Enabled = true;
        }

        public void ProcessTemplateCanceled() => _steps.ToList().ForEach(p => p.Image = Resources.cr_unknown);

        public void ProcessTemplateFailed(string echo) => _info.Text = echo;

        protected override void OnClosed(EventArgs e)
        {
            _manager.Dispose();
            base.OnClosed(e);
        }
    }
}
