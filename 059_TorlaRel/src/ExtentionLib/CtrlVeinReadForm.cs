/*
 * Shows a palm capture dialog whose capture is done by a separate core. The constructor subscribes
 * to core messages and then asks the core to start capture. The handler updates the status label,
 * the OK button and a grid of per-sample size and quality. The template that arrives with
 * SESSION_PALM_DATA is kept for GetPalmVeinData. OK can be pressed only after that message reports
 * no other owner of the palm, and a later bio failure disables it again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExtensionLib
{
    public class CtrlVeinReadForm : Form
    {
        private string _palmVeinsData;
        private AM.Extension.Infrastructure.IExtensionData _extentionData;
        private System.ComponentModel.IContainer components;
        private Button cancelButton;
        private Label infoLabel;
        private Button okButton;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn ColNumber;
        private DataGridViewTextBoxColumn ColSize;
        private DataGridViewTextBoxColumn ColQuality;

        public CtrlVeinReadForm(AM.Extension.Infrastructure.IExtensionData extentionsData)
        {
            _palmVeinsData = null;
            _extentionData = extentionsData;
            // The handler is attached before START_CAPTURE_PALM is sent, so a reply the core
            // raises straight away is not missed; OnFormClosing detaches it.
            _extentionData.CoreConnector.OnCoreMessage += (onCoreMessage);
            InitializeComponent();
            _extentionData.CoreConnector.DoReact("START_CAPTURE_PALM");
        }

        /// <summary>
        /// Получить ассоциированные с ладонью данные - ASN.1-шаблон ладони в формате BASE64
        /// </summary>
        /// <returns>Ассоциированные с отпечатком данные</returns>
        internal string GetPalmVeinData()
        {
            // Null until a SESSION_PALM_DATA message arrives; the caller reads it after the dialog
            // ends with OK.
            return _palmVeinsData;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _extentionData.CoreConnector.OnCoreMessage -= (onCoreMessage);
        }

        /// <summary>
        /// обработчик событий Core-а
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onCoreMessage(object sender, AM.Extension.Event.CoreMessageArgs e)
        {
            switch (e.Event.Action)
            {
                case "SESSION_PALM_DATA":
                    // A palm counts as a duplicate only when the core names a non-blank owner who
                    // differs from PersonId; a blank or missing owner is treated as a fresh palm.
                    string palmUserId = e.Event.GetParam("palm_user");
                    //если палец уже зарегистрирован для клиента, то предлагаем обратиться в отделение банка
                    if (!string.IsNullOrWhiteSpace(palmUserId) && _extentionData.PersonId != palmUserId)
                    {
                        PvscrUtils.InvokeSetLabelText(infoLabel,
                                   String.Format(Properties.Resources.PALM_DUPLICATE_FMT,
                                   e.Event.GetParam("palm_user_info")));
                        PvscrUtils.InvokeSetControlEnabled(okButton, false);
                    }
                    else
                    {
                        PvscrUtils.InvokeSetLabelText(infoLabel, Properties.Resources.BIOMETRIC_DATA_CAPTURED);
                        PvscrUtils.InvokeSetControlEnabled(okButton, true);
                    }
                    // The template is stored for both outcomes. A duplicate result disables OK, so
                    // it cannot be returned.
                    _palmVeinsData = e.Event.GetParam("palm_template");

                    // Both parameters are space-separated lists, and removing empty entries means
                    // repeated spaces add no blank values. Rows follow the quality list and take
                    // the size at the same position, so "120 130" with "80  75" gives rows (1,
                    // 120, 80) and (2, 130, 75).
                    var sizes = new System.Collections.Generic.List<string>(
                        e.Event.GetParam("palm_size").Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries));
                        var quality = new System.Collections.Generic.List<string>(
                        e.Event.GetParam("palm_quality").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));

                    int i = 0;
                    foreach (var q in quality)
                    {

                        PvscrUtils.InvokeAddDataGridRow(dataGridView1, i+1, sizes[i], q);
                        i++;
                    }
                    break;
                case "SESSION_MESSAGE":
                    PvscrUtils.InvokeSetLabelText(infoLabel, e.Event.GetParam("info"));
                    break;
                // This disables OK even if an earlier SESSION_PALM_DATA had enabled it, and shows
                // the core's info text.
                case "SESSION_BIO_FAILED":
                    PvscrUtils.InvokeSetControlEnabled(okButton, false);
                    PvscrUtils.InvokeSetLabelText(infoLabel, e.Event.GetParam("info"));
                    break;
            }
        }

        private void onOkButton(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void onCancelButton(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlVeinReadForm));
            this.cancelButton = new Button();
            this.infoLabel = new Label();
            this.okButton = new Button();
            this.dataGridView1 = new DataGridView();
            this.ColNumber = new DataGridViewTextBoxColumn();
            this.ColSize = new DataGridViewTextBoxColumn();
            this.ColQuality = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new Point(215, 254);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(110, 24);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = Properties.Resources.GUI_CANCEL;
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.onCancelButton);
            // 
            // infoLabel
            // 
            this.infoLabel.BorderStyle = BorderStyle.FixedSingle;
            this.infoLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(204)));
            this.infoLabel.Location = new Point(0, 0);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new Size(336, 60);
            this.infoLabel.TabIndex = 1;
            this.infoLabel.Text = Properties.Resources.GUI_FF_INIT_SESSION;
            this.infoLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // okButton
            // 
            this.okButton.Enabled = false;
            this.okButton.Location = new Point(99, 254);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(110, 24);
            this.okButton.TabIndex = 2;
            this.okButton.Text = Properties.Resources.GUI_OK;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.onOkButton);
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.ColNumber, this.ColSize, this.ColQuality });
            this.dataGridView1.Location = new Point(11, 63);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new Size(314, 181);
            this.dataGridView1.TabIndex = 4;
            // 
            // ColNumber
            // 
            this.ColNumber.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.ColNumber.DefaultCellStyle = dataGridViewCellStyle1;
            this.ColNumber.HeaderText = "№";
            this.ColNumber.Name = "ColNumber";
            this.ColNumber.ReadOnly = true;
            this.ColNumber.Resizable = DataGridViewTriState.False;
            // 
            // ColSize
            // 
            this.ColSize.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.ColSize.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColSize.HeaderText = "Size";
            this.ColSize.Name = "ColSize";
            this.ColSize.ReadOnly = true;
            this.ColSize.Resizable = DataGridViewTriState.False;
            // 
            // ColQuality
            // 
            this.ColQuality.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.ColQuality.DefaultCellStyle = dataGridViewCellStyle3;
            this.ColQuality.HeaderText = "Quality";
            this.ColQuality.Name = "ColQuality";
            this.ColQuality.ReadOnly = true;
            this.ColQuality.Resizable = DataGridViewTriState.False;
            // 
            // CtrlVeinReadForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.AliceBlue;
            this.ClientSize = new Size(336, 291);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.cancelButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)(resources.GetObject("$this.Icon"));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CtrlVeinReadForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Properties.Resources.GUI_FF_CAPTION;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
