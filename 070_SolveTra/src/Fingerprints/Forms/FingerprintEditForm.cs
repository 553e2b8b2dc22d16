/*
 * Provides a modal dialog for editing an ordered list of fingerprint records. SetData builds one
 * FingerprintListItemView per record inside the ListControls panel, and from then on the panel's
 * child controls are the only copy of the list. The buttons change those children in place: Add
 * (through the capture dialog), Remove, Duress, Up, Down and Remove All. GetData reads the
 * children back in their current order. OK and Cancel only set DialogResult, so the caller reads
 * GetData after ShowDialog returns OK.
 */
using AM.Extension.Infrastructure;
using SolveTra.Base.Forms;
using SolveTra.Fingerprints.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SolveTra.Fingerprints.Forms
{
    internal class FingerprintEditForm : Form
    {
        #region Fields

        /// <summary>
        /// Kept only so it can be passed to a new FingerprintCaptureForm on each Add click.
        /// </summary>
        private IExtensionData _extensionData;

        private IContainer components = null;
        private Button _addButton;
        private Button _removeButton;
        private Button _upButton;
        private Button _downButton;
        private Button _removeAllButton;
        private Button _okButton;
        private Button _cancelButton;
        private PictureBox _warningIcon;
        private Label _warningLabel;
        private ListControls _fingerprintsListControls;
        private Button _duressButton;
        #endregion

        #region Constructors

        public FingerprintEditForm(IExtensionData extentionData)
        {
            // Must run before localization(), because localization writes to the buttons that
            // InitializeComponent creates; in the other order those fields would still be null.
            InitializeComponent();
            localization();

            if (extentionData == null)
            {
                throw new ArgumentNullException("extentionData");
            }

            _extensionData = extentionData;
            // Turns on row selection so SelectedIndex follows the chosen row; Remove, Duress, Up
            // and Down all depend on it and do nothing while it is below zero.
            _fingerprintsListControls.SelectEnable = true;
        }

        #endregion

        #region Methods

        private void localization()
        {
            // Replaces the bracketed placeholder texts that the designer code assigns with
            // resource strings.
            Icon = Properties.Resources.Suprema_32_icon;
            Text = Properties.Resources.FingerprintEditForm_Caption;

            _addButton.Text = Properties.Resources.All_Add;
            _removeButton.Text = Properties.Resources.All_Remove;
            _upButton.Text = Properties.Resources.All_Up;
            _downButton.Text = Properties.Resources.All_Down;
            _removeAllButton.Text = Properties.Resources.All_RemoveAll;
            _okButton.Text = Properties.Resources.All_Ok;
            _cancelButton.Text = Properties.Resources.All_Cancel;
            _warningLabel.Text = Properties.Resources.FingerprintEditForm_Warning;
        }

        public void SetData(List<FingerprintData> fingerprintDataList)
        {
            if (fingerprintDataList == null)
            {
                throw new ArgumentNullException("intellectFingerprintList");
            }

            // Clearing first makes SetData replace any earlier rows instead of appending to them;
            // an empty list leaves the panel empty.
            _fingerprintsListControls.Controls.Clear();
            _fingerprintsListControls.SuspendLayout();

            foreach (FingerprintData fingerprintData in fingerprintDataList)
            {
                FingerprintListItemView fingerprintListItemView = new FingerprintListItemView();
                fingerprintListItemView.SetValue(fingerprintData);

                _fingerprintsListControls.Controls.Add(fingerprintListItemView);
            }

            _fingerprintsListControls.ResumeLayout();
        }

        public List<FingerprintData> GetData()
        {
            // The child index order is the order shown on screen, so moves made with Up and Down
            // appear in the returned list; the Cast throws if any child is not a
            // FingerprintListItemView.
            return _fingerprintsListControls.Controls.Cast<FingerprintListItemView>()
                .Select(x => x.GetValue()).ToList();
        }

        private void addButtonClick(object sender, EventArgs e)
        {
            FingerprintCaptureForm fingerprintCaptureForm = new FingerprintCaptureForm(_extensionData);
            // Anything other than OK from the capture dialog adds nothing; on OK every returned
            // record is appended after the existing rows.
            if (fingerprintCaptureForm.ShowDialog() == DialogResult.OK)
            {
                foreach (FingerprintData fingerprintData in fingerprintCaptureForm.GetData())
                {
                    FingerprintListItemView fingerprintListItemView = new FingerprintListItemView();
                    fingerprintListItemView.SetValue(fingerprintData);
                    _fingerprintsListControls.Controls.Add(fingerprintListItemView);
                }
            }
        }

        private void removeButtonClick(object sender, EventArgs e)
        {
            if (_fingerprintsListControls.SelectedIndex < 0)
            {
                return;
            }

            _fingerprintsListControls.Controls.RemoveAt(_fingerprintsListControls.SelectedIndex);
        }

        private void duressButtonClick(object sender, EventArgs e)
        {
            if (_fingerprintsListControls.SelectedIndex < 0)
            {
                return;
            }

            FingerprintListItemView fingerprintListItemView = _fingerprintsListControls.Controls[_fingerprintsListControls.SelectedIndex] as FingerprintListItemView;
            // The value is changed and then given back through SetValue, so the row shows the
            // toggled flag whether or not GetValue hands out a shared instance.
            FingerprintData fingerprintData = fingerprintListItemView.GetValue();
            fingerprintData.IsDuress = !fingerprintData.IsDuress;
            fingerprintListItemView.SetValue(fingerprintData);
        }

        private void upButtonClick(object sender, EventArgs e)
        {
            // A limit of 1 covers both cases: no selection (-1) and the top row (0), which cannot
            // move up.
            if (_fingerprintsListControls.SelectedIndex < 1)
            {
                return;
            }

            _fingerprintsListControls.SuspendLayout();

            // The selected index is read before it is decremented. For example, with row 2
            // selected, the row moves to position 1 and the selection then drops to 1, so it stays
            // on the moved row.
            _fingerprintsListControls.Controls.SetChildIndex(_fingerprintsListControls.Controls[_fingerprintsListControls.SelectedIndex], _fingerprintsListControls.SelectedIndex - 1);
            _fingerprintsListControls.SelectedIndex--;

            _fingerprintsListControls.ResumeLayout();
        }

        private void downButtonClick(object sender, EventArgs e)
        {
            // The last row has index Count - 1 and cannot move down. With 3 rows, a selection of 2
            // returns here.
            if (_fingerprintsListControls.SelectedIndex < 0
                || _fingerprintsListControls.SelectedIndex >= _fingerprintsListControls.Controls.Count - 1)
            {
                return;
            }

            _fingerprintsListControls.SuspendLayout();

            _fingerprintsListControls.Controls.SetChildIndex(_fingerprintsListControls.Controls[_fingerprintsListControls.SelectedIndex], _fingerprintsListControls.SelectedIndex + 1);
            _fingerprintsListControls.SelectedIndex++;

            _fingerprintsListControls.ResumeLayout();
        }

        private void removeAllButtonClick(object sender, EventArgs e)
        {
            _fingerprintsListControls.SuspendLayout();

            // Removing from the end means the indices still to be removed never shift while the
            // loop runs.
            for (int i = _fingerprintsListControls.Controls.Count - 1; i >= 0; i--)
            {
                _fingerprintsListControls.Controls.RemoveAt(i);
            }

            _fingerprintsListControls.ResumeLayout();
        }

        private void okButtonClick(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog closes it and makes ShowDialog
            // return this value.
            DialogResult = DialogResult.OK;
        }

        private void cancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region Overridden methods

        protected override void Dispose(
            bool   disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: the right-hand buttons are anchored top-right and the OK/Cancel buttons
        /// bottom-right, and the list fills the remaining space as the form resizes.
        /// </summary>
        private void InitializeComponent()
        {
            this._addButton = new System.Windows.Forms.Button();
            this._removeButton = new System.Windows.Forms.Button();
            this._upButton = new System.Windows.Forms.Button();
            this._downButton = new System.Windows.Forms.Button();
            this._removeAllButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._warningIcon = new System.Windows.Forms.PictureBox();
            this._warningLabel = new System.Windows.Forms.Label();
            this._fingerprintsListControls = new SolveTra.Base.Forms.ListControls();
            this._duressButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._warningIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // _addButton
            // 
            this._addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._addButton.Image = global::SolveTra.Properties.Resources.Add_32;
            this._addButton.Location = new System.Drawing.Point(364, 12);
            this._addButton.Name = "_addButton";
            this._addButton.Size = new System.Drawing.Size(100, 64);
            this._addButton.TabIndex = 3;
            this._addButton.Text = "[Add]";
            this._addButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this._addButton.UseVisualStyleBackColor = true;
            this._addButton.Click += new System.EventHandler(this.addButtonClick);
            // 
            // _removeButton
            // 
            this._removeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._removeButton.Image = global::SolveTra.Properties.Resources.Remove_32;
            this._removeButton.Location = new System.Drawing.Point(364, 82);
            this._removeButton.Name = "_removeButton";
            this._removeButton.Size = new System.Drawing.Size(100, 64);
            this._removeButton.TabIndex = 16;
            this._removeButton.Text = "[Remove]";
            this._removeButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this._removeButton.UseVisualStyleBackColor = true;
            this._removeButton.Click += new System.EventHandler(this.removeButtonClick);
            // 
            // _upButton
            // 
            this._upButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._upButton.Image = global::SolveTra.Properties.Resources.Up_32;
            this._upButton.Location = new System.Drawing.Point(364, 222);
            this._upButton.Name = "_upButton";
            this._upButton.Size = new System.Drawing.Size(100, 64);
            this._upButton.TabIndex = 14;
            this._upButton.Text = "[Up]";
            this._upButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this._upButton.UseVisualStyleBackColor = true;
            this._upButton.Click += new System.EventHandler(this.upButtonClick);
            // 
            // _downButton
            // 
            this._downButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._downButton.Image = global::SolveTra.Properties.Resources.Down_32;
            this._downButton.Location = new System.Drawing.Point(364, 292);
            this._downButton.Name = "_downButton";
            this._downButton.Size = new System.Drawing.Size(100, 64);
            this._downButton.TabIndex = 15;
            this._downButton.Text = "[Down]";
            this._downButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this._downButton.UseVisualStyleBackColor = true;
            this._downButton.Click += new System.EventHandler(this.downButtonClick);
            // 
            // _removeAllButton
            // 
            this._removeAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._removeAllButton.Image = global::SolveTra.Properties.Resources.Bin_32;
            this._removeAllButton.Location = new System.Drawing.Point(364, 362);
            this._removeAllButton.Name = "_removeAllButton";
            this._removeAllButton.Size = new System.Drawing.Size(100, 64);
            this._removeAllButton.TabIndex = 4;
            this._removeAllButton.Text = "[Remove All]";
            this._removeAllButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this._removeAllButton.UseVisualStyleBackColor = true;
            this._removeAllButton.Click += new System.EventHandler(this.removeAllButtonClick);
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.Image = global::SolveTra.Properties.Resources.Success_32;
            this._okButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._okButton.Location = new System.Drawing.Point(202, 431);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(128, 44);
            this._okButton.TabIndex = 5;
            this._okButton.Text = "[OK]";
            this._okButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.okButtonClick);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.Image = global::SolveTra.Properties.Resources.Cancel_32;
            this._cancelButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._cancelButton.Location = new System.Drawing.Point(336, 431);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(128, 44);
            this._cancelButton.TabIndex = 6;
            this._cancelButton.Text = "[Cancel]";
            this._cancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.cancelButtonClick);
            // 
            // _warningIcon
            // 
            this._warningIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._warningIcon.Image = global::SolveTra.Properties.Resources.Warning_32;
            this._warningIcon.Location = new System.Drawing.Point(12, 478);
            this._warningIcon.Name = "_warningIcon";
            this._warningIcon.Size = new System.Drawing.Size(32, 32);
            this._warningIcon.TabIndex = 12;
            this._warningIcon.TabStop = false;
            // 
            // _warningLabel
            // 
            this._warningLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._warningLabel.Location = new System.Drawing.Point(50, 478);
            this._warningLabel.Name = "_warningLabel";
            this._warningLabel.Size = new System.Drawing.Size(414, 32);
            this._warningLabel.TabIndex = 13;
            this._warningLabel.Text = "[Only the first two fingerprints are written to the controller Suprema.]";
            this._warningLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _fingerprintsListControls
            // 
            this._fingerprintsListControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._fingerprintsListControls.AutoScroll = true;
            this._fingerprintsListControls.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._fingerprintsListControls.Location = new System.Drawing.Point(13, 13);
            this._fingerprintsListControls.Name = "_fingerprintsListControls";
            this._fingerprintsListControls.Size = new System.Drawing.Size(345, 412);
            this._fingerprintsListControls.TabIndex = 17;
            // 
            // _duressButton
            // 
            this._duressButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._duressButton.Image = global::SolveTra.Properties.Resources.Alarm_32;
            this._duressButton.Location = new System.Drawing.Point(364, 152);
            this._duressButton.Name = "_duressButton";
            this._duressButton.Size = new System.Drawing.Size(100, 64);
            this._duressButton.TabIndex = 18;
            this._duressButton.Text = "[Duress]";
            this._duressButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this._duressButton.UseVisualStyleBackColor = true;
            this._duressButton.Click += new System.EventHandler(this.duressButtonClick);
            // 
            // FingerprintEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(476, 522);
            this.Controls.Add(this._duressButton);
            this.Controls.Add(this._fingerprintsListControls);
            this.Controls.Add(this._addButton);
            this.Controls.Add(this._removeButton);
            this.Controls.Add(this._upButton);
            this.Controls.Add(this._downButton);
            this.Controls.Add(this._removeAllButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._warningIcon);
            this.Controls.Add(this._warningLabel);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(290, 484);
            this.Name = "FingerprintEditForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Suprema";
            ((System.ComponentModel.ISupportInitialize)(this._warningIcon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
