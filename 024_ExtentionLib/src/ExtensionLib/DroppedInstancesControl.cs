/*
 * A list control for picking one object of type T from a supplied list, with an extra empty first
 * row that stands for no object. The constructor fills the ListBox, preselects the row equal to
 * the initial object, and sizes the control. The selection handler is attached only in OnLoad, so
 * the preselection does not count as a choice. When the user then selects a row, Result takes that
 * row's object and the caller's close callback runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ExtensionLib
{
  using QuadeDor;
  using ILNLIDObjectBase = CfgObjects.ILNLIDObjectBase;

  internal class DroppedInstancesControl<T> : UserControl
    where T : ILNLIDObjectBase
  {
    private readonly Action _closeAction;

    internal T Result { get; private set; }

    internal DroppedInstancesControl()
    {
      InitializeComponent();
    }
    #region constructor

    internal DroppedInstancesControl(T initial, Action closeAction, IReadOnlyList<T> possbleValues)
    {
      InitializeComponent();
      Result = initial;

      _closeAction = closeAction;

      valuesList.BeginUpdate();

      var values = possbleValues.Select(pv => new InstanceListItem(pv)).ToList();
      // This row has a null Value and is displayed as an empty string, so the user can pick no
      // object.
      values.Insert(0, new InstanceListItem(null));

      valuesList.Items.AddRange(values.ToArray());

      // The null row is skipped because calling Equals on it would throw. When initial is null or
      // matches no element, the empty first row is selected, while Result keeps initial.
      var initialItem = values.FirstOrDefault(i => i.Value != null && i.Value.Equals(initial));

      valuesList.SelectedItem = initialItem ?? values.First();
      // Shows at most ten rows. For example, 3 objects make 4 rows, so Height is 4 × ItemHeight;
      // 25 objects still give 10 × ItemHeight.
      Height = valuesList.ItemHeight * Math.Min(values.Count, 10);

      valuesList.EndUpdate();
    }
    #endregion

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Attached after the constructor's SelectedItem assignment, so that preselection neither
      // changes Result nor triggers the close callback.
      valuesList.SelectedIndexChanged += onSelectedIndexChanged;
    }

    private void onSelectedIndexChanged(object sender, EventArgs e)
    {
      if (valuesList.SelectedItems.Count == 1)
      {
        Result = (T)(object)(valuesList.SelectedItems[0] as InstanceListItem).Value;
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

    private sealed class InstanceListItem
    {
      internal readonly ILNLIDObjectBase Value;

      internal InstanceListItem(ILNLIDObjectBase value)
      {
        Value = value;
      }

      /// <summary>
      /// The ListBox displays this text for each row: the object's Name, or an empty string for the
      /// null row.
      /// </summary>
      public override string ToString() { return Value == null ? string.Empty : Value.Name; }
    }
  }
}
