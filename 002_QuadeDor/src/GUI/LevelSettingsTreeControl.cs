/*
 * Edits the access settings of one access level as a tree, with one group node per reader type
 * plus a separate group for settings whose reader is missing. Selecting a setting node fills the
 * reader, time zone and flag editors below the tree, and editing them writes straight into that
 * setting. Additions and removals go through the base class (tryAddSettings, tryRemoveSettings,
 * getSettings, getUnusedReaders). The tree is then patched or rebuilt, and updateMenus re-enables
 * the add and clear commands. While the code fills the editors itself, _preventUIChanges is raised
 * so their change handlers do not write back into the selected setting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.StorageObjects;
using JaldeRen;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Tree version of accesslevel settings manager.
	/// </summary>
	internal class LevelSettingsTreeControl : LevelSettingsControl, ISettingsManager
	{
		#region Interface

		/// <summary>
		/// Only builds the controls: no handlers, menus or tree contents are set up, and _addMenus
		/// and _addMenuOwner stay unset.
		/// </summary>
		internal LevelSettingsTreeControl()
			: base(null)
		{
			InitializeComponent();
		}

		/// <param name="level">Редактируемый уровень.</param>
		internal LevelSettingsTreeControl(AccessLevel level, AccessSetting selectedSetting)
			: base(level)
		{
			InitializeComponent();
			treeAddbutton.Click += onTreeAddbutton;
			treeCleanbutton.Click += onTreeCleanbutton;
			levelSettingsTree.SizeChanged += onLevelSettingsTreeSizeChanged;

			_preventUIChanges = false;

			var storage = CoreSingleton.Get().Storage;

			// Keeps only object types for which storage holds at least one reader, so the add menu
			// never offers a type with no readers.
			var infos = storage.ObjParamsInfos
				.Where(ti => storage.Readers.Any(r => r.CoreType == ti.Key))
				.Select(ti => ti.Value)
				.ToList();

			// One menu item per reader type, keyed by CoreType and falling back to the common
			// reader icon; clicking it adds settings limited to that type.
			_addMenus = infos.ToDictionary(p => p.CoreType, p =>
				new ToolStripMenuItem(p.TypeName, p.Icon ?? Resources.reader_common, (s, e) => addTypedSettings(p.CoreType))
			);

			// Clicking the parent item itself passes null, which places no type filter on the
			// added settings.
			_addMenuOwner = new ToolStripMenuItem(Resources.GUIAlModMenuListAdd, Resources.misc_select, (s, e) => addTypedSettings(null));
			_addMenuOwner.DropDownItems.AddRange(_addMenus.Values.ToArray());

			levelSettingsTree.ContextMenuStrip = new ContextMenuStrip();
			levelSettingsTree.ContextMenuStrip.Items.Add(_addMenuOwner);

			// updateMenus needs the menus built above; refreshSettings then fills the tree and
			// selects selectedSetting if it is found.
			updateMenus();
			refreshSettings(selectedSetting);

			// Editor handlers are attached only after the first refreshSettings, so filling the
			// editors for the initial selection does not run them.
			levelNotDownloadCheck.CheckedChanged += someCheckChanged;
			levelAccessPointCombo.SelectedValueChanged += onAccessPointChanged;
			levelArmCheck.CheckedChanged += someCheckChanged;
			levelDisarmCheck.CheckedChanged += someCheckChanged;
			levelNotDownloadCheck.CheckedChanged += someCheckChanged;
			levelTimezoneCombo.SelectedValueChanged += onTimezoneChanged;
			levelSettingsTree.AfterSelect += afterSelectNode;
			levelSelectAccessPointButton.Click += onAccessPointSearch;
			levelSelectTimezoneButton.Click += onTimezoneSearch;

			GUIHelper.SetTreeViewDoubleBuffered(levelSettingsTree);

			Utils.SetupReadersTreeImageList(levelSettingsTree);
		}

		private void onTreeCleanbutton(object sender, EventArgs e)
		{
			// The tree and editors are cleared only if the base class actually removed every
			// setting; otherwise nothing changes.
			if (tryRemoveSettings(getSettings().ToArray()))
			{
				levelSettingsTree.Nodes.Clear();
				showLevelSettings(null);
			}
		}

		/// <summary>
		/// Merges newly added settings into the existing tree instead of rebuilding it. For
		/// example, with an X group present and two X settings and one Y setting returned, the two
		/// are appended under X and a new Y group is created. Settings with no reader are not added
		/// to the tree.
		/// </summary>
		private void addTypedSettings(string readerType)
		{
			List<AccessSetting> res;
			if (!tryAddSettings(readerType, out res)) return;
			var dbReadingGroup = new Dictionary<string, ReaderGroupTreeNode>();

			// Every root node is expected to be a ReaderGroupTreeNode; the unknown-reader group is
			// keyed by an empty string.
			foreach (ReaderGroupTreeNode group in levelSettingsTree.Nodes)
			{
				dbReadingGroup[group.ReaderType] = group;
			}

			levelSettingsTree.BeginUpdate();
			foreach (var group in res.Where(s => s.Reader != null).GroupBy(s => s.Reader.CoreType))
			{
				ReaderGroupTreeNode gNode;
				if (!dbReadingGroup.TryGetValue(group.Key, out gNode))
				{
					gNode = new ReaderGroupTreeNode(group.First().Reader.DBInfo.TypeName, group.Key, this);
					dbReadingGroup[group.Key] = gNode;
					levelSettingsTree.Nodes.Add(gNode);
				}

				gNode.Nodes.AddRange(group.Select(setting => new SettingTreeNode(setting, this)).ToArray<TreeNode>());
			}

			levelSettingsTree.ExpandAll();
			levelSettingsTree.EndUpdate();
		}

		private void onTreeAddbutton(object sender, EventArgs e)
		{
			addTypedSettings(null);
		}

		private void onLevelSettingsTreeSizeChanged(object sender, EventArgs e)
		{
			// Keeps the add button at the tree's top-right corner and the clear button at its
			// bottom-right: x = tree width − button width − right margin.
			treeAddbutton.Location = new System.Drawing.Point(levelSettingsTree.Width - treeAddbutton.Width - treeAddbutton.Margin.Right, 0);
			treeCleanbutton.Location = new System.Drawing.Point(levelSettingsTree.Width - treeCleanbutton.Width - treeCleanbutton.Margin.Right, levelSettingsTree.Height - treeCleanbutton.Height - treeCleanbutton.Margin.Bottom);
		}

		/// <summary>
		/// Enables a type's menu item only when an unused reader of that type exists, and the
		/// parent item when any child is enabled. The add button needs any unused reader, and the
		/// clear button needs at least one setting.
		/// </summary>
		protected override void updateMenus()
		{
			var unusedReaders = getUnusedReaders();
			var anyEnabledMenu = false;

			foreach (var menuPair in _addMenus)
			{
				var hasUnusedReader = unusedReaders.Any(r => r.CoreType == menuPair.Key);
				menuPair.Value.Enabled = hasUnusedReader;
				anyEnabledMenu |= hasUnusedReader;
			}

			_addMenuOwner.Enabled = anyEnabledMenu;
			treeAddbutton.Enabled = unusedReaders.Count > 0;
			treeCleanbutton.Enabled = getSettings().Any();
		}

		private void setSettingsEnabled(bool isEnabled)
		{
			// Raised so that blanking the editors below does not fire writes into the selected
			// setting.
			_preventUIChanges = true;

			if (!isEnabled)
			{
				levelAccessPointCombo.SelectedItem = null;
				levelTimezoneCombo.SelectedItem = null;
				levelArmCheck.Checked = false;
				levelDisarmCheck.Checked = false;
				levelNotDownloadCheck.Checked = false;
			}
			levelAccessPointCombo.Enabled = isEnabled;
			levelTimezoneCombo.Enabled = isEnabled;
			levelSelectAccessPointButton.Enabled = isEnabled;
			levelSelectTimezoneButton.Enabled = isEnabled;
			levelArmCheck.Enabled = isEnabled;
			levelDisarmCheck.Enabled = isEnabled;
			levelNotDownloadCheck.Enabled = isEnabled;

			_preventUIChanges = false;
		}

		private void afterSelectNode(object sender, TreeViewEventArgs e)
		{
			showLevelSettings(e.Node as SettingTreeNode);
		}

		/// <summary>
		/// A cleared combo selection gives null, which is stored as the setting's time zone; the
		/// node text is refreshed to show the change.
		/// </summary>
		private void onTimezoneChanged(object sender, EventArgs e)
		{
			if (_preventUIChanges)
				return;

			var node = levelSettingsTree.SelectedNode as SettingTreeNode;
			if (node != null)
			{
				var timezone = levelTimezoneCombo.SelectedItem as Timezone;
				if (node.Settings.TimeZone != timezone)
				{
					node.Settings.TimeZone = timezone;
					node.UpdateText();
				}
			}
		}

		/// <summary>
		/// Показать настройки уровня на UI.
		/// </summary>
		/// <param name="node">Узел настройки.</param>
		private void showLevelSettings(SettingTreeNode node)
		{
			// A null node (a group node or no selection) disables and blanks every editor.
			if (node == null)
			{
				setSettingsEnabled(false);
				return;
			}

			levelArmCheck.Checked = node.Settings.Arm;
			levelDisarmCheck.Checked = node.Settings.Disarm;
			levelNotDownloadCheck.Checked = node.Settings.DownloadCards;

			// список доступных зон
			levelTimezoneCombo.Items.Clear();
			var stor = CoreSingleton.Get().Storage;
			var attgdr = CoreSingleton.Get().ATTGDR;
			// Always and Never are offered when the ATTGDR flags allow them, or when the setting
			// already uses them, so the current value can still be shown and selected.
			if (attgdr.AlwaysTimeZoneAccessible || node.Settings.TimeZone == Timezone.Always)
				levelTimezoneCombo.Items.Add(Timezone.Always);
			if (attgdr.NeverTimeZoneAccessible || node.Settings.TimeZone == Timezone.Never)
				levelTimezoneCombo.Items.Add(Timezone.Never);
			foreach (Timezone tz in stor.TimeZones)
				if (tz == node.Settings.TimeZone || tz.IsAccessibleForUser())
					levelTimezoneCombo.Items.Add(tz);
			// выбираем текущую
			levelTimezoneCombo.SelectedItem = node.Settings.TimeZone;

			levelAccessPointCombo.Items.Clear();
			// Offers the unused readers of the current reader's type plus the current reader
			// itself.
			levelAccessPointCombo.Items.AddRange(getUnusedReaders(node.Settings.Reader == null ? null : node.Settings.Reader.CoreType).ToArray());
			if (node.Settings.Reader != null)
				levelAccessPointCombo.Items.Add(node.Settings.Reader);
			// выбираем текущую точку доступа
			levelAccessPointCombo.SelectedItem = node.Settings.Reader;

			setSettingsEnabled(true);
		}

		/// <summary>
		/// Rebuilds the whole tree: the unknown-reader group first, then one group per CoreType,
		/// all expanded and then sorted. Selecting the matching node raises AfterSelect, which
		/// fills the editors; with no match the editors are disabled.
		/// </summary>
		protected override void refreshSettings(AccessSetting settingToSelect)
		{
			levelSettingsTree.BeginUpdate();

			levelSettingsTree.Nodes.Clear();

			var unknowns = getSettings()
				.Where(s => s.Reader == null)
				.ToList();

			if (unknowns.Count > 0)
			{
				var group = new ReaderGroupTreeNode(Resources.GUIUnknownAccessPoint, string.Empty, this);
				group.Nodes.AddRange(unknowns.Select(setting => new SettingTreeNode(setting, this)).ToArray<TreeNode>());
				levelSettingsTree.Nodes.Add(group);
			}

			var all = getSettings()
				.Where(s => s.Reader != null)
				.GroupBy(s => s.Reader.CoreType)
				.ToList();

			SettingTreeNode settingToSelectNode = null;

			foreach (var group in all)
			{
				var dbReadingGroup = new ReaderGroupTreeNode(group.First().Reader.DBInfo.TypeName, group.Key, this);

				foreach (var setting in group)
				{
					var sNode = new SettingTreeNode(setting, this);
					if (settingToSelect != null && setting == settingToSelect)
						settingToSelectNode = sNode;
					dbReadingGroup.Nodes.Add(sNode);
				}

				levelSettingsTree.Nodes.Add(dbReadingGroup);
			}

			levelSettingsTree.ExpandAll();
			levelSettingsTree.EndUpdate();
			// Sorting runs after EndUpdate, so nodes are reordered after the tree has been
			// redrawn.
			levelSettingsTree.Sort();

			updateMenus();

			if (settingToSelectNode != null)
				levelSettingsTree.SelectedNode = settingToSelectNode;
			else
				showLevelSettings(null);
		}

		/// <summary>
		/// Routes each checkbox by the Tag string set in InitializeComponent ("Arm", "Disarm",
		/// "DownloadCards"); other tags change nothing. A setting node must be selected, because
		/// the editors are enabled only in that state.
		/// </summary>
		private void someCheckChanged(object sender, EventArgs e)
		{
			if (_preventUIChanges)
				return;

			var node = (levelSettingsTree.SelectedNode as SettingTreeNode);
			var settings = (node).Settings;

			var control = sender as CheckBox;
			switch (control.Tag as string)
			{
				case "Arm":
					{
						settings.Arm = control.Checked;
					}
					break;

				case "Disarm":
					{
						settings.Disarm = control.Checked;
					}
					break;

				case "DownloadCards":
					{
						settings.DownloadCards = control.Checked;
					}
					break;
			}
		}

		private void onAccessPointChanged(object sender, EventArgs e)
		{
			if (_preventUIChanges)
				return;

			var currentNode = (levelSettingsTree.SelectedNode as SettingTreeNode);
			var newReader = levelAccessPointCombo.SelectedItem as Reader;
			if (newReader == null || currentNode.Settings.Reader == newReader)
				return;

			var needReloadTree = currentNode.Settings.Reader != newReader;

			// Changing the reader can move the setting to another type group, so the tree is
			// rebuilt with this setting reselected.
			currentNode.Settings.Reader = newReader;

			if (needReloadTree)
			{
				refreshSettings(currentNode.Settings);
			}
			else
			{
				currentNode.UpdateText();
			}
		}

		private void onTimezoneSearch(object sender, EventArgs e)
		{
			var node = (levelSettingsTree.SelectedNode as SettingTreeNode);
			var searchForm = ObjListSearchFormBase<Timezone>.CreateTimezoneSearchForm();
			Timezone result;

			// Only the combo selection is set here; the combo's change handler then writes the
			// time zone into the setting.
			if (searchForm.DoSearch(out result))
			{
				if (node.Settings.TimeZone != result)
					levelTimezoneCombo.SelectedItem = result;
			}
		}

		private void onAccessPointSearch(object sender, EventArgs e)
		{
			var node = (levelSettingsTree.SelectedNode as SettingTreeNode);

			// Offers the same reader list as the combo, and only the first chosen reader is used.
			var frm = new AccessPoinSearchForm(getUnusedReaders(node.Settings.Reader == null ? null : node.Settings.Reader.CoreType), false, true);

			if (frm.ShowDialog() == DialogResult.OK)
			{
				var reader = frm.GetResult().First();
				if (node.Settings.Reader != reader)
					levelAccessPointCombo.SelectedItem = reader;
			}
		}

		/// <summary>
		/// A node whose setting has no reader passes null, so the added settings are not limited to
		/// one type.
		/// </summary>
		public void ProcessAddSetting(SettingTreeNode settingNode)
		{
			addTypedSettings(settingNode?.Settings.Reader?.CoreType);
		}

		public void ProcessRemoveSetting(SettingTreeNode settingNode)
		{
			// After removal, a group left with no children is dropped as well, and the editors are
			// blanked.
			if (tryRemoveSettings(new[] { settingNode.Settings }))
			{
				var g = settingNode.Parent as ReaderGroupTreeNode;
				g.Nodes.Remove(settingNode);
				if (g.Nodes.Count <= 0)
					levelSettingsTree.Nodes.Remove(g);

				showLevelSettings(null);
			}
		}

		public void ProcessAddSetting(ReaderGroupTreeNode groupNode)
		{
			addTypedSettings(groupNode.ReaderType);
		}

		public void ProcessRemoveGroup(ReaderGroupTreeNode groupNode)
		{
			// Removes every setting of the group's reader type through the type-based base
			// overload.
			if (tryRemoveSettings(groupNode.ReaderType))
			{
				levelSettingsTree.Nodes.Remove(groupNode);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion
		#region Implementation

		/// <summary>
		/// Parent add menu item; its own click adds settings of any type.
		/// </summary>
		private readonly ToolStripMenuItem _addMenuOwner;
		/// <summary>
		/// Type menu items keyed by reader CoreType, enabled by updateMenus.
		/// </summary>
		private Dictionary<string, ToolStripMenuItem> _addMenus;
		/// <summary>
		/// True while code fills the editors; change handlers return early while it is set.
		/// </summary>
		private bool _preventUIChanges;

		#endregion

		#region Controls components
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label levelAccessPointLabel;
		private System.Windows.Forms.CheckBox levelNotDownloadCheck;
		private System.Windows.Forms.ComboBox levelAccessPointCombo;
		private System.Windows.Forms.CheckBox levelDisarmCheck;
		private System.Windows.Forms.CheckBox levelArmCheck;
		private System.Windows.Forms.ComboBox levelTimezoneCombo;
		private System.Windows.Forms.Label levelTimezoneLabel;
		private AM.GUI.Theme.ColorizedTreeView levelSettingsTree;
		private System.Windows.Forms.TableLayoutPanel mainLayout;
		private AM.GUI.Theme.ColorizedButton levelSelectAccessPointButton;
		private AM.GUI.Theme.ColorizedButton levelSelectTimezoneButton;
		private AM.GUI.Theme.ColorizedButton treeAddbutton;
		private AM.GUI.Theme.ColorizedButton treeCleanbutton;
		private System.Windows.Forms.ToolTip buttonsToolTip;

		/// <summary>
		/// Lays out a 7-column, 4-row grid with the tree spanning row 0. The checkbox Tag values
		/// set here are the keys that someCheckChanged switches on.
		/// </summary>
		private void InitializeComponent()
		{
			this.levelAccessPointLabel = new System.Windows.Forms.Label();
			this.levelNotDownloadCheck = new System.Windows.Forms.CheckBox();
			this.levelAccessPointCombo = new System.Windows.Forms.ComboBox();
			this.levelDisarmCheck = new System.Windows.Forms.CheckBox();
			this.levelArmCheck = new System.Windows.Forms.CheckBox();
			this.levelTimezoneCombo = new System.Windows.Forms.ComboBox();
			this.levelTimezoneLabel = new System.Windows.Forms.Label();
			this.levelSettingsTree = new AM.GUI.Theme.ColorizedTreeView();
			this.treeAddbutton = new AM.GUI.Theme.ColorizedButton();
			this.treeCleanbutton = new AM.GUI.Theme.ColorizedButton();
			this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.levelSelectAccessPointButton = new AM.GUI.Theme.ColorizedButton();
			this.levelSelectTimezoneButton = new AM.GUI.Theme.ColorizedButton();
			this.buttonsToolTip = new System.Windows.Forms.ToolTip();
			this.mainLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// levelAccessPointLabel
			// 
			this.mainLayout.SetColumnSpan(this.levelAccessPointLabel, 3);
			this.levelAccessPointLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelAccessPointLabel.Location = new System.Drawing.Point(3, 341);
			this.levelAccessPointLabel.Name = "levelAccessPointLabel";
			this.levelAccessPointLabel.Size = new System.Drawing.Size(94, 26);
			this.levelAccessPointLabel.TabIndex = 26;
			this.levelAccessPointLabel.Text = QuadeDor.account_manager_run.Properties.Resources.AccessPoint;
			this.levelAccessPointLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// levelNotDownloadCheck
			// 
			this.levelNotDownloadCheck.AutoSize = true;
			this.mainLayout.SetColumnSpan(this.levelNotDownloadCheck, 2);
			this.levelNotDownloadCheck.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelNotDownloadCheck.Location = new System.Drawing.Point(311, 396);
			this.levelNotDownloadCheck.Name = "levelNotDownloadCheck";
			this.levelNotDownloadCheck.Size = new System.Drawing.Size(101, 20);
			this.levelNotDownloadCheck.TabIndex = 31;
			this.levelNotDownloadCheck.Tag = "DownloadCards";
			this.levelNotDownloadCheck.Text = QuadeDor.account_manager_run.Properties.Resources.GUIIntervalDND;
			this.levelNotDownloadCheck.UseVisualStyleBackColor = true;
			// 
			// levelAccessPointCombo
			// 
			this.mainLayout.SetColumnSpan(this.levelAccessPointCombo, 3);
			this.levelAccessPointCombo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelAccessPointCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.levelAccessPointCombo.FormattingEnabled = true;
			this.levelAccessPointCombo.Location = new System.Drawing.Point(103, 344);
			this.levelAccessPointCombo.Name = "levelAccessPointCombo";
			this.levelAccessPointCombo.Size = new System.Drawing.Size(282, 21);
			this.levelAccessPointCombo.TabIndex = 25;
			// 
			// levelDisarmCheck
			// 
			this.levelDisarmCheck.AutoSize = true;
			this.levelDisarmCheck.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelDisarmCheck.Location = new System.Drawing.Point(207, 396);
			this.levelDisarmCheck.Name = "levelDisarmCheck";
			this.levelDisarmCheck.Size = new System.Drawing.Size(98, 20);
			this.levelDisarmCheck.TabIndex = 30;
			this.levelDisarmCheck.Tag = "Disarm";
			this.levelDisarmCheck.Text = QuadeDor.account_manager_run.Properties.Resources.GUIIntervalDisarm;
			this.levelDisarmCheck.UseVisualStyleBackColor = true;
			// 
			// levelArmCheck
			// 
			this.levelArmCheck.AutoSize = true;
			this.levelArmCheck.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelArmCheck.Location = new System.Drawing.Point(103, 396);
			this.levelArmCheck.Name = "levelArmCheck";
			this.levelArmCheck.Size = new System.Drawing.Size(98, 20);
			this.levelArmCheck.TabIndex = 29;
			this.levelArmCheck.Tag = "Arm";
			this.levelArmCheck.Text = QuadeDor.account_manager_run.Properties.Resources.GUIIntervalArm;
			this.levelArmCheck.UseVisualStyleBackColor = true;
			// 
			// levelTimezoneCombo
			// 
			this.mainLayout.SetColumnSpan(this.levelTimezoneCombo, 3);
			this.levelTimezoneCombo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelTimezoneCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.levelTimezoneCombo.FormattingEnabled = true;
			this.levelTimezoneCombo.Location = new System.Drawing.Point(103, 370);
			this.levelTimezoneCombo.Name = "levelTimezoneCombo";
			this.levelTimezoneCombo.Size = new System.Drawing.Size(282, 21);
			this.levelTimezoneCombo.TabIndex = 27;
			// 
			// levelTimezoneLabel
			// 
			this.mainLayout.SetColumnSpan(this.levelTimezoneLabel, 3);
			this.levelTimezoneLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelTimezoneLabel.Location = new System.Drawing.Point(3, 367);
			this.levelTimezoneLabel.Name = "levelTimezoneLabel";
			this.levelTimezoneLabel.Size = new System.Drawing.Size(94, 26);
			this.levelTimezoneLabel.TabIndex = 28;
			this.levelTimezoneLabel.Text = QuadeDor.account_manager_run.Properties.Resources.TimeZone;
			this.levelTimezoneLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// levelSettingsTree
			// 
			this.mainLayout.SetColumnSpan(this.levelSettingsTree, 7);
			this.levelSettingsTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelSettingsTree.FullRowSelect = true;
			this.levelSettingsTree.HideSelection = false;
			this.levelSettingsTree.Location = new System.Drawing.Point(0, 0);
			this.levelSettingsTree.Margin = new System.Windows.Forms.Padding(0);
			this.levelSettingsTree.Name = "levelSettingsTree";
			this.levelSettingsTree.Size = new System.Drawing.Size(415, 341);
			this.levelSettingsTree.TabIndex = 32;
			// 
			// treeAddbutton
			// 
			this.treeAddbutton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeAddbutton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_add;
			this.treeAddbutton.Size = new System.Drawing.Size(25, 23);
			this.treeAddbutton.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
			this.treeAddbutton.Name = "treeAddbutton";
			this.treeAddbutton.UseVisualStyleBackColor = true;
			this.buttonsToolTip.SetToolTip(this.treeAddbutton, QuadeDor.account_manager_run.Properties.Resources.GUIAlModMenuListAdd);
			// 
			// treeCleanbutton
			// 
			this.treeCleanbutton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeCleanbutton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_clear;
			this.treeCleanbutton.Size = new System.Drawing.Size(25, 23);
			this.treeCleanbutton.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
			this.treeCleanbutton.Name = "treeCleanbutton";
			this.treeCleanbutton.UseVisualStyleBackColor = true;
			this.buttonsToolTip.SetToolTip(this.treeCleanbutton, QuadeDor.account_manager_run.Properties.Resources.GUIAlModMenuRemoveAll);
			// 
			// mainLayout
			// 
			this.mainLayout.ColumnCount = 7;
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 46F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 36F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 36F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.Controls.Add(this.levelSettingsTree, 0, 0);
			this.mainLayout.Controls.Add(this.levelAccessPointLabel, 0, 1);
			this.mainLayout.Controls.Add(this.levelTimezoneLabel, 0, 2);
			this.mainLayout.Controls.Add(this.levelTimezoneCombo, 3, 2);
			this.mainLayout.Controls.Add(this.levelAccessPointCombo, 3, 1);
			this.mainLayout.Controls.Add(this.levelNotDownloadCheck, 5, 3);
			this.mainLayout.Controls.Add(this.levelDisarmCheck, 4, 3);
			this.mainLayout.Controls.Add(this.levelArmCheck, 3, 3);
			this.mainLayout.Controls.Add(this.treeCleanbutton, 0, 3);
			this.mainLayout.Controls.Add(this.treeAddbutton, 1, 3);
			this.mainLayout.Controls.Add(this.levelSelectAccessPointButton, 6, 1);
			this.mainLayout.Controls.Add(this.levelSelectTimezoneButton, 6, 2);
			this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainLayout.Location = new System.Drawing.Point(0, 0);
			this.mainLayout.Name = "mainLayout";
			this.mainLayout.RowCount = 4;
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.mainLayout.Size = new System.Drawing.Size(415, 419);
			this.mainLayout.TabIndex = 33;
			// 
			// levelSelectAccessPointButton
			// 
			this.levelSelectAccessPointButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelSelectAccessPointButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_search;
			this.levelSelectAccessPointButton.Location = new System.Drawing.Point(389, 343);
			this.levelSelectAccessPointButton.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
			this.levelSelectAccessPointButton.Name = "levelSelectAccessPointButton";

			this.levelSelectAccessPointButton.Size = new System.Drawing.Size(25, 23);
			this.levelSelectAccessPointButton.TabIndex = 33;
			this.levelSelectAccessPointButton.UseVisualStyleBackColor = true;

			// 
			// levelSelectTimezoneButton
			// 
			this.levelSelectTimezoneButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelSelectTimezoneButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_search;
			this.levelSelectTimezoneButton.Location = new System.Drawing.Point(389, 369);
			this.levelSelectTimezoneButton.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
			this.levelSelectTimezoneButton.Name = "levelSelectTimezoneButton";

			this.levelSelectTimezoneButton.Size = new System.Drawing.Size(25, 23);

			this.levelSelectTimezoneButton.TabIndex = 34;
			this.levelSelectTimezoneButton.UseVisualStyleBackColor = true;

			// 
			// LevelSettingsTreeControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mainLayout);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "LevelSettingsTreeControl";
			this.Size = new System.Drawing.Size(415, 419);
			this.mainLayout.ResumeLayout(false);
			this.mainLayout.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

	}
}
