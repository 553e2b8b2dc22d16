/*
 * Runs a dialog in which the user chooses which browsed DA elements to keep and gives each one a
 * rule and a monitoring flag. The form fills its list from pairs of element and existing item. The
 * rule combo holds a "not set" entry first, followed by the rules found under the root. Selecting
 * rows copies the selection's shared rule and monitoring state into the combo and checkbox, and
 * editing those controls writes the new value back to every selected row. A flag stops the form's
 * own control updates from being written back. Apply gathers the checked rows as
 * DaElementWithOptions objects, which GetResult returns.
 */
using AxxOpcRcw;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections;

namespace QuadeDor.GUI
{
	internal class RuleComboItem
	{
		internal DaRule Rule { get; private set; }
		internal RuleComboItem(DaRule rule)
		{
			Rule = rule;
		}
		public override string ToString()
		{
			if(Rule != null)
			{
				// Shows the rule's "name" parameter in the combo, so two rules with the same name
				// look alike.
				return Rule.DrarerexParams.GetParam("name");
			}
			return "Not set";
		}
	}
	internal sealed class DaElementWithOptions : ElementWithOptions
	{
		internal readonly IBrowseElementDa Element;
		internal DaRule Rule { get; private set; }
		internal DaElementWithOptions(IBrowseElementDa element, ItemDa existedItem, DaRule rule, bool monitoringFlag) : base(existedItem, monitoringFlag)
		{
			Element = element;
			Rule = rule;
		}
		/// <summary>
		/// A null rule gives an empty "rule_id", and the monitoring flag is stored as the string
		/// "1" or "0".
		/// </summary>
		internal override Dictionary<string, object> CreateOptions()
		{
			return new Dictionary<string, object>()
			{
				{"item_name", Element.ItemID},
				{"item_type", Element.ValueType},
				{"rule_id", (Rule == null ? string.Empty : Rule.CoreId)},
				{"monitoring", (MonitoringFlag ? "1" : "0") }
			};
		}
	}
	internal class DaCustomizationForm : Form
	{
		private List<DaElementWithOptions> _daElementsResult;
		private Root _root;
		/// <summary>
		/// Set while the form changes the combo or checkbox itself, so their change handlers skip
		/// writing to the rows.
		/// </summary>
		private bool _preventProgramModifyFlag;
		private IContainer components;
		private TableLayoutPanel daLayout;
		private ListView daMainList;
		private ColumnHeader daElementColumn;
		private ColumnHeader daRuleColumn;
		private ColumnHeader daMonitoringColumn;
		private CheckBox daMonitoringCheck;
		private Button applyButton;
		private ComboBox daRuleCombo;
		private Label daRuleLabel;
		private TabControl mainTab;
		private TabPage daPage;
		/// <summary>
		/// Static, so the sort column and order are shared by every instance of the form and kept
		/// between openings. The empty delegate map makes each column fall back to case-insensitive
		/// text comparison.
		/// </summary>
		private static CustomListViewSorter _sorter = new CustomListViewSorter(new Dictionary<int, CustomListViewSorter.CompareDelegate>());
		/// <summary>
		/// Stays empty until Apply runs, and is null when the form was built with the parameterless
		/// constructor.
		/// </summary>
		public List<DaElementWithOptions> GetResult()
		{
			return _daElementsResult;
		}
		public DaCustomizationForm()
		{
			InitializeComponent();
		}
		internal DaCustomizationForm(Root root, List<Tuple<IBrowseElementDa, ItemDa>> daAllElements)
		{
			_root = root;
			_preventProgramModifyFlag = false;
			_daElementsResult = new List<DaElementWithOptions>();

			InitializeComponent();

			// Removing the handler before adding it keeps it attached exactly once.
			daMainList.PreviewKeyDown -= onDaMainListPreviewKeyDown;
			daMainList.PreviewKeyDown += onDaMainListPreviewKeyDown;

			// Index 0 must be the null "not set" entry, because trySetRuleCombo and the selection
			// handler treat index 0 that way.
			daRuleCombo.Items.Add(new RuleComboItem(null));
			daRuleCombo.Items.AddRange(_root.FindAllChildren<DaRule>(r => true, false).Select(r => new RuleComboItem(r)).ToArray());

			daMainList.ListViewItemSorter = _sorter;

			JaldeRen.GUIHelper.SetListViewDoubleBuffered(daMainList);

			// Batching the insert avoids a redraw for each row.
			daMainList.BeginUpdate();
			daMainList.Items.AddRange(daAllElements.Select(e => new DaItemListItem(e.Item1, e.Item2)).ToArray());
			daMainList.EndUpdate();
		}
		private void onDaMainListPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if(e.Control && e.KeyCode == Keys.A)
			{
				daMainList.BeginUpdate();
				_preventProgramModifyFlag = true;
				foreach(ListViewItem item in daMainList.Items)
				{
					item.Selected = true;
				}
				// Selecting every row and then calling the selection handler once brings the combo
				// and checkbox in line with the whole list.
				onDaMainListSelectedIndexChanged(daMainList, new EventArgs());
				_preventProgramModifyFlag = false;
				daMainList.EndUpdate();
			}
		}
		private void onMainListColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Clicking a new column sorts it ascending, and clicking the same column again flips
			// the order.
			if(_sorter.SortingColumnIndex != e.Column)
			{
				_sorter.SortingColumnIndex = e.Column;
				_sorter.SortingOrder = SortOrder.Ascending;
			}
			else
			{
				_sorter.SortingOrder = (_sorter.SortingOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending);
			}
			daMainList.Sort();
		}
		private void trySetRuleCombo(DaRule rule)
		{
			// skip 'NOT SET' value
			for(int i = 1; i < daRuleCombo.Items.Count; i++)
			{
				// Matches by reference against the rules that were loaded into the combo. A rule
				// it does not find falls through to "not set".
				if(((RuleComboItem)daRuleCombo.Items[i]).Rule == rule)
				{
					daRuleCombo.SelectedIndex = i;
					return;
				}
			}
			// set zero index: it's NOT SET value
			daRuleCombo.SelectedIndex = 0;
		}
		/// <summary>
		/// Example: with three rows selected and two of them monitoring, the checkbox becomes
		/// Indeterminate. If all three share one rule, that rule is selected; if their rules
		/// differ, the combo shows blank (index -1).
		/// </summary>
		private void onDaMainListSelectedIndexChanged(object sender, EventArgs e)
		{
			if(daMainList.SelectedItems.Count == 0)
			{
				daMonitoringCheck.Enabled = false;
				daRuleCombo.Enabled = false;
				return;
			}
			daMonitoringCheck.Enabled = true;
			daRuleCombo.Enabled = true;

			int checkedElementCnt = 0, monitoringElementCnt = 0;
			HashSet<DaRule> rules = new HashSet<DaRule>();
			foreach(DaItemListItem item in daMainList.SelectedItems)
			{
				if(item.Checked)
				{
					checkedElementCnt++;
				}
				if(item.Monitoring)
				{
					monitoringElementCnt++;
				}
				rules.Add(item.Rule);
			}

			// Without this flag, setting CheckState and SelectedIndex would fire the change
			// handlers and overwrite the selected rows with what is only a display value.
			_preventProgramModifyFlag = true;
			if(monitoringElementCnt == 0)
			{
				daMonitoringCheck.CheckState = CheckState.Unchecked;
			}
			else if(monitoringElementCnt == daMainList.SelectedItems.Count)
			{
				daMonitoringCheck.CheckState = CheckState.Checked;
			}
			else
			{
				daMonitoringCheck.CheckState = CheckState.Indeterminate;
			}
			if(rules.Count == 1)
			{
				if(rules.First() == null)
				{
					daRuleCombo.SelectedIndex = 0;
				}
				else
				{
					trySetRuleCombo(rules.First());
				}
			}
			else
			{
				daRuleCombo.SelectedIndex = -1;
			}
			_preventProgramModifyFlag = false;
		}
		private void onDaRuleComboSelectionChanged(object sender, EventArgs e)
		{
			// Index -1 is the blank shown for mixed rules, so nothing is written back.
			if(_preventProgramModifyFlag || daMainList.SelectedItems.Count == 0 || daRuleCombo.SelectedIndex == -1)
			{
				return;
			}

			RuleComboItem selectedItem = daRuleCombo.Items[daRuleCombo.SelectedIndex] as RuleComboItem;
			if(selectedItem == null) return;
			foreach(DaItemListItem item in daMainList.SelectedItems)
			{
				item.SetRule(selectedItem.Rule);
			}
		}
		private void onDaMonitoringCheckChanged(object sender, EventArgs e)
		{
			if(_preventProgramModifyFlag || daMainList.SelectedItems.Count == 0)
			{
				return;
			}

			foreach(DaItemListItem item in daMainList.SelectedItems)
			{
				item.SetMonitoring(daMonitoringCheck.Checked);
			}
		}
		private void onApplyButton(object sender, EventArgs e)
		{
			// Unchecked rows are left out, including existing items the user unchecked. An
			// existing instance that is not an ItemDa is passed as null.
			foreach(DaItemListItem item in daMainList.Items)
			{
				if(item.Checked)
				{
					_daElementsResult.Add(new DaElementWithOptions(item.Element, item.ExistedInstance as ItemDa, item.Rule, item.Monitoring));
				}
			}
			DialogResult = DialogResult.OK;
			Close();
		}
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DaCustomizationForm));
			daLayout = new TableLayoutPanel();
			daMainList = new ListView();
			daElementColumn = new ColumnHeader();
			daRuleColumn = new ColumnHeader();
			daMonitoringColumn = new ColumnHeader();
			daMonitoringCheck = new CheckBox();
			daRuleCombo = new ComboBox();
			daRuleLabel = new Label();
			applyButton = new Button();
			mainTab = new TabControl();
			daPage = new TabPage();
			daLayout.SuspendLayout();
			mainTab.SuspendLayout();
			daPage.SuspendLayout();
			SuspendLayout();

			daLayout.ColumnCount = 4;
			daLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
			daLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 250F));
			daLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			daLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
			daLayout.Controls.Add(applyButton, 3, 1);
			daLayout.Controls.Add(daRuleCombo, 1, 1);
			daLayout.Controls.Add(daRuleLabel, 0, 1);
			daLayout.Controls.Add(daMainList, 0, 0);
			daLayout.Controls.Add(daMonitoringCheck, 2, 1);
			daLayout.Dock = DockStyle.Fill;
			daLayout.Location = new Point(0, 0);
			daLayout.Name = "daLayout";
			daLayout.RowCount = 2;
			daLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			daLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
			daLayout.Size = new Size(560, 341);
			daLayout.TabIndex = 1;

			daMainList.BackColor = SystemColors.GradientInactiveCaption;
			daMainList.CheckBoxes = true;
			daMainList.Columns.AddRange(new ColumnHeader[] { daElementColumn, daRuleColumn, daMonitoringColumn });
			daLayout.SetColumnSpan(daMainList, 4);
			daMainList.Dock = DockStyle.Fill;
			daMainList.FullRowSelect = true;
			daMainList.GridLines = true;
			daMainList.HideSelection = false;
			daMainList.Location = new Point(0, 0);
			daMainList.Margin = new Padding(0);
			daMainList.Name = "daMainList";
			daMainList.Size = new Size(560, 317);
			daMainList.TabIndex = 0;
			daMainList.UseCompatibleStateImageBehavior = false;
			daMainList.View = View.Details;
			daMainList.ColumnClick += onMainListColumnClick;
			daMainList.SelectedIndexChanged += onDaMainListSelectedIndexChanged;

			daElementColumn.Text = "Element";
			daElementColumn.Width = 252;

			daRuleColumn.Text = "Rule";
			daRuleColumn.Width = 220;

			daMonitoringColumn.Text = "Monitoring";
			daMonitoringColumn.TextAlign = HorizontalAlignment.Center;
			daMonitoringColumn.Width = 64;

			daMonitoringCheck.Checked = true;
			daMonitoringCheck.CheckState = CheckState.Indeterminate;
			daMonitoringCheck.Dock = DockStyle.Fill;
			daMonitoringCheck.Enabled = false;
			daMonitoringCheck.Location = new Point(333, 320);
			daMonitoringCheck.Name = "daMonitoringCheck";
			daMonitoringCheck.Size = new Size(124, 18);
			daMonitoringCheck.TabIndex = 1;
			daMonitoringCheck.Text = "Monitoring";
			daMonitoringCheck.UseVisualStyleBackColor = true;
			daMonitoringCheck.CheckedChanged += onDaMonitoringCheckChanged;

			daRuleCombo.Dock = DockStyle.Fill;
			daRuleCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			daRuleCombo.Enabled = false;
			daRuleCombo.FormattingEnabled = true;
			daRuleCombo.Location = new Point(81, 318);
			daRuleCombo.Margin = new Padding(1, 1, 1, 0);
			daRuleCombo.Name = "daRuleCombo";
			daRuleCombo.Size = new Size(248, 21);
			daRuleCombo.TabIndex = 2;
			daRuleCombo.SelectedIndexChanged += onDaRuleComboSelectionChanged;

			daRuleLabel.Dock = DockStyle.Fill;
			daRuleLabel.Location = new Point(3, 317);
			daRuleLabel.Name = "daRuleLabel";
			daRuleLabel.Size = new Size(74, 24);
			daRuleLabel.TabIndex = 3;
			daRuleLabel.Text = "Rule";
			daRuleLabel.TextAlign = ContentAlignment.MiddleRight;

			applyButton.Dock = DockStyle.Fill;
			applyButton.Location = new Point(460, 317);
			applyButton.Margin = new Padding(0);
			applyButton.Name = "applyButton";
			applyButton.Size = new Size(100, 24);
			applyButton.TabIndex = 3;
			applyButton.Text = "Apply";
			applyButton.UseVisualStyleBackColor = true;
			applyButton.Click += onApplyButton;

			mainTab.Controls.Add(daPage);
			mainTab.Dock = DockStyle.Fill;
			mainTab.Location = new Point(0, 0);
			mainTab.Name = "mainTab";
			mainTab.SelectedIndex = 0;
			mainTab.Size = new Size(568, 367);
			mainTab.TabIndex = 4;

			daPage.BackColor = SystemColors.GradientActiveCaption;
			daPage.Controls.Add(daLayout);
			daPage.Location = new Point(4, 22);
			daPage.Margin = new Padding(0);
			daPage.Name = "daPage";
			daPage.Size = new Size(560, 341);
			daPage.TabIndex = 0;
			daPage.Text = "Data Access";

			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.ActiveCaption;
			ClientSize = new Size(568, 367);
			Controls.Add(mainTab);
			DoubleBuffered = true;
			Icon = (Icon)resources.GetObject("$this.Icon");
			Name = "TreeUpdateFinalForm";
			StartPosition = FormStartPosition.CenterParent;
			Text = "TreeUpdateFinalForm";
			daLayout.ResumeLayout(false);
			mainTab.ResumeLayout(false);
			daPage.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
	/// <summary>
	/// Sorts rows by the text of the current sort column, using a per-column delegate if one is
	/// registered.
	/// </summary>
	internal sealed class CustomListViewSorter : IComparer
	{
		internal delegate int CompareDelegate(object left, object right);
		private CaseInsensitiveComparer _defaultStringComparer;
		private Dictionary<int, CompareDelegate> _comparisonDelegatesSync;
		internal SortOrder SortingOrder { get; set; }
		internal int SortingColumnIndex { get; set; }
		internal CustomListViewSorter(Dictionary<int, CompareDelegate> comparersSync)
		{
			SortingColumnIndex = 0;
			SortingOrder = SortOrder.Ascending;
			_comparisonDelegatesSync = comparersSync;
			_defaultStringComparer = new CaseInsensitiveComparer();
		}
		public int Compare(object x, object y)
		{
			ListViewItem firstItem = x as ListViewItem;
			ListViewItem secondItem = y as ListViewItem;
			if(firstItem == null || secondItem == null)
			{
				return 0;
			}

			CompareDelegate compareDelegate;
			if(!_comparisonDelegatesSync.TryGetValue(SortingColumnIndex, out compareDelegate))
			{
				compareDelegate = _defaultStringComparer.Compare;
			}

			// Every row needs a subitem at SortingColumnIndex, or the indexer throws.
			int result = compareDelegate(firstItem.SubItems[SortingColumnIndex].Text, secondItem.SubItems[SortingColumnIndex].Text);
			switch(SortingOrder)
			{
				case SortOrder.Ascending: return result;
				case SortOrder.Descending: return -result;
				// SortOrder.None makes every pair compare as equal.
				default: return 0;
			}
		}
	}
	/// <summary>
	/// A row that already has an item starts blue and checked. Its monitoring is on when the stored
	/// value is "1" or "-1", and its rule is the one under the root whose CoreId matches the stored
	/// "rule_id".
	/// </summary>
	internal abstract class ElementListItem : ListViewItem
	{
		internal readonly ItemBase ExistedInstance;
		protected internal bool Monitoring { get; protected set; }
		protected internal DaRule Rule { get; protected set; }
		internal ElementListItem(string itemId, ItemBase existedItem) : base(itemId)
		{
			ExistedInstance = existedItem;
			Checked = false;
			Monitoring = false;
			Rule = null;

			if(ExistedInstance != null)
			{
				ForeColor = Color.Blue;
				Checked = true;
				if(ExistedInstance.DrarerexParams.GetParam("monitoring") == "1" ||
					ExistedInstance.DrarerexParams.GetParam("monitoring") == "-1")
				{
					Monitoring = true;
				}

				string ruleId = ExistedInstance.DrarerexParams.GetParam("rule_id");
				Rule = ExistedInstance.GetParent<Root>().FindFirstChild<DaRule>(r => r.CoreId == ruleId, false);
			}
		}
	}
}
