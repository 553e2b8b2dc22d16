/*
 * Edits a CompareFilter, meaning its name, its color and an ordered list of FilterOption rows
 * shown through OptionListItem. The context menu adds and removes rows, and a double click on one
 * selected row reopens it in OptionSetupForm. Clicking the color label opens a ColorDialog. Apply
 * builds a new CompareFilter from the name, the color and the rows in list order. That filter is
 * then returned by GetFilter, which returns null until Apply has run.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DebugForm.Properties;

namespace DebugForm
{
	internal class FilterSetupForm : Form
	{
		private IContainer components;
		private MenuItem addOptionMenuItem;
		private MenuItem removeOptionMenuItem;
		private ListView optionsList;
		private ColumnHeader sourceColumn;
		private ColumnHeader modeColumn;
		private ColumnHeader textColumn;
		private Button applyBtn;
		private ColumnHeader ruleColumn;
		private ColumnHeader enabledColumn;
		private Label nameLabel;
		private TextBox nameEdit;
		private Label colorLabel;

		private CompareFilter _resultFilter;

		internal FilterSetupForm() : base()
		{
			InitializeComponent();
			nameEdit.Text = Resources.FSFormNewFilterName;
			_resultFilter = null;
		}

		internal FilterSetupForm(CompareFilter filter) : base()
		{
			InitializeComponent();
			nameEdit.Text = filter.Name;
			colorLabel.BackColor = filter.Color;
			optionsList.BeginUpdate();
			// Rows hold the results of o.Clone(), not the passed filter's own option objects.
			filter.Options.ForEach(o => optionsList.Items.Add(new OptionListItem(o.Clone())));
			optionsList.EndUpdate();
			_resultFilter = null;
		}

		/// <summary>
		/// Returns null if the dialog closed any way other than through Apply.
		/// </summary>
		internal CompareFilter GetFilter()
		{
			return _resultFilter;
		}

		private void onAddOptionMenu(Object sender, EventArgs e)
		{
			OptionSetupForm form = new OptionSetupForm();
			if (form.ShowDialog() == DialogResult.OK)
			{
				optionsList.Items.Add(new OptionListItem(form.GetOption()));
			}
		}

		private void onRemoveOptionMenu(Object sender, EventArgs e)
		{
			// The selection is copied first, because removing items while enumerating
			// SelectedItems would change the collection being walked.
			List<OptionListItem> selectedItems = new List<OptionListItem>();
			foreach (OptionListItem item in optionsList.SelectedItems)
			{
				selectedItems.Add(item);
			}
			if (selectedItems.Count > 0)
			{
				optionsList.BeginUpdate();
				selectedItems.ForEach(item => optionsList.Items.Remove(item));
				optionsList.EndUpdate();
			}
		}

		private void onMouseDoubleClick(Object sender, MouseEventArgs e)
		{
			// Runs only for exactly one selected row; with several or none, the double click does
			// nothing.
			if (optionsList.SelectedItems.Count == 1)
			{
				// Every item this form adds is an OptionListItem, so the cast succeeds for rows
				// created here.
				OptionListItem item = optionsList.SelectedItems[0] as OptionListItem;
				OptionSetupForm form = new OptionSetupForm(item.Option);
				if (form.ShowDialog() == DialogResult.OK)
				{
					// Updates the existing row in place, keeping its position in the list.
					item.AssignOption(form.GetOption());
				}
			}
		}

		private void onApplyBtn(Object sender, EventArgs e)
		{
			List<FilterOption> options = new List<FilterOption>();
			foreach (OptionListItem item in optionsList.Items)
			{
				options.Add(item.Option);
			}
			// Options go into the new filter in the order they appear in the list.
			_resultFilter = new CompareFilter(nameEdit.Text, colorLabel.BackColor, options);
			DialogResult = DialogResult.OK;
			Close();
		}

		private void onColorLabelDoubleClick(Object sender, EventArgs e)
		{
			// Wired to the label's single Click event. The dialog starts from the current color,
			// and cancelling leaves it unchanged.
			ColorDialog dialog = new ColorDialog();
			dialog.Color = colorLabel.BackColor;
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				colorLabel.BackColor = dialog.Color;
			}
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
			this.addOptionMenuItem = new System.Windows.Forms.MenuItem();
			this.removeOptionMenuItem = new System.Windows.Forms.MenuItem();
			this.optionsList = new System.Windows.Forms.ListView();
			this.sourceColumn = new System.Windows.Forms.ColumnHeader();
			this.modeColumn = new System.Windows.Forms.ColumnHeader();
			this.ruleColumn = new System.Windows.Forms.ColumnHeader();
			this.textColumn = new System.Windows.Forms.ColumnHeader();
			this.enabledColumn = new System.Windows.Forms.ColumnHeader();
			this.applyBtn = new System.Windows.Forms.Button();
			this.nameLabel = new System.Windows.Forms.Label();
			this.nameEdit = new System.Windows.Forms.TextBox();
			this.colorLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// addOptionMenuItem
			// 
			this.addOptionMenuItem.Index = 0;
			this.addOptionMenuItem.Text = Resources.FSFormMenuAddOption;
			this.addOptionMenuItem.Click += this.onAddOptionMenu;
			// 
			// removeOptionMenuItem
			// 
			this.removeOptionMenuItem.Index = 1;
			this.removeOptionMenuItem.Text = Resources.FSFormMenuRemoveOption;
			this.removeOptionMenuItem.Click += this.onRemoveOptionMenu;
			// 
			// optionsList
			// 
			this.optionsList.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.optionsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.sourceColumn, this.modeColumn, this.ruleColumn, this.textColumn, this.enabledColumn });
			this.optionsList.Dock = System.Windows.Forms.DockStyle.Top;
			this.optionsList.FullRowSelect = true;
			this.optionsList.GridLines = true;
			this.optionsList.Location = new System.Drawing.Point(0, 0);
			this.optionsList.Name = "optionsList";
			this.optionsList.Size = new System.Drawing.Size(456, 198);
			this.optionsList.TabIndex = 0;
			this.optionsList.UseCompatibleStateImageBehavior = false;
			this.optionsList.View = System.Windows.Forms.View.Details;
			this.optionsList.MouseDoubleClick += this.onMouseDoubleClick;
			this.ContextMenu = new System.Windows.Forms.ContextMenu(new MenuItem[] { this.addOptionMenuItem, this.removeOptionMenuItem });
			// 
			// sourceColumn
			// 
			this.sourceColumn.Text = Resources.AllFormsSource;
			this.sourceColumn.Width = 67;
			// 
			// modeColumn
			// 
			this.modeColumn.Text = Resources.AllFormsMode;
			this.modeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.modeColumn.Width = 48;
			// 
			// ruleColumn
			// 
			this.ruleColumn.Text = Resources.AllFormsRule;
			this.ruleColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.ruleColumn.Width = 63;
			// 
			// textColumn
			// 
			this.textColumn.Text = Resources.AllFormsText;
			this.textColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.textColumn.Width = 220;
			// 
			// enabledColumn
			// 
			this.enabledColumn.Text = Resources.FSFormColumnEnableShort;
			this.enabledColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.enabledColumn.Width = 35;
			// 
			// applyBtn
			// 
			this.applyBtn.Location = new System.Drawing.Point(375, 204);
			this.applyBtn.Name = "applyBtn";
			this.applyBtn.Size = new System.Drawing.Size(75, 23);
			this.applyBtn.TabIndex = 1;
			this.applyBtn.Text = Resources.AllFormApply;
			this.applyBtn.UseVisualStyleBackColor = true;
			this.applyBtn.Click += this.onApplyBtn;
			// 
			// nameLabel
			// 
			this.nameLabel.AutoSize = true;
			this.nameLabel.Location = new System.Drawing.Point(12, 209);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(35, 13);
			this.nameLabel.TabIndex = 2;
			this.nameLabel.Text = Resources.AllFormsName;
			// 
			// nameEdit
			// 
			this.nameEdit.Location = new System.Drawing.Point(55, 205);
			this.nameEdit.Name = "nameEdit";
			this.nameEdit.Size = new System.Drawing.Size(137, 20);
			this.nameEdit.TabIndex = 3;
			// 
			// colorLabel
			// 
			this.colorLabel.BackColor = System.Drawing.Color.LimeGreen;
			this.colorLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.colorLabel.Location = new System.Drawing.Point(198, 205);
			this.colorLabel.Name = "colorLabel";
			this.colorLabel.Size = new System.Drawing.Size(110, 20);
			this.colorLabel.TabIndex = 4;
			this.colorLabel.Text = Resources.FSFormFilterColor;
			this.colorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.colorLabel.Click += onColorLabelDoubleClick;
			// 
			// FilterSetupForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.ClientSize = new System.Drawing.Size(456, 231);
			this.Controls.Add(this.colorLabel);
			this.Controls.Add(this.nameEdit);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.applyBtn);
			this.Controls.Add(this.optionsList);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FilterSetupForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Resources.FSFormCaption;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}

	/// <summary>
	/// One row with five subitems, in order source, mode, rule, text and enabled ("+" or "-").
	/// </summary>
	internal class OptionListItem : ListViewItem
	{
		internal FilterOption Option { get; private set; }

		private string getCorrectedText()
		{
			// Parameter-sourced options show their parameter name in brackets, and inverted ones
			// get a "! " prefix. For example, ParameterName "Id", Text "42" and Invert true give
			// "! [ Id ] 42".
			string text = Option.Source == Source.Parameter ? string.Format("[ {0} ] {1}", Option.ParameterName, Option.Text) : Option.Text;
			if (Option.Invert)
			{
				return string.Format("! {0}", text);
			}
			return text;
		}

		internal OptionListItem(FilterOption option) : base()
		{
			Option = option;
			SubItems[0].Text = option.Source.ToString();
			SubItems.Add(option.Mode.ToString());
			// Regex mode shows "-" in the rule column instead of the TextRule.
			SubItems.Add(option.Mode == Mode.Regex ? "-" : option.TextRule.ToString());
			SubItems.Add(getCorrectedText());
			SubItems.Add(option.IsEnabled ? "+" : "-");
		}

		internal void AssignOption(FilterOption option)
		{
			// Assumes the five subitems created by the constructor exist, since it writes indexes
			// 0 to 4 directly.
			Option = option;
			SubItems[0].Text = option.Source.ToString();
			SubItems[1].Text = option.Mode.ToString();
			SubItems[2].Text = option.Mode == Mode.Regex ? "-" : option.TextRule.ToString();
			SubItems[3].Text = getCorrectedText();
			SubItems[4].Text = option.IsEnabled ? "+" : "-";
		}
	}
}
