using AM.GUI.Theme;

namespace QuadeDor.GUI
{
    partial class ModifyConflictsDialog
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView mainListView;
        private System.Windows.Forms.ColumnHeader idHeader;
        private System.Windows.Forms.ColumnHeader nameHeader;
        private System.Windows.Forms.ColumnHeader cardsHeader;
        private System.Windows.Forms.ColumnHeader requiredHeader;
        private System.Windows.Forms.SplitContainer mainSplitter;
        private System.Windows.Forms.RichTextBox errorsRichText;
        private System.Windows.Forms.ColumnHeader othersHeader;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainListView = new ColorizedListView();
            this.idHeader = new System.Windows.Forms.ColumnHeader();
            this.nameHeader = new System.Windows.Forms.ColumnHeader();
            this.cardsHeader = new System.Windows.Forms.ColumnHeader();
            this.requiredHeader = new System.Windows.Forms.ColumnHeader();
            this.othersHeader = new System.Windows.Forms.ColumnHeader();
            this.mainSplitter = new System.Windows.Forms.SplitContainer();
            this.errorsRichText = new System.Windows.Forms.RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).BeginInit();
            this.mainSplitter.Panel1.SuspendLayout();
            this.mainSplitter.Panel2.SuspendLayout();
            this.mainSplitter.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainListView
            // 
            this.mainListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.idHeader,
            this.nameHeader,
            this.cardsHeader,
            this.requiredHeader,
            this.othersHeader});
            this.mainListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainListView.FullRowSelect = true;
            this.mainListView.GridLines = true;
            this.mainListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.mainListView.HideSelection = false;
            this.mainListView.Location = new System.Drawing.Point(0, 0);
            this.mainListView.MultiSelect = false;
            this.mainListView.Name = "mainListView";
            this.mainListView.Size = new System.Drawing.Size(482, 293);
            this.mainListView.TabIndex = 0;
            this.mainListView.UseCompatibleStateImageBehavior = false;
            this.mainListView.View = System.Windows.Forms.View.Details;
            this.mainListView.SelectedIndexChanged += new System.EventHandler(this.onSelectedIndexChanged);
            // 
            // idHeader
            // 
            this.idHeader.Text = account_manager_run.Properties.Resources.GUICommonNumber;
            this.idHeader.Width = 67;
            // 
            // nameHeader
            // 
            this.nameHeader.Text = account_manager_run.Properties.Resources.GUIPersonViewMainColumnName;
            this.nameHeader.Width = 192;
            // 
            // cardsHeader
            // 
            this.cardsHeader.Text = account_manager_run.Properties.Resources.GUICardsConflCards;
            this.cardsHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.cardsHeader.Width = 53;
            // 
            // requiredHeader
            // 
            this.requiredHeader.Text = account_manager_run.Properties.Resources.GUICardsConflRequired;
            this.requiredHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.requiredHeader.Width = 96;
            // 
            // othersHeader
            // 
            this.othersHeader.Text = account_manager_run.Properties.Resources.DefCategoryOthers;
            this.othersHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.othersHeader.Width = 51;
            // 
            // mainSplitter
            // 
            this.mainSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplitter.Location = new System.Drawing.Point(0, 0);
            this.mainSplitter.Name = "mainSplitter";
            this.mainSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.mainSplitter.Panel1.Controls.Add(this.mainListView);
            this.mainSplitter.Panel2.Controls.Add(this.errorsRichText);
            this.mainSplitter.Size = new System.Drawing.Size(482, 525);
            this.mainSplitter.SplitterDistance = 293;
            this.mainSplitter.TabIndex = 1;
            // 
            // errorsRichText
            // 
            this.errorsRichText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.errorsRichText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorsRichText.Location = new System.Drawing.Point(0, 0);
            this.errorsRichText.Name = "errorsRichText";
            this.errorsRichText.Size = new System.Drawing.Size(482, 228);
            this.errorsRichText.TabIndex = 0;
            this.errorsRichText.Text = "";
            // 
            // ModifyConflictsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(482, 525);
            this.Controls.Add(this.mainSplitter);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModifyConflictsDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = account_manager_run.Properties.Resources.GUICardsConflFormCaption;
            this.mainSplitter.Panel1.ResumeLayout(false);
            this.mainSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).EndInit();
            this.mainSplitter.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
