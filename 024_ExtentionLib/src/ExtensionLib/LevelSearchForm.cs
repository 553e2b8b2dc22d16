/*
 * A dialog that lists level items under a name filter and returns the one the user double-clicks.
 * The full list is kept in _allItems. Each filter edit restarts a one-shot one-second timer, so
 * the list is rebuilt only once typing pauses. The timer raises Elapsed off the UI thread, so its
 * handler uses Invoke to read the text box and refill the ListView on the UI thread. A
 * double-click on a selected row stores it in SelectedItem and sets DialogResult to OK, which
 * closes the form when it is shown with ShowDialog.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuadeDor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Timers;
using System.Windows.Forms;

namespace ExtensionLib
{
  internal class LevelSearchForm : Form
  {
    internal System.Timers.Timer _refreshTimer;
    private List<ElrevexLevelListItem> _allItems;

    internal ElrevexLevelListItem SelectedItem { get; private set; }

    private const double _debounceDelay = 1000; // ms

    /// <summary> Basic Constructor
    /// </summary>
    internal LevelSearchForm() { InitializeComponent(); }

    internal LevelSearchForm(IEnumerable<ElrevexLevelListItem> items)
    {
      InitializeComponent();
      SelectedItem = null;

      var imgs = new ImageList() { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(20, 13) };
      imgs.Images.Add(ExtensionLib.Properties.Resources.value_changed);
      imgs.Images.Add(ExtensionLib.Properties.Resources.value_core_diff);
      imgs.Images.Add(ExtensionLib.Properties.Resources.value_elrevex_diff);
      imgs.Images.Add(ExtensionLib.Properties.Resources.value_generic);

      levelsList.SmallImageList = imgs;

      // With AutoReset off, each Start produces at most one Elapsed event.
      _refreshTimer = new System.Timers.Timer(_debounceDelay)
      {
        AutoReset = false,
      };
      _refreshTimer.Elapsed += onRefreshTimer;

      _allItems = items.ToList();
      // The first fill happens before TextChanged is subscribed, so it does not start the timer.
      refreshLevelsList(_allItems);

      filterNameText.TextChanged += onFilterChanged;
    }

    private void refreshLevelsList(IEnumerable<ElrevexLevelListItem> items)
    {
      // Items are cleared before the new set is added, so no row appears twice.
      levelsList.BeginUpdate();

      levelsList.Items.Clear();
      levelsList.Items.AddRange(items.ToArray());

      levelsList.EndUpdate();
    }

    private void onRefreshTimer(object sender, ElapsedEventArgs e)
    {
      this.Invoke((Action)(() =>
      {
        // A blank or whitespace-only filter shows every item. Otherwise only items whose Text
        // passes ContainsNoCase against the filter text are kept.
        var filteredItems = string.IsNullOrWhiteSpace(filterNameText.Text)
          ? _allItems
          : _allItems.Where(i => i.Text.ContainsNoCase(filterNameText.Text));

        refreshLevelsList(filteredItems);
      }));
    }

    private void onFilterChanged(object sender, EventArgs e)
    {
      // Stop followed by Start restarts the countdown. For example, keys typed 300 ms apart
      // produce one refresh, 1000 ms after the last key.
      _refreshTimer.Stop();
      _refreshTimer.Start();
    }

    private void onLevelDoubleClick(object sender, MouseEventArgs e)
    {
      // MultiSelect is off, so this is false only when the double-click left no row selected.
      if (levelsList.SelectedItems.Count == 1)
      {
        SelectedItem = levelsList.SelectedItems[0] as ElrevexLevelListItem;
        DialogResult = DialogResult.OK;
      }
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      // Clearing detaches the item objects from this ListView. A ListViewItem must be detached
      // before it can be added to another ListView.
      levelsList.Items.Clear();

      base.OnClosing(e);
    }

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ListView levelsList;
    private System.Windows.Forms.ColumnHeader mainColumn;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Label nameLabel;
    private System.Windows.Forms.TextBox filterNameText;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LevelSearchForm));
      this.levelsList = new System.Windows.Forms.ListView();
      this.mainColumn = new System.Windows.Forms.ColumnHeader();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.nameLabel = new System.Windows.Forms.Label();
      this.filterNameText = new System.Windows.Forms.TextBox();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // levelsList
      // 
      this.levelsList.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
      this.levelsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mainColumn});
      this.tableLayoutPanel1.SetColumnSpan(this.levelsList, 2);
      this.levelsList.Dock = System.Windows.Forms.DockStyle.Fill;
      this.levelsList.FullRowSelect = true;
      this.levelsList.GridLines = true;
      this.levelsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.levelsList.HideSelection = false;
      this.levelsList.Location = new System.Drawing.Point(3, 28);
      this.levelsList.MultiSelect = false;
      this.levelsList.Name = "levelsList";
      this.levelsList.Size = new System.Drawing.Size(223, 210);
      this.levelsList.TabIndex = 0;
      this.levelsList.UseCompatibleStateImageBehavior = false;
      this.levelsList.View = System.Windows.Forms.View.Details;
      this.levelsList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onLevelDoubleClick);
      // 
      // mainColumn
      // 
      this.mainColumn.Width = 200;
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 2;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.levelsList, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.nameLabel, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.filterNameText, 1, 0);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(229, 241);
      this.tableLayoutPanel1.TabIndex = 1;
      // 
      // nameLabel
      // 
      this.nameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.nameLabel.Location = new System.Drawing.Point(3, 0);
      this.nameLabel.Name = "nameLabel";
      this.nameLabel.Size = new System.Drawing.Size(44, 25);
      this.nameLabel.TabIndex = 1;
      this.nameLabel.Text = "Name";
      this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // filterNameText
      // 
      this.filterNameText.Dock = System.Windows.Forms.DockStyle.Fill;
      this.filterNameText.Location = new System.Drawing.Point(53, 3);
      this.filterNameText.Name = "filterNameText";
      this.filterNameText.Size = new System.Drawing.Size(173, 20);
      this.filterNameText.TabIndex = 2;
      // 
      // LevelSearchForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
      this.ClientSize = new System.Drawing.Size(229, 241);
      this.Controls.Add(this.tableLayoutPanel1);
      this.DoubleBuffered = true;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "LevelSearchForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Search Access Level";
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);

    }
  }
}
