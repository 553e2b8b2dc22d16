/*
 * A checkbox filter control: toggling the checkbox raises the filter-changed event. When checked,
 * the access-level subclass keeps only levels that are accessible to the user and have at least
 * one setting.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using QuadeDor;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	abstract class SimpleFilterEmpty<T> : SimpleSearchFilterBase<T> where T : StorageObject
	{
		private IContainer components;
		protected System.Windows.Forms.CheckBox _skipEmptyCheckBox;

		protected SimpleFilterEmpty()
		{
			InitializeComponent();
		}

		private void onSkipEmptyCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			onFilterOptionChanged();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this._skipEmptyCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// _skipEmptyCheckBox
			// 
			this._skipEmptyCheckBox.Location = new System.Drawing.Point(72, 1);
			this._skipEmptyCheckBox.Name = "_skipEmptyCheckBox";
			this._skipEmptyCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this._skipEmptyCheckBox.Size = new System.Drawing.Size(250, 20);
			this._skipEmptyCheckBox.TabIndex = 0;
			this._skipEmptyCheckBox.Text = Resources.GUIALSearchRemoveEmpty;
			this._skipEmptyCheckBox.UseVisualStyleBackColor = true;
			this._skipEmptyCheckBox.CheckedChanged += new System.EventHandler(this.onSkipEmptyCheckBoxCheckedChanged);
			// 
			// SimpleFilterLevelEmpty
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this._skipEmptyCheckBox);
			this.Name = "SimpleFilterLevelEmpty";
			this.Size = new System.Drawing.Size(356, 20);
			this.ResumeLayout(false);
		}
	}

	class SimpleFilterLevelEmpty : SimpleFilterEmpty<AccessLevel>
	{
		internal SimpleFilterLevelEmpty()
		{
		}
		internal override System.Collections.Generic.IEnumerable<AccessLevel> Filter(System.Collections.Generic.IEnumerable<AccessLevel> current)
		{
			// The checkbox is read when Filter is called, but levels are tested only when the
			// result is enumerated.
			if (_skipEmptyCheckBox.Checked)
				return current.Where(l => l.IsAccessibleForUser() && l.Settings.Count > 0);
			// Unchecked passes the sequence through unchanged.
			return current;
		}
		private void onSkipEmptyCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			onFilterOptionChanged();
		}
	}
}
