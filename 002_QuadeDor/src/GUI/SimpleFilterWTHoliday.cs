/*
 * A WinForms filter panel narrows a sequence of WTHoliday records by holiday type and an inclusive
 * date range. The constructor fills the type list and sets the range to the current calendar year
 * before it subscribes the handlers, so those defaults raise no change notifications. Each handler
 * keeps begin no later than end and then calls onFilterOptionChanged. The Where clauses read the
 * controls when the result is enumerated, not when Filter is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    internal class SimpleFilterWTHoliday : SimpleSearchFilterBase<WTHoliday>
    {
        private IContainer components;
        private Label datesLabel;
        private DateTimePicker beginPicker;
        private DateTimePicker endPicker;
        private TableLayoutPanel mainLayout;
        private Label separatorLabel;
        private Label typeLabel;
        private ComboBox typeCombo;

        internal SimpleFilterWTHoliday()
        {
            InitializeComponent();

            typeCombo.Items.Add(Resources.WTHolidayTypeAny);
            typeCombo.Items.Add(Resources.WTHolidayTypeHol);
            typeCombo.Items.Add(Resources.WTHolidayTypePre);
            typeCombo.SelectedIndex = 0;

            beginPicker.Value = new DateTime(DateTime.Now.Year, 1, 1); 
            endPicker.Value = new DateTime(DateTime.Now.Year, 12, 31);

            beginPicker.ValueChanged += onBeginPickerChanged;
            endPicker.ValueChanged += onEndPickerChanged;
            typeCombo.SelectedIndexChanged += onTypeComboChanged;
        }

        internal override IEnumerable<WTHoliday> Filter(IEnumerable<WTHoliday> current)
        {
            // Index 0 means any type. Indices 1 and 2 are compared directly with the integer value
            // of HolidayType, so the combo order must match that enum's numbering: picking the
            // third entry keeps types equal to 2.
            if (typeCombo.SelectedIndex > 0) current = current.Where(h => (int)h.HolidayType == typeCombo.SelectedIndex);
            // Only dates are compared, so both bounds are whole, inclusive days.
            if (beginPicker.Value.Date <= endPicker.Value.Date)
                current = current.Where(h => h.Date >= beginPicker.Value.Date && h.Date <= endPicker.Value.Date);
            return current;
        }

        private void onBeginPickerChanged(Object sender, EventArgs e)
        {
            // Setting endPicker here fires onEndPickerChanged, so one edit can notify twice.
            if (beginPicker.Value.Date > endPicker.Value.Date) endPicker.Value = beginPicker.Value.Date;
            onFilterOptionChanged();
        }

        private void onEndPickerChanged(Object sender, EventArgs e)
        {
            if (endPicker.Value.Date < beginPicker.Value.Date) beginPicker.Value = endPicker.Value.Date;
            onFilterOptionChanged();
        }

        private void onTypeComboChanged(Object sender, EventArgs e) { onFilterOptionChanged(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.datesLabel = new System.Windows.Forms.Label();
            this.beginPicker = new System.Windows.Forms.DateTimePicker();
            this.endPicker = new System.Windows.Forms.DateTimePicker();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.separatorLabel = new System.Windows.Forms.Label();
            this.typeLabel = new System.Windows.Forms.Label();
            this.typeCombo = new System.Windows.Forms.ComboBox();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // datesLabel
            // 
            this.datesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.datesLabel.Location = new System.Drawing.Point(8, 0);
            this.datesLabel.Margin = new System.Windows.Forms.Padding(8, 1, 0, 1);
            this.datesLabel.Name = "datesLabel";
            this.datesLabel.Size = new System.Drawing.Size(105, 31);
            this.datesLabel.TabIndex = 0;
            this.datesLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTHolidaySearchRange;
            this.datesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // beginPicker
            // 
            this.beginPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.beginPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.beginPicker.Location = new System.Drawing.Point(111, 6);
            this.beginPicker.Margin = new System.Windows.Forms.Padding(0, 6, 0, 3);
            this.beginPicker.Name = "beginPicker";
            this.beginPicker.Size = new System.Drawing.Size(111, 20);
            this.beginPicker.TabIndex = 1;
            // 
            // endPicker
            // 
            this.endPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.endPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.endPicker.Location = new System.Drawing.Point(244, 6);
            this.endPicker.Margin = new System.Windows.Forms.Padding(0, 6, 0, 3);
            this.endPicker.Name = "endPicker";
            this.endPicker.Size = new System.Drawing.Size(112, 20);
            this.endPicker.TabIndex = 2;
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 5;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 134F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 86F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.Controls.Add(this.typeLabel, 0, 1);
            this.mainLayout.Controls.Add(this.separatorLabel, 2, 0);
            this.mainLayout.Controls.Add(this.datesLabel, 0, 0);
            this.mainLayout.Controls.Add(this.endPicker, 3, 0);
            this.mainLayout.Controls.Add(this.beginPicker, 1, 0);
            this.mainLayout.Controls.Add(this.typeCombo, 1, 1);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 2;
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.mainLayout.Size = new System.Drawing.Size(356, 57);
            this.mainLayout.TabIndex = 3;
            // 
            // separatorLabel
            // 
            this.separatorLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.separatorLabel.Location = new System.Drawing.Point(225, 0);
            this.separatorLabel.Name = "separatorLabel";
            this.separatorLabel.Size = new System.Drawing.Size(16, 31);
            this.separatorLabel.TabIndex = 3;
            this.separatorLabel.Text = "-";
            this.separatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // typeLabel
            // 
            this.typeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.typeLabel.Location = new System.Drawing.Point(8, 31);
            this.typeLabel.Margin = new System.Windows.Forms.Padding(8, 1, 0, 1);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Size = new System.Drawing.Size(105, 26);
            this.typeLabel.TabIndex = 4;
            this.typeLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTHolidayDayType;
            this.typeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // typeCombo
            // 
            this.mainLayout.SetColumnSpan(this.typeCombo, 3);
            this.typeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.typeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.typeCombo.FormattingEnabled = true;
            this.typeCombo.Location = new System.Drawing.Point(111, 34);
            this.typeCombo.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.typeCombo.Name = "typeCombo";
            this.typeCombo.Size = new System.Drawing.Size(245, 21);
            this.typeCombo.TabIndex = 5;
            // 
            // SimpleFilterWTHolidayDate
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.mainLayout);
            this.Name = "SimpleFilterWTHolidayDate";
            this.Size = new System.Drawing.Size(356, 54);
            this.mainLayout.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
