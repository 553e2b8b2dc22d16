/*
 * A list control for picking one value of struct type T from a dictionary of values and their
 * descriptions, with an extra empty first row that stands for null. The constructor fills the
 * ListBox, preselects the row matching the initial value, and sizes the control. The selection
 * handler is attached only in OnLoad, so the preselection does not count as a choice. A later user
 * selection copies that row's key, or null, into Result and runs the caller's close callback.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ExtensionLib
{
  using QuadeDor;

  internal class DroppedValuesControl<T> : UserControl
    where T : struct
  {
    private readonly Action _closeAction;

    internal T? Result { get; private set; }

    internal DroppedValuesControl()
    {
      InitializeComponent();
    }
    #region constructor

    internal DroppedValuesControl(T? initial, Action closeAction, IReadOnlyDictionary<T, string> possbleValues)
    {
      InitializeComponent();
      Result = initial;

      _closeAction = closeAction;

      valuesList.BeginUpdate();


      var values = possbleValues.Select(pv => new ValueListItem<T>(pv.Key, pv.Value)).ToList();
      // The null row shows an empty description and sets Result to null when picked.
      values.Insert(0, new ValueListItem<T>(null, string.Empty));

      valuesList.Items.AddRange(values.ToArray());

      // The null row matches only a null initial. Other rows compare their key with initial
      // through Equals on the boxed nullable, so a null initial never matches a key. An initial
      // value that is missing from the dictionary selects the empty row while Result keeps
      // initial.
      var initialItem = values.FirstOrDefault(i => i.Value == null ? initial == null : i.Value.Value.Equals(initial));

      valuesList.SelectedItem = initialItem ?? values.First();
      // Shows at most ten rows. For example, 4 entries make 5 rows, so Height is 5 × ItemHeight;
      // 30 entries give 10 × ItemHeight.
      Height = valuesList.ItemHeight * Math.Min(values.Count, 10);

      valuesList.EndUpdate();
    }
    #endregion

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Attached after the constructor's preselection, so that assignment neither changes Result
      // nor triggers the close callback.
      valuesList.SelectedIndexChanged += onSelectedIndexChanged;
    }

    private void onSelectedIndexChanged(object sender, EventArgs e)
    {
      if (valuesList.SelectedItems.Count == 1)
      {
        Result = (valuesList.SelectedItems[0] as ValueListItem<T>).Value;
        _closeAction();
      }
    }

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ListBox valuesList;
    private System.Windows.Forms.ColumnHeader mainFakeColumn;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.valuesList = new System.Windows.Forms.ListBox();
      this.mainFakeColumn = new System.Windows.Forms.ColumnHeader();
      this.SuspendLayout();
      // 
      // valuesList
      // 
      this.valuesList.BackColor = System.Drawing.Color.AliceBlue;
      this.valuesList.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.valuesList.Dock = System.Windows.Forms.DockStyle.Fill;
      this.valuesList.Location = new System.Drawing.Point(0, 0);
      this.valuesList.Margin = new System.Windows.Forms.Padding(0);
      this.valuesList.Name = "valuesList";
      this.valuesList.Size = new System.Drawing.Size(150, 120);
      this.valuesList.TabIndex = 3;
      // 
      // mainFakeColumn
      // 
      this.mainFakeColumn.Text = "values";
      this.mainFakeColumn.Width = -1;
      // 
      // DroppedValuesControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.AutoSize = true;
      this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
      this.Controls.Add(this.valuesList);
      this.DoubleBuffered = true;
      this.Name = "DroppedValuesControl";
      this.Size = new System.Drawing.Size(150, 120);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Pairs a nullable key with the description the ListBox displays through ToString.
    /// </summary>
    private sealed class ValueListItem<V>
      where V : struct
    {
      private readonly string _description;
      internal readonly V? Value;

      internal ValueListItem(V? value, string description)
      {
        _description = description;
        Value = value;
      }

      public override string ToString() { return _description; }
    }
  }
}
