using AM.Extension.Event;
using AM.Extension.Infrastructure;
using AM.Extension.Model;
using ExtensionLib.obsavan.Properties;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using tortavio.run.Utility;

namespace ExtensionLib
{
    /// <summary>
    /// Pass window of QrCodeExtention. Devices and their MACs come from a tree request for
    /// TORTAVIO_DEVICE, the mail settings and the device key from one for TORTAVIO (the reader's own
    /// "key" wins). Create asks the reader for the QR number (GET_QR, answer in "number";
    /// REGISTER_USER_FIRST when the person is not saved yet); the pass is EncryptedStringCreator's
    /// header followed by its payload XXTEA-encrypted with the key in every word, drawn as a QR picture.
    /// </summary>
    internal class QrCodeForm : Form
    {
        private const string DEVICE = "TORTAVIO_DEVICE";
        private readonly IExtensionData _ext;
        private readonly QrCodeData _data = new QrCodeData();
        private readonly Dictionary<string, string> _rootParams = new Dictionary<string, string>();
        private readonly List<ForListDevice> _list = new List<ForListDevice>();
        private uint? _readerKey;
        private string _qrText;
        private Image _qrImage;

        private readonly CheckedListBox _devices = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly CheckBox _any = new CheckBox { Text = Resources.ACCESS_ANY, AutoSize = true };
        private readonly CheckBox _noLimit = new CheckBox { Text = Resources.NO_TIME_LIMIT, AutoSize = true, Checked = true };
        private readonly DateTimePicker _start = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd.MM.yyyy HH:mm", Enabled = false };
        private readonly DateTimePicker _end = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd.MM.yyyy HH:mm", Enabled = false };
        private readonly NumericUpDown _passes = new NumericUpDown { Maximum = 255 };
        private readonly TextBox _email = new TextBox { Width = 200 };
        private readonly PictureBox _picture = new PictureBox { Size = new Size(200, 200), SizeMode = PictureBoxSizeMode.Zoom, Image = Resources.qr_image };
        private readonly Label _info = new Label { AutoSize = true };
        private readonly Button _create = new Button { Text = Resources.CREATE, AutoSize = true };
        private readonly Button _send = new Button { Text = Resources.SEND, AutoSize = true, Enabled = false };
        private readonly Button _ok = new Button { Text = Resources.OK, AutoSize = true, Enabled = false, DialogResult = DialogResult.OK };

        internal QrCodeForm(IExtensionData extData, Dictionary<string, object> extParams)
        {
            _ext = extData;
            object fio;
            if (extParams.TryGetValue("fio", out fio) && fio != null)
                _data.Name = fio.ToString();

            Text = Resources.FORM_NAME;
            Icon = Resources.qr_icon;
            Size = new Size(560, 460);
            var search = new Button { Text = Resources.SEARCH, AutoSize = true };
            var cancel = new Button { Text = Resources.CANCEL, AutoSize = true, DialogResult = DialogResult.Cancel };
            var side = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 240, FlowDirection = FlowDirection.TopDown };
            side.Controls.AddRange(new Control[] { _any, _noLimit, new Label { Text = Resources.START_TIME, AutoSize = true }, _start,
                new Label { Text = Resources.END_TIME, AutoSize = true }, _end, new Label { Text = Resources.PASSES, AutoSize = true }, _passes,
                new Label { Text = Resources.E_MAIL, AutoSize = true }, _email, _picture });
            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 60 };
            bottom.Controls.AddRange(new Control[] { search, _create, _send, _ok, cancel, _info });
            Controls.AddRange(new Control[] { _devices, side, bottom });
            AcceptButton = _ok;
            CancelButton = cancel;

