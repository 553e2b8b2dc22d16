/*
 * Shows the access settings of one access level in a list view and edits the selected ones through
 * the combos and three-state checkboxes below it. The constructor builds Add and Select context
 * menus from parameter infos whose type some reader in storage has. It then loads the list and
 * wires the handlers. Choosing rows in the list feeds showLevelSettings, which fills the editors.
 * Editor events write their values back into each selected setting and refresh its row. The shared
 * _preventUIChanges flag makes those handlers return early while the code itself is setting editor
 * values or list selection.
 */
using QuadeDor.StorageObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	internal class LevelSettingsListControl : LevelSettingsControl
	{
		private readonly ToolStripMenuItem _removeMenu;
		private readonly ToolStripMenuItem _selectMenuOwner;
		private readonly ToolStripMenuItem _addMenuOwner;
		/// <summary>
		/// Keyed by reader core type, each item adds a setting of its own type. updateMenus enables
		/// an item only while an unused reader of that type exists.
		/// </summary>
		private Dictionary<string, ToolStripMenuItem> _addMenus;
		/// <summary>
		/// Same keys as _addMenus; updateMenus shows an item only while getUsedTypes reports that
		/// type.
		/// </summary>
		private Dictionary<string, ToolStripMenuItem> _selectMenus;
		/// <summary>
		/// While true, onTimezoneChanged, someCheckClick, onAccessPointChanged and
		/// onLevelSettingsListMouseUp return without touching any setting.
		/// </summary>
		private bool _preventUIChanges;
		private CustomListViewSorter _customSorter;

		/// <summary>
		/// Builds only the designer layout. The menu fields and the sorter stay null and no
		/// handlers are attached.
		/// </summary>
		internal LevelSettingsListControl()
			: base(null)
		{
			InitializeComponent();
			return;
		}

		internal LevelSettingsListControl(AccessLevel level, AccessSetting selectedSetting)
			: base(level)
		{
			InitializeComponent();
			_preventUIChanges = false;

			Storage storage = CoreSingleton.Get().Storage;
			// Keeps only infos whose key equals the CoreType of at least one stored reader. For
			// example, with infos for types A, B and C and readers only of A and C, both menus get
			// items for A and C alone.
			Dictionary<string, StorageParamsObject.Info> validInfos = storage.ObjParamsInfos.Where(info => storage.Readers.Any(r => r.CoreType == info.Key)).ToDictionary(k => k.Key, v => v.Value);
			// Each lambda captures its own type key. Infos without an icon fall back to the common
			// reader image.
			_addMenus = validInfos.ToDictionary(k => k.Key, v => new ToolStripMenuItem(v.Value.TypeName, v.Value.Icon ?? account_manager_run.Properties.Resources.reader_common, (s, e) => onAddSetting(v.Key)));
			_selectMenus = validInfos.ToDictionary(k => k.Key, v => new ToolStripMenuItem(v.Value.TypeName, v.Value.Icon ?? account_manager_run.Properties.Resources.reader_common, (s, e) => onSelect(v.Key)));
			_removeMenu = new ToolStripMenuItem(account_manager_run.Properties.Resources.GUICommonMenuRemove, account_manager_run.Properties.Resources.misc_cancel, onRemoveSetting);
			_selectMenuOwner = new ToolStripMenuItem(account_manager_run.Properties.Resources.GUIAlModMenuListSelect, account_manager_run.Properties.Resources.misc_select);
			// The empty string makes onSelect's predicate match every row.
			_selectMenuOwner.DropDownItems.Add(new ToolStripMenuItem(account_manager_run.Properties.Resources.GUIAlModMenuListSelectAll, null, (s, e) => onSelect(string.Empty)));
			_selectMenuOwner.DropDownItems.AddRange(_selectMenus.Values.ToArray());
			_addMenuOwner = new ToolStripMenuItem(account_manager_run.Properties.Resources.GUIAlModMenuListAdd, account_manager_run.Properties.Resources.misc_add, (s, e) => onAddSetting(string.Empty));
			// Add sub-items are ordered by their display text, while Select sub-items keep
			// dictionary order.
			_addMenuOwner.DropDownItems.AddRange(_addMenus.Values.OrderBy(tn => tn.Text).ToArray());

			var cms = new ContextMenuStrip();
			cms.Items.Add(_removeMenu);
			cms.Items.Add(_addMenuOwner);
			cms.Items.Add(_selectMenuOwner);
			levelSettingsList.ContextMenuStrip = cms;
			// The sorter starts with an empty column-to-delegate map;
			// onLevelSettingsListColumnClick changes its column.
			_customSorter = new TextListViewSorter(new Dictionary<int, TextListViewSorter.CompareDelegate>());
			levelSettingsList.ListViewItemSorter = _customSorter;
			levelSettingsList.ColumnClick += onLevelSettingsListColumnClick;
			updateMenus();
			// refreshSettings marks the matching row selected but does not fill the editors, so
			// the explicit showLevelSettings call that follows is needed.
			refreshSettings(selectedSetting);
			showLevelSettings(selectedSetting);
			rebuildListContextMenuVisibility();

			// Handlers are attached only after the list and editors are filled, so that filling
			// fires no write-backs.
			levelAccessPointCombo.SelectedValueChanged += onAccessPointChanged;
			levelArmCheck.Click += someCheckClick;
			levelDisarmCheck.Click += someCheckClick;
			levelNotDownloadCheck.Click += someCheckClick;
			levelTimezoneCombo.SelectedValueChanged += onTimezoneChanged;
			levelSettingsList.MouseUp += onLevelSettingsListMouseUp;
			levelSelectAccessPointButton.Click += onAccessPointSearch;
			levelSelectTimezoneButton.Click += onTimezoneSearch;

			JaldeRen.GUIHelper.SetListViewDoubleBuffered(levelSettingsList);
			Utils.SetupReadersListImageList(levelSettingsList);
			return;
		}

		private void onLevelSettingsListColumnClick(object sender, ColumnClickEventArgs e)
		{
			levelSettingsList.ChangeSortByColumnIndex(_customSorter, e.Column);
			return;
		}

		/// <summary>
		/// Hides Remove when no row is selected; otherwise shows both Remove and Select. Select is
		/// never hidden here.
		/// </summary>
		private void rebuildListContextMenuVisibility()
		{
			if (levelSettingsList.SelectedItems.Count == 0)
			{
				_removeMenu.Visible = false;
				return;
			}
			_removeMenu.Visible = true;
			_selectMenuOwner.Visible = true;
			return;
		}

		/// <summary>
		/// For example, if the only unused readers are of type A, only A's Add item is enabled. The
		/// Add parent then stays enabled because at least one child is.
		/// </summary>
		protected override void updateMenus()
		{
			List<Reader> freeReaders = getUnusedReaders();
			bool nowEnabled = false;
			foreach (KeyValuePair<string, ToolStripMenuItem> menuPair in _addMenus)
			{
				bool enabled = freeReaders.Any(r => r.CoreType == menuPair.Key);
				menuPair.Value.Enabled = enabled;
				nowEnabled |= enabled;
			}
			_addMenuOwner.Enabled = nowEnabled;
			HashSet<string> usedTypes = getUsedTypes();
			foreach (KeyValuePair<string, ToolStripMenuItem> menuPair in _selectMenus)
			{
				menuPair.Value.Visible = usedTypes.Contains(menuPair.Key);
			}
			return;
		}

		/// <summary>
		/// The predicate decides each row's selection, and Selected is written only where it
		/// differs. Callers already inside their own flag or BeginUpdate pass false for those. The
		/// flag is reset to false afterwards, not restored to its earlier value.
		/// </summary>
		private void selectItemsAndShowSettings(bool preventUIChanges, bool freeze, Func<SettingsListItem, bool> predicate)
		{
			if (preventUIChanges)
			{
				_preventUIChanges = true;
			}
			if (freeze)
			{
				levelSettingsList.BeginUpdate();
			}
			List<AccessSetting> selectedSettings = new List<AccessSetting>();
			foreach (SettingsListItem item in levelSettingsList.Items)
			{
				if (predicate(item))
				{
					selectedSettings.Add(item.Settings);
					if (!item.Selected)
					{
						item.Selected = true;
					}
				}
				else if (item.Selected)
				{
					item.Selected = false;
				}
			}
			if (freeze)
			{
				levelSettingsList.EndUpdate();
			}
			showLevelSettings(selectedSettings.ToArray());
			if (preventUIChanges)
			{
				_preventUIChanges = false;
			}
			return;
		}

		/// <summary>
		/// When tryAddSettings refuses, the list is left as it was. Otherwise the new rows are
		/// appended and become the only selection, so the editors show just them.
		/// </summary>
		private void onAddSetting(string type)
		{
			List<AccessSetting> addedSettings;
			if (!tryAddSettings(type, out addedSettings))
			{
				return;
			}
			_preventUIChanges = true;
			levelSettingsList.BeginUpdate();
			SettingsListItem[] addedItems = addedSettings.Select(s => new SettingsListItem(s)).ToArray();
			levelSettingsList.Items.AddRange(addedItems);
			selectItemsAndShowSettings(false, false, item => addedItems.Contains(item));
			Utils.ResizeListColumsProperly(levelSettingsList);
			levelSettingsList.EndUpdate();
			_preventUIChanges = false;
			return;
		}

		/// <summary>
		/// Rows are removed only once tryRemoveSettings accepts their settings.
		/// showLevelSettings(null) then clears and disables the editors.
		/// </summary>
		private void onRemoveSetting(object sender, EventArgs e)
		{
			List<SettingsListItem> removedItems = levelSettingsList.GetSelectedItems<SettingsListItem>();
			if (!tryRemoveSettings(removedItems.Select(i => i.Settings).ToArray()))
			{
				return;
			}
			_preventUIChanges = true;
			levelSettingsList.BeginUpdate();
			removedItems.ForEach(item => levelSettingsList.Items.Remove(item));
			showLevelSettings(null);
			levelSettingsList.EndUpdate();
			_preventUIChanges = false;
			return;
		}

		/// <summary>
		/// With a type given, rows whose setting has no reader never match.
		/// </summary>
		private void onSelect(string type)
		{
			selectItemsAndShowSettings(true, true, item => string.IsNullOrEmpty(type) || (item.Settings.Reader != null && item.Settings.Reader.CoreType == type));
			return;
		}

		/// <summary>
		/// The flag keeps the clearing of combos and checks from being written back into the
		/// selected settings. It is reset to false at the end whatever it was on entry.
		/// </summary>
		private void setSettingsEnabled(bool isEnabled)
		{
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
			return;
		}

		/// <summary>
		/// The selection is read on mouse release. Every selected row is cast to SettingsListItem.
		/// </summary>
		private void onLevelSettingsListMouseUp(object sender, MouseEventArgs e)
		{
			if (!_preventUIChanges)
			{
				List<AccessSetting> selectedSettings = new List<AccessSetting>();
				foreach (ListViewItem item in levelSettingsList.SelectedItems)
				{
					selectedSettings.Add((item as SettingsListItem).Settings);
				}
				showLevelSettings(selectedSettings.ToArray());
				rebuildListContextMenuVisibility();
			}
			return;
		}

		/// <summary>
		/// Every selected setting takes the combo's timezone. Only rows whose value actually
		/// changes are updated.
		/// </summary>
		private void onTimezoneChanged(object sender, EventArgs e)
		{
			if (_preventUIChanges || levelSettingsList.SelectedItems.Count == 0)
			{
				return;
			}
			levelSettingsList.BeginUpdate();
			foreach (SettingsListItem item in levelSettingsList.SelectedItems)
			{
				Timezone timezone = levelTimezoneCombo.SelectedItem as Timezone;
				if (item.Settings.TimeZone != timezone)
				{
					item.Settings.TimeZone = timezone;
					item.Update();
				}
			}
			levelSettingsList.EndUpdate();
			return;
		}

		/// <summary>
		/// A null or empty array, or any null entry, just disables and clears the editors. The flag
		/// value on entry is kept and restored at the end.
		/// </summary>
		private void showLevelSettings(params AccessSetting[] settings)
		{
			if (settings == null || settings.Length == 0 || settings.Any(s => s == null))
			{
				setSettingsEnabled(false);
				return;
			}

			bool wasPreventUIChanges = _preventUIChanges;
			if (!_preventUIChanges)
			{
				_preventUIChanges = true;
			}

			AccessSetting setting = settings.First();
			// singleSelectMode is true when two or more settings are shown.
			bool singleSelectMode = settings.Length > 1;

			if (singleSelectMode)
			{
				// Each set collects the distinct values across the settings, and two entries mean
				// they disagree. For example, Arm values true, false, true give {true, false}, so
				// the box is Indeterminate. All false gives {false}, so it is Unchecked.
				HashSet<bool> allArms = new HashSet<bool>();
				HashSet<bool> allDisarms = new HashSet<bool>();
				HashSet<bool> allDowns = new HashSet<bool>();
				foreach (AccessSetting s in settings)
				{
					allArms.Add(s.Arm);
					allDisarms.Add(s.Disarm);
					allDowns.Add(s.DownloadCards);
				}
				levelArmCheck.CheckState = allArms.Count == 2 ? CheckState.Indeterminate : (allArms.First() ? CheckState.Checked : CheckState.Unchecked);
				levelDisarmCheck.CheckState = allDisarms.Count == 2 ? CheckState.Indeterminate : (allDisarms.First() ? CheckState.Checked : CheckState.Unchecked);
				levelNotDownloadCheck.CheckState = allDowns.Count == 2 ? CheckState.Indeterminate : (allDowns.First() ? CheckState.Checked : CheckState.Unchecked);
			}
			else
			{
				levelArmCheck.Checked = setting.Arm;
				levelDisarmCheck.Checked = setting.Disarm;
				levelNotDownloadCheck.Checked = setting.DownloadCards;
			}

			// TIMEZONES.
			levelTimezoneCombo.Items.Clear();
			CoreSingleton c = CoreSingleton.Get();
			Storage storage = c.Storage;
			TimeZonesDataRoot root = c.ATTGDR;
			HashSet<Timezone> allTimezones = new HashSet<Timezone>(settings.Select(s => s.TimeZone));
			// Settings with differing timezones leave the combo with no selection.
			Timezone timezone = allTimezones.Count > 1 ? null : allTimezones.First();
			// Always and Never are listed when the root allows them, or when they are the current
			// value, so the current value can still be shown.
			if (root.AlwaysTimeZoneAccessible || timezone == Timezone.Always)
			{
				levelTimezoneCombo.Items.Add(Timezone.Always);
			}
			if (root.NeverTimeZoneAccessible || timezone == Timezone.Never)
			{
				levelTimezoneCombo.Items.Add(Timezone.Never);
			}
			foreach (Timezone tz in storage.TimeZones)
			{
				if (tz == timezone || tz.IsAccessibleForUser())
				{
					levelTimezoneCombo.Items.Add(tz);
				}
			}
			levelTimezoneCombo.SelectedItem = timezone;

			levelAccessPointCombo.Items.Clear();

			setSettingsEnabled(true);
			// With several settings the reader combo stays empty and disabled. With one, it lists
			// the unused readers plus that setting's own reader, and it is enabled only when the
			// setting has a reader.
			if (singleSelectMode)
			{
				levelAccessPointCombo.SelectedItem = null;
				levelAccessPointCombo.Enabled = false;
				levelSelectAccessPointButton.Enabled = false;
			}
			else
			{
				levelAccessPointCombo.Items.AddRange(getUnusedReaders().ToArray());
				if (setting.Reader != null)
				{
					levelAccessPointCombo.Items.Add(setting.Reader);
				}
				levelSelectAccessPointButton.Enabled = true;
				levelAccessPointCombo.SelectedItem = setting.Reader;
				levelAccessPointCombo.Enabled = setting.Reader != null;
			}

			_preventUIChanges = wasPreventUIChanges;
			return;
		}

		/// <summary>
		/// Rows are rebuilt from getSettings, and the row whose setting equals settingToSelect by
		/// == gets selected. When none matches, the editors are cleared. Sorting runs after
		/// EndUpdate, and the menus are refreshed for the new contents.
		/// </summary>
		protected override void refreshSettings(AccessSetting settingToSelect)
		{
			levelSettingsList.BeginUpdate();
			levelSettingsList.Items.Clear();
			SettingsListItem selectedItem = null;
			foreach (AccessSetting setting in getSettings())
			{
				SettingsListItem item = new SettingsListItem(setting);
				if (settingToSelect != null && setting == settingToSelect)
				{
					selectedItem = item;
				}
				levelSettingsList.Items.Add(item);
			}
			levelSettingsList.EndUpdate();
			levelSettingsList.Sort();
			Utils.ResizeListColumsProperly(levelSettingsList);
			updateMenus();
			if (selectedItem != null)
			{
				selectedItem.Selected = true;
			}
			else
			{
				showLevelSettings(null);
			}
			return;
		}

		/// <summary>
		/// The checkboxes have AutoCheck off, so this handler toggles them. Checked or
		/// Indeterminate becomes Unchecked, and Unchecked becomes Checked. For example, a mixed Arm
		/// selection shows Indeterminate; one click sets Arm false on every selected setting. The
		/// Tag chooses the property; an unknown tag changes nothing but still refreshes the row.
		/// </summary>
		private void someCheckClick(object sender, EventArgs e)
		{
			if (_preventUIChanges || levelSettingsList.SelectedItems.Count == 0)
			{
				return;
			}

			CheckBox checkBox = sender as CheckBox;
			CheckState state = checkBox.CheckState != CheckState.Unchecked ? CheckState.Unchecked : CheckState.Checked;
			checkBox.CheckState = state;
			foreach (SettingsListItem item in levelSettingsList.SelectedItems)
			{
				switch (checkBox.Tag as string)
				{
					case "Arm": item.Settings.Arm = state == CheckState.Checked; break;
					case "Disarm": item.Settings.Disarm = state == CheckState.Checked; break;
					case "DownloadCards": item.Settings.DownloadCards = state == CheckState.Checked; break;
				}
				item.Update();
			}
			return;
		}

		/// <summary>
		/// Works only with exactly one selected row, and a null combo value is ignored.
		/// updateFreeReaders runs even when the reader did not change.
		/// </summary>
		private void onAccessPointChanged(object sender, EventArgs e)
		{
			if (_preventUIChanges || levelSettingsList.SelectedItems.Count != 1)
			{
				return;
			}
			SettingsListItem item = levelSettingsList.SelectedItems[0] as SettingsListItem;
			Reader reader = levelAccessPointCombo.SelectedItem as Reader;
			if (reader != null && reader != item.Settings.Reader)
			{
				item.Settings.Reader = reader;
				item.Update();
			}
			updateFreeReaders();
			return;
		}

		/// <summary>
		/// Assigning SelectedItem goes through the combo's change event, so onTimezoneChanged
		/// writes the chosen timezone into the selected settings.
		/// </summary>
		private void onTimezoneSearch(object sender, EventArgs e)
		{
			Timezone tz;
			if (ObjListSearchFormBase<Timezone>.CreateTimezoneSearchForm().DoSearch(out tz) && levelTimezoneCombo.SelectedItem != tz)
			{
				levelTimezoneCombo.SelectedItem = tz;
			}
			return;
		}

		/// <summary>
		/// The dialog is offered only unused readers, and the first returned reader is put into the
		/// combo, where onAccessPointChanged applies it.
		/// </summary>
		private void onAccessPointSearch(object sender, EventArgs e)
		{
			AccessPoinSearchForm form = new AccessPoinSearchForm(getUnusedReaders(), false, true);
			if (form.ShowDialog() == DialogResult.OK)
			{
				Reader reader = form.GetResult().First();
				if ((levelAccessPointCombo.SelectedItem as Reader) != reader)
				{
					levelAccessPointCombo.SelectedItem = reader;
				}
			}
			return;
		}

		/// <summary>
		/// Disposes the component container when it was created, then the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
			return;
		}

		/// <summary>
		/// Lays out a five-column table: the list spans the whole top row, and three fixed 26-pixel
		/// rows below hold the access point, timezone and checkbox editors. The checkboxes are
		/// three-state with AutoCheck off, and their Tags name the property someCheckClick writes.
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
			this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.levelSettingsList = new AM.GUI.Theme.ColorizedListView();
			this.levelSelectAccessPointButton = new AM.GUI.Theme.ColorizedButton();
			this.levelSelectTimezoneButton = new AM.GUI.Theme.ColorizedButton();
			this.apColumn = new System.Windows.Forms.ColumnHeader();
			this.apIdColumn = new System.Windows.Forms.ColumnHeader();
			this.apTypeColumn = new System.Windows.Forms.ColumnHeader();
			this.tzColumn = new System.Windows.Forms.ColumnHeader();
			this.armColumn = new System.Windows.Forms.ColumnHeader();
			this.disarmColumn = new System.Windows.Forms.ColumnHeader();
			this.dndColumn = new System.Windows.Forms.ColumnHeader();
			this.mainLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// levelAccessPointLabel
			// 
			this.levelAccessPointLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelAccessPointLabel.Location = new System.Drawing.Point(3, 341);
			this.levelAccessPointLabel.Name = "levelAccessPointLabel";
			this.levelAccessPointLabel.Size = new System.Drawing.Size(94, 26);
			this.levelAccessPointLabel.TabIndex = 26;
			this.levelAccessPointLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.AccessPoint;
			this.levelAccessPointLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// levelNotDownloadCheck
			// 
			this.levelNotDownloadCheck.AutoCheck = false;
			this.levelNotDownloadCheck.AutoSize = true;
			this.mainLayout.SetColumnSpan(this.levelNotDownloadCheck, 2);
			this.levelNotDownloadCheck.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelNotDownloadCheck.Location = new System.Drawing.Point(309, 396);
			this.levelNotDownloadCheck.Name = "levelNotDownloadCheck";
			this.levelNotDownloadCheck.Size = new System.Drawing.Size(103, 20);
			this.levelNotDownloadCheck.TabIndex = 31;
			this.levelNotDownloadCheck.Tag = "DownloadCards";
			this.levelNotDownloadCheck.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIIntervalDND;
			this.levelNotDownloadCheck.ThreeState = true;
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
			this.levelAccessPointCombo.Size = new System.Drawing.Size(280, 21);
			this.levelAccessPointCombo.TabIndex = 25;
			// 
			// levelDisarmCheck
			// 
			this.levelDisarmCheck.AutoCheck = false;
			this.levelDisarmCheck.AutoSize = true;
			this.levelDisarmCheck.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelDisarmCheck.Location = new System.Drawing.Point(206, 396);
			this.levelDisarmCheck.Name = "levelDisarmCheck";
			this.levelDisarmCheck.Size = new System.Drawing.Size(97, 20);
			this.levelDisarmCheck.TabIndex = 30;
			this.levelDisarmCheck.Tag = "Disarm";
			this.levelDisarmCheck.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIIntervalDisarm;
			this.levelDisarmCheck.ThreeState = true;
			this.levelDisarmCheck.UseVisualStyleBackColor = true;
			// 
			// levelArmCheck
			// 
			this.levelArmCheck.AutoCheck = false;
			this.levelArmCheck.AutoSize = true;
			this.levelArmCheck.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelArmCheck.Location = new System.Drawing.Point(103, 396);
			this.levelArmCheck.Name = "levelArmCheck";
			this.levelArmCheck.Size = new System.Drawing.Size(97, 20);
			this.levelArmCheck.TabIndex = 29;
			this.levelArmCheck.Tag = "Arm";
			this.levelArmCheck.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIIntervalArm;
			this.levelArmCheck.ThreeState = true;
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
			this.levelTimezoneCombo.Size = new System.Drawing.Size(280, 21);
			this.levelTimezoneCombo.TabIndex = 27;
			// 
			// levelTimezoneLabel
			// 
			this.levelTimezoneLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelTimezoneLabel.Location = new System.Drawing.Point(3, 367);
			this.levelTimezoneLabel.Name = "levelTimezoneLabel";
			this.levelTimezoneLabel.Size = new System.Drawing.Size(94, 26);
			this.levelTimezoneLabel.TabIndex = 28;
			this.levelTimezoneLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.TimeZone;
			this.levelTimezoneLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// mainLayout
			// 
			this.mainLayout.ColumnCount = 5;
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 36F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 36F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 27F));
			this.mainLayout.Controls.Add(this.levelAccessPointLabel, 0, 1);
			this.mainLayout.Controls.Add(this.levelTimezoneLabel, 0, 2);
			this.mainLayout.Controls.Add(this.levelTimezoneCombo, 1, 2);
			this.mainLayout.Controls.Add(this.levelAccessPointCombo, 1, 1);
			this.mainLayout.Controls.Add(this.levelNotDownloadCheck, 3, 3);
			this.mainLayout.Controls.Add(this.levelDisarmCheck, 2, 3);
			this.mainLayout.Controls.Add(this.levelArmCheck, 1, 3);
			this.mainLayout.Controls.Add(this.levelSelectAccessPointButton, 4, 1);
			this.mainLayout.Controls.Add(this.levelSelectTimezoneButton, 4, 2);
			this.mainLayout.Controls.Add(this.levelSettingsList, 0, 0);
			this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainLayout.Location = new System.Drawing.Point(0, 0);
			this.mainLayout.Name = "mainLayout";
			this.mainLayout.RowCount = 4;
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.Size = new System.Drawing.Size(415, 419);
			this.mainLayout.TabIndex = 33;
			// 
			// levelSelectAccessPointButton
			// 
			this.levelSelectAccessPointButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelSelectAccessPointButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.levelSelectAccessPointButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_search;
			this.levelSelectAccessPointButton.Location = new System.Drawing.Point(387, 343);
			this.levelSelectAccessPointButton.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
			this.levelSelectAccessPointButton.Name = "levelSelectAccessPointButton";
			this.levelSelectAccessPointButton.Size = new System.Drawing.Size(27, 23);
			this.levelSelectAccessPointButton.TabIndex = 33;
			this.levelSelectAccessPointButton.UseVisualStyleBackColor = true;
			// 
			// levelSelectTimezoneButton
			// 
			this.levelSelectTimezoneButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelSelectTimezoneButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.levelSelectTimezoneButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_search;
			this.levelSelectTimezoneButton.Location = new System.Drawing.Point(387, 369);
			this.levelSelectTimezoneButton.Margin = new System.Windows.Forms.Padding(1, 2, 1, 1);
			this.levelSelectTimezoneButton.Name = "levelSelectTimezoneButton";
			this.levelSelectTimezoneButton.Size = new System.Drawing.Size(27, 23);
			this.levelSelectTimezoneButton.TabIndex = 34;
			this.levelSelectTimezoneButton.UseVisualStyleBackColor = true;
			// 
			// levelSettingsList
			// 
			this.levelSettingsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.apColumn,
            this.apIdColumn,
            this.apTypeColumn,
            this.tzColumn,
            this.armColumn,
            this.disarmColumn,
            this.dndColumn});
			this.mainLayout.SetColumnSpan(this.levelSettingsList, 5);
			this.levelSettingsList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelSettingsList.FullRowSelect = true;
			this.levelSettingsList.GridLines = true;
			this.levelSettingsList.HideSelection = false;
			this.levelSettingsList.Location = new System.Drawing.Point(0, 0);
			this.levelSettingsList.Margin = new System.Windows.Forms.Padding(0);
			this.levelSettingsList.Name = "levelSettingsList";
			this.levelSettingsList.Size = new System.Drawing.Size(415, 341);
			this.levelSettingsList.TabIndex = 35;
			this.levelSettingsList.UseCompatibleStateImageBehavior = false;
			this.levelSettingsList.View = System.Windows.Forms.View.Details;
			// 
			// apColumn
			// 
			this.apColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.AccessPoint;
			this.apColumn.Width = 167;
			// 
			// apIdColumn
			// 
			this.apIdColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonID;
			this.apIdColumn.Width = 40;
			// 
			// apTypeColumn
			// 
			this.apTypeColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonType;
			this.apTypeColumn.Width = 167;
			// 
			// tzColumn
			// 
			this.tzColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.TimeZone;
			this.tzColumn.Width = 165;
			// 
			// armColumn
			// 
			this.armColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.AccessLevelArmShort;
			this.armColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.armColumn.Width = 20;
			// 
			// disarmColumn
			// 
			this.disarmColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.AccessLevelDisarmShort;
			this.disarmColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.disarmColumn.Width = 20;
			// 
			// dndColumn
			// 
			this.dndColumn.Text = global::QuadeDor.account_manager_run.Properties.Resources.AccessLevelDownloadCardsShort;
			this.dndColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.dndColumn.Width = 20;
			// 
			// LevelSettingsListControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mainLayout);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "LevelSettingsListControl";
			this.Size = new System.Drawing.Size(415, 419);
			this.mainLayout.ResumeLayout(false);
			this.mainLayout.PerformLayout();
			this.ResumeLayout(false);
		}

		private AM.GUI.Theme.ColorizedButton levelSelectAccessPointButton;
		private AM.GUI.Theme.ColorizedButton levelSelectTimezoneButton;
		private System.Windows.Forms.Label levelAccessPointLabel;
		private System.Windows.Forms.CheckBox levelNotDownloadCheck;
		private System.Windows.Forms.ComboBox levelAccessPointCombo;
		private System.Windows.Forms.CheckBox levelDisarmCheck;
		private System.Windows.Forms.CheckBox levelArmCheck;
		private System.Windows.Forms.ComboBox levelTimezoneCombo;
		private System.Windows.Forms.Label levelTimezoneLabel;
		private System.Windows.Forms.TableLayoutPanel mainLayout;
		/// <summary>
		/// Every row is added as a SettingsListItem; the handlers cast rows back to that type.
		/// </summary>
		private AM.GUI.Theme.ColorizedListView levelSettingsList;
		private System.Windows.Forms.ColumnHeader apColumn;
		private System.Windows.Forms.ColumnHeader apIdColumn;
		private System.Windows.Forms.ColumnHeader apTypeColumn;
		private System.Windows.Forms.ColumnHeader tzColumn;
		private System.Windows.Forms.ColumnHeader armColumn;
		private System.Windows.Forms.ColumnHeader disarmColumn;
		private System.Windows.Forms.ColumnHeader dndColumn;
		private IContainer components;
	}
}
