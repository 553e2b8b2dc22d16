using common.readers.amext.models;
using common.readers.amext.readers_server;
using common.readers.amext.utils;

using System;
using System.Windows.Forms;

namespace common.readers.amext.views
{
    partial class ReaderDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TableLayoutPanel frameLayout;
        private ComboBox readerBox;
        private ListBox listBox;
        private TabControl tabView;
        private TextBox resultText;
        private Panel panelSettings;
        private TableLayoutPanel settingsLayout;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReaderDialog));
            this.frameLayout = new System.Windows.Forms.TableLayoutPanel();
            this.readerBox = new System.Windows.Forms.ComboBox();
            this.listBox = new System.Windows.Forms.ListBox();
            this.tabView = new System.Windows.Forms.TabControl();
            this.resultText = new System.Windows.Forms.TextBox();
            this.panelSettings = new System.Windows.Forms.Panel();
            this.settingsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.frameLayout.SuspendLayout();
            this.panelSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // frameLayout
            // 
            this.frameLayout.AutoSize = true;
            this.frameLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.frameLayout.ColumnCount = 8;
            this.frameLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.frameLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.frameLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.frameLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.frameLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.frameLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.frameLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.frameLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.frameLayout.Controls.Add(this.readerBox, 0, 0);
            this.frameLayout.Controls.Add(this.listBox, 0, 1);
            this.frameLayout.Controls.Add(this.tabView, 0, 3);
            this.frameLayout.Controls.Add(this.resultText, 0, 4);
            this.frameLayout.Controls.Add(this.panelSettings, 0, 2);
            this.frameLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.frameLayout.Location = new System.Drawing.Point(0, 0);
            this.frameLayout.Margin = new System.Windows.Forms.Padding(4);
            this.frameLayout.Name = "frameLayout";
            this.frameLayout.RowCount = 5;
            this.frameLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.frameLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.frameLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.frameLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.frameLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.frameLayout.Size = new System.Drawing.Size(384, 311);
            this.frameLayout.TabIndex = 0;
            // 
            // readerBox
            // 
            this.frameLayout.SetColumnSpan(this.readerBox, 8);
            this.readerBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.readerBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.readerBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.readerBox.FormattingEnabled = true;
            this.readerBox.Location = new System.Drawing.Point(4, 4);
            this.readerBox.Margin = new System.Windows.Forms.Padding(4);
            this.readerBox.Name = "readerBox";
            this.readerBox.Size = new System.Drawing.Size(376, 28);
            this.readerBox.TabIndex = 0;
            this.readerBox.SelectedIndexChanged += new System.EventHandler(this.readerBox_SelectedIndexChanged);
            // 
            // listBox
            // 
            this.frameLayout.SetColumnSpan(this.listBox, 8);
            this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox.FormattingEnabled = true;
            this.listBox.ItemHeight = 16;
            this.listBox.Location = new System.Drawing.Point(4, 40);
            this.listBox.Margin = new System.Windows.Forms.Padding(4);
            this.listBox.Name = "listBox";
            this.listBox.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.listBox.Size = new System.Drawing.Size(376, 57);
            this.listBox.TabIndex = 1;
            // 
            // tabView
            // 
            this.frameLayout.SetColumnSpan(this.tabView, 8);
            this.tabView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabView.Location = new System.Drawing.Point(4, 111);
            this.tabView.Margin = new System.Windows.Forms.Padding(4);
            this.tabView.Name = "tabView";
            this.tabView.SelectedIndex = 0;
            this.tabView.Size = new System.Drawing.Size(376, 165);
            this.tabView.TabIndex = 3;
            // 
            // resultText
            // 
            this.frameLayout.SetColumnSpan(this.resultText, 8);
            this.resultText.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.resultText.Location = new System.Drawing.Point(4, 284);
            this.resultText.Margin = new System.Windows.Forms.Padding(4);
            this.resultText.Name = "resultText";
            this.resultText.ReadOnly = true;
            this.resultText.Size = new System.Drawing.Size(376, 23);
            this.resultText.TabIndex = 4;
            // 
            // panelSettings
            // 
            this.panelSettings.AutoScroll = true;
            this.panelSettings.AutoSize = true;
            this.panelSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.frameLayout.SetColumnSpan(this.panelSettings, 8);
            this.panelSettings.Controls.Add(this.settingsLayout);
            this.panelSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSettings.Location = new System.Drawing.Point(3, 104);
            this.panelSettings.MaximumSize = new System.Drawing.Size(0, 180);
            this.panelSettings.Name = "panelSettings";
            this.panelSettings.Size = new System.Drawing.Size(378, 1);
            this.panelSettings.TabIndex = 5;
            // 
            // settingsLayout
            // 
            this.settingsLayout.AutoSize = true;
            this.settingsLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.settingsLayout.ColumnCount = 8;
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.settingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.5F));
            this.settingsLayout.Dock = System.Windows.Forms.DockStyle.Top;
            this.settingsLayout.Location = new System.Drawing.Point(0, 0);
            this.settingsLayout.Name = "settingsLayout";
            this.settingsLayout.RowCount = 2;
            this.settingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.settingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.settingsLayout.Size = new System.Drawing.Size(378, 0);
            this.settingsLayout.TabIndex = 0;
            // 
            // ReaderDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(384, 311);
            this.Controls.Add(this.frameLayout);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ReaderDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.ReaderDialog_Load);
            this.frameLayout.ResumeLayout(false);
            this.frameLayout.PerformLayout();
            this.panelSettings.ResumeLayout(false);
            this.panelSettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