            _noLimit.CheckedChanged += (s, e) => _start.Enabled = _end.Enabled = !_noLimit.Checked;
            _any.CheckedChanged += (s, e) => _devices.Enabled = !_any.Checked;
            search.Click += (s, e) => Search();
            _create.Click += (s, e) => Create();
            _send.Click += (s, e) =>
            {
                try
                {
                    MailQrCode.MailIt(new Mailer(param(ExtParams.SMTP_SERVER), int.TryParse(param(ExtParams.SMTP_PORT), out var port) ? port : 25,
                        param(ExtParams.SMTP_USER), param(ExtParams.SMTP_PASS), param(ExtParams.SMTP_MAILING_ADDRESS)), _email.Text, _qrImage);
                }
                catch (Exception ex) { _info.Text = ex.Message; }
            };
            _ext.CoreConnector.OnObjectsTree += onObjectsTree;
            _ext.CoreConnector.OnCoreMessage += onCoreMessage;
            Load += (s, e) => Search();
        }

        internal string GetPersonQrData(out Image servicePhoto)
        {
            servicePhoto = _qrImage;
            return _qrText;
        }

        internal void Search()
        {
            _list.Clear();
            _devices.Items.Clear();
            _ext.CoreConnector.TryMakeTreeRequestAsync("TORTAVIO");
            _ext.CoreConnector.TryMakeTreeRequestAsync(DEVICE);
        }

        internal void Create()
        {
            _data.AccessAnyDevice = _any.Checked;
            _data.NoTimeLimit = _noLimit.Checked;
            _data.StartTime = _start.Value;
            _data.EndTime = _end.Value;
            _data.Passes = (byte)_passes.Value;
            _data.EmailAddress = _email.Text;
            _data.Mac = _list.Select((d, i) => new { mac = QrCodeData.cutMac(d.Mac), on = _devices.GetItemChecked(i) })
                .GroupBy(m => m.mac).ToDictionary(g => g.Key, g => g.Any(m => m.on));
            if (!_data.AccessAnyDevice && !_data.Mac.ContainsValue(true))
            {
                _info.Text = Resources.NO_SELECTED_DEVICES;
                return;
            }
            _create.Enabled = false;
            _info.Text = Resources.GUI_QR_CAPTURE_START;
            _ext.CoreConnector.DoReact(ExtConsts.GET_QR);
        }

        private string param(string name) => _rootParams.TryGetValue(name, out var v) ? v : string.Empty;

        private void onUI(Action a)
        {
            if (InvokeRequired) BeginInvoke(a); else a();
        }

        private static IEnumerable<TreeElement> all(IEnumerable<TreeElement> level)
            => (level ?? new TreeElement[0]).SelectMany(t => new[] { t }.Concat(all(t.Children)));

        private void onObjectsTree(object sender, ObjectsTreeArgs e) => onUI(() =>
        {
            foreach (var el in all(e.Tree.RootLevel))
            {
                var prms = (el.Parameters ?? new ElementParam[0]).ToDictionary(p => p.Name, p => p.Value);
                if (el.ObjectType == DEVICE)
                {
                    if (prms.TryGetValue(ExtParams.MAC, out var mac) && !string.IsNullOrEmpty(mac))
                    {
                        _list.Add(new ForListDevice(el.ObjectName, mac.Replace(":", "").Replace("-", "")));
                        _devices.Items.Add(el.ObjectName);
                    }
                    if (el.ObjectId == _ext.CoreConnector.ReaderCoreId && prms.TryGetValue(ExtParams.KEY, out var key) && uint.TryParse(key, out var k))
                        _readerKey = k;
                }
                else if (el.ObjectType == "TORTAVIO")
                    foreach (var p in prms)
                        _rootParams[p.Key] = p.Value;
            }
            if (_rootParams.TryGetValue(ExtParams.KEY, out var rootKey) && uint.TryParse(rootKey, out var rk))
                _data.Key = rk;
            if (_readerKey.HasValue)
                _data.Key = _readerKey.Value;
            if (e.Tree.RequestedType == DEVICE && _list.Count == 0)
                _info.Text = Resources.NO_DEVICES;
        });

        private void onCoreMessage(object sender, CoreMessageArgs e) => onUI(() =>
        {
            if (e.Event.Action == ExtConsts.REGISTER_USER_FIRST)
            {
                _info.Text = Resources.QR_NOT_SAVED;
                _create.Enabled = true;
            }
            else if (!_create.Enabled && e.Event.ContainsParam(ExtConsts.QR_NUM))
            {
                _create.Enabled = true;
                var pass = EncryptedStringCreator.MakeEncryptedString(_data.Name, string.Empty, e.Event.GetParam(ExtConsts.QR_NUM), false,
                    !_data.NoTimeLimit, _data.Passes, _data.AccessAnyDevice ? DoorOpenType.DirectOpen : DoorOpenType.DeviceMacLow6, 0,
                    _data.StartTime, _data.EndTime, 0, string.Empty, new Dictionary<string, bool>(), _data.Mac);
                if (pass.Length == 1)
                {
                    _info.Text = pass[0];
                    return;
                }
                _qrText = pass[0] + XXTEA.Encrypt(pass[1], new[] { _data.Key, _data.Key, _data.Key, _data.Key });
                using (var gen = new QRCodeGenerator())
                using (var code = new QRCode(gen.CreateQrCode(_qrText, QRCodeGenerator.ECCLevel.M)))
                    _picture.Image = _qrImage = code.GetGraphic(4);
                _info.Text = string.Empty;
                _ok.Enabled = true;
                _send.Enabled = true;
            }
        });

        protected override void OnClosed(EventArgs e)
        {
            _ext.CoreConnector.OnObjectsTree -= onObjectsTree;
            _ext.CoreConnector.OnCoreMessage -= onCoreMessage;
            base.OnClosed(e);
        }
    }
}
