/*
 * Search UI helpers. Two menu item types carry extra data for their click handlers: one a common
 * filter, the other a person extension with a reader. SimpleFilterCoreName narrows a sequence to
 * objects whose Name contains the typed text, ignoring case, and calls onFilterOptionChanged when
 * Enter is pressed or the box loses focus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AM.GUI.Theme;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
	class SearchMenuItem : ToolStripMenuItem
	{
		internal PersonSearchCommonFilters Filter { get; private set; }

		internal SearchMenuItem(string text, Image image, PersonSearchCommonFilters filter, EventHandler onClick) 
			: base(text, image, onClick)
		{
			Filter = filter;
		}
	}
	class PersonExtentionMenuItem : ToolStripMenuItem
	{
		internal readonly AM.Extension.Infrastructure.IPersonExtension Extension;
		internal readonly Reader Reader;

		internal PersonExtentionMenuItem(AM.Extension.Infrastructure.IPersonExtension extension, Reader reader, EventHandler onClick)
			: base(string.Format("({0}) {1}", extension.VisibleName, reader.Name), extension.ExtensionImage ?? account_manager_run.Properties.Resources.misc_sort, onClick)
		{
			Extension = extension;
			Reader = reader;
		}
	}
	class SimpleFilterCoreName<T> : SimpleSearchFilterBase<T> where T : StorageObject
	{
		IContainer components;
		Label _coreNameLabel;
		TextBox _coreNameText;

		internal SimpleFilterCoreName() 
		{
			InitializeComponent();
		}
		/// <summary>
		/// Blank or whitespace text returns the input unchanged. The Where is deferred, so the
		/// textbox text is read again each time the result is enumerated.
		/// </summary>
		internal override IEnumerable<T> Filter(IEnumerable<T> current)
		{
			if (!string.IsNullOrWhiteSpace(_coreNameText.Text))
				return current.Where(o => o.Name.ContainsNoCase(_coreNameText.Text));
			else return current;
		}
		void onCoreNameTextLostFocus(object sender, EventArgs e)
		{
			onFilterOptionChanged();
		}

		void onCoreNameTextKeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyValue == 13)	//на enter'е
				onFilterOptionChanged();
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
			this._coreNameLabel = new System.Windows.Forms.Label();
			this._coreNameText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _coreNameLabel
			// 
			this._coreNameLabel.Location = new System.Drawing.Point(8, 0);
			this._coreNameLabel.Name = "_coreNameLabel";
			this._coreNameLabel.Size = new System.Drawing.Size(120, 23);
			this._coreNameLabel.TabIndex = 0;
			this._coreNameLabel.Text = account_manager_run.Properties.Resources.GUICommonName;
			this._coreNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _coreNameText
			// 
			this._coreNameText.Location = new System.Drawing.Point(134, 1);
			this._coreNameText.Name = "_coreNameText";
			this._coreNameText.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._coreNameText.Size = new System.Drawing.Size(188, 20);
			this._coreNameText.TabIndex = 1;
			this._coreNameText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._coreNameText.KeyUp += new System.Windows.Forms.KeyEventHandler(this.onCoreNameTextKeyUp);
			this._coreNameText.LostFocus += new System.EventHandler(this.onCoreNameTextLostFocus);
			// 
			// SimpleFilterCoreName
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this._coreNameLabel);
			this.Controls.Add(this._coreNameText);
			this.Name = "SimpleFilterCoreName";
			this.Size = new System.Drawing.Size(356, 23);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
