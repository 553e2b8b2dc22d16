/*
 * Builds a fixed-size identifier panel in code. A "Card type" label and a card-type combo box sit
 * on the first row, followed by read, OK and Cancel buttons. Everything lives in a ten-by-ten
 * table layout that fills the control. The constructor only calls initialize, which creates the
 * controls, places them, and then sets up the table's grid and the view's size.
 */
using System.Windows.Forms;
using System.Drawing;
using AM.Extension.GUI;
using System.Collections.Generic;
using AM.Extension.Infrastructure;

using dralaria.dralaria_extlib.localizer;

namespace dralaria.dralaria_extlib.identifier.view
{
    class IdentifierView : IdentifierControl
    {
        TableLayoutPanel _tableLayout;
        Label _label;
        private ComboBox comboBox1;
        Button _readButton;
        Button _okButton;
        Button _cancelButton;

        public IdentifierView(IExtensionData extentionData, string typeName, IStorageObject identifier, ResourceStringLocalizer localizer)
        {
            initialize(localizer);
        }

        void initialize(ResourceStringLocalizer localizer)
        {
            _tableLayout = new TableLayoutPanel();
            // Layout is suspended on both the table and the view while controls are added and
            // sized, and resumed together at the end, so a single layout pass runs instead of one
            // after each change.
            _tableLayout.SuspendLayout();
            this.SuspendLayout();

            _label = new Label()
            {
                Text = "Card type",
                TextAlign = ContentAlignment.BottomCenter
            };
            // The label covers columns 0 and 1 of row 0, and the combo box starts at column 2 and
            // spans three columns.
            _tableLayout.SetColumnSpan(_label, 2);
            _tableLayout.Controls.Add(_label, 0, 0);

            comboBox1 = new ComboBox();
            this._tableLayout.SetColumnSpan(this.comboBox1, 3);
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.TabIndex = 1;
            // The only entry is a KeyValuePair, which the combo box shows through its ToString as
            // "[0, W24]".
            this.comboBox1.Items.Add(new KeyValuePair<int, string>(0, "W24"));
            this._tableLayout.Controls.Add(this.comboBox1, 2, 0);

            _readButton = new Button()
            {
                Name = "readbtn",
                Text = "BUTTTON",
                Dock = DockStyle.Fill
            };
            this._tableLayout.SetColumnSpan(this._readButton, 5);
            // Asks for column 0, row 1, spanning five of the ten columns; Fill docking stretches
            // the button across the cells it gets.
            _tableLayout.Controls.Add(_readButton, 0, 1);

            _okButton = new Button()
            {
                Name = "ok",
                Text = "BUTTTON",
                Dock = DockStyle.Fill
            };
            this._tableLayout.SetColumnSpan(this._okButton, 5);
            // Same requested cell and span as the read button.
            _tableLayout.Controls.Add(_okButton, 0, 1);

            _cancelButton = new Button()
            {
                Name = "cancel",
                Text = "BUTTTON",
                Dock = DockStyle.Fill
            };
            this._tableLayout.SetColumnSpan(this._cancelButton, 5);
            // Same requested cell and span as the read button.
            _tableLayout.Controls.Add(_cancelButton, 0, 1);

           
            // _tableLayout
            this._tableLayout.AutoSize = true;
            this._tableLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            // Ten 10-percent columns and ten 10-percent rows split the table into equal cells. At
            // the view's 600 by 300 size that is roughly 60 pixels per column and 30 per row.
            this._tableLayout.ColumnCount = 10;
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            // Dock is Fill, so Location and Size are replaced by the view's client area when
            // layout runs.
            this._tableLayout.Location = new System.Drawing.Point(0, 0);
            this._tableLayout.Name = "_tableLayout";
            this._tableLayout.RowCount = 10;
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this._tableLayout.Size = new System.Drawing.Size(284, 261);
            this._tableLayout.TabIndex = 0;

            // This ClientSize is later replaced by the Size set below.
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this._tableLayout);
            this.Name = "Form1";
            // Equal Size, MinimumSize and MaximumSize pin the view at 600 by 300 pixels, so it
            // cannot be resized.
            Size sz = new Size()
            {
                Height = 300,
                Width= 600
            };
            this.Size = sz;
            this.MaximumSize = sz;
            this.MinimumSize = sz;
            
            // ResumeLayout(false) skips an immediate layout, and the closing PerformLayout then
            // does one pass with every control in place.
            _tableLayout.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
