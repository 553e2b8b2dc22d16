/*
 * Asks how loaded settings should be applied for three groups: filters, columns and predefined
 * colors. Each group has a combo filled with ApplyComboItem entries, and predefined colors offer
 * only Skip and Overwrite. A shared change handler disables the apply button when every combo is
 * on Skip. Apply copies the three chosen modes into the public properties and sets
 * DialogResult.OK. Until then the properties hold the defaults Append, Append and Skip.
 */
using DebugForm.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace DebugForm
{
	internal class LoadSettingsForm : Form
	{
		private IContainer components;
		private ComboBox filtersCmb;
		private ComboBox columnsCmb;
		private ComboBox predefCmb;
		private Label filtersLabel;
		private Label columnsLabel;
		private Label predefColorsLabel;
		private Button applyBtn;
		/// <summary>
		/// While true, the change handler is skipped. Before all three combos have a selection, its
		/// cast of a null SelectedItem would throw.
		/// </summary>
		private bool _manualComboChange;

		internal ApplyModes FiltersMode { get; private set; }
		internal ApplyModes ColumnsMode { get; private set; }
		internal ApplyModes PredefColorsMode { get; private set; }

		private void initControls()
		{
			InitializeComponent();
			FiltersMode = ApplyModes.Append;
			ColumnsMode = ApplyModes.Append;
			PredefColorsMode = ApplyModes.Skip;

			_manualComboChange = true;
			filtersCmb.Items.Add(new ApplyComboItem(ApplyModes.Skip));
			filtersCmb.Items.Add(new ApplyComboItem(ApplyModes.Append));
			filtersCmb.Items.Add(new ApplyComboItem(ApplyModes.Overwrite));
			filtersCmb.SelectedIndex = 1;

			columnsCmb.Items.Add(new ApplyComboItem(ApplyModes.Skip));
			columnsCmb.Items.Add(new ApplyComboItem(ApplyModes.Append));
			columnsCmb.Items.Add(new ApplyComboItem(ApplyModes.Overwrite));
			columnsCmb.SelectedIndex = 1;

			predefCmb.Items.Add(new ApplyComboItem(ApplyModes.Skip));
			predefCmb.Items.Add(new ApplyComboItem(ApplyModes.Overwrite));
			// Cleared before the last selection, so that assignment runs the handler once with all
			// three set. Append, Append and Skip leave the button enabled.
			_manualComboChange = false;
			predefCmb.SelectedIndex = 0;
		}

		internal LoadSettingsForm() : base()
		{
			initControls();
		}

		internal LoadSettingsForm(int filtersCount, int columnsCount) : base()
		{
			initControls();
			// Fills the count into each label's format string; the parameterless constructor
			// leaves the raw formats as text.
			filtersLabel.Text = string.Format(Resources.LSFormApplyFiltersModeFmt, filtersCount);
			columnsLabel.Text = string.Format(Resources.LSFormApplyColumnsModeFmt, columnsCount);
		}

		private void onModeCmbSelectedIndexChanged(Object sender, EventArgs e)
		{
			if (!_manualComboChange)
			{
				// The button stays enabled while at least one group is not Skip. With all three on
				// Skip, nothing would be applied.
				applyBtn.Enabled = !(new List<ComboBox> { filtersCmb, columnsCmb, predefCmb }).All(c => ((c.SelectedItem as ApplyComboItem).Mode == ApplyModes.Skip));
			}
		}

		private void onApplyBtn(Object sender, EventArgs e)
		{
			FiltersMode = (filtersCmb.SelectedItem as ApplyComboItem).Mode;
			ColumnsMode = (columnsCmb.SelectedItem as ApplyComboItem).Mode;
			PredefColorsMode = (predefCmb.SelectedItem as ApplyComboItem).Mode;
			// Setting DialogResult on a modal form closes it, so no explicit Close is needed.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Освободите все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Код, автоматически созданный конструктором форм Windows

		/// <summary>
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.filtersCmb = new System.Windows.Forms.ComboBox();
			this.columnsCmb = new System.Windows.Forms.ComboBox();
			this.predefCmb = new System.Windows.Forms.ComboBox();
			this.filtersLabel = new System.Windows.Forms.Label();
			this.columnsLabel = new System.Windows.Forms.Label();
			this.predefColorsLabel = new System.Windows.Forms.Label();
			this.applyBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// filtersCmb
			// 
			this.filtersCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.filtersCmb.FormattingEnabled = true;
			this.filtersCmb.Location = new System.Drawing.Point(189, 11);
			this.filtersCmb.Name = "filtersCmb";
			this.filtersCmb.Size = new System.Drawing.Size(90, 21);
			this.filtersCmb.TabIndex = 0;
			this.filtersCmb.SelectedIndexChanged += new System.EventHandler(this.onModeCmbSelectedIndexChanged);
			// 
			// columnsCmb
			// 
			this.columnsCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.columnsCmb.FormattingEnabled = true;
			this.columnsCmb.Location = new System.Drawing.Point(189, 38);
			this.columnsCmb.Name = "columnsCmb";
			this.columnsCmb.Size = new System.Drawing.Size(90, 21);
			this.columnsCmb.TabIndex = 1;
			this.columnsCmb.SelectedIndexChanged += new System.EventHandler(this.onModeCmbSelectedIndexChanged);
			// 
			// predefCmb
			// 
			this.predefCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.predefCmb.FormattingEnabled = true;
			this.predefCmb.Location = new System.Drawing.Point(189, 65);
			this.predefCmb.Name = "predefCmb";
			this.predefCmb.Size = new System.Drawing.Size(90, 21);
			this.predefCmb.TabIndex = 2;
			this.predefCmb.SelectedIndexChanged += new System.EventHandler(this.onModeCmbSelectedIndexChanged);
			// 
			// filtersLabel
			// 
			this.filtersLabel.Location = new System.Drawing.Point(3, 11);
			this.filtersLabel.Name = "filtersLabel";
			this.filtersLabel.Size = new System.Drawing.Size(180, 21);
			this.filtersLabel.TabIndex = 3;
			this.filtersLabel.Text = Resources.LSFormApplyFiltersModeFmt;
			this.filtersLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// columnsLabel
			// 
			this.columnsLabel.Location = new System.Drawing.Point(3, 37);
			this.columnsLabel.Name = "columnsLabel";
			this.columnsLabel.Size = new System.Drawing.Size(180, 21);
			this.columnsLabel.TabIndex = 4;
			this.columnsLabel.Text = Resources.LSFormApplyColumnsModeFmt;
			this.columnsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// predefColorsLabel
			// 
			this.predefColorsLabel.Location = new System.Drawing.Point(3, 64);
			this.predefColorsLabel.Name = "predefColorsLabel";
			this.predefColorsLabel.Size = new System.Drawing.Size(180, 21);
			this.predefColorsLabel.TabIndex = 5;
			this.predefColorsLabel.Text = Resources.LSFormApplyPredefinedColors;
			this.predefColorsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// applyBtn
			// 
			this.applyBtn.Location = new System.Drawing.Point(204, 92);
			this.applyBtn.Name = "applyBtn";
			this.applyBtn.Size = new System.Drawing.Size(75, 23);
			this.applyBtn.TabIndex = 6;
			this.applyBtn.Text = Resources.AllFormApply;
			this.applyBtn.UseVisualStyleBackColor = true;
			this.applyBtn.Click += new System.EventHandler(this.onApplyBtn);
			// 
			// LoadSettingsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.ClientSize = new System.Drawing.Size(286, 122);
			this.Controls.Add(this.applyBtn);
			this.Controls.Add(this.predefColorsLabel);
			this.Controls.Add(this.columnsLabel);
			this.Controls.Add(this.filtersLabel);
			this.Controls.Add(this.predefCmb);
			this.Controls.Add(this.columnsCmb);
			this.Controls.Add(this.filtersCmb);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "LoadSettingsForm";
			this.Text = Resources.LSFormCaption;
			this.ResumeLayout(false);
		}

		#endregion
	}

	internal class ApplyComboItem
	{
		internal ApplyModes Mode { get; private set; }
		internal ApplyComboItem(ApplyModes mode)
		{
			Mode = mode;
		}

		/// <summary>
		/// The combo displays the enum name as the item text.
		/// </summary>
		public override string ToString()
		{
			return Mode.ToString();
		}
	}
}
