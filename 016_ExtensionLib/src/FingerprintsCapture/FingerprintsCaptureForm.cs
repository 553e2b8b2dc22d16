/*
 * Dialog view for fingerprint capture. Its controls bind to a view model passed in through
 * SetViewModel, and a second binding source chained to the model's FingerData supplies the image
 * and details of the shown finger. Buttons run bound commands, the finger selector writes
 * SelectedFinger back when it changes, and the other controls only display. The IFPCView members
 * map onto the form's own ShowDialog, Close and Closing, so the presenter needs no WinForms types.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ExtensionLib.Properties;

namespace ExtensionLib.FingerprintsCapture
{
    internal class FingerprintsCaptureForm : Form, IFPCView
    {
        internal FingerprintsCaptureForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// viewModel must implement INotifyPropertyChanged, or the cast below throws
        /// InvalidCastException after the data source has already been set.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
            this.bindingSourceMain.DataSource = viewModel;
            // Mono clears a BindingSource's DataMember when its DataSource is set (InitializeComponent
            // sets it first): chain the finger source again once the view model is there.
            this.bindingSourceFingers.DataMember = "FingerData";
            // Mono's CurrencyManager hands a list item's change (the view model's PropertyChanged) to
            // no binding: push each change to the controls (this also re-reads FingerData).
            ((System.ComponentModel.INotifyPropertyChanged)viewModel).PropertyChanged += (s, e) => this.bindingSourceMain.ResetBindings(false);
        }
        void IFPCView.ShowDialog()
        {
            this.ShowDialog();
        }
        /// <summary>
        /// Forwards subscriptions to Form.Closing, so a handler that sets Cancel keeps the dialog
        /// open.
        /// </summary>
        event System.ComponentModel.CancelEventHandler IFPCView.Closing
        {
            add
            {
                this.Closing += value;
            }
            remove
            {
                this.Closing -= value;
            }
        }
        void IFPCView.Close()
        {
            this.Close();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FingerprintsCaptureForm));
            this.infoLabel = new System.Windows.Forms.Label();
            this.bindingSourceMain = new System.Windows.Forms.BindingSource(this.components);
            this.captureProgressBar = new System.Windows.Forms.ProgressBar();
            this.infoDateTimeLabel = new System.Windows.Forms.Label();
            this.bindingSourceFingers = new System.Windows.Forms.BindingSource(this.components);
            this.infoTypeIdLabel = new System.Windows.Forms.Label();
            this.infoNameLabel = new System.Windows.Forms.Label();
            this.infoGuidLabel = new System.Windows.Forms.Label();
            this.infoHWTypeLabel = new System.Windows.Forms.Label();
            this.infoSerialLabel = new System.Windows.Forms.Label();
            this.fpPictureBox = new System.Windows.Forms.PictureBox();
            this.removeButton = new CommandButton();
            this.okButton = new CommandButton();
            this.controlButton = new CommandButton();
            this.fingerSelector = new FingerSelector();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceFingers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fpPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // infoLabel
            // 
            this.infoLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSourceMain, "InfoText", true));
            this.infoLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.infoLabel.Location = new System.Drawing.Point(0, 0);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(580, 29);
            this.infoLabel.TabIndex = 4;
            this.infoLabel.Text = "Session initialization";
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // bindingSourceMain
            // 
            this.bindingSourceMain.DataSource = typeof(FPCViewModel);
            // 
            // captureProgressBar
            // 
            this.captureProgressBar.DataBindings.Add(new System.Windows.Forms.Binding("Visible", this.bindingSourceMain, "IsBusy", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.captureProgressBar.Enabled = false;
            this.captureProgressBar.Location = new System.Drawing.Point(315, 356);
            this.captureProgressBar.Maximum = 15;
            this.captureProgressBar.Name = "captureProgressBar";
            this.captureProgressBar.Size = new System.Drawing.Size(118, 20);
            this.captureProgressBar.Step = 1;
            this.captureProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.captureProgressBar.TabIndex = 7;
            // 
            // infoDateTimeLabel
            // 
            this.infoDateTimeLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoDateTimeLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSourceFingers, "DateTime", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.infoDateTimeLabel.Location = new System.Drawing.Point(2, 356);
            this.infoDateTimeLabel.Name = "infoDateTimeLabel";
            this.infoDateTimeLabel.Size = new System.Drawing.Size(307, 20);
            this.infoDateTimeLabel.TabIndex = 11;
            this.infoDateTimeLabel.Text = "-";
            this.infoDateTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // bindingSourceFingers
            // 
            this.bindingSourceFingers.DataMember = "FingerData";
            this.bindingSourceFingers.DataSource = this.bindingSourceMain;
            // 
            // infoTypeIdLabel
            // 
            this.infoTypeIdLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoTypeIdLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSourceFingers, "TypeId", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.infoTypeIdLabel.Location = new System.Drawing.Point(2, 376);
            this.infoTypeIdLabel.Name = "infoTypeIdLabel";
            this.infoTypeIdLabel.Size = new System.Drawing.Size(307, 20);
            this.infoTypeIdLabel.TabIndex = 12;
            this.infoTypeIdLabel.Text = "-";
            this.infoTypeIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // infoNameLabel
            // 
            this.infoNameLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoNameLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSourceFingers, "Name", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.infoNameLabel.Location = new System.Drawing.Point(2, 396);
            this.infoNameLabel.Name = "infoNameLabel";
            this.infoNameLabel.Size = new System.Drawing.Size(307, 20);
            this.infoNameLabel.TabIndex = 13;
            this.infoNameLabel.Text = "-";
            this.infoNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // infoGuidLabel
            // 
            this.infoGuidLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoGuidLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSourceFingers, "Guid", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.infoGuidLabel.Location = new System.Drawing.Point(2, 416);
            this.infoGuidLabel.Name = "infoGuidLabel";
            this.infoGuidLabel.Size = new System.Drawing.Size(307, 20);
            this.infoGuidLabel.TabIndex = 14;
            this.infoGuidLabel.Text = "-";
            this.infoGuidLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // infoHWTypeLabel
            // 
            this.infoHWTypeLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoHWTypeLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSourceFingers, "HWType", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.infoHWTypeLabel.Location = new System.Drawing.Point(2, 436);
            this.infoHWTypeLabel.Name = "infoHWTypeLabel";
            this.infoHWTypeLabel.Size = new System.Drawing.Size(307, 20);
            this.infoHWTypeLabel.TabIndex = 15;
            this.infoHWTypeLabel.Text = "-";
            this.infoHWTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // infoSerialLabel
            // 
            this.infoSerialLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.infoSerialLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bindingSourceFingers, "Serial", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.infoSerialLabel.Location = new System.Drawing.Point(2, 456);
            this.infoSerialLabel.Name = "infoSerialLabel";
            this.infoSerialLabel.Size = new System.Drawing.Size(307, 20);
            this.infoSerialLabel.TabIndex = 16;
            this.infoSerialLabel.Text = "-";
            this.infoSerialLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fpPictureBox
            // 
            this.fpPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.fpPictureBox.DataBindings.Add(new System.Windows.Forms.Binding("BackgroundImage", this.bindingSourceFingers, "FingerImage", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.fpPictureBox.Location = new System.Drawing.Point(472, 348);
            this.fpPictureBox.Name = "fpPictureBox";
            this.fpPictureBox.Size = new System.Drawing.Size(108, 128);
            this.fpPictureBox.TabIndex = 29;
            this.fpPictureBox.TabStop = false;
            // 
            // removeButton
            // 
            this.removeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.removeButton.Command = null;
            this.removeButton.DataBindings.Add(new System.Windows.Forms.Binding("Command", this.bindingSourceMain, "RemoveCommand", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.removeButton.Enabled = false;
            this.removeButton.Location = new System.Drawing.Point(315, 382);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(118, 24);
            this.removeButton.TabIndex = 10;
            this.removeButton.Text = Resources.Remove;
            this.removeButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Command = null;
            this.okButton.DataBindings.Add(new System.Windows.Forms.Binding("Command", this.bindingSourceMain, "OkCommand", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(315, 452);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(118, 24);
            this.okButton.TabIndex = 8;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // controlButton
            // 
            this.controlButton.Command = null;
            this.controlButton.DataBindings.Add(new System.Windows.Forms.Binding("Command", this.bindingSourceMain, "CaptureCommand", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.controlButton.Enabled = false;
            this.controlButton.Location = new System.Drawing.Point(315, 412);
            this.controlButton.Name = "controlButton";
            this.controlButton.Size = new System.Drawing.Size(118, 24);
            this.controlButton.TabIndex = 6;
            this.controlButton.Text = Resources.Capture;
            this.controlButton.UseVisualStyleBackColor = true;
            // 
            // fingerSelector
            // 
            this.fingerSelector.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.fingerSelector.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("fingerSelector.BackgroundImage")));
            this.fingerSelector.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.fingerSelector.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.bindingSourceMain, "AllowUserInput", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.fingerSelector.DataBindings.Add(new System.Windows.Forms.Binding("SelectedFinger", this.bindingSourceMain, "SelectedFinger", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.fingerSelector.DataBindings.Add(new System.Windows.Forms.Binding("VisibleFingers", this.bindingSourceMain, "VisibleFingers", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this.fingerSelector.Location = new System.Drawing.Point(2, 0);
            this.fingerSelector.Name = "fingerSelector";
            this.fingerSelector.SelectedFinger = 0;
            this.fingerSelector.Size = new System.Drawing.Size(575, 355);
            this.fingerSelector.TabIndex = 30;
            this.fingerSelector.VisibleFingers = 0;
            // 
            // FingerprintsCaptureForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(580, 479);
            this.Controls.Add(this.fpPictureBox);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.captureProgressBar);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.infoDateTimeLabel);
            this.Controls.Add(this.controlButton);
            this.Controls.Add(this.infoSerialLabel);
            this.Controls.Add(this.infoHWTypeLabel);
            this.Controls.Add(this.infoGuidLabel);
            this.Controls.Add(this.infoNameLabel);
            this.Controls.Add(this.infoTypeIdLabel);
            this.Controls.Add(this.fingerSelector);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FingerprintsCaptureForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Fingerprint capture";
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceFingers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fpPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label infoLabel;
        private CommandButton controlButton;
        private System.Windows.Forms.ProgressBar captureProgressBar;
        private CommandButton okButton;
        private CommandButton removeButton;
        private System.Windows.Forms.Label infoSerialLabel;
        private System.Windows.Forms.Label infoHWTypeLabel;
        private System.Windows.Forms.Label infoGuidLabel;
        private System.Windows.Forms.Label infoNameLabel;
        private System.Windows.Forms.Label infoDateTimeLabel;
        private System.Windows.Forms.Label infoTypeIdLabel;
        private System.Windows.Forms.PictureBox fpPictureBox;
        private System.Windows.Forms.BindingSource bindingSourceMain;
        private FingerSelector fingerSelector;
        private System.Windows.Forms.BindingSource bindingSourceFingers;
    }
}
