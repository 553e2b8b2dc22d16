using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AM.Extension.Infrastructure;
using ExtensionLib.Properties;

namespace ExtensionLib.Extension
{
    /// <summary>
    /// The person's palm-vein templates (Base64, space-joined, as the driver reads "palm_veins"):
    /// Add enrols through the reader's way (a local AirPalm scanner, a v5 scanner, or the
    /// controller through the core), Remove drops the selected template.
    /// </summary>
    internal class MainExtentionForm : Form
    {
        /// <summary>Minimal template quality asked of a local scanner.</summary>
        internal const int PalmScannerQuality = 60;

        readonly IExtensionData _extensionData;
        readonly List<string> _templates;
        readonly ListBox templatesList = new ListBox { Location = new Point(8, 8), Size = new Size(300, 160), Name = "templatesList" };
        readonly Label infoLabel = new Label { Location = new Point(8, 172), Size = new Size(400, 20), Name = "infoLabel" };
        readonly Button addButton = new Button { Location = new Point(316, 8), Size = new Size(92, 26), Name = "addButton", Text = "+" };
        readonly Button removeButton = new Button { Location = new Point(316, 40), Size = new Size(92, 26), Name = "removeButton", Text = "-" };
        readonly Button okButton = new Button { Location = new Point(220, 200), Size = new Size(90, 26), Name = "okButton", Text = "OK", DialogResult = DialogResult.OK };
        readonly Button cancelButton = new Button { Location = new Point(318, 200), Size = new Size(90, 26), Name = "cancelButton", DialogResult = DialogResult.Cancel };

        internal MainExtentionForm(IExtensionData extensionData, string palmVeins)
        {
            _extensionData = extensionData;
            _templates = (palmVeins ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            Text = "Torlarel Biometrics";
            ClientSize = new Size(416, 234);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            cancelButton.Text = Resources.GUI_CANCEL;
            addButton.Click += (s, e) => add();
            removeButton.Click += (s, e) => { if (templatesList.SelectedIndex >= 0) { _templates.RemoveAt(templatesList.SelectedIndex); refresh(); } };
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { templatesList, infoLabel, addButton, removeButton, okButton, cancelButton });
            refresh();
        }

        internal string GetPersonBiometricsData() { return string.Join(" ", _templates); }

        internal int GetPersonBiometricsCount() { return _templates.Count; }

        void refresh()
        {
            templatesList.Items.Clear();
            for (int i = 0; i < _templates.Count; i++)
                templatesList.Items.Add(string.Format("{0}: {1} bytes", i + 1, Convert.FromBase64String(_templates[i]).Length));
            infoLabel.Text = string.Format("Total templates: {0}", _templates.Count);
        }

        void add()
        {
            string data = null;
            switch (_extensionData.CoreConnector.ReaderCoreType)
            {
                case "BSVEINS_AIR_PALM":
                case "TORLAREL_AIRPALM":
                    var reader = _extensionData.GetStorageObjects(_extensionData.CoreConnector.ReaderCoreType)
                        .FirstOrDefault(o => o.CoreId == _extensionData.CoreConnector.ReaderCoreId);
                    string cfg = null;
                    if (reader != null && reader.ExtendedParams != null) reader.ExtendedParams.TryGetValue("airpalm_cfg", out cfg);
                    using (var form = new AirPalmForm(_extensionData, PalmScannerQuality, 0, cfg))
                        if (form.ShowDialog(this) == DialogResult.OK) data = form.GetPalmVeinData();
                    break;
                case "BSVEINS_PALM_SCANNER":
                    using (var form = new PalmScannerForm(_extensionData, PalmScannerQuality))
                        if (form.ShowDialog(this) == DialogResult.OK) data = form.GetPalmVeinData();
                    break;
                default:
                    using (var form = new CtrlVeinReadForm(_extensionData))
                        if (form.ShowDialog(this) == DialogResult.OK) data = form.GetPalmVeinData();
                    break;
            }
            if (!string.IsNullOrWhiteSpace(data))
                _templates.AddRange(data.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            refresh();
        }
    }
}
