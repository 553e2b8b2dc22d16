namespace QuadeDor.GUI
{
    partial class DaSelectionForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DaSelectionForm));
            this.proceedButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.itemsTree = new TreeViewNoAutoExpand();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // proceedButton
            // 
            this.proceedButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.proceedButton.Location = new System.Drawing.Point(250, 404);
            this.proceedButton.Margin = new System.Windows.Forms.Padding(1);
            this.proceedButton.Name = "proceedButton";
            this.proceedButton.Size = new System.Drawing.Size(75, 24);
            this.proceedButton.TabIndex = 1;
            this.proceedButton.Text = "Proceed";
            this.proceedButton.UseVisualStyleBackColor = true;
            this.proceedButton.Click += new System.EventHandler(this.onApplyButton);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.proceedButton, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.itemsTree, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(326, 429);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // itemsTree
            // 
            this.itemsTree.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.itemsTree.CheckBoxes = true;
            this.itemsTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.itemsTree.Location = new System.Drawing.Point(1, 1);
            this.itemsTree.Margin = new System.Windows.Forms.Padding(1);
            this.itemsTree.Name = "itemsTree";
            this.itemsTree.ShowNodeToolTips = true;
            this.itemsTree.ShowRootLines = false;
            this.itemsTree.Size = new System.Drawing.Size(324, 401);
            this.itemsTree.TabIndex = 1;
            this.itemsTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.afterNodeCheckChanged);
            this.itemsTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.onAfterSelectNode);
            // 
            // DaSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.ClientSize = new System.Drawing.Size(326, 429);
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 400);
            this.Name = "DaSelectionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DA items selection";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private TreeViewNoAutoExpand itemsTree;
        private System.Windows.Forms.Button proceedButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
