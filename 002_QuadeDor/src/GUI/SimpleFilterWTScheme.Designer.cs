using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    internal class SimpleFilterWTScheme : SimpleSearchFilterBase<WTSchedule>
    {
        private IContainer components;
        private Label _schemeLabel;
        private ComboBox _schemeCombo;
        private Button _schemeSearchButton;

        internal SimpleFilterWTScheme()
        {
            InitializeComponent();

            _schemeCombo.Items.Add(Resources.WTSchemeSearchAny);
            _schemeCombo.Items.AddRange(CoreSingleton.Get().Storage.WTSchemes.ToArray());
            _schemeCombo.SelectedIndex = 0;
        }

        internal override IEnumerable<WTSchedule> Filter(IEnumerable<WTSchedule> current)
        {
            if (_schemeCombo.SelectedIndex != 0)
            {
                WTScheme scheme = _schemeCombo.SelectedItem as WTScheme;
                return current.Where(s => s.Scheme == scheme);
            }

            return current;
        }

        private void onSchemeComboSelectedValueChanged(Object sender, EventArgs e) { onFilterOptionChanged(); }

        private void onSchemeSearchButtonClick(Object sender, EventArgs e)
        {
            WTScheme scheme;
            if (ObjListSearchFormBase<WTScheme>.CreateWTSchemeSearchForm().DoSearch(out scheme)) _schemeCombo.SelectedItem = scheme;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._schemeLabel = new System.Windows.Forms.Label();
            this._schemeCombo = new System.Windows.Forms.ComboBox();
            this._schemeSearchButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _schemeLabel
            // 
            this._schemeLabel.Location = new System.Drawing.Point(8, 0);
            this._schemeLabel.Name = "_schemeLabel";
            this._schemeLabel.Size = new System.Drawing.Size(120, 23);
            this._schemeLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTSchemeCaption;
            this._schemeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _schemeCombo
            // 
            this._schemeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._schemeCombo.FormattingEnabled = true;
            this._schemeCombo.Location = new System.Drawing.Point(134, 1);
            this._schemeCombo.Name = "_schemeCombo";
            this._schemeCombo.Size = new System.Drawing.Size(188, 21);
            this._schemeCombo.SelectedValueChanged += new System.EventHandler(this.onSchemeComboSelectedValueChanged);
            // 
            // _schemeSearchButton
            // 
            this._schemeSearchButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_search;
            this._schemeSearchButton.Location = new System.Drawing.Point(328, 0);
            this._schemeSearchButton.Name = "_schemeSearchButton";
            this._schemeSearchButton.Size = new System.Drawing.Size(23, 23);
            this._schemeSearchButton.UseVisualStyleBackColor = true;
            this._schemeSearchButton.Click += new System.EventHandler(this.onSchemeSearchButtonClick);
            // 
            // SimpleFilterWTScheme
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._schemeLabel);
            this.Controls.Add(this._schemeCombo);
            this.Controls.Add(this._schemeSearchButton);
            this.Name = "SimpleFilterWTScheme";
            this.Size = new System.Drawing.Size(356, 23);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
