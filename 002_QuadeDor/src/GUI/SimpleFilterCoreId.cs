/*
 * A text-box filter that keeps objects whose CoreId contains the typed text; blank or
 * whitespace-only text keeps everything. It raises the filter-changed event when the box loses
 * focus or when Enter (key value 13) is released.
 */
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	class SimpleFilterCoreId<T> : SimpleSearchFilterBase<T> where T : StorageObject
	{
		private IContainer components;
		private Label _coreIdLabel;
		private TextBox _coreIdText;

		internal SimpleFilterCoreId()
		{
			InitializeComponent();
		}

		internal override System.Collections.Generic.IEnumerable<T> Filter(System.Collections.Generic.IEnumerable<T> current)
		{
			if (!string.IsNullOrWhiteSpace(_coreIdText.Text))
				return current.Where(o => o.CoreId.Contains(_coreIdText.Text));
			return current;
		}

		private void onCoreIdTextLostFocus(object sender, System.EventArgs e)
		{
			onFilterOptionChanged();
		}

		private void onCoreNameTextKeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyValue == 13)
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
			this._coreIdLabel = new System.Windows.Forms.Label();
			this._coreIdText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _coreIdLabel
			// 
			this._coreIdLabel.Location = new System.Drawing.Point(8, 0);
			this._coreIdLabel.Name = "_coreIdLabel";
			this._coreIdLabel.Size = new System.Drawing.Size(120, 23);
			this._coreIdLabel.TabIndex = 0;
			this._coreIdLabel.Text = Resources.GUICommonID;
			this._coreIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _coreIdText
			// 
			this._coreIdText.Location = new System.Drawing.Point(134, 1);
			this._coreIdText.Name = "_coreIdText";
			this._coreIdText.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._coreIdText.Size = new System.Drawing.Size(188, 20);
			this._coreIdText.TabIndex = 1;
			this._coreIdText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._coreIdText.KeyUp += new System.Windows.Forms.KeyEventHandler(this.onCoreNameTextKeyUp);
			this._coreIdText.LostFocus += new System.EventHandler(this.onCoreIdTextLostFocus);
			// 
			// SimpleFilterCoreId
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this._coreIdLabel);
			this.Controls.Add(this._coreIdText);
			this.Name = "SimpleFilterCoreId";
			this.Size = new System.Drawing.Size(356, 23);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
